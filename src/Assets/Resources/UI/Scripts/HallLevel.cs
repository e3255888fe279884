/*
 * Keeps a level label, an experience percentage and a slider in step with the master. Awake caches
 * the master and the top level, then fills the widgets; while the component is enabled, both
 * experience and level change events redraw them through Set.
 */
using UnityEngine;

public class HallLevel : MonoBehaviour 
{
    public UILabel LevelNum;
    public UILabel EXPprogress;
    public UISlider LevelBar;

    private Master master;
    /// <summary>
    /// Top level from SkillManager; at this level, experience above the requirement shows as Max.
    /// </summary>
    private byte m_maxlevel;

	private void Awake ()
    {
        master = CharacterManager.Instance().GetMaster();

        // Missing references are only logged; Set checks them again before drawing.
        if (!master || !LevelNum || !LevelBar || !EXPprogress)
        {
            Debug.LogError("Halll Level null");
        }

        m_maxlevel = SkillManager.Instance().MaxExpLevel();
        Set();
	}

    /// <summary>
    /// Handlers are added on enable and removed on disable, so a disabled widget gets no updates
    /// and repeated enables do not stack handlers.
    /// </summary>
    private void OnEnable()
    {
        if (master != null)
        {
            master.OnExpChange += OnExpChange;
            master.OnLevelChange += OnLevelChange;
        }
    }

    private void OnDisable()
    {
        if (master != null)
        {
            master.OnExpChange -= OnExpChange;
            master.OnLevelChange -= OnLevelChange;
        }
    }

    private void OnExpChange(uint v)
    {
        Set();
    }

    private void OnLevelChange(byte v)
    {
        Set();
    }

    private void Set()
    {
        if (master && LevelNum && LevelBar)
        {
            byte levelValue = master.GetLevel();
            LevelNum.text = levelValue.ToString();

            // Progress is current experience divided by MaxExp for the next level; for example,
            // 150 of 600 gives 0.25, shown as 25.00%. A zero requirement shows 0%.
            byte l = (byte)(levelValue + 1);
            uint intValue1 = SkillManager.Instance().MaxExp(l);
            uint intValue2 = master.GetMasterExp();
            float floatValue;
            // The bar is full and labelled Max only at the top level, with experience above the
            // requirement.
            if (levelValue == m_maxlevel && intValue2 > intValue1)
            {
                floatValue = 1;
                EXPprogress.text = "Max";
            }
            else
            {
                if (intValue1 > 0)
                {
                    floatValue = (float)intValue2 / (float)intValue1;
                }
                else
                {
                    floatValue = 0f;
                }

                float vv = floatValue * 100;
                EXPprogress.text = string.Format("{0}%", vv.ToString("#0.00"));
            }

            LevelBar.value = floatValue;
        }
    }
}
