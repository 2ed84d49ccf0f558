using DorreTia.Utility.KVM;

namespace DDM2._0_UX.UI.UIComponent.KVM
{
    /// <summary>An entry of the dashboard's KVM mode list: the kind and its text.</summary>
    public class ExpKVMModeComboItem
    {
        public KVMType mode { get; set; }
        public string displayString { get; set; }

        public ExpKVMModeComboItem(KVMType mode, string displayString)
        {
            this.mode = mode;
            this.displayString = displayString;
        }
    }

    /// <summary>
    /// What a dashboard panel asks its page for. Configuration is the Configure button, which
    /// KVMPageUSB7 hands on to KVMPage as KVMJob.KVMInputSetup (7), as KVMPageUSB7_Single's sends.
    /// </summary>
    public enum IMSTPageType
    {
        Configuration = 7,
    }
}
