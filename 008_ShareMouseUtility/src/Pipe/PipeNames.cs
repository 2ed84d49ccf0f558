/*
 * Holds the two base pipe names that PipeServer matches by substring after appending a process id.
 */
namespace ShareMouseUtility.Pipe
{
    public class PipeNames
    {
        public const string LOGON = @"7934E686-FD07-4653-9544-FA7F3BC4605F";
        public const string DESKTOP = @"55ACDA11-3A32-4E26-8938-F6B17759C796";
        public PipeNames() { }
    }
}
