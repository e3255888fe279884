/// <summary>
/// Event kinds numbered 1 to 9 as bytes. EventConfig stores its type as a raw byte, so it must be
/// cast to compare with these members.
/// </summary>
public enum EvenType : byte
{
    EVENT_ADD_SKILL = 1,
    EVENT_ADD_ITEM = 2,
    EVENT_OPEN_ONE_MODE = 3,
    EVENT_OPEN_TWO_MODE = 4,
    EVENT_OPEN_THREE_MODE = 5,
    EVENT_OPEN_TEAM_MODE = 6,
    EVENT_OPEN_GEM_SYSTEMS = 7,
    EVENT_OPEN_PVE = 8,
    EVENT_OPEN_CREATE_ROOM = 9,//一键创建房间
};
public struct EventConfig
{
    public byte cfg_EventID;
    public byte cfg_Level;
    public byte cfg_EventType;
    public int cfg_Value;
};
