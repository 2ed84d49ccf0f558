/*
 * Holds three wire enums in the Google.Protobuf style. Each member carries an
 * OriginalNameAttribute with its name in the .proto file, which the library uses when formatting
 * and parsing JSON. The numbers are what goes on the wire, so changing one breaks peers that still
 * send the old number. Zero is the default in every enum, so an unset field reads as None, Invalid
 * or UnknownError.
 */
namespace VelbeBex.Common.Proto
{
    /// <summary>
    /// None (0) is the unset value and Rotate0 (1) is an explicit upright rotation. The four
    /// positive steps run from 1 to 4.
    /// </summary>
    public enum MonitorRotation
    {
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("NONE")]
        None = 0,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("ROTATE_0")]
        Rotate0 = 1,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("ROTATE_90")]
        Rotate90 = 2,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("ROTATE_180")]
        Rotate180 = 3,
        /// <summary>
        /// The negative names below are aliases that share numbers. Since -90 equals +270 mod 360,
        /// RotateNegative90 is 4 like Rotate270, -180 is 3 and -270 is 2. PreferredAlias = false
        /// keeps the positive name when protobuf formats the value. Enum.ToString on a shared
        /// number is not guaranteed to pick either name.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("ROTATE_270")]
        Rotate270 = 4,
        /// <summary>
        /// For rotate negative
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("ROTATE_NEGATIVE_90", PreferredAlias = false)]
        RotateNegative90 = 4,
        /// <summary>
        /// For rotate negative
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("ROTATE_NEGATIVE_180", PreferredAlias = false)]
        RotateNegative180 = 3,
        /// <summary>
        /// For rotate negative
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("ROTATE_NEGATIVE_270", PreferredAlias = false)]
        RotateNegative270 = 2,
    }


    /// <summary>
    /// The numbers differ from SKvmSetup's: SingleDisplay is 2 here but 1 there, and
    /// MultipleDisplays is 4 here but 2 there. Convert between the two by member, never by casting
    /// the number.
    /// </summary>
    public enum SetupType
    {
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("INVALID")]
        Invalid = 0,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("OFFLINE")]
        Offline = 1,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("SINGLE_DISPLAY")]
        SingleDisplay = 2,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("PBP")]
        Pbp = 3,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("MULTIPLE_DISPLAYS")]
        MultipleDisplays = 4,
    }

    /// <summary>
    /// Error codes run without gaps from 0 to 20, and IClusterOperations.ReportError takes one of
    /// them.
    /// </summary>
    public enum ErrorType
    {
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("UNKNOWN_ERROR")]
        UnknownError = 0,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("BAD_PROTOCOL")]
        BadProtocol = 1,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("NOT_ACTIVE_CLIENT")]
        NotActiveClient = 2,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("CLUSTER_FULL")]
        ClusterFull = 3,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("DIFFERENT_SETUP")]
        DifferentSetup = 4,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("DIFFERENT_MONITOR")]
        DifferentMonitor = 5,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("CLIENT_NOT_OFFLINE")]
        ClientNotOffline = 6,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("WRONG_CLUSTER")]
        WrongCluster = 7,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("NOT_INACTIVE_CLIENT")]
        NotInactiveClient = 8,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("CLIENT_NOT_EXIST")]
        ClientNotExist = 9,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("CLIENT_OFFLINE")]
        ClientOffline = 10,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("ALREADY_CONNECTED")]
        AlreadyConnected = 11,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("INVALID_CLUSTER_NAME")]
        InvalidClusterName = 12,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("OLD_TERM")]
        OldTerm = 13,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("INVALID_ARRANGEMENT")]
        InvalidArrangement = 14,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("INCOMPATIBLE_PROCOTOL")]
        IncompatibleProcotol = 15,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("HAS_UNKNOWN_CLIENT")]
        HasUnknownClient = 16,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("SINGLE_DISPLAY_UNSUPPORTED")]
        SingleDisplayUnsupported = 17,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("UNIVERSAL_CONTROL_IS_ACTIVE")]
        UniversalControlIsActive = 18,
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("CLIPBOARD_DATA_EXCEEDED_MAX_SIZE")]
        ClipboardDataExceededMaxSize = 19,
        /// <summary>
        /// A new code goes at the end with the next number, 21, so existing codes keep their wire
        /// values.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalNameAttribute("DUPLICATE_SYSTEM_ID")]
        DuplicateSystemId = 20,
    }
}
