/*
 * Input to an import worker: the quote to import, its project, the plugin and the user name.
 */
using SOLVOFEN.SharedData.POCOs;

namespace SOLVOFEN.WebClient
{
    public class ImportWorkerThreadArguments
    {
        public RemoteQuote Quote;
        public ulong ProjectId;
        public AbstractSolvofenClientPlugin Plugin;
        public string UserName;
    }
}
