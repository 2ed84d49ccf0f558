using DorreTia.Communication;
using DorreTia.UISetting;

namespace DorreTia
{
    /// <summary>
    /// The update choices the installer (ddm.ini, UserInputCLI) and the command line make.
    /// </summary>
    public partial class CLI
    {
        /// <summary>
        /// Turns the program's own look for software and firmware updates off (true) or on
        /// (false), and tells the engine; a locked update stays off.
        /// </summary>
        public static void Noupdate(bool noUpdate)
        {
            PersonalizeSetting setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            setting.bAutoCheckUpdate = !noUpdate;
            setting.SaveAutoCheckUpdate();
            SendAutomaticUpdate(!noUpdate && !setting.BlockUserUpdate);
        }

        /// <summary>
        /// Locks (true) or unlocks (false) updates: a locked program neither looks for updates
        /// nor lets the user look for one or turn the look on (SettingPage reads BlockUserUpdate); the
        /// user's own choice (bAutoCheckUpdate) is kept and applies again once unlocked.
        /// </summary>
        public static void Lockupdate(bool lockUpdate)
        {
            PersonalizeSetting setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            setting.BlockUserUpdate = lockUpdate;
            setting.SaveBlockUserUpdate();
            SendAutomaticUpdate(!lockUpdate && setting.bAutoCheckUpdate);
        }

        /// <summary>The engine's automatic update check on or off, without a check now (as NetworkAccessHandlerUX sends it).</summary>
        private static void SendAutomaticUpdate(bool enable)
        {
            CommunityDataStruct data = new CommunityDataStruct();
            data.AddVal("Job", (byte)TargetJob.AutomaticupdateOpt);
            data.AddVal("Enable", enable);
            data.AddVal("Now", false);
            MessageBroker.Request(data);
        }
    }
}
