/// <summary>
/// Combo speed-up config record, whose byte fields limit speed values to 0 to 255.
/// </summary>
public struct ComboSpeedupData
{
    public int cfg_OnceCombo;
    public int cfg_SpeedTime;
    public byte cfg_AddSpeed;
    public byte cfg_SpeedMax;
};
