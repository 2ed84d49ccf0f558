namespace DorreTia.Communication
{
    /// <summary>
    /// The start's notices (App.OnStartup): RunOnce to the engine (Type "RunOnce" on the first
    /// launch, "Run" on each) and ExCon_Startup to the UI's receivers. They go out as a "Job"
    /// byte like TargetJob's.
    /// </summary>
    public static class UI2DDM
    {
        public enum DDM2UI : byte
        {
            RunOnce = TargetJob.RunOnce,
            ExCon_Startup = TargetJob.ExCon_Startup,
        }
    }
}
