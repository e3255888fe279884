/*
 * Moves one PVE weapon shot each frame from the character's start point toward the boss hit point,
 * or toward a fixed point ahead when there is no hit point, and deals damage on arrival.
 * Initialize parks the shot under the stack transform, fire launches it by enabling the component,
 * and Update moves it. When the shot arrives, Update calls HitBoss, may send the shot back to the
 * start point, and then parks and disables it.
 */
using UnityEngine;

//PVE武器的一发攻击: 从角色开火点飞向Boss的受击点, 击中后扣Boss血; enabled表示正在使用
public class PVEWeapon : MonoBehaviour
{
    /// <summary>
    /// Supplies the fly speed, the attack effect ID and every damage term read by Update and
    /// HitBoss.
    /// </summary>
    private WeaponCfg m_WeaponCfg;
    private int m_BuffDamage;
    private Transform m_StartPt;
    private Transform m_BossHitPt;
    private Transform m_StackTransform;
    private PVEBossController m_BossController;
    /// <summary>
    /// Distance along z from the start point to the fallback target that fire computes.
    /// </summary>
    private float m_RelativeDistance;

    //没有受击点时的目标位置
    private Vector3 m_TargetPos;
    //尸体拖刀类,激光武器类击中后收回
    private bool m_Back = false;

    /// <summary>
    /// Must run before fire, because Update reads m_WeaponCfg, m_StartPt and m_StackTransform
    /// without null checks.
    /// </summary>
    public void Initialize(WeaponCfg cfg, int buffDamage, Transform startPt, Transform bossHitPt, Transform stackTransform, PVEBossController bossController, float relativeDistance)
    {
        m_WeaponCfg = cfg;
        m_BuffDamage = buffDamage;
        m_StartPt = startPt;
        m_BossHitPt = bossHitPt;
        m_StackTransform = stackTransform;
        m_BossController = bossController;
        m_RelativeDistance = relativeDistance;

        transform.parent = m_StackTransform;
        transform.position = m_StackTransform.position;
    }

    //dir: 角色朝向(z方向)
    public void fire(float dir)
    {
        transform.position = m_StartPt.position;
        // Example: a start z of 5, dir -1 and a distance of 10 give a fallback target at z -5.
        m_TargetPos = m_StartPt.position + new Vector3(0, 0, dir * m_RelativeDistance);
        m_Back = false;
        // Enabling the component is what starts Update moving the shot.
        enabled = true;
    }

    void Update()
    {
        // The target is chosen again every frame, so an outgoing shot follows a boss hit point
        // that moves.
        Vector3 target;
        if (m_Back)
        {
            target = m_StartPt.position;
        }
        else if (m_BossHitPt != null)
        {
            target = m_BossHitPt.position;
        }
        else
        {
            target = m_TargetPos;
        }

        // Example: a speed of 20 and a deltaTime of 0.05 give a step of 1, so a shot 3 units away
        // needs three frames and arrives on the third.
        float step = m_WeaponCfg.cfg_Flyspeed * Time.deltaTime;
        Vector3 offset = target - transform.position;
        if (offset.magnitude > step)
        {
            transform.position += offset.normalized * step;
            return;
        }
        // Snapping to the target when it is within one step keeps the shot from overshooting it.
        transform.position = target;

        if (!m_Back)
        {
            // Damage is dealt only when the shot arrives on its way out; m_Back stays true on the
            // way back, so the shot cannot hit twice.
            HitBoss();
            if (m_WeaponCfg.cfg_AttEffectID == 1 || m_WeaponCfg.cfg_AttEffectID == 3)
            {
                // Shots with effect IDs 1 and 3 go back to m_StartPt first, and their next arrival
                // goes on to the parking code below.
                m_Back = true;
                return;
            }
        }

        //回到预载栈
        transform.position = m_StackTransform.position;
        // Disabling stops Update until the next call to fire.
        enabled = false;
    }

    private void HitBoss()
    {
        // Without a boss controller the shot deals no damage but finishes its flight as usual.
        if (m_BossController == null)
        {
            return;
        }

        //武器伤害: 基础伤害 + 武器伤害(随武器升级) + 关卡BUFF
        int level = 0;
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            level = master.GetEquipmentUpgradeMaxLevel(EItemType.IT_WEAPON);
        }
        // Example: a base of 10, a weapon damage of 5, an upgrade mod of 2 at level 3 and a buff
        // of 4 give 10+5+6+4 = 25.
        int damage = m_WeaponCfg.cfg_BaseDamage + m_WeaponCfg.cfg_BaseWeaponDamage + m_WeaponCfg.cfg_DamageUpgradeLvMod * level + m_BuffDamage;

        //暴击
        bool critical = Random.Range(0, 100) < m_WeaponCfg.cfg_CritRatioLvMod * level;
        // Random.Range(0,100) returns 0 to 99, so a ratio mod of 5 at level 3 gives a 15% chance,
        // and level 0 never crits.
        if (critical)
        {
            // The crit bonus is added to the total rather than multiplying it.
            damage += m_WeaponCfg.cfg_CritDamageMod + m_WeaponCfg.cfg_CritDamageLvMod * level;
        }

        m_BossController.HitBoss(damage, m_WeaponCfg.cfg_AttEffectID, critical, (uint)m_WeaponCfg.cfg_HitBossEffect);
    }
}
