/*
 * Extends the device profile with one event's tag, value, timestamp and unique id, each written to
 * JSON under a short key such as "ET" or "TS". An event is built from a Profile, whose twelve
 * properties the copy constructor carries over. ValidateGenericEventSchema then checks only those
 * carried-over fields, not the event's own.
 */
using Newtonsoft.Json;
using System;

namespace Platinum_DirectApi_Sample
{
    public class Event : Profile
    {
        internal const string _EventTypeTag = "ET";
        internal const string _EventValue = "EV";
        internal const string _EventCreatedUtc = "TS";
        internal const string _EventUniqueId = "EUID";

        [JsonProperty(PropertyName = _EventCreatedUtc)]
        public DateTime EventCreatedUtc { get; set; }

        [JsonProperty(PropertyName = _EventTypeTag)]
        public string EventTag { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft serializes whatever runtime value is stored, whether a
        /// string, a number or a nested object.
        /// </summary>
        [JsonProperty(PropertyName = _EventValue)]
        public Object EventValue { get; set; }

        [JsonProperty(PropertyName = _EventUniqueId)]
        public Guid EventUniqueId { get; set; }

        public Event()
        {

        }

        /// <summary>
        /// Copies every Profile property but leaves the event fields at their defaults
        /// (EventUniqueId is Guid.Empty, EventCreatedUtc is DateTime.MinValue), so callers set
        /// those after construction; a null profile throws NullReferenceException.
        /// </summary>
        public Event(Profile profile)
        {
            SerialNumber = profile.SerialNumber;
            ServiceTag = profile.ServiceTag;
            ApplicationKey = profile.ApplicationKey;
            ApplicationVersion = profile.ApplicationVersion;
            DeviceApplicationId = profile.DeviceApplicationId;
            GeoId = profile.GeoId;
            Manufacturer = profile.Manufacturer;
            Model = profile.Model;
            OSSKU = profile.OSSKU;
            OobeDate = profile.OobeDate;
            OsLanguage = profile.OsLanguage;
            OsVersion = profile.OsVersion;
        }

        /** Validate common properties are set
               */
        public Boolean ValidateGenericEventSchema()
        {
            // True only when all eleven string fields are non-empty and DeviceApplicationId is not
            // Guid.Empty; a profile whose OobeDate came back null from GetOobeCompleteDate
            // therefore fails here.
            return !(String.IsNullOrEmpty(SerialNumber) ||
                    String.IsNullOrEmpty(ServiceTag) ||
                    String.IsNullOrEmpty(ApplicationKey) ||
                    String.IsNullOrEmpty(ApplicationVersion) ||
                    (DeviceApplicationId == Guid.Empty) ||
                    String.IsNullOrEmpty(GeoId) ||
                    String.IsNullOrEmpty(Manufacturer) ||
                    String.IsNullOrEmpty(Model) ||
                    String.IsNullOrEmpty(OSSKU) ||
                    String.IsNullOrEmpty(OobeDate) ||
                    String.IsNullOrEmpty(OsLanguage) ||
                    String.IsNullOrEmpty(OsVersion));
        }
    }
}
