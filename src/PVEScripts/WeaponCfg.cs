/// <summary>
/// Plain weapon config record holding damage and crit coefficients, start and target point strings,
/// effect IDs, bullet resource, flight speed and fire interval, with no logic.
/// </summary>
public class WeaponCfg
{
    public int cfg_AttEffectID;
    public int cfg_TemplateID;
    public int cfg_AttEffectBuff;
    public int cfg_BaseDamage;        //基础伤害
    public int cfg_BaseWeaponDamage;  //武器基础伤害
    public int cfg_DamageUpgradeLvMod;//伤害升级系数
    public int cfg_CritRatioLvMod;    //暴击率升级系数
    public int cfg_CritDamageMod;     //暴击伤害
    public int cfg_CritDamageLvMod; //暴击伤害升级系统

    public string cfg_StartPoint;
    public string cfg_TargetPoint;

    public int cfg_FireEffect;
    public int cfg_HitBossEffect;
    public string cfg_BulletResource;
    public int cfg_Flyspeed;
    public int cfg_FireInterval;
}
