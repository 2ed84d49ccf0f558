namespace DorreTia.Communication
{
    /// <summary>
    /// The process-wide channel between the program's parts: Send hands the message to every
    /// receiver registered on RecieveEvent.
    /// </summary>
    public class ClassApp2AppCommunication
    {
        private static readonly ClassApp2AppCommunication INSTANCE = new ClassApp2AppCommunication();

        public static ClassApp2AppCommunication GetInstance()
        {
            return INSTANCE;
        }

        public delegate void RecvDataHandler(CommunityDataStruct args);
        public event RecvDataHandler RecieveEvent;

        public void Send(CommunityDataStruct data)
        {
            RecvDataHandler receivers = RecieveEvent;
            if (receivers == null)
            {
                Logger.LogLine(LogLevel.Log_Always, "[App2App] no receiver for the message");
                return;
            }
            foreach (RecvDataHandler receiver in receivers.GetInvocationList())
            {
                try
                {
                    receiver(data);
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.Log_Always, "[App2App] receiver exception: " + ex);
                }
            }
        }
    }
}
