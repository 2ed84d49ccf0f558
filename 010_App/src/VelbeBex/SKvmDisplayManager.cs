/*
 * Declares an empty abstract base class that only subclasses can construct.
 */
using Microsoft.Win32;

namespace VelbeBex
{
    public abstract class SKvmDisplayManager
    {
#pragma warning disable CS8618
        protected SKvmDisplayManager()
#pragma warning restore CS8618
        {
        }
    }
}
