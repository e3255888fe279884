/*
 * Effect whose type comes from its skill config: GetBufferType maps the config's integer cfg_Type
 * onto the matching skill buffer type.
 */
using UnityEngine;

public class SkillBuffer : Buffer
{
    public SkillConfig cfg
    {
        get;
        set;
    }

    public override BufferType GetBufferType()
    {
        // Any cfg_Type outside the three listed skills falls back to BUF_SKILL_QUMOAOYI, so this
        // value also covers unknown types.
        BufferType ret = BufferType.BUF_SKILL_QUMOAOYI;
        // cfg must be assigned before this is called, because cfg_Type is read from it directly.
        switch (cfg.cfg_Type)
        {
            case ((int)SkillType.SKILL_QUMOAOYI):
                {
                    ret = BufferType.BUF_SKILL_QUMOAOYI;
                }
                break;
            case ((int)SkillType.SKILL_LINGHUNJUEXING):
                {
                    ret = BufferType.BUF_SKILL_LINGHUNJUEXING;
                }
                break;
            case ((int)SkillType.SKILL_TANLANZHIXIN):
                {
                    ret = BufferType.BUF_SKILL_TANLANZHIXIN;
                }
                break;
        }
        return ret;
    }
}
