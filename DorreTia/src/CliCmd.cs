namespace DorreTia
{
    /// <summary>
    /// One command of the command line: its name and its parameters as typed.
    /// </summary>
    public class CliCmd
    {
        public string Cmd { get; set; } = "";
        public List<string> Params { get; set; } = new List<string>();

        /// <summary>The nth parameter, or null when there are fewer.</summary>
        public string GetNthParam(int n)
        {
            return Params != null && n >= 0 && n < Params.Count ? Params[n] : null;
        }
    }
}
