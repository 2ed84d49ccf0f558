/*
 * Contract for reading and replacing a stored list of supported monitor strings.
 */
using System.Collections.Generic;
using System.Text.Json;
using DorreTia;

namespace DdmCommon
{
    public interface IDDMUserSettingsService
    {
        List<string> GetSupportedMonitorList();
        void SetSupportedMonitorList(List<string> list);
    }
}
