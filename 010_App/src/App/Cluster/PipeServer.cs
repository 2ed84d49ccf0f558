/*
 * Runs a named-pipe server on a background task that accepts one client at a time, runs an
 * authorization handshake with it, then reads length-prefixed messages and raises MessageHandler
 * for each non-empty one. Start sets _running and launches ServerThread, and Stop clears it before
 * StopServer forces any blocked pipe call to return. ServerThread builds a new pipe after each
 * session, and failed handshakes or exceptions use up restart attempts until Error is raised. The
 * _server field is shared by the server loop, ReadMessage and StopServer.
 */
using Serilog;
using AlroZoUtility.Pipe;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;

namespace App.Cluster
{
	internal class PipeServer
	{
		/// <summary>
		/// Raised on the server task, once for each non-empty message that ReadPipe decodes.
		/// </summary>
		public event EventHandler<string> MessageHandler;
		public event EventHandler Connected;
		public event EventHandler Disconnected;
		public event EventHandler Error;

		public readonly string PipeName;

		/// <summary>
		/// Current pipe instance, or null between sessions. ReadMessage reads from this field
		/// rather than taking a stream argument.
		/// </summary>
		private NamedPipeServerStream _server;
		private Task _serverTask;
		private bool _running;
		private bool _isInternal;
		/// <summary>
		/// Example: pipeName "X" in process 1234 gives "X.Server.1234". For internal servers,
		/// FormatPipe looks for ".ServerOnSystem." or ".ServerOnWinlogon." in this name, so
		/// pipeName must carry that marker, for example by ending in ".ServerOnSystem".
		/// </summary>
		private readonly string _obscurePipeName;
		private readonly bool _autoRestart;
		/// <summary>
		/// ServerThread resets its counter to this value after each successful handshake, so it
		/// limits consecutive failures, not total failures.
		/// </summary>
		private readonly int _autoRestartAttempts = 10;
		private readonly int _stopServerRetries = 3;

		public PipeServer(string pipeName, bool isInternal, bool autoRestart = true)
		{
			if (string.IsNullOrWhiteSpace(pipeName))
			{
				throw new ArgumentException("Pipe name can not be null.");
			}

			PipeName = pipeName;
			_obscurePipeName = pipeName + ".Server." + System.Diagnostics.Process.GetCurrentProcess().Id;
			_isInternal = isInternal;
			_autoRestart = autoRestart;
		}

		public void Start()
		{
			// A second Start while the loop runs is ignored, so no second server task is launched.
			if (_running)
			{
				return;
			}

			_running = true;

			_serverTask = Task.Run(() => ServerThread());
		}

		public void Stop()
		{
			// Cleared before StopServer so that, once the blocked call returns, ServerThread skips
			// the connected branch and leaves its loop.
			_running = false;

			StopServer();
		}

		private void StopServer()
		{
			try
			{
				Log.Debug($"PipeServer.StopServer: PipeName: {_obscurePipeName} Starting...");

				int retries = _stopServerRetries;

				// Each pass forces the pipe out of its blocking call and then waits up to 3
				// seconds for the task. With 3 retries, StopServer gives up after three timed-out
				// waits.
				while (_serverTask != null && retries > 0)
				{
					Log.Debug($"PipeServer.StopServer: Status = {_serverTask.Status}, retries = {retries}, max = {_stopServerRetries}");

					if (_server != null)
					{
						// Disconnect: Pipe.NamedPipeServerStream.Disconnect() throws exception when pipe is not in "connected" state
						if (_server.IsConnected)
						{
							_server.Disconnect();
						}
						// Connect: Pipe.NamedPipeServerStream.WaitForConnection() gets stuck if pipe server is waiting for connection
						else
						{
							var connectClient = new PipeClient(PipeName, true, false);

							connectClient.Start();

							Task.Delay(1000).Wait();

							connectClient.Stop();
						}

						// Wait for server thread to end
						if (_serverTask.Wait(3000))
						{
							// The server task ended within the wait, so stopping is complete.
							break;
						}
						else
						{
							retries--;
						}
					}
					else
					{
						Log.Warning($"PipeServer.StopServer: _server is null.");
						// Reached when the thread is between pipes. Dropping the task reference
						// ends the while loop.
						_serverTask.Dispose();
						_serverTask = null;
					}
				}

				Log.Debug($"PipeServer.StopServer: PipeName: {_obscurePipeName} Done.");
			}
			catch (Exception ex)
			{
				Log.Error($"PipeServer.StopServer: PipeName: {_obscurePipeName} error: {ex.Message}");
			}
		}

		public void Initialize(string message)
		{

		}

		private void ServerThread()
		{
			// With auto-restart off this is 0, so the loop ends after its first session. Example
			// with it on: ten handshake failures in a row bring it to 0, which raises Error and
			// ends the loop.
			var autoRestartAttempts = _autoRestart ? _autoRestartAttempts : 0;

			while (_running)
			{
				var quitLoop = false;

				Log.Debug($"PipeServer.ServerThread: PipeName: {_obscurePipeName} Creating new pipe...");
				try
				{
					var options = PipeOptions.WriteThrough;

					// Only one server instance is allowed, and the access rules come from
					// GetPipeSecurity.
					_server = NamedPipeServerStreamConstructors.New(_obscurePipeName, PipeDirection.InOut, 1,
						PipeTransmissionMode.Byte, options, 4096, 4096, GetPipeSecurity(), HandleInheritability.None, 0);

					// Wait for remote connection
					_server.WaitForConnection();

					// Short-circuit order matters: VerifyConnection runs only after FormatPipe has
					// completed the handshake.
					if (_running && this.FormatPipe(_server) && this.VerifyConnection(_server))
					{
						autoRestartAttempts = _autoRestart ? _autoRestartAttempts : 0;

						this.Connected?.Invoke(this, null);
						this.ReadPipe();
						this.Disconnected?.Invoke(this, null);
					}
					else if (_running)
					{
						// A rejected handshake counts as a failure. After Stop, neither branch
						// runs and no attempt is used up.
						quitLoop = true;
					}
				}
				catch (Exception ex)
				{
					Log.Error(ex, $"PipeServer.ServerThread: PipeName: {_obscurePipeName} error:");
					quitLoop = true;
				}
				finally
				{
					// Disposed on every pass so that the next iteration builds a fresh pipe.
					_server?.Dispose();
					_server = null;

					if (quitLoop)
					{
						autoRestartAttempts--;
					}
				}

				Log.Debug($"PipeServer.ServerThread: PipeName: {_obscurePipeName} Pipe closed.");

				// When the session ended normally, quitLoop is false and Error is not raised.
				if (autoRestartAttempts <= 0)
				{
					if (quitLoop)
					{
						this.Error?.Invoke(this, null);
					}

					Log.Debug($"PipeServer.ServerThread: PipeName: {_obscurePipeName} Server loop ended.");
					return;
				}
			}
		}

		private PipeSecurity GetPipeSecurity()
		{
			PipeSecurity pSec = new PipeSecurity();

			// An internal pipe admits only LocalSystem, while any other pipe admits any
			// authenticated user.
			if (_isInternal)
			{
				PipeAccessRule psRule = new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow);
				pSec.AddAccessRule(psRule);
			}
			else
			{
				PipeAccessRule psRule = new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow);
				pSec.AddAccessRule(psRule);
			}

			// These Deny rules apply to network logons and anonymous logons. Under Windows ACL
			// evaluation, explicit denies are honored before allows, so the order of adding does
			// not matter.
			PipeAccessRule psRule2 = new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.NetworkSid, null), PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Deny);
			pSec.AddAccessRule(psRule2);

			PipeAccessRule psRule3 = new PipeAccessRule(ClientAuthorizer.ANONYMOUS_LOGON, PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Deny);
			pSec.AddAccessRule(psRule3);

			return pSec;
		}

		/// <summary>
		/// Writes the authorization right that matches the pipe type. It then reads a client
		/// message and passes it, along with desktopDir, to ClientAuthorizer.WriteToPipe, repeating
		/// up to 5 times and returning true on the first success. For non-internal pipes,
		/// desktopDir stays empty.
		/// </summary>
		private bool FormatPipe(NamedPipeServerStream server)
		{
			try
			{
				string desktopDir = string.Empty;
				var switchDesktopMark = false;

				Log.Debug($"PipeServer.FormatPipe: PipeName: {_obscurePipeName}");

				if (_isInternal)
				{
					if (_obscurePipeName.Contains(".ServerOnSystem."))
					{
						desktopDir = ClientAuthorizer.DesktopDir;

						switchDesktopMark = ClientAuthorizer.WriteToPipe(server, ClientAuthorizer.AuthorizationRight.MouseAndKeyeventOnSystem);
					}
					else if (_obscurePipeName.Contains(".ServerOnWinlogon."))
					{
						desktopDir = ClientAuthorizer.WinLogonDir;

						switchDesktopMark = ClientAuthorizer.WriteToPipe(server, ClientAuthorizer.AuthorizationRight.ReceiveKMEventWinLogon);
					}
					else
					{
						throw new ArgumentException("Invalid pipe name: " + _obscurePipeName);
					}
				}
				else
				{
					switchDesktopMark = ClientAuthorizer.WriteToPipe(server, ClientAuthorizer.AuthorizationRight.DDM);
				}

				if (!switchDesktopMark)
				{
					throw new InvalidOperationException("Failed to format the pipe.");
				}

				var retryTimes = 5;
				bool canSetDesktop = false;

				while (retryTimes-- > 0 && !canSetDesktop)
				{
					// 先读取，保证传过来的命令是“RequestDesktopDir”
					string rData = this.ReadMessage();
					canSetDesktop = ClientAuthorizer.WriteToPipe(server, desktopDir, rData);
				}
				return canSetDesktop;
			}
			catch (Exception ex)
			{
				Log.Debug("PipeServer.FormatPipe: Error: " + ex.ToString());
			}
			return false;
		}

		private bool VerifyConnection(NamedPipeServerStream server)
		{
			if (_isInternal)
			{
				return true;
			}

			// Only non-internal pipes send this extra verification message.
			return ClientAuthorizer.WriteVerifyFormatMessage(server);
		}

		/// <summary>
		/// Framing is a 4-byte Int32 length in the machine's byte order, followed by that many
		/// bytes. A length of zero or less yields an empty string, which ReadPipe skips.
		/// </summary>
		private string ReadMessage()
		{
			var message = string.Empty;
			var lenBytes = new byte[4];

			var bytesRead = _server.Read(lenBytes, 0, lenBytes.Length);
			// When the client disconnects, Read returns fewer bytes than needed. The throw then
			// ends ReadPipe through its catch.
			if (bytesRead != lenBytes.Length)
			{
				throw new Exception($"failed to read length bytes: expected {lenBytes.Length}, read {bytesRead}");
			}

			var length = BitConverter.ToInt32(lenBytes, 0);
			if (length > 0)
			{
				using var messageStream = new MemoryStream();
				// The chunk size is capped at 4096 bytes. For example, a length of 10000 is read
				// as 4096, 4096 and 1808 bytes.
				var chunk = new byte[Math.Min(length, 4096)];
				var totalRead = 0;
				while (totalRead < length)
				{
					bytesRead = _server.Read(chunk, 0, Math.Min(chunk.Length, length - totalRead));
					if (bytesRead <= 0)
					{
						break;
					}

					messageStream.Write(chunk, 0, bytesRead);
					totalRead += bytesRead;
				}

				if (totalRead != length)
				{
					throw new Exception($"failed to read message bytes: expected {length}, read {totalRead}");
				}

				// GetBuffer can be longer than the data written, so Length limits the decode. Text
				// is decoded with the platform default encoding.
				message = System.Text.Encoding.Default.GetString(messageStream.GetBuffer(), 0, (int)messageStream.Length);
			}
			return message;
		}

		private void ReadPipe()
		{
			Log.Verbose($"PipeServer.ReadPipe(): start.");

			try
			{
				// Any read error, including a disconnect, leaves the loop through the catch, after
				// which ServerThread raises Disconnected.
				while (_running && _server.IsConnected)
				{
					string message = this.ReadMessage();
					if (!string.IsNullOrEmpty(message))
					{
						this.MessageHandler?.Invoke(this, message);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error($"PipeServer.ReadPipe(): error: {ex.Message}");
			}

			Log.Verbose($"PipeServer.ReadPipe(): end.");
		}
	}
}
