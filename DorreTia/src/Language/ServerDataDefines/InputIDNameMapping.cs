namespace DorreTia.Language.ServerDataDefines
{
    /// <summary>An input (its input select value) and the name shown for it, as the input lists bind them.</summary>
    public class InputIDNameMapping
    {
        public int inputID { get; set; }
        public string displayName { get; set; }
    }
}
