using System;
using System.Linq;
using DorreTia;
using DdmCommon.VCP;
using VelbeBex.Common;
using static DorreTia.Utility.InputSelectStructure;

namespace DDMextension.VelbeBex.VcpDataState
{
    /// <summary>
    /// A state of the monitor's data for the network KVM: the monitor chosen, its identity and
    /// the sources and PiP/PbP mode last read or set. A new state takes over everything of the
    /// one before it, the display changes not yet collected included; the context collects them
    /// (GetChangedItems) after each transition.
    /// </summary>
    public abstract class BaseState
    {
        protected IContext context;
        protected IVcpDataOp vcpDataOp;
        private DisplayChangedItem _changedItems = DisplayChangedItem.None;

        public Status Status { get; protected set; }
        public virtual bool LimitedSW { get; protected set; } = true;
        public uint SupportMoniterCount { get; protected set; }
        protected int currentMonitorIdx = -1;
        public string DeviceName { get; protected set; } = string.Empty;
        public string ModelName { get; protected set; } = string.Empty;
        public string DeviceID { get; protected set; } = string.Empty;
        public string SerialNumber { get; protected set; } = string.Empty;
        public string ServiceTag { get; protected set; } = string.Empty;
        protected bool pipPbpModeCap;
        protected bool pipPbpSourceCap;
        public InputSelectName PcSource { get; protected set; }
        public InputSelectName MainSource { get; protected set; }
        public PxPModeNames PipPbpMode { get; protected set; } = PxPModeNames.None;
        /// <summary>Main, left, right and middle window.</summary>
        public InputSelectName[] PipPbpSources { get; protected set; } = new InputSelectName[4];
        /// <summary>The PbP window that shows this PC's source, -1 when none does.</summary>
        public int PbpPosition => PcSource == InputSelectName.NONE ? -1 : Array.IndexOf(PipPbpSources ?? Array.Empty<InputSelectName>(), PcSource);

        protected BaseState(BaseState preState)
        {
            if (preState == null)
                return;
            context = preState.context;
            vcpDataOp = preState.vcpDataOp;
            LimitedSW = preState.LimitedSW;
            SupportMoniterCount = preState.SupportMoniterCount;
            currentMonitorIdx = preState.currentMonitorIdx;
            DeviceName = preState.DeviceName;
            ModelName = preState.ModelName;
            DeviceID = preState.DeviceID;
            SerialNumber = preState.SerialNumber;
            ServiceTag = preState.ServiceTag;
            pipPbpModeCap = preState.pipPbpModeCap;
            pipPbpSourceCap = preState.pipPbpSourceCap;
            PcSource = preState.PcSource;
            MainSource = preState.MainSource;
            PipPbpMode = preState.PipPbpMode;
            PipPbpSources = preState.PipPbpSources;
            _changedItems = preState._changedItems;
        }

        public abstract void Handle(Transition transition);

        /// <summary>Reads what the network KVM needs of the monitor; nothing outside Plugged.</summary>
        public virtual void GetNeededVcp() { }
        public virtual void GetMainSource() { }
        public virtual void GetPipPbpMode() { }
        public virtual void GetPipPbpSources() { }

        /// <summary>
        /// Records a source or mode that was set on the monitor; false when it needs no change or
        /// this state takes none.
        /// </summary>
        public virtual bool SetMainSource(InputSelectName mainSource) => false;
        public virtual bool SetPipPbpMode(PxPModeNames pipPbpMode) => false;
        public virtual bool SetPipPbpSources(InputSelectName[] pipPbpSources) => false;

        public void InfoLog()
        {
            Logger.LogLine(LogLevel.Info, $"{context.LogPrefix()}{Status}: monitor {currentMonitorIdx} {ModelName} {DeviceName} sn={SerialNumber} pc={PcSource} main={MainSource} mode={PipPbpMode} sources=[{string.Join(",", PipPbpSources ?? Array.Empty<InputSelectName>())}] limited={LimitedSW}");
        }

        public void AddAllChangedItems() => _changedItems = DisplayChangedItem.All;
        public void AddChangedItem(DisplayChangedItem item) => _changedItems |= item;
        public void RemoveChangedItem(DisplayChangedItem item) => _changedItems &= ~item;

        /// <summary>
        /// The display changes since the last call; collecting them clears them.
        /// </summary>
        public DisplayChangedItem GetChangedItems()
        {
            var items = _changedItems;
            _changedItems = DisplayChangedItem.None;
            return items;
        }

        protected bool NeedChangeMainSource(InputSelectName mainSource) =>
            ValidSource((int)mainSource) && mainSource != MainSource;

        protected bool NeedChangePipPbpMode(PxPModeNames pipPbpMode) =>
            ValidPipPbpMode((int)pipPbpMode) && pipPbpMode != PipPbpMode;

        protected bool NeedChangePipPbpSources(InputSelectName[] pipPbpSources) =>
            pipPbpSources.All(s => ValidSourceOrZero((int)s)) && !pipPbpSources.SequenceEqual(PipPbpSources ?? Array.Empty<InputSelectName>());

        /// <summary>The monitor's USB-C source numbers (10-13) as the input names have them.</summary>
        protected static int ConvertSource(int source) => VcpHelperMethods.ConvertSource(source);
        protected static bool ValidSource(int source) => VcpHelperMethods.ValidInputSource(source);
        protected static bool ValidSourceOrZero(int source) => VcpHelperMethods.ValidInputSourceOrZero(source);
        protected static bool ValidPipPbpMode(int mode) => VcpHelperMethods.ValidPipPbpMode(mode);
    }
}
