/*
 * Supplies a display manager that adds nothing to inherited SKvmDisplayManager behaviour except a
 * public parameterless constructor.
 */
using ShareMouseUtility;
using VelbeBex;
using System.Windows;
using VelbeBex.Common;
using VelbeBex.Common.Proto;

internal class EngineeringDropSKvmDisplayManager : SKvmDisplayManager
{
    public EngineeringDropSKvmDisplayManager() { }
}
