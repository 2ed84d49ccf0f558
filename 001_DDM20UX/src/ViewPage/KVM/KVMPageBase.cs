/*
 * Base for KVM user controls that get data from their host by raising OnDelegate with a
 * MessageObject and casting the reply. When the host returns null, settings come from the
 * ClassKVMSetting instance for the monitor from MISCEX.GetMonitorInfo(int.MinValue).
 */
using DDMExtension.Utility;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using System.Windows.Controls;

namespace DDM2._0_UX.ViewPage.KVM
{
    public class KVMPageBase : UserControl
    {
        public delegate object onDelegateHandler(MessageObject mo);
        /// <summary>
        /// A handler must be attached before any helper runs, because the event is invoked with no
        /// null check.
        /// </summary>
        public event onDelegateHandler OnDelegate;
        protected object OnBaseDelegate(MessageObject mo)
        {
            return OnDelegate(mo);
        }
        protected object DoDelegate(TargetJob job, int param1, int param2 = 0, object obj = null)
        {
            MessageObject mo = new()
            {
                job = job,
                param1 = param1,
                param2 = param2,
                obj = obj
            };
            return OnDelegate(mo);
        }
        protected KVMSetting GetSetting()
        {
            // param1 0 requests the KVMSetting itself, and a null reply selects the local lookup.
            object obj = DoDelegate(TargetJob.GetDDMSetting, 0, 0, null);
            if (obj == null)
            {
                MonitorInfo mInfo = MISCEX.GetMonitorInfo(int.MinValue);
                KVMSetting ddmSetting = ClassKVMSetting.GetInstance().GetKVMSetting(mInfo);
                return ddmSetting;
            }
            else
            {
                return (KVMSetting)obj;
            }
        }
        protected static InputSelectSetting? GetInputSelectSetting()
        {
            MonitorInfo mInfo = MISCEX.GetMonitorInfo(int.MinValue);
            return ClassInputSelect.GetInstance().GetInputSelectSetting(mInfo);
        }

        protected int GetPxPMode()
        {
            // The same job with param1 2 yields the PxP mode as a boxed int, and null maps to mode
            // 0.
            object obj = DoDelegate(TargetJob.GetDDMSetting, 2, 0, null);
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return (int)obj;
            }
        }
        /// <summary>
        /// Empty hook for derived pages to override.
        /// </summary>
        virtual internal void Invalidate()
        {
        }
    }
}
