namespace DorreTia.Utility
{
    public partial class EDIDParser
    {
        private static readonly string[] Interfaces = { "", "DVI", "HDMI", "HDMI", "MDDI", "DisplayPort" };

        /// <summary>
        /// The video input the EDID defines (byte 20): "Analog", or "Digital" with its interface
        /// and colour depth when EDID 1.4 gives them (e.g. "Digital, DisplayPort, 10 bits per colour").
        /// </summary>
        public string GetInputCapability(string edid)
        {
            byte[] bytes = ToBytes(edid);
            if (bytes.Length < 21)
                return "";
            byte input = bytes[20];
            if ((input & 0x80) == 0)
                return "Analog";
            List<string> parts = new List<string> { "Digital" };
            if (bytes[18] == 1 && bytes[19] >= 4)
            {
                int depth = (input >> 4) & 0x07, kind = input & 0x0F;
                if (kind < Interfaces.Length && Interfaces[kind] != "")
                    parts.Add(Interfaces[kind]);
                if (depth >= 1 && depth <= 6)
                    parts.Add($"{4 + 2 * depth} bits per colour");
            }
            return string.Join(", ", parts);
        }
    }
}
