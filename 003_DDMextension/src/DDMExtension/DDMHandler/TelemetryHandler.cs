using DorreTia;
using DorreTia.Data;
using DorreTia.UISetting;
using DorreTia.Utility;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Platinum_DirectApi_Sample;
using Platinum_DirectApi_Sample.Helper;
using Platinum_DirectApi_Sample.Properties;
using System.Globalization;
using DirectApiResources = Platinum_DirectApi_Sample.Properties.Resources;

namespace DDMExtension.DDMHandler
{
    /// <summary>
    /// Sends the program's telemetry events while telemetry is allowed: the user allows it
    /// (PersonalizeSetting.bAllowTelemetry) and network data access, and the installer has not
    /// disabled it. Each event goes with the device's profile to the direct-API server through
    /// 009's RequestHelper (server, secret and keys from 009's AppSettings), one after another off
    /// the caller's thread; a failure is logged and the event dropped.
    /// </summary>
    public class TelemetryHandler
    {
        private const string REGISTRY_PATH = @"HKEY_CURRENT_USER\SOFTWARE\Torritix\Torritix Display Manager";
        private const string ONE_TIME_PING = "TelemetryOneTimePing";

        private readonly object queueLock = new object();
        private Task queue = Task.CompletedTask;
        private bool isTelemetryDisable;
        /// <summary>The server's answer to GetToken; asked for before the first message.</summary>
        private Dictionary<string, string> token;

        /// <summary>The device's profile, made on the first send.</summary>
        internal Profile profile;

        public void Send(EventTag tag, object value)
        {
            DateTime created = DateTime.UtcNow;
            Enqueue(() => Deliver(AppSettings.Default.EventAction, new Event(GetProfile())
            {
                EventTag = tag.ToString(),
                EventValue = value,
                EventCreatedUtc = created,
                EventUniqueId = Guid.NewGuid(),
            }));
        }

        /// <summary>
        /// Sends the device's profile once, the first time telemetry is allowed.
        /// </summary>
        public void CheckSendOneTimePing()
        {
            try
            {
                if (!IsTelemetryAllowed() || Registry.GetValue(REGISTRY_PATH, ONE_TIME_PING, null) is int sent && sent == 1)
                    return;
                Enqueue(() =>
                {
                    Deliver(AppSettings.Default.ProfileAction, GetProfile());
                    Registry.SetValue(REGISTRY_PATH, ONE_TIME_PING, 1, RegistryValueKind.DWord);
                });
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[TelemetryHandler] ping: " + ex.Message);
            }
        }

        /// <summary>
        /// The installer disabled telemetry: nothing is sent in this run, whatever the user allows.
        /// </summary>
        public void SetIsTelemetryDisable(bool disable)
        {
            isTelemetryDisable = disable;
        }

        /// <summary>
        /// The user allows telemetry; bSave stores that choice (callers that stored it already pass
        /// false). A one-time ping not sent yet goes now.
        /// </summary>
        public void TelemetryOn(bool bSave = true)
        {
            SaveAllowTelemetry(true, bSave);
            CheckSendOneTimePing();
        }

        /// <summary>
        /// The user no longer allows telemetry; events not sent yet are dropped.
        /// </summary>
        public void TelemetryOff(bool bSave = true)
        {
            SaveAllowTelemetry(false, bSave);
        }

        private static void SaveAllowTelemetry(bool allow, bool bSave)
        {
            try
            {
                if (bSave)
                    new PersonalizeSetting { bAllowTelemetry = allow }.SaveAllowTelemetry();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[TelemetryHandler] save: " + ex.Message);
            }
        }

        private bool IsTelemetryAllowed()
        {
            return !isTelemetryDisable && new PersonalizeSetting().bAllowTelemetry && NetworkAccessHandler.CheckNetworkAvailable();
        }

        /// <summary>
        /// Queues the send when telemetry is allowed now, and sends only if it still is then.
        /// </summary>
        private void Enqueue(Action send)
        {
            try
            {
                if (!IsTelemetryAllowed())
                    return;
                lock (queueLock)
                {
                    queue = queue.ContinueWith(_ =>
                    {
                        try
                        {
                            if (IsTelemetryAllowed())
                                send();
                        }
                        catch (Exception ex)
                        {
                            Logger.LogLine(LogLevel.ERROR, "[TelemetryHandler] send: " + ex.Message);
                        }
                    }, TaskScheduler.Default);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[TelemetryHandler] " + ex.Message);
            }
        }

        private Profile GetProfile()
        {
            if (profile == null)
            {
                Profile made = ProfileHelper.GenerateProfile(AppSettings.Default.ApplicationKey, Logger.version, ProgramDataHandler.UserProfilePth + Path.DirectorySeparatorChar);
                if (!new Event(made).ValidateGenericEventSchema())
                    throw new InvalidOperationException("the device profile is incomplete");
                profile = made;
            }
            return profile;
        }

        private void Deliver(string action, object message)
        {
            Profile device = GetProfile();
            Dictionary<string, string> commInfo = new Dictionary<string, string>
            {
                [DirectApiResources.DirectApiSecretkey] = AppSettings.Default.DirectApiSecretKey,
                [DirectApiResources.DirectApiCorrelationHeader] = AppSettings.Default.DirectApiCorrelationHeader,
                [DirectApiResources.DirectApiHostUrl] = AppSettings.Default.DirectApiHostUrl,
            };
            token ??= RequestHelper.GetToken(HmacGenerator.MakeRandomString(), device.SerialNumber, device.GeoId, commInfo);
            RequestHelper.SendMessage(device.SerialNumber, AppSettings.Default.DirectApiHostUrl, ToFields(message), action, commInfo);
        }

        /// <summary>
        /// The message's JSON fields as the string map RequestHelper sends: a nested value (the
        /// event's value) as its JSON text; null fields are left out.
        /// </summary>
        private static Dictionary<string, string> ToFields(object message)
        {
            string json = JsonConvert.SerializeObject(message, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            JObject fields = JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            return fields.Properties().ToDictionary(p => p.Name,
                p => p.Value is JValue value ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : p.Value.ToString(Formatting.None));
        }
    }
}
