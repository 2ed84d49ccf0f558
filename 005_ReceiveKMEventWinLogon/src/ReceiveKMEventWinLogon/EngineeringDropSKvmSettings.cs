/*
 * Implements ISKvmSettings mostly with fixed values: a constant log folder, prefix, ports and
 * feature switches, empty folder and version strings, and setters and recent-cluster methods that
 * do nothing. Only the two client IDs, the network KVM flag and the authentication key expiry are
 * backed by the application's Properties.Settings.Default store, and the ID and expiry accessors
 * save the store whenever they write to it. Client IDs are created as new GUIDs when they are
 * first read blank, so later reads return the same persisted value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.Windows.Threading;
using DorreTia;
using DorreTia.Utility;
using Microsoft.Win32;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Monitor;
using Properties = ReceiveKMEventWinLogon.Properties;

namespace ReceiveKMEventWinLogon
{
    public class EngineeringDropSKvmSettings : ISKvmSettings
    {
        public string LocalClientId
        {
            get
            {
                // A null, empty or whitespace ID is replaced by a fresh GUID and saved at once, so
                // it stays stable across runs.
                if (string.IsNullOrWhiteSpace(_settings.LocalClientId))
                {
                    _settings.LocalClientId = Guid.NewGuid().ToString();
                    _settings.Save();
                }
                return _settings.LocalClientId;
            }
        }

        public string LocalSystemClientId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_settings.LocalSystemClientId))
                {
                    _settings.LocalSystemClientId = Guid.NewGuid().ToString();
                    _settings.Save();
                }
                return _settings.LocalSystemClientId;
            }
        }

        public bool isNetworkKVMOn
        {
            get
            {
                // This is an ordinal, case-sensitive match, so only the exact stored text "true"
                // counts as on; "True" or null give false.
                return string.Equals(_settings.isNetworkKVMOn, "true");
            }
        }

        /// <summary>
        /// The setter discards the value and stores nothing.
        /// </summary>
        public bool setNetworkWizardRuned
        {
            set { }
        }

        public int setSetupType
        {
            set { }
        }

        public string LogFolder
        {
            get
            {
                return "C:\\Log";
            }
        }
        public string LogFilePrefix
        {
            get
            {
                return "VelbeBex_";
            }
        }

        public string InstallerVersion
        {
            get
            {
                return string.Empty;
            }
        }

        public List<SkvmRecentCluster> RecentClusters { get; set; }
        public DateTime SecurityLockFeatureTime { get; set; }

        public DateTime AuthenticationKeyExpiryDate 
        {
            get
            {
                try
                {
                    string keyExpiryDateStr = _settings.AuthenticationKeyExpiryDate;
                    if (string.IsNullOrEmpty(keyExpiryDateStr))
                    {
                        return default(DateTime);
                    }
                    // The text is parsed with the en-US culture, matching the "G" format the
                    // setter writes (month first, 12-hour time). Any parse failure falls back to
                    // default(DateTime), the same value an empty string gives.
                    return Convert.ToDateTime(keyExpiryDateStr, new CultureInfo("en-US"));
                }
                catch
                {
                    return default(DateTime);
                }
            }

            set
            {
                try
                {
                    string keyExpiryDateStr = string.Empty;
                    // default(DateTime) is stored as an empty string, so reading it back gives
                    // default again. Exceptions, including those from Save, are swallowed.
                    if (value != default(DateTime))
                    {
                        keyExpiryDateStr = value.ToString("G", CultureInfo.GetCultureInfo("en-US"));
                    }
                    _settings.AuthenticationKeyExpiryDate = keyExpiryDateStr;
                    _settings.Save();
                }
                catch
                {
                }
            }
        }

        public string AuthenticationUserFolder
        {
            get
            {
                return string.Empty;
            }
        }

        public string AuthenticationSystemFolder
        {
            get
            {
                return string.Empty;
            }
        }

        public int NetworkPort
        {
            get
            {
                return 5567;
            }
        }

        public int NetworkWritePort
        {
            get
            {
                return 5566;
            }
        }

        public int ContentTransferPort
        {
            get
            {
                return 5568;
            }
        }

        /// <summary>
        /// The shared application settings instance; each write this class makes to it is followed
        /// by Save.
        /// </summary>
        private Properties.Settings _settings = Properties.Settings.Default;

        private IDisplayRecentClusterManager _recentClustersManager;
        public EngineeringDropSKvmSettings()
        {
            RecentClusters = new List<SkvmRecentCluster>();
        }
        public string AutoConnectFunctionEnable 
        {
            get
            {
                return "on";
            }
        }
        public string ContentTransferFunctionEnable
        {
            get
            {
                return "on".ToString();
            }
        }

        public IDisplayRecentClusterManager RecentClusterManager
        {
            get
            {
                return _recentClustersManager;
            }
            set
            {
                // A null assignment is ignored and the previous manager is kept.
                if (value == null)
                {
                    return;
                }

                _recentClustersManager = value;
            }
        }

        /// <summary>
        /// The explicit interface methods ignore the RecentClusters property: the getter returns a
        /// fresh empty list, and the setter reports success without storing anything.
        /// </summary>
        List<SkvmRecentCluster> ISKvmSettings.getRecentClusters()
        {
            return new List<SkvmRecentCluster>();
        }

        bool ISKvmSettings.setRecentClusters(List<SkvmRecentCluster> _recentClusters)
        {
            return true;
        }

        public List<int> GetHotkey(int function)
        {
            return new List<int>();
        }
    }
}
