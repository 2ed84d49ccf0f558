/*
 * Provides a process-wide singleton system manager whose display data comes from a VCP data state
 * object. That object starts as Init and is given this manager as its context; it answers queries
 * for model name, serial number, PBP layout and window, sources and limited SW. DoTransition runs
 * a transition on a thread-pool task under VcpDataStateLock and raises DisplayChanged with the
 * reported changed items outside the lock. SetVcpDataState replaces the current state object.
 * Language calls forward to LanguageLibrary, many overrides return fixed values or do nothing, and
 * GetEventHandlersSubscribeCount uses reflection to count each event's subscribers.
 */
using DorreTia;
using DorreTia.Utility;
using DDMextension.VelbeBex;
using DDMextension.VelbeBex.VcpDataState;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Monitor;
using VelbeBex.Utils;
using ShareMouseUtility;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using static System.Net.Mime.MediaTypeNames;
using Timer = System.Timers.Timer;

namespace ReceiveKMEventWinLogon
{
    public class EngineeringDropSKvmSystemManager : SKvmSystemManager, IContext
    {
        /// <summary>
        /// Guards _vcpDataState during transitions. It is exposed through VcpDataStateLock so other
        /// code can take the same lock.
        /// </summary>
        private object _vcpDataStateLock = new object();
        private BaseState _vcpDataState;

        /// <summary>
        /// The constructor is private, so instances come only from GetInstance. The state object
        /// starts as Init with a new VcpDataOp.
        /// </summary>
        private EngineeringDropSKvmSystemManager()
        {
            _vcpDataState = new Init(this, new VcpDataOp());
        }

        private static readonly object _padlock = new object();
        /// <summary>
        /// The field is volatile, but GetInstance always takes _padlock, so creation and reads are
        /// serialized.
        /// </summary>
        private static volatile EngineeringDropSKvmSystemManager _instance = null;

        public override event EventHandler DDMOnline;
        public override event EventHandler DDMOffline;
        public override event EventHandler Disconnect;
        public override event EventHandler<DisplayChangedItem> DisplayChanged;
        public override event EventHandler<bool> DDPMConnectChanged;
        public override event EventHandler UpdateAll;
        public override event EventHandler<NetworkItem> NetworkChanged;
        public object VcpDataStateLock
        {
            get
            {
                return _vcpDataStateLock;
            }
            
        }
        /// <summary>
        /// Need to change the lauguage being used.
        /// 
        /// </summary>
        /// <param name="language">Enum type</param>
        /// <param name="save"></param>
        /// <returns>Return current loaded language.</returns>
        public override SKVMLanguages changeLanguage(SKVMLanguages language, bool save = true)
        {
            return LanguageLibrary.changeLanguage((int)language, save);
        }

        /// <summary>
        /// Need to find resource string by key.
        /// </summary>
        /// <param name="key">Key string</param>
        /// <returns></returns>
        public override string FindResourceString(string key)
        {
            return LanguageLibrary.FindResourceString(key);
        }
        /// <summary>
        /// need to get current language's string by key
        /// </summary>
        /// <param name="key">Key string</param>
        /// <returns></returns>
        public override string GetLocalizationString(string key, SKVMLanguages language)
        {
            return LanguageLibrary.GetLocalizationString(key, language);
        }

        /// <summary>
        /// Because 'new' hides the base GetInstance, callers must name this type to get this
        /// singleton. The first call creates it under _padlock.
        /// </summary>
        public new static EngineeringDropSKvmSystemManager GetInstance()
        {
            lock (_padlock)
            {
                if (_instance == null)
                {
                    _instance = new EngineeringDropSKvmSystemManager();
                }
                return _instance;
            }
        }


        public void DoTransition(Transition t)
        {
            // The method returns before the transition runs. Transitions from separate calls are
            // ordered by who acquires the lock first, not by call order.
            Task.Run(() =>
            {
                DisplayChangedItem e = DisplayChangedItem.None;
                lock (_vcpDataStateLock)
                {
                    try
                    {
                        // Exceptions are logged, not rethrown, so a failing transition leaves the state as it
                        // was and raises no event.
                        _vcpDataState.Handle(t);
                        e = _vcpDataState.GetChangedItems();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogLine(LogLevel.Error, $"[SKVM] DoTransition {t} failed {ex}");
                    }
                }
                // The event is raised after the lock is released, so subscribers do not run while
                // the state lock is held.
                if(e != DisplayChangedItem.None)
                {
                    DisplayChanged?.Invoke(this, e);
                }
            });
        }
        public void SetVcpDataState(BaseState newState)
        {
            // Logs the old and new Status, printing Init for a null state on either side.
            Logger.LogLine(LogLevel.Info, $"[SKVM] SetVcpDataState {_vcpDataState?.Status ?? Status.Init} -> {newState?.Status ?? Status.Init}");
            // Takes no lock itself; whoever calls it decides whether VcpDataStateLock is held.
            _vcpDataState = newState;
        }
        public override String ModelName
        {
            get
            {
                return _vcpDataState.ModelName;

            }
        }

        public override String SerialNumber
        {
            get
            {
                return _vcpDataState.SerialNumber;
            }
        }

        public override string ServiceTag
        {
            get
            {
                // A fixed service tag that does not depend on the state.
                return "WWWWWW8";
            }
        }

        public override int PbpLayout
        {
            get
            {
                return (int)_vcpDataState.PipPbpMode;
            }
        }

        public override int PbpLayoutCount
        {
            get
            {
                // Maps the current PbpLayout through PIPPBPMode to its window count. It falls back
                // to 1 for an undefined mode, a missing or null entry, or a count of zero or less.
                // For example, a mode whose entry has windowCount 2 gives 2, and one with 0 gives
                // 1.
                InputSelectStructure.PxPModeNames param = (InputSelectStructure.PxPModeNames)PbpLayout;
                if (!Enum.IsDefined(typeof(InputSelectStructure.PxPModeNames), param))
                {
                    return 1;
                }
                if (InputSelectStructure.PIPPBPMode.TryGetValue((int)param, out PIPPBPStructure value))
                {
                    return (value == null || value.windowCount <= 0) ? 1 : value.windowCount;
                }
                return 1;
            }

        }

        public override int PbpWindow
        {
            get
            {
                return _vcpDataState.PbpPosition;
            }
        }

        public override int PcInputSource
        {
            get
            {
                return (int)_vcpDataState.PcSource;
            }
        }

        public override string DeviceName
        {
            get
            {
                return string.Empty;
            }
        }

        public override int PrimarySource
        {
            get
            {
                return (int)_vcpDataState.MainSource;
            }
        }

        /// <summary>
        /// Monitor counts are fixed at one.
        /// </summary>
        public override int MonitorCt
        {
            get
            {
                return 1;
            }
        }
        public override uint MonitorCountAll
        {
            get { return 1; }
        }
        public override uint SupportMoniterCount
        {
            get { return 1; }
        }
        public override bool LimitedSW
        {
            get
            {
                return _vcpDataState.LimitedSW;
            }
        }

        public string SelectedDisplayId { get; set; }


        /// <summary>
        /// Passes SelectedDisplayId to PositionManager; that ID is null until other code assigns
        /// it.
        /// </summary>
        public override void RefreshBoundarys()
        {
            PositionManager.GetInstance().SetSelectedMonitor(SelectedDisplayId);
        }
        /// <summary>
        /// No PBP positions are reported for any source.
        /// </summary>
        public override int[] GetPBPPosition(int Source)
        {
            return Array.Empty<int>();
        }

        /// <summary>
        /// Update, and the source, layout and position setters below, are empty; calling them
        /// changes no state.
        /// </summary>
        public override void Update()
        {
           
        }

        public override void StopScreenSaver()
        {
        }

        public override int[] GetInputSources()
        {
            return Array.Empty<int>();
        }

        public override void SetPipPbpMode(int pipPbpMode)
        {
        }

        public override void SetPipPbpSources(int[] pipPbpSources)
        {
        }

        public override void SwapSingleDisplayPositions(int X, int Y)
        {
        }
        public override void SetSingleDisplayPosition(int position, int source)
        {
        }
        public override void SetMainSource(int mainSource)
        {
        }

        public override void PipPbpSourcesIsChanged(int[] pipPbpSources)
        {
        }

        public override void PipPbpModeIsChanged(int pipPbpMode)
        {
        }

        /// <summary>
        /// For each public event, looks up the private instance field with the event's name and
        /// records the length of its delegate's invocation list. Events with no such field are
        /// skipped, and an event with no subscribers counts as 0. Errors for one event, such as a
        /// duplicate key in Add, are logged and the loop moves on.
        /// </summary>
        public override Dictionary<string, int> GetEventHandlersSubscribeCount()
        {
            Dictionary<string, int> statistics = new Dictionary<string, int>();
            // dedicated code to avoid EventInfo.AddXXX ,EventInfo dose not provide any overloadable method to do that!
            FieldInfo EventInfo2FieldInfo(EventInfo eventInfo) => GetType().GetField(eventInfo.Name, BindingFlags.GetField | BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (EventInfo event_ in GetType().GetEvents())
            {
                try
                {
                    if (event_ == null)
                    {
                        continue;
                    }
                    var Field = EventInfo2FieldInfo(event_);
                    if (Field == null)
                    {
                        continue;
                    }
                    var dele = (Delegate)Field.GetValue(this);
                    statistics.Add(event_.Name, dele?.GetInvocationList()?.Length ?? 0);
                }
                catch (Exception e)
                {
                    Logger.LogLine(LogLevel.Error, $"[SKVM] list EventHandler failed {e}");
                }
            }
            return statistics;
        }
        /// <summary>
        /// Returns an empty list regardless of the input.
        /// </summary>
        public override List<HotkeyInfo> SkipOcuppiedHotkeys(List<HotkeyInfo> hotkeyInfos)
        {
            return new List<HotkeyInfo>();
        }
        public override bool IsiMSTOn()
        {
            return false;
        }
        public override void NetworkIsChanged(NetworkItem e)
        {
            
        }
    }
}
