/// <summary>
/// Path pieces for avatar prefabs. The prefixes that end in a dash are meant to have a suffix
/// appended directly to them.
/// </summary>
public class CharacterConfig
{
    public static readonly string s_strMaleRoot = "Avatar/Prefabs/Male";
    public static readonly string s_strFemaleRoot = "Avatar/Prefabs/Female";

    public static readonly string s_strCloth = "-Cloth-";
    public static readonly string s_strTrousers = "-Trousers-";
    public static readonly string s_strHair = "-Hair-";
    public static readonly string s_strFace = "-Face-";
	public static readonly string s_strSuit = "-Suit-";

    public static readonly string s_strWingPath = "Avatar/Prefabs/Wing-";
    public static readonly string s_strTailPath = "Avatar/Prefabs/Tail-";
    public static readonly string s_strWeaponPath = "Avatar/Prefabs/Weapon-";
    public static readonly string s_strSpritePath = "Avatar/Prefabs/Spirit-";
}
