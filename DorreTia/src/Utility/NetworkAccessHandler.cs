namespace DorreTia.Utility
{
    /// <summary>
    /// The user's consent to the program's use of the network (the prompt of the UI's
    /// NetworkAccessHandlerUX).
    /// </summary>
    public static class NetworkAccessHandler
    {
        /// <summary>
        /// The user allowed network data access: the consents after which the UI asks about
        /// telemetry (BasicUI.ShowTelemetry).
        /// </summary>
        public static bool CheckNetworkAvailable()
        {
            DDMUserSettings.NetworkDataAccessState state = DDMUserSettings.getNetworkDataAccess();
            return state == DDMUserSettings.NetworkDataAccessState.Enable
                || state == DDMUserSettings.NetworkDataAccessState.ConsentWithoutSharing;
        }
    }
}
