using System.Text;

namespace DorreTia.Utility
{
    /// <summary>
    /// The EDID's base block (EDID 1.x): maker, product, serial number, week and year of
    /// manufacture, version, preferred timing and the text descriptors.
    /// </summary>
    public partial class EDIDParser
    {
        private static readonly byte[] Header = { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 };

        /// <summary>The base block is there: 128 bytes that start with the EDID header.</summary>
        public bool IsValid(string edid)
        {
            byte[] bytes = ToBytes(edid);
            return bytes.Length >= 128 && bytes.Take(8).SequenceEqual(Header);
        }

        /// <summary>The maker's three-letter PnP id, e.g. "DEL".</summary>
        public string GetManufacturer(string edid)
        {
            byte[] bytes = ToBytes(edid);
            if (bytes.Length < 10)
                return "";
            int id = (bytes[8] << 8) | bytes[9];
            return new string(new[] { (char)('@' + ((id >> 10) & 0x1F)), (char)('@' + ((id >> 5) & 0x1F)), (char)('@' + (id & 0x1F)) });
        }

        public int GetProductCode(string edid)
        {
            byte[] bytes = ToBytes(edid);
            return bytes.Length < 12 ? 0 : bytes[10] | (bytes[11] << 8);
        }

        /// <summary>The 32-bit serial number of the EDID's id (0 when the maker gives none).</summary>
        public uint GetSerialNumber(string edid)
        {
            byte[] bytes = ToBytes(edid);
            return bytes.Length < 16 ? 0 : BitConverter.ToUInt32(bytes, 12);
        }

        /// <summary>The week (0 when not given) and year of manufacture.</summary>
        public bool GetManufactureDate(string edid, out int week, out int year)
        {
            byte[] bytes = ToBytes(edid);
            week = bytes.Length < 18 ? 0 : bytes[16];
            year = bytes.Length < 18 ? 0 : bytes[17] + 1990;
            return bytes.Length >= 18;
        }

        public string GetVersion(string edid)
        {
            byte[] bytes = ToBytes(edid);
            return bytes.Length < 20 ? "" : $"{bytes[18]}.{bytes[19]}";
        }

        /// <summary>The preferred (first detailed) timing: active pixels and refresh rate.</summary>
        public bool GetPreferredTiming(string edid, out int width, out int height, out int refreshRate)
        {
            width = height = refreshRate = 0;
            byte[] bytes = ToBytes(edid);
            if (bytes.Length < 72)
                return false;
            int clock = (bytes[54] | (bytes[55] << 8)) * 10000;
            width = bytes[56] | ((bytes[58] & 0xF0) << 4);
            int hTotal = width + (bytes[57] | ((bytes[58] & 0x0F) << 8));
            height = bytes[59] | ((bytes[61] & 0xF0) << 4);
            int vTotal = height + (bytes[60] | ((bytes[61] & 0x0F) << 8));
            if (clock == 0 || hTotal == 0 || vTotal == 0)
                return false;
            refreshRate = (int)Math.Round((double)clock / (hTotal * vTotal));
            return true;
        }

        /// <summary>The monitor's name descriptor (tag 0xFC), "" when none.</summary>
        public string GetMonitorName(string edid)
        {
            return GetTextDescriptor(ToBytes(edid), 0xFC);
        }

        /// <summary>The base block as "name: value" pairs, one a line.</summary>
        public string Decode(string edid)
        {
            if (!IsValid(edid))
                return "";
            GetManufactureDate(edid, out int week, out int year);
            var text = new StringBuilder();
            text.AppendLine($"Manufacturer: {GetManufacturer(edid)}");
            text.AppendLine($"Product code: {GetProductCode(edid):X4}");
            text.AppendLine($"Serial number: {GetSerialNumber(edid)}");
            text.AppendLine($"Manufactured: week {week}, {year}");
            text.AppendLine($"EDID version: {GetVersion(edid)}");
            if (GetPreferredTiming(edid, out int width, out int height, out int refreshRate))
                text.AppendLine($"Preferred timing: {width}x{height}@{refreshRate}");
            text.AppendLine($"Monitor name: {GetMonitorName(edid)}");
            text.Append($"Serial: {GetServiceTag(edid)}");
            return text.ToString();
        }

        private static string GetTextDescriptor(byte[] bytes, byte tag)
        {
            for (int offset = 54; offset + 18 <= bytes.Length && offset <= 108; offset += 18)
            {
                if (bytes[offset] == 0 && bytes[offset + 1] == 0 && bytes[offset + 2] == 0 && bytes[offset + 3] == tag)
                {
                    int end = Array.IndexOf(bytes, (byte)0x0A, offset + 5, 13);
                    int count = (end < 0 ? offset + 18 : end) - (offset + 5);
                    return Encoding.ASCII.GetString(bytes, offset + 5, count).Trim();
                }
            }
            return "";
        }
    }
}
