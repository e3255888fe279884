/*
 * Builds and drives a dressable Unity character. Create stores the CharacterData, fetches the
 * HashIDs singleton and calls Generate, which builds a body from cloth, trousers, hair and face
 * prefabs (or a single suit prefab) and then hangs wing, tail, weapon and sprite objects on the
 * joints of the body's AvatarJoint. Dress later changes one element in that data and rebuilds
 * either the body or just that attachment. The body, tail, wing and sprite Animators are kept in
 * m_Animators, and the SetCharacter... methods write the same parameter to every non-null entry so
 * the parts animate in step. Other helpers toggle the portrait and skid cameras, tint or swap
 * materials, and pass effect requests to a CharacterEffect component.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class Character : MonoBehaviour
{
	public delegate void CharacterShowSkidEvent(bool bShow,uint nAccount);
	
	/// <summary>
	/// Raised with true when the skid camera is shown and false when it is hidden, always with this
	/// character's account ID. The skid camera is only toggled while at least one handler is
	/// subscribed.
	/// </summary>
	public event CharacterShowSkidEvent OnCharacterSkidChange;
	public uint nSpeedRaito
	{
		get;
		set;
	}
	public uint nSoulRatio
	{
		get;
		set;
	}
	public uint nSkillCD
	{
		get;
		set;
	}
	public uint nSpeedOneKillScore
	{
		get;
		set;
	}
	public uint nSpeedOneGold
	{
		get;
		set;
	}
	public uint nMulItemExp
	{
		get;
		set;
	}
	public byte bHeadIndex
	{
		get;
		set;
	}
	
	public virtual CharacterType GetCharaterType()
	{
		return CharacterType.CHARACTER;
	}
	
	public void ShowCharacterPhotoCamera(bool bShow)
	{
		// The portrait camera is looked up in ChangeBaseElement, so it is null until a body has
		// been built or if the prefab has no PortraitCamera child.
		if (null == mCharacterHeadCamera)
		{
			return ;
		}
		
		if (bShow)
		{
			string strLayer = GetLayer();
			int layer = LayerMask.NameToLayer(strLayer);
			// The mask keeps only the character's own layer. With the "Default" layer (index 0)
			// the mask is 1 << 0 = 1.
			mCharacterHeadCamera.cullingMask = 1 << layer;
			
			// The texture is kept only if HeadPhotoMgr returns one; otherwise the camera keeps
			// whatever target it had before.
			RenderTexture texture = HeadPhotoMgr.Instance().GetPlayerTexture(m_CharacterInfo.nAccountID);
			if (null != texture)
			{
				mCharacterHeadCamera.targetTexture = texture;
			}
		}	
		
		// Hiding only deactivates the camera object and does not clear its target texture or
		// culling mask.
		mCharacterHeadCamera.gameObject.SetActive(bShow);
	}
	
	Camera GetCharacterCamera()
	{
		return mCharacterHeadCamera;
	}
	
	public Camera GetCharacterSkidCamera()
	{
		return this.mCharacterSkidCamera.GetComponent<Camera>();;
	}
	
	
	/// <summary>
	/// 打开镜头 所有技能打开镜头后只有一次
	/// </summary>
	public void OpenSkillCameraOnce( )
	{
		// Stopping by string name works here because the coroutine is also started by name below;
		// a coroutine started with an IEnumerator would not be stopped this way.
		StopCoroutine("SetCharacterSkidCamera");
		if(null != this.mCharacterSkidCamera && null != this.OnCharacterSkidChange)
		{
			mCharacterSkidCamera.SetActive(false);
			this.OnCharacterSkidChange(false,this.m_CharacterInfo.nAccountID);
		}
		StartCoroutine("SetCharacterSkidCamera");
	}

	/// <summary>
	/// Shows the skid camera, waits three seconds and hides it again. The null checks are repeated
	/// after the wait because the camera or the last subscriber may be gone by then.
	/// </summary>
	IEnumerator SetCharacterSkidCamera()
	{
		if(null != this.mCharacterSkidCamera && null != this.OnCharacterSkidChange)
		{
			mCharacterSkidCamera.SetActive(true);
			this.OnCharacterSkidChange(true,this.m_CharacterInfo.nAccountID);
		}
		yield return new WaitForSeconds(3);
		if(null != this.mCharacterSkidCamera && null != this.OnCharacterSkidChange)
		{
			mCharacterSkidCamera.SetActive(false);
			this.OnCharacterSkidChange(false,this.m_CharacterInfo.nAccountID);
		}
	}
	
	/// <summary>
	/// 
	/// 设置对象的名字
	/// </summary>
	/// <param name="strName">
	/// A <see cref="System.String"/>
	/// </param>
	public void SetCharacterHeadName( string strName )
	{
		// The label lives at Name/Panel/HeroName. A character without a Name child is skipped
		// without logging anything.
		if( null != this.transform.FindChild( "Name" ) )
		{
			UILabel Text = this.transform.FindChild( "Name/Panel/HeroName" ).GetComponent< UILabel >();
			if( null != Text )
			{
				Text.text = strName;
			}
			else
			{
				Debug.LogError( string.Format( "Get Hero HeadName Obj fail" ) );
			}
		}
	}
	
	/// <summary>
	/// 显示和隐藏名字
	/// </summary>
	/// <param name="bShow">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void ShowHeadName( bool bShow )
	{
		if( null != this.transform.FindChild( "Name" ) )
		{
			this.transform.FindChild( "Name" ).gameObject.SetActive( bShow );
		}
	}
	
	#region MonoBehavior functions   -  MonoBehaviour函数
	/// <summary>
	/// Forces the whole hierarchy onto the "Default" layer, matching the field's initial value.
	/// Dress applies m_strLayer again later because newly created part objects do not inherit it.
	/// </summary>
	void Start()
	{
		m_strLayer = "Default";
		Utility.SetGameObjectLayer( gameObject, m_strLayer );
	}

	#endregion   - MonoBehaviour函数
	public string GetLayer()
	{
		return m_strLayer;
	}
	
	/// <summary>
	/// The order matters. m_CharacterInfo must be set before Generate reads the sex and part IDs,
	/// and until mHashIDs is set every animation setter returns without doing anything. The method
	/// returns true even when the effect component is missing.
	/// </summary>
	public virtual bool Create( CharacterData info )
	{
		m_CharacterInfo = info;
		mHashIDs = HashIDs.Instance();
		
		Generate();
		// A missing CharacterEffect is only logged; StartEffect, StopEffect and ClearAllEffects
		// then do nothing.
		m_Effect = gameObject.GetComponent<CharacterEffect>();
		if( null == m_Effect )
		{
			Debug.LogError("null character effect component!");
		}
		// The skid camera object is looked up only here, so OpenSkillCameraOnce needs Create to
		// have run first.
		Transform trans = transform.FindChild("SkidCamera");
		if(null != trans)
		{
			mCharacterSkidCamera = trans.gameObject;
		}
		else
		{
			mCharacterSkidCamera = null;
		}

		return true;
	}
	
	public void StartEffect( uint nEffectID )
	{
		if( null != m_Effect )
		{
			m_Effect.StartEffect( nEffectID );
		}
	}
	
	public void StopEffect( uint nEffectID )
	{
		if( null != m_Effect )
		{
			m_Effect.EndEffect( nEffectID );
		}
	}
	
	public void ClearAllEffects()
	{
		if( null != m_Effect )
		{
			m_Effect.ClearEffect();
		}
	}

	/// <summary>
	/// Brings the animators back to a neutral state by clearing the movement, attack, death, rest,
	/// turn, result, boss and spirit flags and restoring playback speed 1. The stand, guide, boom,
	/// crash, cloth and down-attack flags keep their current values.
	/// </summary>
	public void Idle()
	{
		SetCharacterSpeed(0.0f);
		SetCharacterJump(false);
		SetCharacterAttack1(false);
		SetCharacterAttack2(false);
		SetCharacterDead1(false);
		SetCharacterDead2(false);
		SetCharacterDown(false);
		SetCharacterLeft(false);
		SetCharacterLose(false);
		SetCharacterRest1(false);
		SetCharacterRest2(false);
		SetCharacterRight(false);
		SetCharacterWin(false);
		SetCharacterKillBoss( false );
		SetCharacterSpirit1Attack( false );
		SetAnimatorSpeed(1.0f);

	}
	
	/// <summary>
	/// Swaps every material on every child renderer through BendRoot, using the bend version when
	/// bIsBend is true and the default version otherwise. Reading Renderer.materials gives
	/// per-renderer material instances, so the changes affect only this character.
	/// </summary>
	public void BendRunner(bool bIsBend)
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		if (null == renderers || renderers.Length <= 0)
		{
			return;
		}
		
		for (int i = 0; i < renderers.Length; i++)
		{
			if (bIsBend)
			{
				for (int j = 0; j < renderers[i].materials.Length; j++)
				{
					BendRoot.ChangeBendMaterail(renderers[i].materials[j]);
				}
			}
			else
			{
				for (int j = 0; j < renderers[i].materials.Length; j++)
				{
					BendRoot.ChangeDefaultMaterail(renderers[i].materials[j]);
				}	
			}
		}	
	
		// Turning the object off and on again makes Unity run OnDisable and OnEnable on all its
		// components after the swap.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Tints every material on the body, tail, wing and sprite skinned meshes and on the weapon's
	/// plain MeshRenderer. Any part that is null or lacks the expected renderer is skipped.
	/// </summary>
	public void SetMatrialColor(Color color)
	{
		if (null != m_Body)
		{
			SkinnedMeshRenderer bodySkin = m_Body.GetComponent<SkinnedMeshRenderer>();
			if (null != bodySkin)
			{
				for (int i = 0; i < bodySkin.materials.Length; i++)
				{
					bodySkin.materials[i].color = color;
				}
			}
		}
		
		if (null != m_Tail)
		{
			SkinnedMeshRenderer bodySkin = m_Tail.GetComponent<SkinnedMeshRenderer>();
			if (null != bodySkin)
			{
				for (int i = 0; i < bodySkin.materials.Length; i++)
				{
					bodySkin.materials[i].color = color;
				}
			}
		}
		
		if (null != m_Wing)
		{
			SkinnedMeshRenderer bodySkin = m_Wing.GetComponent<SkinnedMeshRenderer>();
			if (null != bodySkin)
			{
				for (int i = 0; i < bodySkin.materials.Length; i++)
				{
					bodySkin.materials[i].color = color;
				}
			}
		}
		
		if (null != m_Sprite)
		{
			SkinnedMeshRenderer bodySkin = m_Sprite.GetComponent<SkinnedMeshRenderer>();
			if (null != bodySkin)
			{
				for (int i = 0; i < bodySkin.materials.Length; i++)
				{
					bodySkin.materials[i].color = color;
				}
			}
		}
		
		if (null != m_Weapon)
		{
			MeshRenderer bodySkin = m_Weapon.GetComponent<MeshRenderer>();
			if (null != bodySkin)
			{
				for (int i = 0; i < bodySkin.materials.Length; i++)
				{
					bodySkin.materials[i].color = color;
				}
			}
		}
	}
	
	public uint GetAccountID()
	{
		return m_CharacterInfo.nAccountID;
	}
	
	public string GetName()
	{
		return m_CharacterInfo.strName;
	}
    
    /// <summary>
    /// Returns the numeric value of the eSex enum stored in the character data.
    /// </summary>
    public byte GetSex()
    {
        return ( byte )m_CharacterInfo.eSex;
    }
    
	public CharacterData GetCharacterData()
    {
        return m_CharacterInfo;
    }
	
	#region 动画接口
	
	/// <summary>
	/// The setters below all follow the same pattern: they loop over the whole nine-slot
	/// m_Animators array and skip empty slots, so a part without an Animator is ignored.
	/// </summary>
	public void SetAnimatorCullingMode(AnimatorCullingMode mode)
	{
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].cullingMode = mode;
			}
		}
	}
	
	public void SetAnimatorRootMotion(bool flag)
	{
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].applyRootMotion = flag;
			}
		}
	}
	
	/// <summary>
	/// The speed is written to an integer parameter, so the fraction is dropped by the cast: 2.7f
	/// becomes 2 and 0.9f becomes 0.
	/// </summary>
	public void SetCharacterSpeed(float fSpeed)
	{
		// Before Create has assigned mHashIDs there are no parameter hashes, so this setter and
		// the ones like it do nothing.
		if (null == mHashIDs)
		{
			return ;
		}
		// 设置移动动作
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetInteger(mHashIDs.SpeedFloat, (int)fSpeed);
			}
		}
	}
	
	/// <summary>
	/// Sets Animator.speed directly rather than a parameter, so it scales playback of every state
	/// on every part; Idle puts it back to 1.
	/// </summary>
	public void SetAnimatorSpeed(float speed)
	{
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].speed = speed;
			}
		}
	}
	
	public void SetCharacterStand(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.StandBool, bStand);
			}
		}
	}
	public void SetCharacterGuideRunTogetherPlayer(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.GuideRunTogetherPlayerBool, bStand);
			}
		}
	}
	public void SetCharacterGuideRunTogetherNpc(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.GuideRunTogetherNpcBool, bStand);
			}
		}
	}
	public void SetCharacterGuideOnTheCarPlayer(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.GuideOnTheCarPlayerBool, bStand);
			}
		}
	}
	public void SetCharacterGuideOnTheCarNpc(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.GuideOnTheCarNpcBool, bStand);
			}
		}
	}
	
	public void SetCharacterGuideRunToBoss(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.GuideRunToBossBool, bStand);
			}
		}
	}
	
	public void SetCharacterGuideFollowMe(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.GuideFollowMeBool, bStand);
			}
		}
	}
	public void SetCharacterGuideFollow(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.GuideFollowBool, bStand);
			}
		}
	}
	public void SetCharacterSpirit1Attack(bool bStand)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.Spirit1AttackBool, bStand);
			}
		}
	}
	
	public void SetCharacterJump(bool bJump)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.JumpBool, bJump);
			}
		}
	}

	public void SetCharacterDownAttack(bool bAttack1)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.DownAttackBool, bAttack1);
			}
		}
	}

	public void SetCharacterAttack1(bool bAttack1)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.Attack1Bool, bAttack1);
			}
		}
	}
	
	public void SetCharacterAttack2(bool bAttack2)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.Attack2Bool, bAttack2);
			}
		}
	}

	public void SetCharacterDead1(bool bCrash)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.Dead1Bool, bCrash);
			}
		}
	}

	public void SetCharacterDead2(bool bCrash)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.Dead2Bool, bCrash);
			}
		}
	}
	
	public void SetCharacterSingleCrash(bool bCrash)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.SingleCrashBool, bCrash);
			}
		}
	}

	public void SetCharacterShow(bool bShow)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.ShowBool, bShow);
			}
		}
	}
	/// <summary>
	/// Pulses the choose-sex flag: it is set true on all animators, then set false again on the
	/// next frame.
	/// </summary>
	public void OpenCharacterChooseSexAnim()
    {
        StartCoroutine( SetCharacterChooseSexAnim() );
    }
    private IEnumerator SetCharacterChooseSexAnim()
    {
        if ( null == mHashIDs )
        {
            yield break;
        }
        for ( int i = 0; i < m_Animators.Length; i++ )
        {
            if ( null != m_Animators [i] )
            {
                m_Animators [i].SetBool( mHashIDs.ChooseSexBool, true );
            }
        }
        // Yielding a plain value like 1 suspends the coroutine for one frame, which gives the
        // animators one update in which to see the flag as true.
        yield return 1;
        if ( null == mHashIDs )
        {
            yield break;
        }
        for ( int i = 0; i < m_Animators.Length; i++ )
        {
            if ( null != m_Animators [i] )
            {
                m_Animators [i].SetBool( mHashIDs.ChooseSexBool, false );
            }
        }
    }

	/// <summary>
	/// Looks only at the body animator in slot 0 and at base layer 0. It returns true while that
	/// layer is in either of the two rest states named here.
	/// </summary>
	public bool IsCurrentRest()
	{
		if (null == m_Animators[0])
		{
			return false;
		}
		AnimatorStateInfo state = m_Animators[0].GetCurrentAnimatorStateInfo(0);
		if (state.IsName("Base Layer.Ani@Rest1") || state.IsName("Base Layer.Ani@Rest2"))
		{
			return true;
		}

		return false;
	}

	public void SetCharacterDown(bool bDown)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.DownBool, bDown);
			}
		}
	}
	
	/// <summary>
	/// Reads the down-stage float from the body animator only. It returns 0 when there are no
	/// hashes or no body animator.
	/// </summary>
	public float GetDownStage()
	{
		if (null == mHashIDs)
		{
			return 0.0f;
		}
		float fResult = 0.0f;
		
		if (null == m_Animators[0])
		{
			return fResult;
		}
		fResult = m_Animators[0].GetFloat(mHashIDs.DownStageFloat);
		return fResult;
	}
	
	public void SetCharacterBoom(bool bBoom)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.BoomBool, bBoom);
			}
		}
	}
	
	public void SetCharacterCrashBack(bool bBoom)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.CrashTrainBool, bBoom);
			}
		}
	}

	public void SetCharacterSpringJump(bool bjump)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.TanHuangTiaoBool, bjump);
			}
		}
	}
	
	public void SetCharacterChangeCloth1(bool bChangeCloth)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.ChangeClothBool1, bChangeCloth);
			}
		}
	}
	
	public void SetCharacterChangeCloth2(bool bChangeCloth)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.ChangeClothBool2, bChangeCloth);
			}
		}
	}
	
	public void SetCharacterChangeCloth3(bool bChangeCloth)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.ChangeClothBool3, bChangeCloth);
			}
		}
	}
	
	/// <summary>
	/// The integer is set before the trigger so that the transition fired by the trigger sees the
	/// new emotion value.
	/// </summary>
	public void SetCharacterEmotion(int emot)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetInteger(mHashIDs.EmotionInt, emot);
				m_Animators[i].SetTrigger(mHashIDs.EmotionTrigger);
			}
		}
	}
	
	public void SetCharacterWin(bool bWin)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.WinBool, bWin);
			}
		}
	}
	
	public void SetCharacterLose(bool bLose)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.LoseBool, bLose);
			}
		}
	}
	
	public void SetCharacterRest1(bool bRest1)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.Rest1Bool, bRest1);
			}
		}
	}

	public void SetCharacterRest2(bool bRest2)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.Rest2Bool, bRest2);
			}
		}
	}

	public void SetCharacterLeft(bool bLeft)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.LeftBool, bLeft);
			}
		}
	}

	public void SetCharacterRight(bool bRight)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.RightBool, bRight);
			}
		}
	}

	public void SetCharacterKillBoss(bool bKill)
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetBool(mHashIDs.KillBossBool, bKill);
			}
		}
	}

	/// <summary>
	/// Sets the weight of animator layer index 1 to full (1), on the body animator in slot 0 only.
	/// </summary>
	public void SetAttackLayerWeight()
	{
		int i = 0;
		if (null != m_Animators[i])
		{
			m_Animators[i].SetLayerWeight(1, 1f);
		}
	}

	/// <summary>
	/// Triggers stay set until a transition consumes them, unlike the bool setters, which hold
	/// their value until it is changed again.
	/// </summary>
	public void SetCharacterPlaneFly()
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetTrigger(mHashIDs.PlaneFlyTrigger);
			}
		}
	}

	public void SetCharacterDownTrigger()
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetTrigger(mHashIDs.DownTrigger);
			}
		}
	}

	public void SetCharacterMoTuoTrigger()
	{
		if (null == mHashIDs)
		{
			return ;
		}
		for (int i = 0; i < m_Animators.Length; i++)
		{
			if (null != m_Animators[i])
			{
				m_Animators[i].SetTrigger(mHashIDs.MoTuoTrigger);
			}
		}
	}

	#endregion
	
	#region view controller
	/* 
	 * 换装函数.
	 * eElement: 要更换的装备类型. 
	 * nElementID: 要更换装备单件ID. 为0表示不装备此件.
	 */
	public virtual void Dress( CharacterElement eElement , uint nElementID, WeaponType eType)
	{
		// Suits and the four base parts are mutually exclusive. Choosing a suit zeroes cloth,
		// face, hair and trousers, and choosing any base part zeroes the suit; both paths rebuild
		// the whole body. For these five elements, passing the ID already worn returns early, so
		// the layer reset and camera refresh below do not run. Tail, wing, weapon and sprite have
		// no such check and are always rebuilt.
		switch( eElement )
		{
		case CharacterElement.SUIT:
			if (nElementID == m_CharacterInfo.nSuitID)
			{
				return;
			}
			// These zeroes would also be written by ChangeBaseElement's suit branch. Setting them
			// here first keeps the data consistent before the rebuild.
			m_CharacterInfo.nClothID = 0;
			m_CharacterInfo.nFaceID = 0;
			m_CharacterInfo.nHairID = 0;
			m_CharacterInfo.nTrousersID = 0;
			m_CharacterInfo.nSuitID = nElementID;
			ChangeBaseElement();
			break;
		case CharacterElement.CLOTH:
			if (nElementID == m_CharacterInfo.nClothID)
			{
				return;
			}
			m_CharacterInfo.nSuitID = 0;
			m_CharacterInfo.nClothID = nElementID;
			ChangeBaseElement();
			break;
		case CharacterElement.TROUSERS:
			if (nElementID == m_CharacterInfo.nTrousersID)
			{
				return;
			}
			m_CharacterInfo.nSuitID = 0;
			m_CharacterInfo.nTrousersID = nElementID;
			ChangeBaseElement();
			break;
		case CharacterElement.FACE:
			if (nElementID == m_CharacterInfo.nFaceID)
			{
				return;
			}
			m_CharacterInfo.nSuitID = 0;
			m_CharacterInfo.nFaceID = nElementID;
			ChangeBaseElement();
			break;
		case CharacterElement.HAIR:
			if (nElementID == m_CharacterInfo.nHairID)
			{
				return;
			}
			m_CharacterInfo.nSuitID = 0;
			m_CharacterInfo.nHairID = nElementID;
			ChangeBaseElement();
			break;
		case CharacterElement.TAIL:
			m_CharacterInfo.nTailID = nElementID;
			ChangeExpElement( CharacterElement.TAIL, m_CharacterInfo.nTailID );
			break;
		case CharacterElement.WING:
			m_CharacterInfo.nWingID = nElementID;
			ChangeExpElement( CharacterElement.WING, m_CharacterInfo.nWingID );
			break;
		case CharacterElement.WEAPON:
			m_CharacterInfo.nWeaponID = nElementID;
			ChangeExpElement( CharacterElement.WEAPON, m_CharacterInfo.nWeaponID );
			break;
		case CharacterElement.SPRITE:
			m_CharacterInfo.nSpriteID = nElementID;
			ChangeExpElement( CharacterElement.SPRITE, m_CharacterInfo.nSpriteID );
			break;
        default:
            break;
		}

		// Parts created by the rebuild start on their prefab's layer, so the whole hierarchy is
		// moved back onto m_strLayer before the portrait camera is refreshed with a mask for that
		// layer.
		Utility.SetGameObjectLayer( gameObject, m_strLayer );
		ShowCharacterPhotoCamera( true );
	}

	#endregion
	
	#region member functions

	/* 
	 * 生成对应更换部件的预制体路径
	 * eElement: 装备类型.
	 * nElementID: 所要装备单件的id. 如果此值为0亦可以生成默认路径.
	 * return value: 此装备的预制体路径, 要加载时使用. 
	 */
	private string GetPrefabString( CharacterElement eElement , uint nElementID )
	{
		// Element types not handled below, such as an unknown value, produce an empty path.
		string strResult = string.Empty;
		switch( eElement )
		{
		case CharacterElement.CLOTH:
			switch( m_CharacterInfo.eSex )
			{
			case SEX.MALE:
				// The path is formed by plain string concatenation, with the ID written in decimal
				// at the end. For example, ID 3 gives the male root, then the cloth segment, then
				// "3". Any sex other than MALE uses the female root.
				strResult = CharacterConfig.s_strMaleRoot + CharacterConfig.s_strCloth + nElementID;
				break;
			case SEX.FEMALE:
			default:
				strResult = CharacterConfig.s_strFemaleRoot + CharacterConfig.s_strCloth + nElementID;
				break;
			}
			break;
		case CharacterElement.TROUSERS:
			switch( m_CharacterInfo.eSex )
			{
			case SEX.MALE:
				strResult = CharacterConfig.s_strMaleRoot + CharacterConfig.s_strTrousers + nElementID;
				break;
			case SEX.FEMALE:
			default:
				strResult = CharacterConfig.s_strFemaleRoot + CharacterConfig.s_strTrousers + nElementID;
				break;
			}
			break;
		case CharacterElement.HAIR:
			switch( m_CharacterInfo.eSex )
			{
			case SEX.MALE:
				strResult = CharacterConfig.s_strMaleRoot + CharacterConfig.s_strHair + nElementID;
				break;
			case SEX.FEMALE:
			default:
				strResult = CharacterConfig.s_strFemaleRoot + CharacterConfig.s_strHair + nElementID;
				break;
			}
			break;
		case CharacterElement.FACE:
			switch( m_CharacterInfo.eSex )
			{
			case SEX.MALE:
				strResult = CharacterConfig.s_strMaleRoot + CharacterConfig.s_strFace + nElementID;
				break;
			case SEX.FEMALE:
			default:
				strResult = CharacterConfig.s_strFemaleRoot + CharacterConfig.s_strFace + nElementID;
				break;
			}
			break;
		case CharacterElement.SUIT:
			switch( m_CharacterInfo.eSex )
			{
			case SEX.MALE:
				strResult = CharacterConfig.s_strMaleRoot + CharacterConfig.s_strSuit + nElementID;
				break;
			case SEX.FEMALE:
			default:
				strResult = CharacterConfig.s_strFemaleRoot + CharacterConfig.s_strSuit + nElementID;
				break;
			}
			break;
		case CharacterElement.WING:
			// Wing, tail, weapon and sprite paths do not depend on sex.
			strResult = CharacterConfig.s_strWingPath + nElementID;
			break;
		case CharacterElement.TAIL:
			strResult = CharacterConfig.s_strTailPath + nElementID;
			break;
		case CharacterElement.WEAPON:
			strResult = CharacterConfig.s_strWeaponPath + nElementID;
			break;
		case CharacterElement.SPRITE:
			strResult = CharacterConfig.s_strSpritePath + nElementID;
			break;
		}
		return strResult;
	}
	
	/*
	 * 生成角色外貌
	 * 在创建时初始化角色外形.
	 */
	private void Generate( )
	{
		switch( m_CharacterInfo.eSex )
		{
		case SEX.MALE:
			// m_strBodyPrefab is the base skeleton path that AvatarGenerator combines with the
			// part paths in ChangeBaseElement.
			m_strBodyPrefab = CharacterConfig.s_strMaleRoot;
			break;
		case SEX.FEMALE:
		default:
			m_strBodyPrefab = CharacterConfig.s_strFemaleRoot;
			break;
		}
		// 首先生成基本外形
		ChangeBaseElement();
		
		// 外挂物外形
		if ( m_CharacterInfo.nWingID != 0 )
		{
			this.ChangeExpElement( CharacterElement.WING, m_CharacterInfo.nWingID );
		}
		if ( m_CharacterInfo.nTailID != 0 )
		{
			this.ChangeExpElement( CharacterElement.TAIL, m_CharacterInfo.nTailID );
		}
		// The weapon is built even when its ID is 0, because ChangeExpElement's weapon case has no
		// zero check. The path then ends in "0".
		this.ChangeExpElement( CharacterElement.WEAPON, m_CharacterInfo.nWeaponID );
		if ( m_CharacterInfo.nSpriteID != 0 )
		{
			this.ChangeExpElement( CharacterElement.SPRITE, m_CharacterInfo.nSpriteID );
		}
	}
	
	/// <summary>
	/// Rebuilds the body and then puts the existing attachments back on the new body's joints. It
	/// also refreshes the body animator in slot 0, m_AvatarJoint and the portrait camera reference.
	/// </summary>
	private void ChangeBaseElement()
	{
		// The attachments are unparented first because DestroyImmediate on the old body would
		// otherwise destroy them along with it as children.
		if (null != m_Weapon)
		{
			m_Weapon.transform.parent = null;		
		}

		if (null != m_Tail)
		{
			m_Tail.transform.parent = null;
		}

		if (null != m_Wing)
		{
			m_Wing.transform.parent = null;
		}

		// 如果之前有骨骼动画部件, 先销毁
		if ( m_Body != null )
		{
			GameObject.DestroyImmediate( m_Body );
		}
		if ( m_CharacterInfo.nSuitID == 0 )
		{
			string[] strPaths = new string[]{ GetPrefabString( CharacterElement.CLOTH, m_CharacterInfo.nClothID ),
				GetPrefabString( CharacterElement.TROUSERS, m_CharacterInfo.nTrousersID ),
				GetPrefabString( CharacterElement.HAIR, m_CharacterInfo.nHairID ),
				GetPrefabString( CharacterElement.FACE, m_CharacterInfo.nFaceID )};
			// Without a suit, AvatarGenerator combines the skeleton prefab with the four part
			// prefabs. A part ID of 0 still yields a path ending in "0".
			m_Body = AvatarGenerator.Generate( m_strBodyPrefab, strPaths );
		}	
		else
		{
			// A suit replaces all four base parts, so their IDs are cleared to keep the data in
			// line with what is shown.
			m_CharacterInfo.nClothID = 0;
			m_CharacterInfo.nFaceID = 0;
			m_CharacterInfo.nHairID = 0;
			m_CharacterInfo.nTrousersID = 0;
			m_Body = Utility.CreateGameObjectFromPrefab( GetPrefabString( CharacterElement.SUIT, m_CharacterInfo.nSuitID ) );
		}
		
		// If creation failed, the method returns here. Weapon, tail and wing stay unparented, and
		// slot 0 and m_AvatarJoint keep their old values.
		if (null == m_Body)
		{
			return ;
		}
		
		// The new body is reset to the character root's origin with no rotation and unit scale, so
		// the root transform alone places the character.
		m_Body.name = "Avatar";
		m_Body.transform.parent = gameObject.transform;
		m_Body.transform.localPosition = Vector3.zero;
		m_Body.transform.localRotation = Quaternion.identity;
		m_Body.transform.localScale = Vector3.one;
		
		// hand attach joint
		m_AvatarJoint = m_Body.GetComponent<AvatarJoint>();
		
		// Get Animator Component
		m_Animators[0] = m_Body.GetComponent<Animator>();

		Transform transCamera = Utility.FindChildFromRoot(this.transform,"PortraitCamera");   
		if (null != transCamera)
		{
			mCharacterHeadCamera = transCamera.GetComponent<Camera>();
		}
		else
		{
			mCharacterHeadCamera = null;
		}
		


		// A reattached weapon goes on the back joint; SwitchWeaponJoint moves it to the hand when
		// needed.
		if ( null != m_Weapon )
		{
			if ( null != m_AvatarJoint.m_HandTransform )
			{
				m_Weapon.transform.parent = m_AvatarJoint.m_BackTransform;
				m_Weapon.transform.localPosition = Vector3.zero;
				m_Weapon.transform.localRotation = Quaternion.identity;
				m_Weapon.transform.localScale = Vector3.one;
			}
			else
			{
				Debug.LogError( "Hand joint is not attached!" );
				// An attachment that cannot be placed is destroyed. Its field is then Unity-null,
				// so later `null != m_Weapon` checks treat it as absent.
				GameObject.DestroyImmediate( m_Weapon );
			}
		}
		
		if ( null != m_Tail )
		{
			if ( null != m_AvatarJoint.m_TailTransform )
			{
				m_Tail.transform.parent = m_AvatarJoint.m_TailTransform;
				m_Tail.transform.localPosition = Vector3.zero;
				m_Tail.transform.localRotation = Quaternion.identity;
				m_Tail.transform.localScale = Vector3.one;
			}
			else
			{
				Debug.LogError( "Tail joint is not attached!" );
				GameObject.DestroyImmediate( m_Tail );
			}
		}
		
		if ( null != m_Wing )
		{
			if ( null != m_AvatarJoint.m_WingTransform )
			{
				m_Wing.transform.parent = m_AvatarJoint.m_WingTransform;
				m_Wing.transform.localPosition = Vector3.zero;
				m_Wing.transform.localRotation = Quaternion.identity;
				m_Wing.transform.localScale = Vector3.one;
			}
			else
			{
				Debug.LogError( "Wing joint is not attached!" );
				GameObject.DestroyImmediate( m_Wing );
			}
		}
	}
	
	/// <summary>
	/// Moves the weapon between the hand and back joints and then zeroes its local transform. If
	/// the target joint is missing, the parent stays as it was but the local position, rotation and
	/// scale are still reset.
	/// </summary>
	public void SwitchWeaponJoint( bool bIsHand )
	{
		if( null == m_Weapon || null == m_AvatarJoint )
		{
			return;
		}
		
		if( bIsHand )
		{
			if( null != m_AvatarJoint.m_HandTransform )
			{
				m_Weapon.transform.parent = m_AvatarJoint.m_HandTransform;
			}
		}
		else
		{
			if( null != m_AvatarJoint.m_BackTransform )
			{
				m_Weapon.transform.parent = m_AvatarJoint.m_BackTransform;
			}
		}

		m_Weapon.transform.localPosition = Vector3.zero;
		m_Weapon.transform.localRotation = Quaternion.identity;
		m_Weapon.transform.localScale = Vector3.one;
	}
	
	/*
	 * 换装特殊部件.
	 */
	private void ChangeExpElement( CharacterElement eElement, uint nElementID ) 
	{
		if( null == m_AvatarJoint )
		{
			return;
		}
		
		switch( eElement )
		{
			case CharacterElement.TAIL:
				if( null != m_Tail )
				{
					GameObject.DestroyImmediate( m_Tail );
				}
				if( nElementID == 0 )
				{
					return;
				}
				m_Tail = Utility.CreateGameObjectFromPrefab( GetPrefabString( CharacterElement.TAIL, nElementID ) );
				if( null != m_Tail )
				{
					m_Tail.name = "Tail";
					m_Tail.transform.parent = m_AvatarJoint.m_TailTransform;
					m_Tail.transform.localPosition = Vector3.zero;
					m_Tail.transform.localRotation = Quaternion.identity;
					m_Tail.transform.localScale = Vector3.one;
					
					// The Animator slot index is the element's enum value cast to uint, so that
					// value has to be below the array length of 9. The slot is overwritten with
					// null when the new prefab has no Animator.
					m_Animators[( uint )( eElement )] = m_Tail.GetComponent<Animator>();
				}
				break;
			case CharacterElement.WING:
				if( null != m_Wing )
				{
					GameObject.DestroyImmediate( m_Wing );
				}
				if( nElementID == 0 )
				{
					return;
				}
				m_Wing = Utility.CreateGameObjectFromPrefab( GetPrefabString( CharacterElement.WING, nElementID ) );
				if( null != m_Wing )
				{
					m_Wing.name = "Wing";
					m_Wing.transform.parent = m_AvatarJoint.m_WingTransform;
					m_Wing.transform.localPosition = Vector3.zero;
					m_Wing.transform.localRotation = Quaternion.identity;
					m_Wing.transform.localScale = Vector3.one;
					
					m_Animators[( uint )( eElement )] = m_Wing.GetComponent<Animator>();
				}
				break;
			case CharacterElement.WEAPON:
				if( null != m_Weapon )
				{
					GameObject.DestroyImmediate( m_Weapon );
				}
				m_Weapon = Utility.CreateGameObjectFromPrefab( GetPrefabString( CharacterElement.WEAPON, nElementID ) );
				if( null != m_Weapon )
				{
					m_Weapon.name = "Weapon";
					m_Weapon.transform.parent = m_AvatarJoint.m_BackTransform;
					m_Weapon.transform.localPosition = Vector3.zero;
					m_Weapon.transform.localRotation = Quaternion.identity;
					m_Weapon.transform.localScale = Vector3.one;
					
					
					// The ribbon trail is looked up again each time a weapon is created; a weapon
					// with no "Ribbon" child leaves m_Ribbon null.
					m_Ribbon = null;
					Transform ribbonTransform = Utility.FindChildFromRoot(m_Weapon.transform,"Ribbon");
					if (null != ribbonTransform)
					{
						m_Ribbon = ribbonTransform.gameObject.GetComponent<WeaponTrail>();
					}
				}
				break;
			case CharacterElement.SPRITE:
				if( null != m_Sprite )
				{
					GameObject.DestroyImmediate( m_Sprite );
				}
				if( nElementID == 0 )
				{
					return;
				}
				m_Sprite = Utility.CreateGameObjectFromPrefab( GetPrefabString( CharacterElement.SPRITE, nElementID ) );
				if( null != m_Sprite )
				{
					m_Sprite.name = "Sprite";
					// Unlike the other attachments, the sprite hangs from the character root
					// rather than a body joint, so ChangeBaseElement neither detaches nor
					// reattaches it.
					m_Sprite.transform.parent = gameObject.transform;
					m_Sprite.transform.localPosition = Vector3.zero;
					m_Sprite.transform.localRotation = Quaternion.identity;
					m_Sprite.transform.localScale = Vector3.one;
					
					m_Animators[( uint )( eElement )] = m_Sprite.GetComponent<Animator>();
				}
				break;
			default:
				return;
		}
	}
	
	public GameObject GetSprite()
    {
        return m_Sprite;
    }
	
	// 长按手势的回调函数
	void OnLongPress(LongPressGesture gesture)
	{
		// Only logs how long the press lasted; nothing else reacts to the gesture.
		float fElapsedTime = gesture.ElapsedTime;
		Debug.Log("OnLongPress " + fElapsedTime);
	}
    #endregion
	
	/*  
	 * member properties 
	 */
	protected CharacterData m_CharacterInfo;
	/// <summary>
	/// Set by Create from a component on the same GameObject; null means the effect calls do
	/// nothing.
	/// </summary>
	protected CharacterEffect m_Effect;
	/// <summary>
	/// Taken from the current body in ChangeBaseElement and supplies the hand, back, tail and wing
	/// joints.
	/// </summary>
	private AvatarJoint m_AvatarJoint;
	private WeaponTrail m_Ribbon;

	protected GameObject m_Body;
	protected GameObject m_Weapon;
	protected GameObject m_Tail;
	protected GameObject m_Wing;
	protected GameObject m_Sprite;
	/// <summary>
	/// The object found under the "SkidCamera" child in Create; OpenSkillCameraOnce shows it and
	/// hides it again.
	/// </summary>
	protected GameObject mCharacterSkidCamera;
	/// <summary>
	/// Found under "PortraitCamera" each time the body is rebuilt; it renders the character's layer
	/// into the head photo texture.
	/// </summary>
	protected Camera mCharacterHeadCamera;

	
	/// <summary>
	/// The layer the whole hierarchy is put on by Start and by Dress; the portrait camera's culling
	/// mask is built from it.
	/// </summary>
	protected string m_strLayer = "Default";
	
	/// <summary>
	/// Source of the Animator parameter hashes. While it is null, every parameter setter returns
	/// early.
	/// </summary>
	private HashIDs mHashIDs ;
	/// <summary>
	/// Slot 0 holds the body Animator, and the tail, wing and sprite Animators go in the slot
	/// numbered by their CharacterElement value. Slots that are never filled stay null and are
	/// skipped by every loop.
	/// </summary>
	protected Animator[] m_Animators = new Animator[9];
	
	/// <summary>
	/// Base skeleton prefab path chosen by sex in Generate.
	/// </summary>
	private string m_strBodyPrefab;
	
}
