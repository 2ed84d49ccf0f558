using DorreTia.Communication;

namespace DorreTia
{
    /// <summary>
    /// The in-process bus between the program's UI and its engine. A request for the engine goes
    /// to every handler on RecieveRequestEvent, which may fill the reply; a message for the UI
    /// goes to every handler on RecieveNotifyEvent (the engine's handler passes it to the UI's
    /// receivers).
    /// </summary>
    public static class MessageBroker
    {
        public delegate void RecieveRequestHandler(CommunityDataStruct request, ref CommunityDataStruct reply);
        public static event RecieveRequestHandler RecieveRequestEvent;

        public delegate void RecieveNotifyHandler(CommunityDataStruct message);
        public static event RecieveNotifyHandler RecieveNotifyEvent;

        /// <summary>The Easy Arrange layout changed: each zone overlay rebuilds its zones.</summary>
        public delegate void EAGridHandler();
        public static event EAGridHandler EAGridEvent;

        public static void UpdateEAGrid()
        {
            EAGridEvent?.Invoke();
        }

        /// <summary>
        /// Hands the request to each engine handler in turn and returns the reply they filled; a
        /// handler that throws is logged and the others still run.
        /// </summary>
        public static CommunityDataStruct Request(CommunityDataStruct request)
        {
            CommunityDataStruct reply = new CommunityDataStruct();
            RecieveRequestHandler handlers = RecieveRequestEvent;
            if (handlers == null)
                return reply;
            foreach (RecieveRequestHandler handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(request, ref reply);
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.ERROR, "[MessageBroker] request handler: " + ex);
                }
            }
            return reply ?? new CommunityDataStruct();
        }

        /// <summary>
        /// Hands a message to each UI-side handler; a handler that throws is logged.
        /// </summary>
        public static void Notify(CommunityDataStruct message)
        {
            RecieveNotifyHandler handlers = RecieveNotifyEvent;
            if (handlers == null)
                return;
            foreach (RecieveNotifyHandler handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(message);
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.ERROR, "[MessageBroker] notify handler: " + ex);
                }
            }
        }
    }
}
