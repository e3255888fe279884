// string ids (cfg_string.xml) of the skill and gem message box texts
public enum LanguageId
{
    SkillManagerFormat1 = 4001,
    SkillManagerFormat2 = 4002,
    SkillManagerFormat3 = 4003,
    SkillManagerFormat4 = 4004,
    SkillManagerFormat5 = 4005,
    SkillManagerFormat6 = 4006,
    SkillManagerAddGemUI = 4007,
    SkillManagerBuyGem2 = 4008,
    SkillManagerUpdateSkillTip1 = 4009,
    SkillManagerUpdateSkillTip2 = 4010,
    SkillManagerUIGoldNotEnough = 4011,
    SkillManagerUIRMBNotEnough = 4012,
};
