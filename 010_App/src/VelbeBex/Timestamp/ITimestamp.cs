/*
 * Declares an int timestamp that is read with Get and written with Set.
 */
using Serilog;

namespace VelbeBex.Timestamp
{
    public interface ITimestamp
    {
        public int Get();
        public void Set(int value);
    }
}
