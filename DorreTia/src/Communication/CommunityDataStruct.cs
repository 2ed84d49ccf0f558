namespace DorreTia.Communication
{
    /// <summary>
    /// A message between the program's parts: named values, with the job under "Job".
    /// </summary>
    public class CommunityDataStruct
    {
        /// <summary>The values; empty in a reply no handler filled.</summary>
        public Dictionary<string, object> Value { get; set; } = new Dictionary<string, object>();

        public void AddVal(string key, object val)
        {
            if (Value == null) Value = new Dictionary<string, object>();
            Value[key] = val;
        }
    }
}
