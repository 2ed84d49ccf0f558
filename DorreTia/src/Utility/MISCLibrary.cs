namespace DorreTia.Utility
{
    public static class MISCLibrary
    {
        /// <summary>
        /// Model names (upper case, no maker prefix) supported by the network KVM beside the
        /// supported series. The first commit names none.
        /// </summary>
        public static readonly HashSet<string> WhiteList = new HashSet<string>();
    }
}
