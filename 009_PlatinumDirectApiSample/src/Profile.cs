using Newtonsoft.Json;
using System;

namespace Platinum_DirectApi_Sample
{
    public class Profile
    {
        internal const string _SerialNumber = "SN";
        internal const string _ServiceTag = "ST";
        internal const string _Manufacturer = "MFR";
        internal const string _Model = "PN";
        internal const string _OobeDate = "OCD";
        internal const string _OsSku = "OSSku";
        internal const string _GeoId = "GeoId";
        internal const string _OsVersion = "OSVer";
        internal const string _OsLanguage = "LC";
        internal const string _ApplicationKey = "AppKey";
        internal const string _DeviceApplicationId = "DAID";
        internal const string _SchemaVersion = "SV";
        internal const string _ApplicationVersionId = "AppVersion";

        /// <summary>
        /// Get/Set serial number
        /// </summary>
        [JsonProperty(PropertyName = _SerialNumber)]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Get/Set service tag
        /// </summary>
        [JsonProperty(PropertyName = _ServiceTag)]
        public string ServiceTag { get; set; }

        /// <summary>
        /// Get/Set manufacturer
        /// </summary>
        [JsonProperty(PropertyName = _Manufacturer)]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Get/Set Model
        /// </summary>
        [JsonProperty(PropertyName = _Model)]
        public string Model { get; set; }

        /// <summary>
        /// Get/Set GeoId
        /// </summary>
        [JsonProperty(PropertyName = _GeoId)]
        public string GeoId { get; set; }

        /// <summary>
        /// Get/Set OSVersion
        /// </summary>
        [JsonProperty(PropertyName = _OsVersion)]
        public string OsVersion { get; set; }

        /// <summary>
        /// Get/Set OsSku
        /// </summary>
        [JsonProperty(PropertyName = _OsSku)]
        public string OSSKU { get; set; }

        /// <summary>
        /// Get/Set OsLanguage
        /// </summary>
        [JsonProperty(PropertyName = _OsLanguage)]
        public string OsLanguage { get; set; }

        /// <summary>
        /// Get/Set Oobe complete date
        /// </summary>
        [JsonProperty(PropertyName = _OobeDate)]
        public string OobeDate { get; set; }

        /// <summary>
        /// Get/Set Application key
        /// </summary>
        [JsonProperty(PropertyName = _ApplicationKey)]
        public string ApplicationKey { get; set; }

        /// <summary>
        /// Get/Set Device application Id
        /// </summary>
        [JsonProperty(PropertyName = _DeviceApplicationId)]
        public Guid DeviceApplicationId { get; set; }

        /// <summary>
        /// Get/Set application version
        /// </summary>
        [JsonProperty(PropertyName = _ApplicationVersionId)]
        public string ApplicationVersion { get; set; }
    }
}
