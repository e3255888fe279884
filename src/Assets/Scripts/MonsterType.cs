//怪物特效ID(MonsterEffect)
public enum MonsterType : uint
{
    MONSTER_FALL = 41,      //下落怪落地
}
