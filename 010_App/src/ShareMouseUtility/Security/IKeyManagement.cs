/*
 * Declares a start, renew and stop cycle for keys, with a Renewed event that carries a DateTime.
 */
using System;
using System.Security.Cryptography;

using Serilog;

namespace ShareMouseUtility.Security
{
    public interface IKeyManagement
    {
        public event EventHandler<DateTime> Renewed;

        public void Start();

        public void RenewKeys();

        public void Stop();
    }
}
