/*
 * Carries a Transition together with a network, a monitor id and an outside cancellation token to
 * the resume manager's ConnectAsync. Timestamp records the creation time in Unix seconds.
 */
using System;
using System.Threading;
using App.Connection;

namespace VelbeBex.Net {
	public class Input : ITransitionSource {
		public Transition transition { get; set; }

		public CancellationToken CancelTokenOutSide;

		public long Timestamp;

		public string MonitorId;

		public string Network;

		public Input(Transition transition, string Network,string MonitorId, CancellationToken ct) {
			this.MonitorId = MonitorId;
			this.transition = transition;
			this.Network = Network;
			this.CancelTokenOutSide = ct;
			Timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
		}
	}
}
