namespace DorreTia.Monitor { public enum VcpTypes : byte { VcpContrast = 0x12 } }
