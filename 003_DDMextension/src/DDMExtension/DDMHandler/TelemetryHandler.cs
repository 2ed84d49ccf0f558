using DorreTia;
using DorreTia.Data;

namespace DDMExtension.DDMHandler
{
    /// <summary>
    /// Sends the program's telemetry events while the user allows telemetry.
    /// </summary>
    public class TelemetryHandler
    {
        public void Send(EventTag tag, object value)
        {
            throw new NotImplementedException("telemetry");
        }
    }
}
