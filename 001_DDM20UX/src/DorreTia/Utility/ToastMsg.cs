namespace DDM2._0_UX.DorreTia.Utility
{
    /// <summary>
    /// The title of a toast (ToastHandler.ShowToast(ToastTitle, ToastMsg)).
    /// </summary>
    public enum ToastTitle
    {
        CONNECT_FAIL,
        /// <summary>The tray's click while no monitor was found (NotifyIconHandler.cs:388): the monitors can't be reached.</summary>
        MCCSFail = CONNECT_FAIL,
        CONNECT_MSG,
        New_Version_Available,
        UpdateAvailable = New_Version_Available, // BasicUI.xaml.cs:1205,1215, the update check's toast
        NetworkKvmForbidEvent,
    }

    /// <summary>
    /// The text of a toast, and the action (the toast's "action" argument) its click reports to
    /// ToastHandler.CheckInput.
    /// </summary>
    public enum ToastMsg
    {
        CONNECT_FAIL,
        MonitorNotFoundEx = CONNECT_FAIL, // NotifyIconHandler.cs:388,591 with MCCSFail
        DDM15_CANUPGRADE,
        DDM15_CANUNINSTALL,
        ALL_NOT_SUPPORT_DDM_20,
        New_Version_Available_Content,
        UpdateAvailable = New_Version_Available_Content, // BasicUI.xaml.cs:1215
        New_Version_Available_Content_CLICK_HERE_BUTTON,
        New_Version_Available_Content_CLICK_WHOLE_TOAST,
        urgentUpdateNotification,
        UpdateCrititcalDetect = urgentUpdateNotification, // BasicUI.xaml.cs:1205, a critical update
        WRONG_CLUSTERS,
        NetworkKvmResumeFail = WRONG_CLUSTERS, // SKvmUIControlHandler.cs:341 shows the "ResumeFail" notice WRONG_CLUSTERS shows
        NetworkKvmEnterPinLocked,
        NetworkKvmForbidPinTrial = NetworkKvmEnterPinLocked, // SKvmUIControlHandler.cs:590, the PIN lockout ToastHandler shows as NetworkKvmEnterPinLocked
        NetworkKvmUDPLocked,
        NetworkKvmForbidUDP = NetworkKvmUDPLocked, // SKvmUIControlHandler.cs:606, the UDP lockout
        NetworkKvmKeyExpiredWarning,
        ToastMsg_RESTART,
        LaunchNetworkSecuryCommPage,
        NotificationCenterResponse,
        UPDATE_REBOOT,
        UpdateNow = UPDATE_REBOOT, // the "now" button of the command line's firmware update toast (BasicUI.xaml.cs:1700)
        UpdateLater,
        FoundNewMonitor,
        TOAST_MMS_IMPORT_YES,
        TOAST_MMS_IMPORT_NO,
        CompletedCancel,
        ApplicationSettingsExportIsFailed,
        ApplicationSettingsExportSucceed,
        ApplicationSettingsHasNotifiedTheSameServiceTagNo,
        ApplicationSettingsHasNotifiedTheSameServiceTagYes,
        ApplicationSettingsImport2Cancel,
        ApplicationSettingsImport2NO,
        ApplicationSettingsImport2YES,
        ApplicationSettingsImportCancelClicked,
        ApplicationSettingsImportCleanEasyMemorySettings,
        ApplicationSettingsImportIsDone,
        ApplicationSettingsImportIsFailed,
        ApplicationSettingsImportOKClicked,
    }
}
