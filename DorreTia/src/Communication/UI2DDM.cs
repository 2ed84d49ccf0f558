namespace DorreTia.Communication
{
    /// <summary>
    /// The start's notices (App.OnStartup), sent as a "Job" byte like TargetJob's: RunOnce to the
    /// engine (Type "RunOnce" on the first launch, "Run" on each), and, once the monitors are
    /// known, ExCon_Startup to the UI's receivers: the start's Easy Arrange profiles (BasicUI
    /// applies them when Windows started the program).
    /// </summary>
    public static class UI2DDM
    {
        public enum DDM2UI : byte
        {
            RunOnce = TargetJob.RunOnce,
            ExCon_Startup = TargetJob.LaunchEAProfileAtStartup,
        }
    }
}
