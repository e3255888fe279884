/*
 * Base driver for a character. Start caches the Character, CharacterController and CharacterEffect
 * components on the same object and then calls Initialize. Every frame, Update calls Controll. On
 * destruction, Uninitialize idles the character and clears its effects, skipping whichever
 * component is missing. Subclasses override these hooks, and with the empty defaults the component
 * does nothing per frame.
 */
using UnityEngine;

public class CharController : MonoBehaviour
{
	protected Character m_Character;
	protected CharacterController m_CharController;
	protected CharacterEffect m_Effect;

	void Start()
	{
		m_Character = gameObject.GetComponent<Character>();

		m_CharController = gameObject.GetComponent<CharacterController>();
		if(m_CharController == null)
		{
			Debug.LogError("null character controller component!");
		}

		m_Effect = gameObject.GetComponent<CharacterEffect>();
		if(m_Effect == null)
		{
			Debug.LogError("null character effect component!");
		}

		Initialize();
	}

    void OnDestroy()
    {
		Uninitialize();
    }

    void Update()
	{
		Controll();
	}

	protected virtual void Initialize() {}

	protected virtual void Uninitialize()
	{
		if(m_Character != null)
		{
			m_Character.Idle();
		}

		if(m_Effect != null)
		{
			m_Effect.ClearEffect();
		}
	}

	public void ClearEffect()
	{
		if(m_Effect != null)
		{
			m_Effect.ClearEffect();
		}
	}

	protected virtual void Controll() {}
}
