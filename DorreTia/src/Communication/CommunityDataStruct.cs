namespace DorreTia.Communication
{
    /// <summary>
    /// A message between the program's parts: named values, with the job under "Job".
    /// </summary>
    public class CommunityDataStruct
    {
        public Dictionary<string, object> Value { get; set; }

        public void AddVal(string key, object val)
        {
            if (Value == null) Value = new Dictionary<string, object>();
            Value[key] = val;
        }
    }
}
