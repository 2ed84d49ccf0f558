namespace DDM2._0_UX
{
    /// <summary>
    /// Constants the program's parts share.
    /// </summary>
    public static class GlobalConstant
    {
        /// <summary>
        /// What the command line does after a command has run and been recorded: nothing, end the
        /// program, end it with exit code 1, or start it again.
        /// </summary>
        public enum ExtraAction
        {
            None,
            DDM_Exit,
            DDM_ExitCode1,
            DDM_ForceRestart,
        }
    }
}
