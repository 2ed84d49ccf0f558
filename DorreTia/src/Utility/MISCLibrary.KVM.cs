namespace DorreTia.Utility
{
    public static partial class MISCLibrary
    {
        /// <summary>
        /// Takes out of a name the user typed (a PC's or an input's) the control characters and
        /// those a file name can't hold; true when there were some.
        /// </summary>
        public static bool FilterSpecialCharacter(ref string text)
        {
            if (text == null)
                return false;
            string filtered = new string(text.Where(c => !char.IsControl(c) && Array.IndexOf(Path.GetInvalidFileNameChars(), c) < 0 && "\\/:*?\"<>|".IndexOf(c) < 0).ToArray());
            bool found = filtered.Length != text.Length;
            text = filtered;
            return found;
        }
    }
}
