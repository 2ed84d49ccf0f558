namespace DorreTia.Monitor
{
    /// <summary>
    /// One VCP request of the UI's queue. MonitorIdx -1 means the monitor selected when the
    /// request runs.
    /// </summary>
    public class VcpStruct
    {
        public GetSetMode controlmode { get; set; }
        public VcpTypes vcptype { get; set; }
        public int Value { get; set; }
        public List<int> MatrixControlID { get; set; }
        public bool bMatrixControl { get; set; }
        public int SendID { get; set; }
        public int retry { get; set; }
        public int MonitorIdx { get; set; } = -1;
    }
}
