/*
 * Declares the start, accept and stop operations each SSH listener implementation provides.
 */
using Microsoft.DevTunnels.Ssh.Tcp;
using VelbeBex.Common;
using System.Net.Sockets;

namespace VelbeBex.Net.Ssh
{
    abstract class SshListener
    {
        public abstract void Start();

        public abstract SshListenerStream AcceptSocket();

        public abstract void Stop();
    }
}
