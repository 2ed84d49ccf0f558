using System.Threading.Tasks;
using VelbeBex.Common;
using VelbeBex.Net;
using Stream = System.IO.Stream;

namespace App.Connection;

internal interface IClusterConnector {
	public void Start();
	public void Stop();
	/// <summary>
	/// The result exists only once the returned task completes, so callers must await it.
	/// </summary>
	public Task<AutoConnectResult> ConnectAsync(ITransitionSource source);
	public bool IsRunning {
		get;
	}

	public long Timestamp {
		get;
	}
}

internal interface ITransitionSource {
	/// <summary>
	/// Settable, so implementers must accept replacement.
	/// </summary>
	public Transition transition {
		get;
		set;
	}
}

internal interface IInputHandler {
	public void Apply(Input input);
	public void Release(Input input);
	public Task<AutoConnectResult> ConnectAsync(Input input);
}
