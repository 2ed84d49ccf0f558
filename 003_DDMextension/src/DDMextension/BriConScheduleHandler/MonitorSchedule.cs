using DorreTia.Utility;

namespace DDMextension.BriConScheduleHandler
{
    class MonitorSchedule
    {
        public string Model { get; set; }
        public string ServiceTag { get; set; }
        public ModelSeries Series { get; set; }
        public BriConSchedule BriConSchedule { get; set; }
        public bool IsSupportSchedule { get; set; } = false;
        /// <summary>
        /// Brightness, contrast and sync default to enabled, and HDR defaults to off, until a
        /// setter changes them.
        /// </summary>
        private bool isBriEnabled = true;
        private bool isConEnabled = true;
        private bool isSyncEnabled = true;
        private bool isHDREnabled = false;
        public bool IsLimitSW { get; set; }
        

        /// <summary>
        /// A missing BriConSchedule counts as disabled.
        /// </summary>
        public bool GetIsEnabled()
        { return BriConSchedule?.IsEnabled ?? false; }

        /// <summary>
        /// Sync holds only when it is both allowed by isSyncEnabled and set on the schedule. A null
        /// schedule gives false.
        /// </summary>
        public bool GetIsSync()
        {
            if (GetIsSyncEnabled()) 
                return BriConSchedule?.IsSync ?? false;
            
            return false;
        }

        public bool GetIsSupportSchedule()
        { return IsSupportSchedule; }

        public bool GetIsConEnabled()
        { return isConEnabled; }

        public bool GetIsBriEnabled()
        { return isBriEnabled; }

        public void SetIsConEnabled(bool b)
        { isConEnabled = b; }

        public void SetIsBriEnabled(bool b) 
        { isBriEnabled = b; }

        public void SetIsLimitSW(bool b)
        {IsLimitSW = b; }

        public bool GetIsLimitSW()
        { return IsLimitSW; }

        /// <summary>
        /// A null argument restores the default of true instead of disabling sync.
        /// </summary>
        public void SetIsSyncEnabled(bool? b)
        { isSyncEnabled = b ?? true; }

        public bool GetIsSyncEnabled()
        { return isSyncEnabled; }

        public void SetIsHDREnabled(bool b)
        { isHDREnabled = b; }

        public bool GetIsHDREnabled()
        { return isHDREnabled; }

        /// <summary>
        /// The schedule can drive this monitor's brightness: it reports brightness (VCP 10) and the
        /// F2 state leaves brightness enabled.
        /// </summary>
        public bool CheckIfPlatinumArchitectureWorks()
        { return GetIsSupportSchedule() && GetIsBriEnabled(); }

        /// <summary>
        /// The schedule can drive this monitor's contrast: the F2 state leaves contrast unlocked.
        /// </summary>
        public bool CheckIfF2IsConnected()
        { return GetIsSupportSchedule() && GetIsConEnabled(); }

        /// <summary>
        /// Windows' advanced colour (HDR) is on for the monitor, so no schedule value is written.
        /// </summary>
        public bool CheckIfDitheringOn()
        { return GetIsHDREnabled(); }


    }
}
