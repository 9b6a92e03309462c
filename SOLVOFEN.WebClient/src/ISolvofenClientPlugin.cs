/*
 * Remote contract, extending IRemote, that a connector plugin offers the web client. It covers
 * statuses and tree browsing, configuration, the quote lifecycle, import and publish, logs and
 * package files. Every member except GetConfiguration and GetAllSelectedNodes takes a project ID.
 * Members that act on an existing quote also take its quote ID, and those that create or change a
 * quote take a user name.
 */
using System.Collections.Generic;
using Selvonex.Web.Remoting;
using SOLVOFEN.SharedData.POCOs;

namespace SOLVOFEN.WebClient
{
    public interface ISolvofenClientPlugin : IRemote
    {
        IEnumerable<WorkStatus> GetStatuses(ulong projectId);

        IEnumerable<TreeNode> GetChildren(ulong projectId, string parentNodeId, string sourceLanguage, string paneId, ulong packageID);

        List<string> GetAllSelectedNodes(IEnumerable<TreeNode> treeNodes);

        void Import(ulong projectId, ulong quoteId, string userName);

        void Publish(ulong projectId, ulong quoteId, string userName);

        ConnectorConfiguration GetConfiguration();

        string GetCustomConfiguration(ulong projectId);

        void SetCustomConfiguration(ulong projectId, string customConfiguration);

        ConnectorConfiguration SaveConfiguration(ulong projectId, string authorizationToken, string solvofenServerEndPoint);

        IEnumerable<RemoteQuote> ListQuotes(ulong projectId);

        RemoteQuote CreateQuote(ulong projectId, string quoteName, string quoteComments, string sourceLanguage, IEnumerable<string> languages, string userName);

        void DeleteQuote(ulong projectId, ulong quoteId, string userName);

        void CloseQuote(ulong projectId, ulong quoteId, string userName);

        IEnumerable<LogEntry> ListLogs(ulong projectId);

        void SendQuoteToGpms(ulong projectId, ulong quoteId, string userName, bool quickQuote);

        IEnumerable<TreeNode> ListPackageFiles(ulong projectId, ulong quoteId, bool doOverride = true);

        void ModifyPackageFiles(ulong projectId, ulong quoteId, string userName, IEnumerable<TreeNode> files);

        IEnumerable<object> GetContentList(ulong projectId, ulong quoteId);
    }

}
