using System;

namespace DDMextension.Utility.Cli
{
    public enum CliStatusCode
    {
        /// <summary>
        /// Int32.MinValue marks no result, distinct from every real code including UnknowFailure at
        /// -1.
        /// </summary>
        None = Int32.MinValue,
        /// <summary>未知原因的錯誤</summary>
        UnknowFailure = -1,

        /// <summary>
        /// Zero is success; positive values are known failure kinds and negative ones unknown.
        /// </summary>
        Success = 0,
        /// <summary>指令無效</summary>
        InvalidCommand = 1,
        /// <summary>參數無效</summary>
        InvalidParameter = 2,
        /// <summary>前一個Index無效(其原因是和指令Call types 相對應不上)</summary>
        InvalidPreIndex = 3,
        /// <summary>執行失敗..</summary>
        ExecuteFailure = 4,
        /// <summary>已知原因的其他錯誤</summary>
        OtherFailure = 5,
        /// <summary>執行</summary>
        Failed = 6,

        // The names the command line (001 CmdBackground.cs) gives the same codes.
        ECG2_Occur_No_Error = Success,
        ECG2_InvalidParameter = InvalidParameter,
        INVALID_MONITOR_OR_INDEX = InvalidPreIndex,
        /// <summary>No monitor has the service tag asked for.</summary>
        ECG2_InvalidServicetag = 7,
        /// <summary>The program's window could not take the command in time (CmdBackground.cs:518).</summary>
        ECG2_DDMFormatIsBusy = 8,
    }
}
