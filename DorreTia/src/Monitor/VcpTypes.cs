namespace DorreTia.Monitor
{
    /// <summary>
    /// MCCS VCP codes (the monitor's DDC/CI feature codes). Callers name one code under several
    /// spellings, so those members share a value; each value is the code byte itself.
    /// </summary>
    public enum VcpTypes : byte
    {
        // MCCS restore factory defaults; import skips it with the other reset codes.
        factoryResetFactoryDefault = 0x04,
        // MCCS restore factory luminance/contrast defaults: the brightness page's reset button.
        RestoreFactoryLuminanceContrast = 0x05,

        // MCCS colour temperature request; KELVIN_STEP is its twin in B/BS.cs.
        VcpColorTemperature = 0x0C,
        VCP_DDM_CLI_KELVIN_STEP = 0x0C,

        // Brightness: caps "10" checked before the reads (ClassMessageBroker, BC page).
        Brightness = 0x10,
        VcpBrightness = 0x10,
        BRIGHTNESS = 0x10,
        VCP_BRIGHTNESS = 0x10,
        BrightnessSettings = 0x10,
        Luminance = 0x10,
        LuminanceControl = 0x10,
        VCP_BACKLIGHT_CTL = 0x10,

        // Contrast: caps "12" checked before the reads.
        Contrast = 0x12,
        VcpContrast = 0x12,
        VCP_CONTRAST = 0x12,
        ContrastSettings = 0x12,
        NVContrast = 0x12,

        // MCCS select colour preset; DisplayPresetSelect writes the VCP14 table.
        ColorPreset = 0x14,
        DisplayPresetSelect = 0x14,
        VcpColorPresetForNonPerformance = 0x14,
        VCP_SELECT_COLOR_PRESET = 0x14,

        // Input select: "0x60/96" (expKVMUCUSB); import reads it for code 0x60.
        InputSource = 0x60,
        InputSelect = 0x60,
        vcpInputSelect = 0x60,
        InputSourceNow = 0x60,
        ResolutionPxP = 0x60,
        // Main window's input, as InputSource in the twin pages (ClassMessageBroker checks "EA").
        OnScreenDisplay = 0x60,
        // Its value goes to IsVCP60HHLLSame; the log line says 0xE0.
        Active_Control = 0x60,

        AudioSpeakerVolume = 0x62,
        AudioMuteOrScreenBlank = 0x8D,

        // Triggers onOSDRotated; MCCS screen orientation. VcpInputSource is the twin's name.
        VCP_OSD_ROTATION = 0xAA,
        VcpInputSource = 0xAA,

        // DisplayModes: MCCS display mode; BlackToneHDR writes the VCPDC table.
        DisplayModes = 0xDC,
        BlackToneHDR = 0xDC,

        // Colour preset: values checked against caps "E2", and looked up in VCPE2.
        VcpColorPreset = 0xE2,
        SdrCurrentInputColor = 0xE2,
        NVRAM_Status = 0xE2,
        PresetMode = 0xE2,
        VcpPresetMode = 0xE2,

        // No line gives the code (USB-C prioritization, written 0xF8FF to query).
        KVM = 0xE3,

        // PIP/PBP video swap: 0xF000 | (s1 << 4) | s2, as 002's PipPbpVideoSwap.
        VideoSwap = 0xE5,
        ImageProfile = 0xE5,
        PortUSB_KVM_0xE5 = 0xE5,

        // USB upstream: caps "E7"; "set VCPE7=0xFF00" logged before the 0xFF00 writes.
        USBUpStreamAssociationToInput = 0xE7,
        KVMUsbForNonDome = 0xE7,
        EmbeddedPIPB = 0xE7,
        USBSelect = 0xE7,
        // Written 0xFF01-0xFF04 for the window the pointer moves to, where USBSelect writes 0xFF00.
        VCP_PXP_ACTIVE_WINDOW = 0xE7,

        // PIP/PBP sub-window inputs: three 5-bit fields; caps "E8" checked before the read.
        PIPPBPPos = 0xE8,
        PxP = 0xE8,
        PxPPBPPIP = 0xE8,
        PbPCombinations = 0xE8,
        InputPipPbpSource = 0xE8,

        // PIP/PBP mode: key into PIPPBPMode; caps "E9" gates PxP support.
        PIPPBPMode = 0xE9,
        PIPPBP = 0xE9,
        PIPModeFeatures = 0xE9,
        PBPPxPInputSourceSelect = 0xE9,
        InputPipPbpSelect = 0xE9,
        VcpPIPOrPBPMode = 0xE9,
        // PBPorPIP in B/BS.cs, where its twin has VcpPIPOrPBPMode; B/Br.cs keys PIPPBPMode with it.
        VCP_SELECT_INPUT = 0xE9,
        // Keys PIPPBPMode as VCP_SELECT_INPUT does; the log line says 60.
        Monitor_USB = 0xE9,
        // Compared with PbpMode.PIVOTYPE_MINIMUM to tell PxP from full screen.
        SCREEN_PIVOT = 0xE9,

        // No line gives the code.
        ClearUSBKVM = 0xEB,
        // No line gives the code.
        ACKDataToHost = 0xEC,
        // No line gives the code.
        EmbeddedPIPA = 0xED,

        // Writes the VCPF0 table.
        ColorModeForInputVersion2 = 0xF0,

        // isMonitorSupportUnderScan takes the same value as its parameter F1.
        ApplyScalingMode = 0xF1,

        // F2: bit 0 is DCR (caps "F2"); UpdateF2Setting and GetBriConIsEnabledFromF2 read its bits.
        VcpDynamicContrast = 0xF2,
        PrivacyMode = 0xF2,
        WIN_SDR_TO_HDR = 0xF2,

        // No line gives the code.
        VcpHDRDynamicMetadataLibrary = 0xF3,

        // F4: caps "F4" checked before SmartHDR is written 79; HDR presets 64-79.
        SmartHDR = 0xF4,
        ColorPresetValue = 0xF4,
        SdrFunctionControl = 0xF4,

        // No line gives the code (Power Nap state: 1 off, 5 NAP_A).
        DisplaySleepLevel = 0xF7,
        // No line gives the code.
        DisplaySelectionDimming = 0xF8,
        // No line gives the code.
        DisplaySelectionBlanking = 0xF9,

        // No line gives the code (ALS bits: 2 auto brightness, 16 auto colour temperature).
        VcpALS = 0xFA,
        XVCP_ALS = 0xFA,
        VCP_AMBIENT_LIGHT_SENSOR = 0xFA,
        AmbientBrightness = 0xFA,
        VCP_DDM_CLI_BRIGHTNESS_STEP = 0xFA,

        // No line gives the code (ALS nits).
        VcpALSNITS = 0xFB,
        VcpALSnits = 0xFB,
        VCP_DDM_CLI_CONTRACT_STEP = 0xFB,
    }
}
