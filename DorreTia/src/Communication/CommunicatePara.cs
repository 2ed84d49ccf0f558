namespace DorreTia.Communication
{
    /// <summary>What a hotkey box's hotkeyCommunicate message (Param2) carries: SendSetting, the box's new keys.</summary>
    public enum CommunicatePara
    {
        SendSetting,
    }
}
