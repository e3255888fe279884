/*
 * On each enable, turns on one of two standing animation booleans at random and turns off the
 * other one.
 */
using System;




public class MonsterRandomAnimation : UnityEngine.MonoBehaviour
{
	private	 UnityEngine.Animator    m_animator;
	private  int	   m_StandId;
	private  int       m_Stand1Id;
	private int		   m_animId; 
	
	private void Awake ()
	{
		m_StandId  = HashIDs.Instance().StandBool;  
        m_Stand1Id = HashIDs.Instance().Stand1Bool; 
		
		m_animator = GetComponent<UnityEngine.Animator>();
		if(m_animator == null){
			UnityEngine.Debug.LogError("MonsterRandomAnimation null error");	
		}
	}
	
	private void OnEnable()
	{
		if(m_animator != null){
			SetAnim();
			return;
		}
		// If Awake found no Animator, the lookup is retried here when the object is enabled.
		m_animator = GetComponent<UnityEngine.Animator>();
		if(m_animator != null){
			SetAnim();
			return;
		}
	}
	
	private void SetAnim()
	{
		// Range(0, 2) on integers returns 0 or 1, so each standing state is picked with equal
		// odds.
		m_animId = UnityEngine.Random.Range(0,2) == 1? m_StandId:m_Stand1Id;
		m_animator.SetBool(m_StandId,false);
		m_animator.SetBool(m_Stand1Id,false);
		m_animator.SetBool(m_animId,true);
	}
}
