namespace DorreTia.Monitor
{
    /// <summary>
    /// A VCP code's value as the monitor last reported it: the current value and the maximum.
    /// </summary>
    public class VCPValue
    {
        public int Now { get; set; }
        public int Max { get; set; }
    }

    /// <summary>
    /// The VCP values read from one monitor, by code. A code never read gives a zero value.
    /// </summary>
    public class VCPValues
    {
        private readonly Dictionary<VcpTypes, VCPValue> values = new Dictionary<VcpTypes, VCPValue>();

        public VCPValue GetVCPValue(VcpTypes code)
        {
            lock (values)
                return values.TryGetValue(code, out VCPValue value) ? new VCPValue { Now = value.Now, Max = value.Max } : new VCPValue();
        }

        /// <summary>The codes read so far.</summary>
        public VcpTypes[] Codes
        {
            get
            {
                lock (values)
                    return values.Keys.ToArray();
            }
        }

        /// <summary>
        /// The monitor's F4 (Smart HDR and gaming controls) value as last read; the monitor
        /// answers for the control selected last (79: Smart HDR), and one reading is kept.
        /// </summary>
        public VCPValue GetGamingWidgetsControls(int control)
        {
            return GetVCPValue(VcpTypes.SdrFunctionControl);
        }

        public void SetVCPValue(VcpTypes code, int now, int max)
        {
            lock (values)
                values[code] = new VCPValue { Now = now, Max = max };
        }
    }
}
