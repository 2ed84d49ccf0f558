namespace DorreTia.Communication
{
    /// <summary>
    /// The names of the values a CommunityDataStruct carries.
    /// </summary>
    public static class DataNameVal
    {
        /// <summary>The job of the message.</summary>
        public const string TargetJob = "Job";
    }
}
