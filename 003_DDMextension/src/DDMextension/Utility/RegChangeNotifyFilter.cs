/*
 * Bit flags for registry change kinds; for example, Key|Value combines to 5.
 */
using System;

namespace DDMExtension.Utility
{
    [Flags]
    public enum RegChangeNotifyFilter
    {
        Key = 1,
        Attribute = 2,
        Value = 4,
        Security = 8,
    }
}
