namespace DorreTia.Utility
{
    public partial class EDIDParser
    {
        /// <summary>
        /// The week and year the monitor was made (EDID bytes 16 and 17, the year counted from
        /// 1990): { week, year }; zeros when the EDID is too short.
        /// </summary>
        public int[] GetManufacturedDate(string edid)
        {
            byte[] bytes = ToBytes(edid);
            return bytes.Length > 17 ? new[] { (int)bytes[16], bytes[17] + 1990 } : new[] { 0, 0 };
        }
    }
}
