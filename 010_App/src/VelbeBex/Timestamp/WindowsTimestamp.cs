using System;

namespace VelbeBex.Timestamp
{
    /// <summary>
    /// The hotkey timestamp: Unix seconds now, so the later edit on any peer is the higher value,
    /// unless Set has pinned a value.
    /// </summary>
    public class WindowsTimestamp : ITimestamp
    {
        private static readonly WindowsTimestamp _instance = new WindowsTimestamp();
        private int? _value;

        public static WindowsTimestamp GetInstance() => _instance;

        public int Get() => _value ?? (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public void Set(int value)
        {
            _value = value;
        }
    }
}
