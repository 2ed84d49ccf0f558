namespace DDMextension.Utility.ColorManagement
{
    /// <summary>
    /// Keeps the monitors' colour profiles installed.
    /// </summary>
    public class ColorManagement
    {
        public static string ICC_PROFILE_FOLDER => throw new NotImplementedException("icc");

        public void OnTimerExpire()
        {
            throw new NotImplementedException("icc");
        }

        public void MonitorDetectFinish()
        {
            throw new NotImplementedException("icc");
        }
    }
}
