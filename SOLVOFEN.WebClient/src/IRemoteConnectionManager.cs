/*
 * Contract for getting an IRpcMethods proxy for a project, with an option to force a new
 * connection or use a different endpoint.
 */
using SOLVOFEN.SharedData;

namespace SOLVOFEN.WebClient
{
    public interface IRemoteConnectionManager
    {
        IRpcMethods Create(ulong projectId, bool forceNewConnection = false, string solvofenServerEndPoint = null);
    }
}
