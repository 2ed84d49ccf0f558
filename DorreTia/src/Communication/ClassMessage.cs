namespace DorreTia.Communication
{
    /// <summary>
    /// Sends a job with two numbers and an object, to the engine (sendMessage2Winform) or to the
    /// UI (sendMessage2WPF), over the MessageBroker.
    /// </summary>
    public static class ClassMessage
    {
        /// <summary>
        /// What a TargetJob.Message carries in its first parameter.
        /// </summary>
        public enum param1Type
        {
            SmartHDREnabled,
            NotInHDRMode,
            UnableToChangeColorPreset,
        }

        public static void sendMessage2Winform(TargetJob job, int param1, int param2, object obj = null)
        {
            MessageBroker.Request(new MessageObject { job = job, param1 = param1, param2 = param2, obj = obj }.ToData());
        }

        public static void sendMessage2WPF(TargetJob job, int param1, int param2, object obj = null)
        {
            MessageBroker.Notify(new MessageObject { job = job, param1 = param1, param2 = param2, obj = obj }.ToData());
        }
    }
}
