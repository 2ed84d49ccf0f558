using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Resources;

namespace App.Cluster;

/// <summary>
/// Process-wide singleton that collapses bursts of Enqueue calls into one _core.DoUpdateUI call run
/// after the interval has passed quietly.
/// </summary>
internal class ActionDebouncer
{
    private static object _padlock = new();
    private static ActionDebouncer _instance;

    private IClusterOperations _core;
    private object _lock;
    private bool _started;
    private BlockingCollection<object> _collection;
    private CancellationTokenSource _cts;
    private System.Timers.Timer _debounceTimer;
    private Action _debounceAction;
    private double _interval;
    private Task _task;

    /// <summary>
    /// May be called only once before Shutdown; a second call throws.
    /// </summary>
    public static void Initialize(IClusterOperations core, double interval)
    {
        lock (_padlock)
        {
            if (_instance != null)
            {
                throw new InvalidOperationException(StringResources.GetString280());
            }
            _instance = new ActionDebouncer(core, interval);
        }
    }

    /// <summary>
    /// Only clears the singleton; it does not call Stop2, so a running worker keeps going unless
    /// stopped first.
    /// </summary>
    public static void Shutdown()
    {
        lock (_padlock)
        {
            if (_instance == null)
            {
                throw new InvalidOperationException(StringResources.GetString281());
            }
            _instance = null;
        }
    }

    public static ActionDebouncer GetInstance()
    {
        return _instance;
    }

    private ActionDebouncer(IClusterOperations core, double interval)
    {
        _core = core;
        _lock = new();
        _started = false;
        _debounceAction = _core.DoUpdateUI;
        _interval = interval;
    }

    public void Start2()
    {
        // lock
        lock (_lock)
        {
            if (_started)
            {
                Logger.LogDebug(StringResources.GetString282());
                return;
            }

            // Capacity 1, so TryAdd drops a request while one is still waiting to be taken.
            _collection = new BlockingCollection<object>(1);
            _cts = new CancellationTokenSource();
            _debounceTimer = new System.Timers.Timer(_interval);
            // One-shot: the action runs once per quiet period, not again on every interval.
            _debounceTimer.AutoReset = false;
            _debounceTimer.Elapsed += new System.Timers.ElapsedEventHandler(Exec);
            _debounceTimer.Stop();
            _task = Task.Run(Run);
            _started = true;
        }
    }

    public void Stop2()
    {
        // lock
        lock (_lock)
        {
            if (!_started)
            {
                Logger.LogDebug(StringResources.GetString283());
                return;
            }

            // Stop, cancel and clean.
            _debounceTimer.Stop();
            _debounceTimer.Close();
            _cts.Cancel();
            _collection.CompleteAdding();
            // Waits at most 1 s for the worker, then disposes anyway; a late worker may then hit
            // disposed objects, which its catch logs.
            if (!_task.Wait(1000))
            {
                Logger.LogDebug(StringResources.GetString284());
            }
            _debounceTimer.Dispose();
            _cts.Dispose();
            _collection.Dispose();
            _started = false;
        }
    }

    /// <summary>
    /// Add a task to execute. The task arrives will be discard once there is a task in debounce interval.
    /// </summary>
    public void Enqueue()
    {
        if (!_started)
        {
            Logger.LogDebug(StringResources.GetString285());
            return;
        }

        try
        {
            // TryAdd does not block; a full queue returns false and the request is simply dropped.
            _collection.TryAdd(new());
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, StringResources.GetString286());
        }
    }

    private void Exec(object o, ElapsedEventArgs args)
    {
        _debounceAction?.Invoke();
    }

    private void Run()
    {
        while (!_cts.IsCancellationRequested)
        {
            try
            {
                 _collection.Take(_cts.Token);

                // Stop then Start resets the countdown, so the action runs only after _interval ms
                // with no new request.
                _debounceTimer?.Stop();
                 _debounceTimer?.Start();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, StringResources.GetString287());
                continue;
            }
        }
    }
}
