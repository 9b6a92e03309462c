/*
 * Input to an export worker; each Nodes key is passed to GetRemoteDocument along with each node ID
 * in its list.
 */
using System.Collections.Generic;
using SOLVOFEN.SharedData.POCOs;

namespace SOLVOFEN.WebClient
{
    public class ExportWorkerThreadArguments
    {
        public RemoteQuote Quote;
        public ulong ProjectId;
        public Dictionary<string, List<string>> Nodes;
        public string UserName;
        public AbstractSolvofenClientPlugin Plugin;
        public int TotalCount;
        public bool QuickQuote;
    }
}
