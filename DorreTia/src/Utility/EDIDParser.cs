using System.Text;

namespace DorreTia.Utility
{
    /// <summary>
    /// Reads a monitor's EDID, given as hex text (two digits a byte).
    /// </summary>
    public partial class EDIDParser
    {
        /// <summary>
        /// The service tag: the text of the EDID's serial number descriptor (tag 0xFF) up to its
        /// line feed; "" when the EDID has none or is not hex.
        /// </summary>
        public string GetServiceTag(string edid)
        {
            byte[] bytes = ToBytes(edid);
            // The four 18-byte descriptors start at 54; a text descriptor is 00 00 00 tag 00.
            for (int offset = 54; offset + 18 <= bytes.Length && offset <= 108; offset += 18)
            {
                if (bytes[offset] == 0 && bytes[offset + 1] == 0 && bytes[offset + 2] == 0 && bytes[offset + 3] == 0xFF)
                {
                    int end = Array.IndexOf(bytes, (byte)0x0A, offset + 5, 13);
                    int count = (end < 0 ? offset + 18 : end) - (offset + 5);
                    return Encoding.ASCII.GetString(bytes, offset + 5, count).Trim();
                }
            }
            return "";
        }

        private static byte[] ToBytes(string edid)
        {
            try
            {
                return string.IsNullOrEmpty(edid) ? Array.Empty<byte>() : Convert.FromHexString(edid);
            }
            catch (FormatException)
            {
                return Array.Empty<byte>();
            }
        }
    }
}
