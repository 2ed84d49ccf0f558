namespace DDMextension.BriConScheduleHandler
{
    /// <summary>
    /// Runs the brightness/contrast schedules of the monitors.
    /// </summary>
    public class BriConScheduleHandler
    {
        private static BriConScheduleHandler INSTANCE;

        public static BriConScheduleHandler GetInstance()
        {
            return INSTANCE ??= new BriConScheduleHandler();
        }

        public void DoJob(object[] job)
        {
            throw new NotImplementedException("schedule");
        }
    }
}
