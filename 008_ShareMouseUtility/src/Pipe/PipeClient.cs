namespace ShareMouseUtility.Pipe
{
    using System;
    using System.Diagnostics;
    using System.IO.Pipes;

    /// <summary>
    /// Client end of a PipeServer (pipe name + "_" + the server's pid). The server uses it on its
    /// own process to wake its own WaitForConnection when it stops (PipeServer's arguments); a
    /// helper program uses it on the service's process to send it messages. It connects once,
    /// within one second.
    /// </summary>
    internal class PipeClient
    {
        private readonly string _obscurePipeName;
        private NamedPipeClientStream _client;

        public PipeClient(string pipeName, bool isInternal, bool autoRestart)
        {
            _obscurePipeName = pipeName + "_" + Process.GetCurrentProcess().Id;
        }

        public PipeClient(string pipeName, int serverProcessId)
        {
            _obscurePipeName = pipeName + "_" + serverProcessId;
        }

        public bool IsConnected => _client?.IsConnected ?? false;

        /// <summary>
        /// One message as the server reads it: its length (4 bytes) and its bytes. False when the
        /// pipe is not connected or the write fails.
        /// </summary>
        public bool Send(string msg)
        {
            if (!IsConnected)
                return false;
            try
            {
                byte[] data = System.Text.Encoding.Default.GetBytes(msg);
                _client.Write(BitConverter.GetBytes(data.Length), 0, 4);
                _client.Write(data, 0, data.Length);
                _client.Flush();
                return true;
            }
            catch (System.IO.IOException e)
            {
                Serilog.Log.Debug("[PipeClient] " + _obscurePipeName + " send failed, " + e.Message);
                return false;
            }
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
