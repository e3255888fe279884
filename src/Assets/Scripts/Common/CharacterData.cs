public class CharacterData
{
    /// <summary>
    /// nAccountID keys CharacterManager's player list. Values below 1000000 are created as a Robot.
    /// </summary>
    public uint nAccountID;
    public string strName;
    public SEX eSex;
    public uint nClothID;
    public uint nTrousersID;
    public uint nHairID;
    public uint nFaceID;
    public uint nWingID;
    public uint nTailID;
    public uint nWeaponID;
    public uint nSpriteID;
	public uint nSuitID;		// 装扮ID
    public WeaponType eWeaponType;
}
