/*
 * Declares invoking an Action and returning a Task that callers can await until it completes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

using VelbeBex.Common;

namespace VelbeBex.Utils
{
    public interface IDispatcherWrapper
    {
        public Task InvokeAsync(Action callback);
    }
}
