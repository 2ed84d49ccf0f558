/*
 * Finds monitors whose EDID descriptor text equals the given tag and logs the enumeration result
 * and the match count. It then passes each matching monitor's registry key, together with the ICC
 * file path and the association flag, to InstallProfileForMonitor.
 */
using System.Collections.Generic;

namespace Generate_ICC
{
    using DisplayMonitor;
    public class GenICC
    {
        public bool ApplyICCProfileToOS(string ICCFilePath,string ServiceTag,bool bAssociate)
        {
            List<string> DeviceNames, DeviceKeys;
            Generate_ICC_Profile.ApplyProfile gen = new Generate_ICC_Profile.ApplyProfile();
            bool flag = DisplayEnumerator.GetProfiledDisplays(out DeviceNames, out DeviceKeys, ServiceTag);

            Logger.WriteLine(Resources.Strings.DecodedString0() + flag.ToString());
            Logger.WriteLine(Resources.Strings.DecodedString1() + DeviceKeys.Count.ToString());
            // True only when enumeration succeeded and at least one monitor matched; the outcome
            // of each install call does not affect the result.
            if (flag && DeviceKeys.Count > 0)
            {
                for (int i = 0; i < DeviceKeys.Count; i++)
                {
                    gen.InstallProfileForMonitor(ICCFilePath, DeviceKeys[i], bAssociate);
                }
                return true;
            }
            else return false;
        }
    }
}
