using System;
using System.Threading.Tasks;
using DorreTia;

namespace DdmCommon.Utilities
{
    public interface ISyncOverAsync
    {
        void Run(Func<Task> asyncOperation, int timeout);
        T Run<T>(Func<Task<T>> asyncOperation, int timeout);
    }

    public class SyncOverAsync : ISyncOverAsync
    {
        public void Run(Func<Task> asyncOperation, int timeout)
        {
            // Timeout is in milliseconds; the source is disposed when Run returns.
            var cts = new System.Threading.CancellationTokenSource(timeout);

            // using Task.Run(...) to run the lambda in its own parallel
            // flow on the threadpool
            var task = System.Threading.Tasks.Task.Run(async () => await asyncOperation().ConfigureAwait(false), cts.Token);
            try
            {
                // force the SynchronizationContext to wait
                // for the task to complete
                task.Wait(cts.Token);
            }
            catch (OperationCanceledException)
            {
                throw new TimeoutException($"{nameof(SyncOverAsync)}.{nameof(Run)} timeout {timeout}");
            }
            catch (AggregateException aex) when (aex.InnerException != null)
            {
                Logger.LogLine(LogLevel.Information, $"[SKVM][SyncOverAsync][Run] error {aex.InnerException.Message}");
                throw aex.InnerException;
            }
            finally
            {
                cts.Dispose();
            }
        }

        public T Run<T>(Func<Task<T>> asyncOperation, int timeout)
        {
            var cts = new System.Threading.CancellationTokenSource(timeout);

            // using Task.Run(...) to run the lambda in its own parallel
            // flow on the threadpool
            var task = System.Threading.Tasks.Task.Run(async () => await asyncOperation().ConfigureAwait(false), cts.Token);
            T result;
            try
            {
                // force the SynchronizationContext to wait
                // for the task to complete
                task.Wait(cts.Token);
                // Result is read only after Wait completes, so it does not block again.
                result = task.Result;
            }
            catch (OperationCanceledException)
            {
                throw new TimeoutException($"{nameof(SyncOverAsync)}.{nameof(Run)}<T> timeout {timeout}");
            }
            catch (AggregateException aex) when (aex.InnerException != null)
            {
                Logger.LogLine(LogLevel.Information, $"[SKVM][SyncOverAsync][Run<T>] error {aex.InnerException.Message}");
                throw aex.InnerException;
            }
            finally
            {
                cts.Dispose();
            }

            return result;
        }
    }
}
