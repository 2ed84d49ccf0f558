namespace ShareMouseUtility.Pipe
{
    using System;
    using System.Diagnostics;
    using System.IO.Pipes;

    /// <summary>
    /// Client end of a PipeServer of this process (pipe name + "_" + pid). The server uses it to
    /// wake its own WaitForConnection when it stops. It takes PipeServer's arguments and connects
    /// once, within one second.
    /// </summary>
    internal class PipeClient
    {
        private readonly string _obscurePipeName;
        private NamedPipeClientStream _client;

        public PipeClient(string pipeName, bool isInternal, bool autoRestart)
        {
            _obscurePipeName = pipeName + "_" + Process.GetCurrentProcess().Id;
        }

        public void Start()
        {
            _client = new NamedPipeClientStream(".", _obscurePipeName, PipeDirection.Out);
            try
            {
                _client.Connect(1000);
            }
            catch (TimeoutException)
            {
                Serilog.Log.Debug("[PipeClient] " + _obscurePipeName + " not reachable");
            }
        }

        public void Stop()
        {
            _client?.Dispose();
            _client = null;
        }
    }
}
