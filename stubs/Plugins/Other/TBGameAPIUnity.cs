// Replacement for the Tongbu SDK's TBGameAPIUnity (outside plug-in), written from the game's calls: the platform is not here, only its enum.
public static class TBGameAPIUnity
{
    public enum TBLeavedPlatformType
    {
        TBLeavedPlatformTypeCancel,
        TBLeavedPlatformTypeLocalLoginFail,
        TBLeavedPlatformTypeTokenInvaild,
        TBLeavedPlatformTypeForceLogout,
    }
}
