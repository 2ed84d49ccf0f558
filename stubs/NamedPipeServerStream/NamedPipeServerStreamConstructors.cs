// Stand-in for the NamedPipeServerStream.NetFrameworkVersion package (not served here), which
// gives .NET Framework's ACL-taking pipe constructor to .NET. It hands on to .NET's own
// NamedPipeServerStreamAcl.Create, which does the same work.
namespace System.IO.Pipes
{
    public static class NamedPipeServerStreamConstructors
    {
        public static NamedPipeServerStream New(string pipeName, PipeDirection direction, int maxNumberOfServerInstances,
            PipeTransmissionMode transmissionMode, PipeOptions options, int inBufferSize, int outBufferSize,
            PipeSecurity pipeSecurity, HandleInheritability inheritability, PipeAccessRights additionalAccessRights)
        {
            return NamedPipeServerStreamAcl.Create(pipeName, direction, maxNumberOfServerInstances, transmissionMode,
                options, inBufferSize, outBufferSize, pipeSecurity, inheritability, additionalAccessRights);
        }
    }
}
