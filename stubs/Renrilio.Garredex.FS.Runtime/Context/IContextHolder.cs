// Stand-in for the Renrilio.Garredex.FS runtime's IContextHolder: the mark of a service client
// that runs under a service context (the runtime attaches the context when it builds the client).
namespace Renrilio.Garredex.FS.Runtime.Context
{
    public interface IContextHolder
    {
    }
}
