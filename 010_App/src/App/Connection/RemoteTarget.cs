/*
 * Wraps one remote IP endpoint in a mutable public field.
 */
using System.Net;

namespace App.Connection {
	internal class RemoteTarget
	{
		public IPEndPoint RemoteEp;
	}
}
