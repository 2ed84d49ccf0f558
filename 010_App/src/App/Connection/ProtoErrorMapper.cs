/*
 * Turns an error reported in a protocol command reply into a matching exception by switching on
 * its error type. Each listed type yields its own exception subtype with no message, and anything
 * else yields the base exception. The exception is returned, not thrown, so the caller decides
 * when to raise it.
 */
using System;
using Resources;

namespace App.Connection;

internal class ProtoErrorMapper
{
	/// <summary>
	/// The private constructor stops instantiation, so the class is used only through its static
	/// method.
	/// </summary>
	private ProtoErrorMapper(){}

    public static Exception ToException(VelbeBex.Common.Proto.CommandError commandError)
    {
	    VelbeBex.Common.Proto.ErrorType errorType = commandError.Error;
	    switch (errorType)
	    {
	        case VelbeBex.Common.Proto.ErrorType.BadProtocol:
	            return new VelbeBex.Common.SKvmException.BadProtocolException();
	        case VelbeBex.Common.Proto.ErrorType.ClusterFull:
	            return new VelbeBex.Common.SKvmException.ClusterFullException();
	        case VelbeBex.Common.Proto.ErrorType.DifferentSetup:
	            return new VelbeBex.Common.SKvmException.DifferentSetupException();
	        case VelbeBex.Common.Proto.ErrorType.DifferentMonitor:
	            return new VelbeBex.Common.SKvmException.DifferentMonitorException();
	        case VelbeBex.Common.Proto.ErrorType.WrongCluster:
	            return new VelbeBex.Common.SKvmException.WrongClusterException();
	        case VelbeBex.Common.Proto.ErrorType.ClientNotExist:
	            return new VelbeBex.Common.SKvmException.ClientNotExistException();
	        case VelbeBex.Common.Proto.ErrorType.AlreadyConnected:
	            return new VelbeBex.Common.SKvmException.AlreadyConnectedException();
	        case VelbeBex.Common.Proto.ErrorType.IncompatibleProcotol:
	            return new VelbeBex.Common.SKvmException.IncompatibleProcotolException();
	        case VelbeBex.Common.Proto.ErrorType.ClientOffline:
	            return new VelbeBex.Common.SKvmException.ClientOfflineException();
	        case VelbeBex.Common.Proto.ErrorType.SingleDisplayUnsupported:
	            return new VelbeBex.Common.SKvmException.SingleDisplayUnsupportedException();
	        case VelbeBex.Common.Proto.ErrorType.UniversalControlIsActive:
	            return new VelbeBex.Common.SKvmException.UniversalControlIsActiveException();
	        case VelbeBex.Common.Proto.ErrorType.DuplicateSystemId:
	            return new VelbeBex.Common.SKvmException.DuplicateSystemIdException();
	        // UnknownError and any value without its own case fall through to the base exception.
	        case VelbeBex.Common.Proto.ErrorType.UnknownError:
	        default:
	            // The message is a resource string followed by the error value, which prints as
	            // the enum name, or as its number if the value is undefined.
	            return new VelbeBex.Common.SKvmException($"{StringResources.hb()}{commandError.Error}");
	    }
    }
}
