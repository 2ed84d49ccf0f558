/*
 * Holds a monitor's supported VCP codes as a map from each code to its permitted values. The map
 * starts empty, comes from parsing a capability string with CapabilityStringParser, or is copied
 * from another map or Capability. A code with an empty or null value list accepts any value in
 * IsSupportedValue, while GetSupportedValues reports it as an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DdmCommon.VCP
{
    public class Capability : ICapability
    {
        private Dictionary<int, List<int>> _capsDataMap;

        public Capability()
        {
            _capsDataMap = new Dictionary<int, List<int>>();
        }

        public Capability(string capabilityString)
        {
            var parser = new CapabilityStringParser();
            _capsDataMap = parser.ParseVcp(capabilityString);
        }
        public Capability(Dictionary<int, List<int>> capsDataMap)
        {
            if (capsDataMap == null || capsDataMap.Count <= 0)
            {
                _capsDataMap = new Dictionary<int, List<int>>();
            }
            else
            {
                this._capsDataMap = new Dictionary<int, List<int>>(capsDataMap.Count);
                foreach (var caps in capsDataMap)
                {
                    // Each value list is copied, so later changes to the caller's lists do not
                    // reach this map, and a null list becomes an empty one.
                    this._capsDataMap.Add(caps.Key, caps.Value?.ToList() == null ? new List<int>() : caps.Value.ToList());
                }
            }
        }

        /// <summary>
        /// A null capability passes null through, which the map constructor turns into an empty
        /// map.
        /// </summary>
        public Capability(Capability capability)
            : this(capability?._capsDataMap)
        {

        }

        public bool IsSupportedCode(int code)
        {
            return _capsDataMap.ContainsKey(code);
        }

        public bool IsSupportedValue(int code, int value)
        {
            if (!_capsDataMap.ContainsKey(code))
            {
                return false;
            }
            else
            {
                if (_capsDataMap[code] == null || _capsDataMap[code].Count <= 0)
                    return true;
                return _capsDataMap[code].Contains(value);
            }
        }

        public List<int> GetSupportedValues(int code)
        {
            if (!_capsDataMap.ContainsKey(code))
            {
                return new List<int>();
            }
            else
            {
                if (_capsDataMap[code] == null || _capsDataMap[code].Count <= 0)
                    return new List<int>();
                // Returns a copy, so callers cannot alter the stored list.
                return _capsDataMap[code].ToList();
            }
        }

    }
}
