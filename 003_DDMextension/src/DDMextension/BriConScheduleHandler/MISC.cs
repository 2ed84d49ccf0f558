/*
 * Helpers for the brightness/contrast schedule. They find a connected monitor by model and EDID
 * service tag, and they decide from its SDR-to-HDR VCP value, its HDR state and its model year
 * whether brightness and contrast may be changed. They also choose which of a schedule's two
 * profiles applies at the current local time. The helpers also sort UP-series monitors by their
 * brightness maximum.
 */
using App.Config;
using StringTable = sz.wf;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using System;
using System.Globalization;
using System.Linq;

namespace DDMextension.BriConScheduleHandler
{
    public static class MISC
    {
        /// <summary>
        /// Returns the index of the first monitor whose name equals the model and whose EDID
        /// service tag equals the given tag. It returns -1 when the controller or its list is null,
        /// or when nothing matches.
        /// </summary>
        public static int GetMonitorIndex(string model, string serviceTag)
        {
            return ClassMonitorControllerBase.GetInstance()?.MonitorInfos?.ToList().FindIndex(e => (e.name == model) && (new EDIDParser().GetServiceTag(e.edid).Equals(serviceTag))) ?? -1;
        }

        public static string ToMyTimeFormat(TimeSpan timeSpan)
        {
	        return timeSpan.ToString(StringTable.Id(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Both outputs are always overwritten. Contrast is disabled whenever the LOCK bit is set.
        /// For model year 24 and earlier, brightness is disabled when HDR is on, or when the
        /// capabilities contain the checked key and bit 0 of the value is set. Later models take
        /// the HDR bit from the value directly.
        /// </summary>
        public static void GetBriConIsEnabledFromF2(MonitorInfo mi, ref bool briIsEnabled, ref bool conIsEnabled)
        {
            VCPValue f5 = mi.vcpValues.GetVCPValue(VcpTypes.WIN_SDR_TO_HDR);
            int modelYear = MonitorCategoryTable.GetModelYear(mi.name);
            if (modelYear <= 24)
            {
                bool hdrMode = mi.ColorInfos.bHDROn;
                VCPValue value = mi.vcpValues.GetVCPValue(VcpTypes.WIN_SDR_TO_HDR);
                bool winHdrMode = false;
                if (mi.CapsDataMap.ContainsKey(StringTable.IE()))
                    winHdrMode = ((value.Now & 1) == 1);

                if (hdrMode || winHdrMode)
                    briIsEnabled = false;
                else
                    briIsEnabled = true;

                bool OcAutoLocked = (f5.Now & (int)OCAutoSDRtoHDR.OCAutoSDRtoHDR_LOCK) != 0;
                conIsEnabled = OcAutoLocked ? false : true;
            }
            else
            {
                bool bHdrMode = ((f5.Now & (int)OCAutoSDRtoHDR.OCAutoSDRtoHDR_1) != 0);
                bool bOcAutoLocked = ((f5.Now & (int)OCAutoSDRtoHDR.OCAutoSDRtoHDR_LOCK) != 0);

                briIsEnabled = bHdrMode ? false : true;
                conIsEnabled = bOcAutoLocked ? false : true;
            }
        }

        public static void GetF2Details(string model, string serviceTag, ref bool isBriEnabled, ref bool isConEnabled)
        {
            // Both start disabled, so an unmatched monitor reports nothing adjustable.
            isBriEnabled = false;
            isConEnabled = false;
            int monitorIndex = GetMonitorIndex(model, serviceTag);
            if (monitorIndex == -1)
                return;

            GetBriConIsEnabledFromF2(ClassMonitorControllerBase.GetInstance().MonitorInfos[monitorIndex], ref isBriEnabled, ref isConEnabled);
        }

        public static TimeSpan GetTimeSpan(string s)
        {
	        // Throws FormatException when the text does not fit the format. AssumeLocal yields a
	        // local-kind value, so the local time of day is returned.
	        var dt = DateTime.ParseExact(s, StringTable.IB(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
            dt = dt.ToLocalTime();
            return dt.TimeOfDay;
        }

        /// <summary>
        /// Returns and logs the brightness and contrast of the profile that is active now.
        /// </summary>
        public static void GetTargetValueOfProfile(in BriConSchedule bcs, out UInt16 bri, out UInt16 con)
        {
            BriConProfile profile = MISC.GetProfileBasedOnCurrentTime(bcs);
            bri = profile.Brightness;
            con = profile.Contrast;

            Logger.LogLine(LogLevel.Normal, StringTable.Ie() + profile.PresetName + StringTable.IF() + bri + StringTable.If() + con);
        }
        public static BriConProfile GetProfileBasedOnCurrentTime(BriConSchedule bcs)
        {
            // A profile takes effect its duration, in minutes, before its stated time. The profile
            // whose start lies furthest ahead is the one that began most recently, so it is the
            // active one. Example: Profile1 at 07:00 with 30 minutes gives 06:30, and Profile2 at
            // 19:00 with 0 gives 19:00. At 12:00 the waits are 18:30 (after wrapping) and 7:00, so
            // Profile1 wins. Equal waits select Profile2.
            TimeSpan p1 = MISC.GetTimeSpan(bcs.Profile1.Time) - TimeSpan.FromMinutes((int)bcs.Profile1.Duration);
            TimeSpan p2 = MISC.GetTimeSpan(bcs.Profile2.Time) - TimeSpan.FromMinutes((int)bcs.Profile2.Duration);
        
            p1 = CorrectIfCrossDay(p1);
            p2 = CorrectIfCrossDay(p2);

            TimeSpan now = DateTime.Now.TimeOfDay;

            TimeSpan elapsedFromP1 = p1 - now;
            TimeSpan elapsedFromP2 = p2 - now;

            // After wrapping, each value is the time until that start next occurs, between 0 and
            // 24 hours.
            if (elapsedFromP1.Ticks < 0)
                elapsedFromP1 = elapsedFromP1.Add(new TimeSpan(24,0,0));
            if(elapsedFromP2.Ticks < 0)
                elapsedFromP2 = elapsedFromP2.Add(new TimeSpan(24, 0, 0));

            BriConProfile profile;

            if(elapsedFromP1 > elapsedFromP2)    
                profile = bcs.Profile1;
            else                
                profile = bcs.Profile2;

            Logger.LogLine(LogLevel.Normal, StringTable.IG() + profile.PresetName + StringTable.Ig());
            
            return profile;
        }

        /// <summary>
        /// Adds one day to a negative span. For example, 00:20 minus 45 minutes gives -00:25, which
        /// becomes 23:35.
        /// </summary>
        public static TimeSpan CorrectIfCrossDay(TimeSpan timeSpan)
        {            
            if(timeSpan.Ticks < 0)
                timeSpan = timeSpan.Add(new TimeSpan(24,0,0));
            return timeSpan;
        }

        internal static void ApplyScheduledState(MonitorInfo currMi, ref BriConEnabledState result)
        {
            // A monitor that is no longer listed leaves result unchanged.
            int monitorIndex = GetMonitorIndex(currMi.name, currMi.ServiceTag);
            if (monitorIndex == -1)
            {
                Logger.LogLine(LogLevel.Normal, StringTable.Ih() + currMi.name + StringTable.bY() + currMi.ServiceTag + StringTable.gS());
                return;
            }
            Logger.LogLine(LogLevel.Normal, StringTable.IH() + currMi.name + StringTable.bY() + currMi.ServiceTag);
            bool briIsEnabled = true;
            bool conIsEnabled = true;
            GetBriConIsEnabledFromF2(currMi, ref briIsEnabled, ref conIsEnabled);
            result.SetBrightnessEnabled(briIsEnabled);
            result.SetContrastEnabled(conIsEnabled);
        }

        /// <summary>
        /// Names that are not UP-series give NonUP. For UP names, a maximum of 250 or 350 maps
        /// directly. A maximum of 0, which includes monitors that are not intensity-limited, falls
        /// back to the name and defaults to UPmax250. Any other maximum, such as 300, stays NonUP.
        /// </summary>
        public static ModelSeries ClassifyModelSeries(MonitorInfo mi)
        {
            ModelSeries ret = ModelSeries.NonUP;
            if (mi != null)
            {
                if (MonitorCategoryTable.IsUPSeries(mi.name))
                {
                    int maxIntensityLimit = 0;
                    if (mi.bLimitedSW == LimitedSWType.TYPE_IntensityLimit)
                        maxIntensityLimit = mi.vcpValues.GetVCPValue(VcpTypes.VCP_BRIGHTNESS).Max;

                    switch (maxIntensityLimit)
                    {
                        case 250:
                            ret = ModelSeries.UPmax250;
                            break;
                        case 350:
                            ret = ModelSeries.UPmax350;
                            break;
                        default:
                            if (maxIntensityLimit < 1)
                            {
                                if (mi.name.Contains(StringTable.Gs()))
                                    ret = ModelSeries.UPmax250;
                                else if (mi.name.Contains(StringTable.GT()))
                                    ret = ModelSeries.UPmax350;
                                else
                                    ret = ModelSeries.UPmax250;
                            }
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// True only when the Windows HDR query succeeds and reports advanced color as both
        /// supported and enabled.
        /// </summary>
        public static bool GetIsHDREnabled(MonitorInfo info)
        {
            bool isHDREnabled = false;

            if (MISCLibrary.GetWindowsHDRStatus(info, out var ColorInfo))
            {
                if (ColorInfo.advancedColorSupported)
                {
                    isHDREnabled = ColorInfo.advancedColorEnabled;
                }
            }


            return isHDREnabled;
        }
    }
}
