/*
 * Reposition states: Invalid is zero and the default, followed by State_0, Operative, Inoperative
 * and Selecting.
 */
namespace DDMextension.VelbeBex.RepositionScreensState
{
    public enum Status
    {
        Invalid,
        State_0,
        /// <summary>Operative状態</summary>
        Operative,
        /// <summary>Inoperative状態</summary>
        Inoperative,
        /// <summary>Selecting状態</summary>
        Selecting
    }
}
