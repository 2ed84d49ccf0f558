/*
 * Defines the MMS export file format (the accepted lengths, the current version, the dialog filter
 * and the toast tag) and reads and upgrades older imported files. A version-0 file is recognized
 * only by its 144-byte length; other files carry the version as a 4-byte int at offset 0.
 */
using DDMExtension.Utility;
using System;
using System.Text;


namespace DDM2._0_UX.DorreTia.Utility.MMS
{
    internal class MMSConfig
    {
        internal static bool ACT_WITH_RTK_DDCCI_BUFFER_20_BYTES { get; private set; } = true;

        /// <summary>
        /// Index 0 is the version-0 length (16+16+80+32 = 144) and index 1 the version-1 length
        /// (4+16+16+86+32 = 154).
        /// </summary>
        public static int[] EXPORTED_FILE_LENGTH = new int[] { 144, 154 };
        public const int EXPORTED_FILE_VERSION = 1;
        public const string BIN_FILE_FILTER = "BIN files (*.bin)|*.bin";
        public const string NOTIFICATION_TAG = "84336428";

        /// <summary>
        /// Returns -1 for null or fewer than 4 bytes, 0 for exactly 144 bytes whatever they hold,
        /// and otherwise the int at bytes 0-3 in the machine's byte order.
        /// </summary>
        internal static int GetInputFileVersion(byte[] input)
        {
            int ret = -1;
            if (input != null)
            {
                if (input.Length == MMSConfig.EXPORTED_FILE_LENGTH[0])
                    ret = 0;
                else if (input.Length >= 4)
                {
                    int length = 4;
                    byte[] fileVersionBytes = new byte[length];
                    Buffer.BlockCopy(input, 0, fileVersionBytes, 0, length);
                    ret = BitConverter.ToInt32(fileVersionBytes);
                }
            }
            return ret;
        }

        /// <summary>
        /// Version 1 returns an exact copy and true. Version 0 is first rebuilt as version 1 and
        /// then copied through the version-1 branch. Any other version leaves output null.
        /// </summary>
        internal static bool UpgradeInputFile(byte[] input, out byte[] output, int version)
        {
            output = null;
            bool ret = false;
            if (input == null || input.Length == 0)
                return false; // invalid input file
            else if (version == 1)
            {
                /////////////////////
                // nothging to do here
                /////////////////////
                int length = input.Length;
                output = new byte[length];
                Buffer.BlockCopy(input, 0, output, 0, length);
                return true;
            }
            else
            {
                switch (version)
                {
                    case 0:
                        /////////////////////
                        // Add file version info for upgrade
                        // Reserve data structure below:
                        // 4 bytes: file version
                        // xx bytes: old files
                        /////////////////////
                        byte[] UpgradeFrom0to1 = new byte[0];
                        UpgradeInputFile0to1(input, out UpgradeFrom0to1);
                        UpgradeInputFile(UpgradeFrom0to1, out output, 1);
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }

        /////////////////////////
        // File version 0 -> 1
        /////////////////////////
        private static void UpgradeInputFile0to1(byte[] input, out byte[] output)
        {
            output = new byte[MMSConfig.EXPORTED_FILE_LENGTH[1]];

            // add file version
            int l = 4;
            int s = 0;
            int d = 0;
            byte[] version = BitConverter.GetBytes(EXPORTED_FILE_VERSION);
            Buffer.BlockCopy(version, s, output, d, l);

            // copy monitor name and service tag
            l = 32;
            s = 0;
            d = version.Length;
            Buffer.BlockCopy(input, s, output, d, l);

            // copy MMS data
            l = 80;
            s = 32;
            d = version.Length + 16 + 16 + 6; // Reserved after service tag
            Buffer.BlockCopy(input, s, output, d, l);

            /////////////////////
            // Make SHA256checksum
            /////////////////////
            byte[] exportDataWithFilterModelR = new byte[MMSConfig.EXPORTED_FILE_LENGTH[1] - 32];
            Buffer.BlockCopy(output, 0, exportDataWithFilterModelR, 0, exportDataWithFilterModelR.Length);
            byte[] SHA256checksum = MISCEX.GetSHA256(exportDataWithFilterModelR);

            /////////////////////
            // Add SHA256checksum section at the end
            /////////////////////
            Buffer.BlockCopy(SHA256checksum, 0, output, exportDataWithFilterModelR.Length, SHA256checksum.Length);
        }
    }
}
