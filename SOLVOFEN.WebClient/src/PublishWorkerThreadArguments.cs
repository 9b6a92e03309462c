/*
 * Holds the quote, project, plugin and user name for a publish worker.
 */
using SOLVOFEN.SharedData.POCOs;

namespace SOLVOFEN.WebClient
{
    public class PublishWorkerThreadArguments
    {
        public RemoteQuote Quote;
        public ulong ProjectId;
        public AbstractSolvofenClientPlugin Plugin;
        public string UserName;
    }
}
