namespace DorreTia.Communication
{
    /// <summary>
    /// A message of one job and its parameters, as ClassMessage sends it: a CommunityDataStruct
    /// whose "Job" is TargetJob.Message and whose "MsgJob", "Param1", "Param2" and "Object" hold
    /// the message's own job and parameters.
    /// </summary>
    public class MessageObject
    {
        public const string JobKey = "MsgJob", Param1Key = "Param1", Param2Key = "Param2", ObjectKey = "Object";

        public TargetJob job;
        public int param1;
        public int param2;
        public object obj;

        /// <summary>
        /// Reads a message; false when it carries no message job. Missing parameters read as 0 and null.
        /// </summary>
        public static bool parseMessage(CommunityDataStruct data, out MessageObject message)
        {
            message = null;
            Dictionary<string, object> values = data?.Value;
            if (values == null || !values.TryGetValue(JobKey, out object job) || job == null)
                return false;
            try
            {
                message = new MessageObject
                {
                    job = (TargetJob)Convert.ToByte(job),
                    param1 = values.TryGetValue(Param1Key, out object p1) && p1 != null ? Convert.ToInt32(p1) : 0,
                    param2 = values.TryGetValue(Param2Key, out object p2) && p2 != null ? Convert.ToInt32(p2) : 0,
                    obj = values.TryGetValue(ObjectKey, out object o) ? o : null,
                };
                return true;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                Logger.LogLine(LogLevel.ERROR, "[MessageObject] unreadable message: " + ex.Message);
                return false;
            }
        }

        internal CommunityDataStruct ToData()
        {
            CommunityDataStruct data = new CommunityDataStruct();
            data.AddVal("Job", TargetJob.Message);
            data.AddVal(JobKey, job);
            data.AddVal(Param1Key, param1);
            data.AddVal(Param2Key, param2);
            data.AddVal(ObjectKey, obj);
            return data;
        }
    }
}
