/*
 * Shows up to seven timed buff progress bars for the master character, driven by item-effect
 * events from its CharGameController. Start runs InitData, which collects seven bar objects and
 * seven layout positions from named children and subscribes UpItemEffect. Each event either adds
 * or refreshes a buff through AddOneNewBuff, or removes one through DelBuffEffectObj, and then
 * ShowBufAndSort moves the bars that are in use onto consecutive positions. mBuffListUsingData
 * tracks which bar slots are taken, while mShowBuffList maps each shown buff type to its slot in
 * the order the buffs were added.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowBuffProgress : MonoBehaviour {
    private CharGameController mCharGameController;
    /// <summary>
    /// Local positions of the "Position0".."Position6" children; index k is where the k-th visible
    /// bar goes.
    /// </summary>
    private List<Vector3> mProgressPositionList = new List<Vector3>();
    /// <summary>
    /// One entry per bar slot, indexed by slot number, holding the bar object and whether it is
    /// taken.
    /// </summary>
    private List<BuffProgressISUsing> mBuffListUsingData = new List<BuffProgressISUsing>();
    /// <summary>
    /// Shown buffs in the order they were added; index 0 is the oldest and is the first to be
    /// evicted.
    /// </summary>
    private List<BuffUseIndeex> mShowBuffList = new List<BuffUseIndeex>();
    
    /// <summary>
    /// A buff type that is already shown keeps its slot and its bar is restarted with the new time
    /// and image. A new type takes the first free slot, or the oldest shown buff's slot when all
    /// slots are taken.
    /// </summary>
    private void AddOneNewBuff(BufferType bufType, float nTime, int nImgResID)
    {
        bool bHave = false;
        int nBuffObjIndex = 0;

        for( int i = 0; i < mShowBuffList.Count; i++ )
        {
            if( mShowBuffList[i].mBuffType == bufType )
            {
                bHave = true;
                nBuffObjIndex = mShowBuffList[i].nIndex;
                break;
            }
        }

        //更新时间
        if( bHave )
        {
            if( nBuffObjIndex < mBuffListUsingData.Count )
            {
                if( mBuffListUsingData[nBuffObjIndex].mBuffObj != null )
                {
                    StartShowBuff( mBuffListUsingData[nBuffObjIndex].mBuffObj, nTime, nImgResID );
                }
            }
            else
            {
            }
        }
        else
        {
            //找到一个Buff未使用对象显示对象
            int nNoUsingIndex = 0;
            bool bHaveNoUsing = false;
            // Yields the lowest-numbered free slot, so freed slots are reused from the front.
            GetNoUsingBuffObj( ref nNoUsingIndex, ref bHaveNoUsing );

            if( bHaveNoUsing )
            {
                //添加新增加的
                BuffUseIndeex mBuffUsedIndex = new BuffUseIndeex();
                mBuffUsedIndex.mBuffType = bufType;
                mBuffUsedIndex.nIndex = nNoUsingIndex;
                mShowBuffList.Add(mBuffUsedIndex);

                if( nNoUsingIndex < mBuffListUsingData.Count )
                {
                    SetBuffObjIsUsing( nNoUsingIndex, true );
                    StartShowBuff( mBuffListUsingData[nNoUsingIndex].mBuffObj, nTime, nImgResID );
                }
                else
                {
                    UnityEngine.Debug.LogError( string.Format( "---1--Index[{0}]", nNoUsingIndex ) );
                }
            }
            else
            {
                //没有找到未使用对象 则删除使用中的对象

                //取第一个删除 删除第一个挤到最后
                BufferType oldBufType = mShowBuffList[0].mBuffType;
                int nBuffObjIndex1 = mShowBuffList[0].nIndex;;
                mShowBuffList.RemoveAt( 0 );

                BuffUseIndeex mBuffUsedIndex = new BuffUseIndeex();
                mBuffUsedIndex.mBuffType = bufType;
                mBuffUsedIndex.nIndex = nBuffObjIndex1;
                mShowBuffList.Add( mBuffUsedIndex );

                if( nBuffObjIndex1 < mBuffListUsingData.Count )
                {
                    StartShowBuff( mBuffListUsingData[nBuffObjIndex1].mBuffObj, nTime, nImgResID );
                }
                else
                {
                }
            }
        }
    }

    private void StartShowBuff(GameObject buffObj, float nTime, int nImgID)
    {
        if (buffObj == null)
        {
            return ;
        }
       
        BuffProgressUpdate mBuffProgress = buffObj.GetComponent<BuffProgressUpdate>();
        if (mBuffProgress != null)
        {
            mBuffProgress.InitData(nTime, nImgID);
        }
    }

    private void StopShowBuff(GameObject buffObj)
    {
        if (buffObj == null)
        {
            return ;
        }

        BuffProgressUpdate mBuffProgress = buffObj.GetComponent<BuffProgressUpdate>();
        if (mBuffProgress != null)
        {
            mBuffProgress.StopShow();
        }
    }

    private void SetBuffObjIsUsing(int nBuffIndex, bool bUsing)
    {
        if( nBuffIndex >= mBuffListUsingData.Count )
            return;

        mBuffListUsingData[nBuffIndex].bUsing = bUsing;
    }

    private void GetNoUsingBuffObj(ref int nIndex, ref bool bHave)
    {
        bHave = false;
        for( int i = 0; i < mBuffListUsingData.Count; i++)
        {
            if( mBuffListUsingData[i].bUsing == false )
            {
                nIndex = i;
                bHave = true;
                return;
            }
        }
    }

    private void InitData()
    {
        string buffObjName = "ItemProgress";
        // Expects children "ItemProgress0".."ItemProgress6"; any missing child leaves fewer than
        // seven slots.
        for (int i = 0; i < 7; i++ )
        {
            Transform objBuff = transform.FindChild(buffObjName + i);
            
            if (objBuff != null)
            {
                objBuff.gameObject.SetActive( false );
                BuffProgressISUsing newBuffProgressData = new BuffProgressISUsing();
                newBuffProgressData.bUsing = false;
                newBuffProgressData.mBuffObj = objBuff.gameObject;
                mBuffListUsingData.Add( newBuffProgressData );
            }
        }

        string progressPositionName = "Position";
        for (int i = 0; i < 7; i++ )
        {
            Transform objPos = transform.FindChild(progressPositionName + i);

            if (objPos != null)
            {
                mProgressPositionList.Add(objPos.localPosition);
            }
        }

        // With any missing child, the method returns before subscribing, so no buff events are
        // ever shown.
        if (mBuffListUsingData.Count != 7 || mProgressPositionList.Count != 7)
        {
            UnityEngine.Debug.LogError( string.Format("ShowBuffProgress InitData fail") );
            return ;
        }

        mCharGameController = CharacterManager.Instance().GetMaster().GetController() as CharGameController;
        if (mCharGameController != null)
        {
            // OnEnable runs before Start while mCharGameController is still null, so this is the
            // first subscription; later enables subscribe again there.
            mCharGameController.onITemEffect += new CharGameController.ItemEffectEvent(UpItemEffect);
        }
    }

    private void DelBuffEffectObj(BufferType bufType)
    {
        bool bHave = false;
        int nIndex1 = 0;

        // Only the first entry of the type is removed, which matches AddOneNewBuff keeping at most
        // one entry per type.
        for (int j = 0; j < mShowBuffList.Count; j++)
        {
            if (mShowBuffList[j].mBuffType == bufType)
            {
                nIndex1 = mShowBuffList[j].nIndex;
                mShowBuffList.RemoveAt(j);
                bHave = true;
                break;
            }
        }

        if( bHave )
        {
            if( nIndex1 < mBuffListUsingData.Count )
            {
                if( mBuffListUsingData[nIndex1].mBuffObj != null )
                {
                    // Freeing the slot lets GetNoUsingBuffObj hand it out again and drops it from
                    // the layout in ShowBufAndSort.
                    SetBuffObjIsUsing( nIndex1, false );
                    StopShowBuff( mBuffListUsingData[nIndex1].mBuffObj );
                }
            }
            else
            {
            }
        }
        else
        {
            UnityEngine.Debug.LogError( string.Format( "*****-----No[{0}] in mShowBuffList", bufType ) );
        }
    }

    /// <summary>
    /// A time of exactly zero is the removal signal; any other value adds or refreshes the buff and
    /// plays its sound.
    /// </summary>
    private void UpItemEffect(BufferType bufType, float nTime, int imageId)
    {
        if (nTime == 0)
        {
            //del
            DelBuffEffectObj( bufType );

            //show now buff view
            ShowBufAndSort();
        }
        else
        {
            AddOneNewBuff(bufType, nTime, imageId);

            //show now buff view
            ShowBufAndSort();

            //play effect
            AudioMgr.Instance().PlayItemAttackEffectMusic(bufType);
        }
    }

    /// <summary>
    /// Used slots are placed in slot-number order, not in the order they were added, and gaps are
    /// closed up. Example: with slots 0 and 2 in use, slot 0 goes to Position0 and slot 2 to
    /// Position1.
    /// </summary>
    private void ShowBufAndSort()
    {
        //update using buffobj view
        int nIndexVisible = 0;
        for( int i = 0; i < mBuffListUsingData.Count; i++ )
        {
            if( mBuffListUsingData[i].bUsing == true )
            {
                GameObject mUsedObj=mBuffListUsingData[i].mBuffObj;
                if( mUsedObj != null )
                {
                    mUsedObj.transform.localPosition = mProgressPositionList[nIndexVisible];
                    ++nIndexVisible;
                }
            }
        }
    }

    private void OnEnable()
    {
        if( null == mCharGameController ) return;
        mCharGameController.onITemEffect += new CharGameController.ItemEffectEvent(UpItemEffect);
    }

    private void OnDisable()
    {
        if( null == mCharGameController ) return;
        // Unsubscribing on disable stops hidden bars from receiving events until the object is
        // enabled again.
        mCharGameController.onITemEffect -= new CharGameController.ItemEffectEvent(UpItemEffect);
    }
    // Use this for initialization
    void Start () 
    {
        InitData();
    }
}
