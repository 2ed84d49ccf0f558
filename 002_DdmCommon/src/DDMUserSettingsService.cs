using DorreTia.Utility;

namespace DdmCommon
{
    public class DDMUserSettingsService : IDDMUserSettingsService
    {
        public DDMUserSettingsService() { }


        #region SupportedMonitorList
        /// <summary>
        /// Get the list of supported monitors
        /// </summary>
        public List<string> GetSupportedMonitorList()
        {
            // Returns the list as the network settings store it; each call reads a new list, so
            // passing it back to SetSupportedMonitorList keeps its models.
            var list = DDMNetworkUserSettings.NetworkKVMMonitorList;
            return list;
        }

        /// <summary>
        /// Set the list of supported monitors
        /// </summary>
        public void SetSupportedMonitorList(List<string> list)
        {
            // The stored list is cleared first and then rebuilt, so passing an empty list leaves
            // no supported models.
            DDMNetworkUserSettings.clearNetworkKVMMonitorList();
            foreach (string modelName in list)
            {
                DDMNetworkUserSettings.addNetworkKVMMonitorList(modelName);
            }
        }
        #endregion
    }

}
