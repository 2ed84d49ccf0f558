/*
 * Runs a single named pipe listener on a background task, on the given base name plus "_" and this
 * process's id. Each loop pass does these steps in order: create the pipe with an access list,
 * wait for one client, check the client's executable and a hash message through PipeValidator
 * (and, for non-internal pipes, its user name), raise Connected, pass each non-empty
 * length-prefixed string to MessageHandler, then raise Disconnected. Failed passes spend a restart
 * budget that each accepted client refills. When the budget is spent the loop exits, raising Error
 * if that last pass failed. Stop clears _running and releases a loop blocked in a wait or read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using ShareMouseUtility.Security;
namespace ShareMouseUtility.Pipe
{
    internal class PipeServer
    {
        /// <summary>
        /// The base name as given; the listening pipe uses _obscurePipeName, while StopServerThread
        /// hands this base name to its PipeClient.
        /// </summary>
        public readonly string PipeName; // through constructor
        /// <summary>
        /// The pipe of the current loop pass, or null between passes; ServerThread creates and
        /// disposes it, and StopServerThread reads it from the caller's thread to unblock the loop.
        /// </summary>
        private NamedPipeServerStream _server = null;
        private Task _serverTask = null;
        /// <summary>
        /// Set by Start and cleared only by Stop; when the loop ends on its own because the budget
        /// ran out, this stays true, so Start does nothing until Stop has been called.
        /// </summary>
        private bool _running = false; // Thread control
        /// <summary>
        /// Also chooses the access list in GetPipeSecurity and the client check in ValidateProcess,
        /// and when true skips the user-name check.
        /// </summary>
        private bool _isInternal = false; // NetworkKVM process or another process
        /// <summary>
        /// For example, base name "X" in process 4321 gives the pipe "X_4321".
        /// </summary>
        private readonly string _obscurePipeName; // Add suffix
        private readonly bool _autoRestart;
        /// <summary>
        /// Failed passes in a row tolerated when _autoRestart is set; with it cleared the loop runs
        /// a single pass.
        /// </summary>
        private readonly int _autoRestartAttempts = 10;
        /// <summary>
        /// Rounds StopServerThread makes, each waiting up to 3 seconds for the loop task to end.
        /// </summary>
        private readonly int _stopServerRetries = 3;    
        /// <summary>
        /// Raised on the server task for each non-empty message from a client that passed
        /// validation.
        /// </summary>
        public event EventHandler<string> MessageHandler;
        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler Error;

        public PipeServer(string pipeName, bool isInternal, bool autoRestart = true)
        {
            // Null, empty and whitespace-only names are rejected before any pipe exists.
            if (string.IsNullOrWhiteSpace(pipeName))
                throw new ArgumentException("Pipe name is empty");
            PipeName = pipeName;
            _obscurePipeName = pipeName + "_" + Process.GetCurrentProcess().Id.ToString();
            _isInternal = isInternal;
            _autoRestart = autoRestart;
        }

        public void Start()
        {
            // A second Start while running is ignored, so at most one loop task runs at a time.
            if (_running)
                return;
            _running = true;
            _serverTask = Task.Run(() => ServerThread());
        }

        public void Stop()
        {
            // Cleared first so that once the blocked wait or read is released, the loop sees it
            // and ends instead of building a new pipe.
            _running = false;
            StopServerThread();
        }

        private void StopServerThread()
        {
            try
            {
                Log.Debug($"[PipeServer] Stop {_obscurePipeName} server thread");
                int stopRetries = _stopServerRetries;
                // Each round either drops a connected client or, if none is connected, starts a
                // short-lived client so that WaitForConnection returns; with no server task
                // nothing is done.
                while (_serverTask != null && stopRetries > 0)
                {
                    Log.Debug($"[PipeServer] Status is {_serverTask.Status}, try to stop ({stopRetries}/{_stopServerRetries})");
                    // check ths server to avoid invalid operation exception
                    if (_server != null)
                    {
                        if (_server.IsConnected)
                        {
                            _server.Disconnect();
                        }
                        else
                        {
                            // connect and quit server thread(if server doesn't get a client connection)
                            PipeClient pipeClient = new PipeClient(PipeName, true, false);
                            pipeClient.Start();
                            // Keeps the client up about a second so the server side can see the
                            // connection before it is stopped.
                            Task.Delay(1000).Wait();
                            pipeClient.Stop();
                        }

                        // check server exit
                        if (_serverTask.Wait(3000)) // user thread exit immediately
                            break;

                        // retry
                        --stopRetries;
                    }
                    else
                    {
                        // No pipe exists at this moment, so the task handle is dropped and the
                        // null check in the while condition ends the rounds.
                        Log.Warning($"[PipeServer] Server not created, leave ...");
                        _serverTask.Dispose();
                        _serverTask = null;
                    }
                }
                Log.Debug($"[PipeServer] Stop {_obscurePipeName} server thread completed");
            }
            catch(Exception ex)
            {
                // Errors are logged and not rethrown, so Stop does not throw from here.
                Log.Error($"[PipeServer] Stop {_obscurePipeName} server thread error, {ex.Message}");
            }
        }

        public void Send(string msg)
        {

        }
        private void ServerThread()
        {
            // Budget is 10 with auto-restart and 0 without; at 0 the check after the first pass
            // always ends the loop, whatever the outcome.
            int autoRestartLimit = _autoRestart ? _autoRestartAttempts : 0;

            while (_running)
            {
                // Reset each pass; set only by a failed validation while running or by an
                // exception, the two cases that spend budget.
                bool errorHappened = false;
                Log.Debug("[PipeServer] " + _obscurePipeName + " start");
                try
                {
                    var options = PipeOptions.WriteThrough;
                    PipeDirection direction = PipeDirection.In;
                    // One instance, inbound only, byte mode, write-through, 4096-byte buffers and
                    // the access list from GetPipeSecurity.
                    _server = NamedPipeServerStreamConstructors.New(
                        _obscurePipeName,
                        direction,
                        1,
                        PipeTransmissionMode.Byte,
                        options,
                        4096,
                        4096,
                        GetPipeSecurity(),
                        HandleInheritability.None,
                        default(PipeAccessRights));
                    // Wait client's request
                    _server.WaitForConnection();
                    // Receive messages
                    if (_running && ValidateProcess(_server) && ValidateUserName(_server))
                    {
                        // Both checks passed, with the user check run only after ValidateProcess
                        // has consumed the client's hash message; refilling the budget here makes
                        // the limit count consecutive failures rather than total ones.
                        autoRestartLimit = _autoRestart ? _autoRestartAttempts : 0;
                        Connected?.Invoke(this, null);
                        // Blocks until the client disconnects, Stop clears _running, or a read
                        // fails.
                        ReceiveBytes();
                        // Raised even when ReceiveBytes ended on a read error, because it catches
                        // its own exceptions.
                        Disconnected?.Invoke(this, null);
                    }
                    else if (_running)
                    {
                        // validate failed
                        errorHappened = true;
                    }
                    // else client no request and just disconnect with _server
                    
                }
                catch (Exception e)
                {
                    Log.Error(e, "[PipeServer] " + _obscurePipeName + " exception");
                    // An exception from creating the pipe, waiting, or a Connected, MessageHandler
                    // or Disconnected handler counts as a failed pass.
                    errorHappened = true;
                }
                finally
                {
                    if (_server != null)
                    {
                        // Disposed after every pass, so each client meets a freshly created pipe.
                        _server.Dispose();
                        _server = null;
                    }
                    if (errorHappened)
                    {
                        // Example with auto-restart: ten failed passes in a row take the budget
                        // from 10 to 0 and end the loop, while one accepted client in between puts
                        // it back to 10.
                        autoRestartLimit--;
                    }
                }

                Log.Debug("[PipeServer] " + _obscurePipeName + " end");

                // A pass without error leaves the budget as it was, so with auto-restart the loop
                // keeps serving until Stop ends it through the while condition.
                if (autoRestartLimit <= 0)
                {
                    // Error fires only when the final pass itself failed, not when a loop without
                    // auto-restart ends after a normal session.
                    if (errorHappened && Error != null)
                    {
                        Error(this, null);
                    }
                    Log.Debug("[PipeServer] " + _obscurePipeName + " thread exit");
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the access list: the local system account for internal pipes, any authenticated
        /// user otherwise, plus deny entries for network and anonymous logons in both cases.
        /// </summary>
        private PipeSecurity GetPipeSecurity()
        {
            var ps = new PipeSecurity();

            if (_isInternal)
            {
                var systemAccessRule = new PipeAccessRule(
                    new SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null),
                    PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow);
                ps.AddAccessRule(systemAccessRule);
            }
            else
            {
                var authenticatedUserRule = new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                PipeAccessRights.ReadWrite,
                System.Security.AccessControl.AccessControlType.Allow);
                ps.AddAccessRule(authenticatedUserRule);
            }
             
            var neAccessRule = new PipeAccessRule("NT AUTHORITY\\NETWORK", PipeAccessRights.ReadWrite,
                System.Security.AccessControl.AccessControlType.Deny);

            ps.AddAccessRule(neAccessRule);   
            
            var anonymousAccessRule = new PipeAccessRule("NT AUTHORITY\\ANONYMOUS LOGON", PipeAccessRights.ReadWrite,
                System.Security.AccessControl.AccessControlType.Deny);
            ps.AddAccessRule(anonymousAccessRule);

            return ps;
        }

        /// <summary>
        /// Returns true only if the client's executable passes the kind-specific check and one of
        /// up to five messages it sends matches ValidateInstallPath's hash; any exception,
        /// including an unknown pipe name or a short read, gives false.
        /// </summary>
        private bool ValidateProcess(NamedPipeServerStream stream)
        {
            try
            {
                string subDir = String.Empty;
                bool valid = false;
                Log.Debug("[PipeServer] ValidateProcess PipeName: " + _obscurePipeName);
                if (_isInternal)
                {
                    // Internal pipes are told apart by which base name the process-suffixed name
                    // contains; the sub-folder picked here is also fed to the hash check below.
                    if (_obscurePipeName.Contains(PipeNames.DESKTOP))
                    {
                        subDir = PipeValidator.DesktopDir;
                        valid = PipeValidator.ValidateClientCertificate(
                            stream,
                            PipeValidator.ValidatedProcesses.MouseAndKeyeventOnSystem);
                    }
                    else if (_obscurePipeName.Contains(PipeNames.LOGON))
                    {
                        subDir = PipeValidator.WinLogonDir;
                        valid = PipeValidator.ValidateClientCertificate(
                            stream,
                            PipeValidator.ValidatedProcesses.ReceiveKMEventWinLogon);
                    }
                    else
                    {
                        throw new ArgumentException("unknown pipe " + _obscurePipeName);
                    }
                }
                else
                {
                    // Non-internal clients are checked as DDM and subDir stays empty, so the hash
                    // uses the bare install path.
                    valid = PipeValidator.ValidateClientCertificate(
                        stream,
                        PipeValidator.ValidatedProcesses.DDM);
                }
                if (!valid)
                {
                    throw new InvalidOperationException("untrusted certificate");
                }

                // now that we have pre-validated both client and server, pass whatever we receive to the current active user
                var valiadted = false;
                // nTimeout-- > 0 allows exactly five reads: the values 5 down to 1 pass, and 0
                // stops the loop.
                int nTimeout = 5;
                while ((nTimeout-- > 0) && (!valiadted))
                {
                    //wait until we get a message from the client in case of LogonUI or DDM
                    var msg = ReadByteMessage();
                    // Each read above blocks until the client writes a message; a mismatch moves
                    // on to the next message, up to the five allowed.
                    valiadted = PipeValidator.ValidateInstallPath(stream, subDir, msg);
                }

                return valiadted;
            }
            catch (Exception e)
            {
                Log.Debug("[PipeServer] ValidateProcess: " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Retrieve pipe's remote username and comapre to active currsor session.
        /// </summary>
        /// <returns>true when valiadated</returns>
        private bool ValidateUserName(NamedPipeServerStream stream)
        {
            // Internal pipes skip this check; their access list grants read and write only to the
            // local system account.
            if (_isInternal)
                return true;
            // To achieve runing in elevated priviledge(Administrator mode), DDM must call --install by administrator at first time
            return PipeValidator.ValidateUserName(stream);
        }

        /// <summary>
        /// Reads one message: a 4-byte length in machine byte order (BitConverter), then that many
        /// bytes decoded with Encoding.Default. Example on a little-endian machine: the header 03
        /// 00 00 00 is followed by a 3-byte body. A length of zero or less reads no body and
        /// returns an empty string.
        /// </summary>
        private string ReadByteMessage()
        {
            string result = string.Empty;
            var headerBytes = new byte[4]; // send length of data
            var count = _server.Read(headerBytes, 0, headerBytes.Length);
            // Each part must arrive in a single Read; a shorter read, including 0 at end of stream
            // after the client leaves, throws and ends the caller's loop.
            if (count != headerBytes.Length)
            {
                throw new Exception($"Length expected {headerBytes.Length} bytes but {count} bytes read");
            }

            int DataLength = BitConverter.ToInt32(headerBytes, 0);
            if (DataLength > 0)
            {
                // Read the actual data
                var readBytes = new byte[DataLength];
                count = _server.Read(readBytes, 0, DataLength);
                if (count != DataLength)
                {
                    throw new Exception($"Data expected {DataLength} bytes but {count} bytes read");
                }

                result = Encoding.Default.GetString(readBytes);
            }
            return result;
        }

        /// <summary>
        /// Receive message by message send from client.
        /// </summary>
        private void ReceiveBytes()
        {
            Log.Verbose("[PipeServer] ReceiveByteMessages start");
            try
            {

                // Empty messages are dropped; a read exception is logged and the method returns
                // normally, so ServerThread goes on to raise Disconnected.
                while (_running && _server.IsConnected)
                {
                    string msg = ReadByteMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        MessageHandler?.Invoke(this, msg);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("[PipeServer] ReceiveByteMessages: " + e.Message);
            }
            Log.Verbose("[PipeServer] ReceiveByteMessages end");

        }
    }
}
