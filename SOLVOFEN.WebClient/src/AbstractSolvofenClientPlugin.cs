/*
 * Base class for a connector plugin that turns a repository's native documents into quotes on a
 * remote server, and runs export, import and publish work in the background. Every remote call
 * goes through RemoteConnection.Create(projectId), and stored credentials come from
 * ConfigurationManager. Derived classes supply the tree listing, the node selection and
 * conversion, and the reading, writing and publishing of single documents; this class combines
 * them into quote operations. Export, import and publish each start a worker registered in a
 * shared WorkerList collection, and GetStatuses reads those lists under the same locks. Failures
 * that reach callers are rethrown as RemotingException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Selvonex.Core;
using Selvonex.Web.Remoting;
using SOLVOFEN.Logging;
using SOLVOFEN.SharedData;
using SOLVOFEN.SharedData.POCOs;
using SOLVOFEN.WebClient.Properties;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Base class for the SOLVOFEN plugin implementation.
    /// This base class takes care of most part of the plugin implementation, the concrete derived class
    /// have to implement:
    /// * List the native documents
    /// * Export the native documents to ELMERIA Global Server upon request
    /// * Import the native documents from ELMERIA Global Server upon request
    /// </summary>
    public abstract class AbstractSolvofenClientPlugin : ISolvofenClientPlugin, IRemote
    {
        public abstract IEnumerable<TreeNode> GetChildren(ulong projectId, string parentNodeId, string sourceLanguage, string paneId, ulong packageID);
        /// <summary>
        /// Get the unique ID of all selected nodes from the list of TreeNodes
        /// </summary>
        /// <param name="treeNodes">A list of tree nodes for the source language of the native document</param>
        /// <returns>A list of unique IDs for all selected nodes.</returns>
        public abstract List<string> GetAllSelectedNodes(IEnumerable<TreeNode> treeNodes);
        /// <summary>
        /// Return the configuration for this connector. This method should be implemented.
        /// </summary>
        /// <returns>The configuration for this connector.</returns>
        protected abstract ConnectorConfiguration GetConfigurationInternal();

        /// <summary>
        /// Save the selected items to a list of content dictionaries.
        /// </summary>
        /// <param name="treeRoot">The root tree node,</param>
        /// <param name="sourceLanguage">The source language of the content.</param>
        /// <param name="withName">Set to true to return the node's name as the value in the dictionary, otherwise, returns the node's ID.</param>
        /// <returns>A list of ids of each one of the nodes.</returns>
        protected abstract ICollection<string> ConvertTreeNodesToIds(TreeNode treeRoot, string sourceLanguage = "",
            bool withName = false);

        /// <summary>
        /// Save the selected items to a list of content dictionaries.
        /// </summary>
        /// <param name="treeRoot">The root tree node,</param>
        /// <param name="sourceLanguage">The source language of the content.</param>
        /// <returns>A list of <see cref="IContentInfo"/> containing all information needed to export the contents.</returns>
        protected abstract ICollection<IContentInfo> ConvertTreeNodesToContentInfo(TreeNode treeRoot, string sourceLanguage = "");

        /// <summary>
        /// Read a native document from the repository.
        /// </summary>
        /// <param name="paneId">The document browser pane the node belongs to.</param>
        /// <param name="pNodeId">The unique ID of the node.</param>
        /// <param name="context">The current worker context.</param>
        /// <returns>The native document.</returns>
        public abstract RemoteDocument GetRemoteDocument(string paneId, string pNodeId, WorkerContext context);

        /// <summary>
        /// Write a translated document back to the repository.
        /// </summary>
        /// <param name="document">The translated document.</param>
        /// <param name="context">The current worker context.</param>
        public abstract void SetRemoteDocument(RemoteDocument document, WorkerContext context);

        /// <summary>
        /// Publish a translated document in the repository.
        /// </summary>
        /// <param name="pDocument">The translated document.</param>
        /// <param name="context">The current worker context.</param>
        public abstract void PublishRemoteDocument(RemoteDocument pDocument, WorkerContext context);

        /// <summary>
        /// Uses a DefaultRemoteConnectionManager built over the same configuration manager, so
        /// connections are made from the credentials that manager stores.
        /// </summary>
        protected AbstractSolvofenClientPlugin(IConfigurationManager configurationManager)
            : this(configurationManager, new DefaultRemoteConnectionManager(configurationManager))
        { }

        /// <summary>
        /// Takes the connection manager explicitly, so a derived class or caller can supply its own
        /// way of creating server proxies.
        /// </summary>
        protected AbstractSolvofenClientPlugin(IConfigurationManager configurationManager, IRemoteConnectionManager remoteConnection)
        {
            RemoteConnection = remoteConnection;
            ConfigurationManager = configurationManager;
            // Logger starts as a do-nothing logger, so code can log without a null check until a
            // real logger is assigned.
            Logger = NullLogger.Instance;
        }

        /// <summary>
        /// Gets the remote connection manager being used by this connector.
        /// </summary>
        public IRemoteConnectionManager RemoteConnection
        {
            // Only the constructor assigns this, so one plugin instance keeps one connection
            // manager and its per-project connection cache.
            get; private set;
        }

        /// <summary>
        /// Get the configuration manager used by this plugin.
        /// </summary>
        public IConfigurationManager ConfigurationManager
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the logger used by the plugin.
        /// </summary>
        public ILogger Logger
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the status of all the ongoing operations, i.e. (Importing, Exporting, Publishing)
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns>A list of <see cref="WorkStatus"/> for all the operations in execution.</returns>
        public virtual IEnumerable<WorkStatus> GetStatuses(ulong projectId)
        {
            // Export entries are collected first, then import entries. Example: two export workers
            // and one import worker for project 5 give three statuses in that order, and workers
            // for other projects are skipped. Publish workers live in a separate list and are not
            // reported here.
            var result = new List<WorkStatus>();
            // This is the same object the Do* methods lock while adding a worker, so the list
            // cannot change while it is enumerated.
            lock (WorkerList.ExportWorkers)
            {
                foreach (var x in WorkerList.ExportWorkers.Where(i => i.ProjectId == projectId))
                {
                    result.Add(new WorkStatus
                    {
                        Percentaje = x.ExportProgress,
                        Message = string.Format(Resources.exported, x.ExportedDocuments)
                    });
                }
            }
            lock (WorkerList.ImportWorkers)
            {
                foreach (var x in WorkerList.ImportWorkers.Where(i => i.ProjectId == projectId))
                {
                    result.Add(new WorkStatus
                    {
                        Percentaje = x.ImportProgress,
                        Message = string.Format(Resources.imported, x.ImportedDocuments)
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Get current plugin configuration.
        /// </summary>
        /// <returns>The current plugin configuration.</returns>
        public ConnectorConfiguration GetConfiguration()
        {
            try
            {
                // The derived class provides the base configuration, and the project list and XLT
                // languages are filled in on top of it.
                var configuration = GetConfigurationInternal();
                var projectConfigurations = ConfigurationManager.GetConfigurations().ToArray();
                // Only token, endpoint, name and id are copied, so credentials stay out of the
                // returned object. Select runs over the array already read, so the stored
                // configurations are read only once.
                configuration.Projects = projectConfigurations.Select(config => new ConnectorProjectConfiguration
                {
                    AuthorizationToken = config.AuthorizationToken,
                    ProjectName = config.ProjectName,
                    ProjectId = config.ProjectId,
                    SolvofenServerEndPoint = config.SolvofenServerEndPoint
                });
                // XLT languages are fetched through the first stored project; with no stored
                // projects, FirstOrDefault gives 0.
                var projectId = projectConfigurations.Select(config => config.ProjectId).FirstOrDefault();
                configuration.LanguagesXlt = RemoteConnection.Create(projectId).GetLanguagesXlt();
                return configuration;
            }
            catch (Exception)
            {
                // Any failure, whether in the derived configuration, the stored configurations or
                // the remote call, is reported as the same connection error, and the original
                // exception is not passed on.
                throw new RemotingException(Resources.ConnectionError);
            }
        }

        /// <summary>
        /// Save an authorization token. This method is called if the authentication mechanism
        /// is Authorization token. This can be used to validate the token and store it securely
        /// when secure storage is available.
        /// </summary>
        /// <param name="projectId">The ELMERIA TIMS project id.</param>
        /// <param name="authorizationToken">The authorization token.</param>
        /// <param name="solvofenServerEndPoint">The SOLVOFEN server endpoint, including the service name. Note that this 
        /// might not be the exact endpoint the client is going to operate with.
        /// Example: http://127.0.0.1:1256/rpc.axd
        /// </param>
        public ConnectorConfiguration SaveConfiguration(ulong projectId, string authorizationToken, string solvofenServerEndPoint)
        {
            // Both arguments are checked before any network call, so an empty token or endpoint
            // fails with its own message.
            if (string.IsNullOrEmpty(authorizationToken)) throw new RemotingException(Resources.invalid_authorization);
            if (string.IsNullOrEmpty(solvofenServerEndPoint)) throw new RemotingException(Resources.invalid_endpoint);

            var valid = false;

            try
            {
                // A new connection is forced against the supplied endpoint, so the token is
                // checked on the server being configured rather than through a cached proxy for
                // the old settings.
                valid = RemoteConnection.Create(projectId, true, solvofenServerEndPoint).ValidateAuthenticationToken(authorizationToken);
            }
            catch (Exception)
            {
                // A failure to reach or call the server counts as a bad endpoint. A reachable
                // server that rejects the token falls through to the invalid-authorization check
                // below.
                throw new RemotingException(Resources.invalid_endpoint);
            }

            if (!valid) throw new RemotingException(Resources.invalid_authorization);

            // Only token and endpoint are set. With DefaultConfigurationManager, the
            // ClientConfiguration token setter derives project id, name and credentials from the
            // token itself.
            var newConfiguration = new ClientProjectConfiguration
            {
                AuthorizationToken = authorizationToken,
                SolvofenServerEndPoint = solvofenServerEndPoint
            };

            // Saving happens only after the token is validated, so a rejected token never replaces
            // the stored one.
            ConfigurationManager.SaveConfiguration(projectId, newConfiguration);

            // Rebuilds the full configuration from the saved state, which also fetches the XLT
            // languages again.
            return GetConfiguration();
        }

        /// <summary>
        /// This and the three hooks below do nothing by default; derived classes override them to
        /// add work around export and import.
        /// </summary>
        public virtual void BeforeExport(WorkerContext context)
        {
            // Optional implementation
        }

        public virtual void AfterExport(WorkerContext context)
        {
            // Optional implementation
        }

        public virtual void BeforeImport(WorkerContext context)
        {
            // Optional implementation
        }

        public virtual void AfterImport(WorkerContext context)
        {
            //Optional implementation
        }

        /// <summary>
        /// Lists the current repository as a big list of objects.
        /// </summary>
        /// <param name="sourceLanguage">Optional. The code of the repository language (such as "en-US")</param>
        public virtual void LoadItems(string sourceLanguage)
        {
            // Optional implementation
        }

        /// <summary>
        /// Reads the project's custom configuration string from the server on every call; nothing
        /// is kept locally.
        /// </summary>
        public string GetCustomConfiguration(ulong projectId)
        {
            var customconfig = RemoteConnection.Create(projectId).GetCustomConfiguration(projectId);
            return customconfig;
        }

        public void SetCustomConfiguration(ulong projectId, string customConfiguration)
        {
            RemoteConnection.Create(projectId).SetCustomConfiguration(projectId, customConfiguration);
        }

        /// <summary>
        /// List all quotes creates on the server.
        /// </summary>
        /// <param name="projectId">The ELMERIA TIMS project id number.</param>
        /// <returns>A <see cref="RemoteQuote"/> list representing the quotes.</returns>
        public virtual IEnumerable<RemoteQuote> ListQuotes(ulong projectId)
        {
            return RemoteConnection.Create(projectId).ListQuotes(projectId);
        }

        /// <summary>
        /// Create a new quote on the ELMERIA TIMS server.
        /// </summary>
        /// <param name="projectId">The ELMERIA TIMS project id number.</param>
        /// <param name="quoteName">The name of the quote.</param>
        /// <param name="quoteComments">The comments of the quote,</param>
        /// <param name="sourceLanguage">The quote native language,</param>
        /// <param name="languages">The quote languages.</param>
        /// <param name="userName">A string with the user name logged in the portal.</param>
        /// <returns>A RemoteQuote corresponding to the created quote.</returns>
        public virtual RemoteQuote CreateQuote(ulong projectId, string quoteName, string quoteComments, string sourceLanguage, IEnumerable<string> languages, string userName)
        {
            // Quote name and comments are HTML-encoded before sending, while source language,
            // target languages and user name go through unchanged.
            return RemoteConnection.Create(projectId).CreateQuote(projectId, StringUtils.HtmlEncode(quoteName), StringUtils.HtmlEncode(quoteComments), sourceLanguage, languages, userName);
        }

        /// <summary>
        /// Delete the quote identified with the supplied ID from the server.
        /// </summary>
        /// <param name="projectId">The ELMERIA TIMS project id number.</param>
        /// <param name="quoteId">The quote ID to be removed.</param>
        public virtual void DeleteQuote(ulong projectId, ulong quoteId, string userName)
        {
            RemoteConnection.Create(projectId).DeleteQuote(quoteId, userName);
        }

        /// <summary>
        /// Set a new status on a quote.
        /// GP_TIMS_WIDGET_NEW  = 0,
        /// GP_TIMS_WIDGET_QUOTED = 1,
        /// GP_TIMS_WIDGET_WORK_READY = 2,
        /// GP_TIMS_WIDGET_EXPORTED = 3,
        /// GP_TIMS_WIDGET_NATIVE_COMPLETED = 4,
        /// GP_TIMS_WIDGET_IMPORTED = 5,
        /// GP_TIMS_WIDGET_PUBLISHED = 6,
        /// GP_TIMS_WIDGET_COMPLETED = 7,
        /// GP_TIMS_WIDGET_INVOICED = 8,
        /// Please refer to the ELMERIA Global TIMS documentation for more information.
        /// </summary>
        /// <param name="quoteId">Unique id of the quote to update</param>
        /// <param name="userName">A string with the user name logged in the portal.</param>
        public virtual void CloseQuote(ulong projectId,ulong quoteId, string userName)
        {
            RemoteConnection.Create(projectId).CloseQuote(quoteId, userName);
        }
        /// <summary>
        /// Gets the logs for all quotes and translations
        /// </summary>
        /// <returns>All the logs related to the installation.</returns>
        public IEnumerable<LogEntry> ListLogs(ulong projectId)
        {
            return RemoteConnection.Create(projectId).ListLogs(projectId);
        }

        /// <summary>
        /// Retrieve information for an existing quote.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="quoteId">The unique quote identifier.</param>
        /// <returns>A corresponding <see cref="RemoteQuote"/></returns>
        /// <exception cref="System.ArgumentException">Thrown if the quote ID parameter is invalid.</exception>
        protected RemoteQuote GetQuoteById(ulong projectId, ulong quoteId)
        {
            // Fetches the whole quote list from the server and picks the matching ID;
            // SingleOrDefault throws InvalidOperationException if two quotes share the ID.
            var quote = ListQuotes(projectId).SingleOrDefault(q => q.ID == quoteId);
            // A missing quote becomes an ArgumentException naming quoteId, which the Do* methods
            // raise before any worker starts.
            if (quote == null) throw new ArgumentException(Resources.InvalidQuoteID, "quoteId");
            return quote;
        }

        /// <summary>
        /// Import the documents previously exported as Translated.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="quoteId">Indicates which quote to import, if the quote identifier is not provided,
        /// then all quotes which are in translated status are imported.</param>
        /// <param name="userName">A string with the user name logged in the portal.</param>
        public void Import(ulong projectId, ulong quoteId, string userName)
        {
            try
            {
                // Any exception from DoImport, including one for an unknown quote, is rethrown as
                // RemotingException carrying only its message, without its type or stack trace.
                DoImport(projectId, quoteId, userName);
            }
            catch (Exception e)
            {
                throw new RemotingException(e.Message);
            }
        }

        public IEnumerable<object> GetContentList(ulong projectId, ulong quoteId)
        {
            var contents = new List<IContentInfo>();

            try
            {
                // Each top-level node returned for the quote is converted separately, and the
                // results are concatenated.
                var files = RemoteConnection.Create(projectId).ListPackageFiles(quoteId);
                foreach (var file in files)
                {
                    // The quote list is fetched again for every top-level node, to get the source
                    // language passed to the conversion.
                    contents.AddRange(ConvertTreeNodesToContentInfo(file, ListQuotes(projectId).SingleOrDefault(q => q.ID == quoteId).SourceLanguageISOCode).ToList());
                }
                // The List<IContentInfo> is returned typed as IEnumerable<object>.
                return contents;
            }
            catch (Exception e)
            {
                throw new RemotingException(e.Message);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, adding a selected node's ID before those of its descendants.
        /// Children are visited whether or not the parent is selected. Example: an unselected A
        /// with selected children B and C gives [B, C].
        /// </summary>
        private IEnumerable<string> TreeNodeToStrings(IEnumerable<TreeNode> tns)
        {
            var result = new List<string>();
            foreach (var t in tns)
            {
                if (t.Selected)
                    result.Add(t.ID);
                if (t.Children.Count > 0)
                    result.AddRange(TreeNodeToStrings(t.Children));
            }
            return result;
        }

        /// <summary>
        /// Reimport all documents in a Translated state, generate a target XLIFF and update the status of the documents.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="quoteId">Indicates which quote to import, if the quote identifier is not provided,
        /// then all quotes which are in translated status are imported.</param>
        /// <param name="userName">A string with the user name logged in the portal.</param>
        public void Publish(ulong projectId, ulong quoteId, string userName)
        {
            try
            {
                // Errors from starting the publish worker are rethrown the same way as in Import.
                DoPublish(projectId, quoteId, userName);
            }
            catch (Exception e)
            {
                throw new RemotingException(e.Message);
            }
        }

        /// <summary>
        /// Send a quote to ELMERIA Global Server to be quoted/exported.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="quoteId">The quoteID of this quote.</param>
        /// <param name="userName">A string with the user name logged in the portal.</param>
        /// <param name="quickQuote"></param>
        public void SendQuoteToGpms(ulong projectId, ulong quoteId, string userName, bool quickQuote)
        {
            // create the lists to send
            var tns = ListPackageFiles(projectId, quoteId, false);
            // Maps each key to the IDs gathered under it; several top-level nodes with the same ID
            // share one list.
            var itemDictionary = new Dictionary<string, List<string>>();
            var totalItems = 0;
            foreach (var tn in tns)
            {
                // The top-level node's ID is used as the dictionary key, named as a source
                // language.
                var sourceLanguage = tn.ID;
                List<string> nodes;
                // Add a new dictionary List for source language, if there is none present on the dictionary.
                if (!itemDictionary.TryGetValue(sourceLanguage, out nodes))
                {
                    nodes = itemDictionary[sourceLanguage] = new List<string>();
                }
                // The derived class flattens this node's subtree into IDs, using the quote's
                // source language, which is fetched again on each iteration.
                var nodeIDs = ConvertTreeNodesToIds(tn,
                            ListQuotes(projectId).SingleOrDefault(q => q.ID == quoteId).SourceLanguageISOCode);
                nodes.AddRange(nodeIDs);
                // Running total across all keys. Example: two top-level nodes with ID en-US giving
                // 3 and 2 IDs produce one entry with 5 IDs, and totalItems is 5.
                totalItems += nodeIDs.Count;
            }

            // The listing and ID conversion above run outside this try block, so their exceptions
            // reach the caller without being wrapped.
            try
            {
                // An empty package is refused before any worker is created, and the thrown
                // Exception becomes a RemotingException in the catch below like any export
                // failure.
                if (totalItems > 0)
                {
                    DoExport(itemDictionary, projectId, quoteId, userName, quickQuote, totalItems);
                }
                else
                {
                    throw new Exception("Cannot export an empty package.");
                }
                
            }
            catch (Exception z)
            {
                throw new RemotingException(z.Message);
            }
        }

        /// <summary>
        /// List all files in a quote. Allows partial searching
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="quoteId">Quote ID to search.</param>
        /// <param name="doOverride">Set this to true in order for the source language override to take place.</param>
        /// <returns>A list of content</returns>
        public virtual IEnumerable<TreeNode> ListPackageFiles(ulong projectId, ulong quoteId, bool doOverride = true)
        {
            // LoadItems runs first with the quote's source language, so the derived class can load
            // the repository before nodes are matched. GetQuoteById throws here if the quote is
            // unknown.
            LoadItems(GetQuoteById(projectId, quoteId).SourceLanguageISOCode);
            
            var files = RemoteConnection.Create(projectId).ListPackageFiles(quoteId);
            var selectedNodes = new List<string>();
            // With quoteId 0 the list stays empty but non-null, so the sanitizing below marks
            // every node unselected.
            if (quoteId != 0)
            {
                selectedNodes = GetAllSelectedNodes(files);
            }
            // Names are encoded and Selected flags reset in place, on the same objects that are
            // returned.
            SanitizeTreeNodes(files, selectedNodes);
            return files;
        }

        /// <summary>
        /// Modify the package files according to the parameters passed on the quote object
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="quoteId">The unique quote ID of the quote to modify.</param>
        /// <param name="userName">A string with the user name logged in the portal.</param>
        /// <param name="files">The list of tree nodes to be modified on the server.</param>
        public void ModifyPackageFiles(ulong projectId, ulong quoteId, string userName, IEnumerable<TreeNode> files)
        {            
            var selectedNodes = new List<string>();
            // No selection list is passed, so Selected flags sent by the caller are kept while
            // names are encoded.
            SanitizeTreeNodes(files);
            RemoteConnection.Create(projectId).ModifyPackageFiles(quoteId, userName, files);
        }

        /// <summary>
        /// Recurses into every level and changes nodes in place. Each name goes through
        /// SanitizeXmlString and is then HTML-encoded. A null selectedNodes leaves Selected as it
        /// is; any list, even an empty one, sets each node's Selected to whether its ID is in the
        /// list.
        /// </summary>
        protected void SanitizeTreeNodes(IEnumerable<TreeNode> files, List<string> selectedNodes = null)
        {
            // Null is accepted at every level, which also ends the recursion for a node whose
            // Children is null.
            if (files == null) return;
            foreach (var file in files)
            {
                file.Name = StringUtils.HtmlEncode(StringUtils.SanitizeXmlString(file.Name));
                if(selectedNodes != null)
                    file.Selected = selectedNodes.Contains(file.ID);
                SanitizeTreeNodes(file.Children, selectedNodes);
            }
        }

        /// <summary>
        /// Do the real export.
        /// </summary>
        /// <param name="nodes">The nodes to export.</param>
        /// <param name="quoteId">The unique quote identifier.</param>
        /// <param name="userName">A string with the user name logged in the portal.</param>
        /// <param name="quickQuote"></param>
        /// <param name="totalItemCount"></param>
        protected virtual void DoExport(Dictionary<string, List<string>> nodes, ulong projectId, ulong quoteId, string userName, bool quickQuote, int totalItemCount)
        {
            // Create a new Worker thread responsible for Exporting.
            var worker = new ExportWorkerThread();
            // The list stays locked until the worker is added, so a worker that finishes at once
            // still unregisters after it.
            lock (WorkerList.ExportWorkers)
            {
                // The quote is looked up while the arguments are built, so an unknown quote throws
                // before RunWorkerAsync and nothing is added to the list. The worker receives this
                // plugin, the ID dictionary grouped by key and the total count.
                worker.RunWorkerAsync(new ExportWorkerThreadArguments
                {
                    Quote = GetQuoteById(projectId, quoteId),
                    ProjectId = projectId,
                    Nodes = nodes,
                    UserName = userName,
                    Plugin = this,
                    TotalCount = totalItemCount,
                    QuickQuote = quickQuote
                });
                // Once it is completed, it is responsible for unregistering itself from the worker list.
                WorkerList.ExportWorkers.Add(worker);
            }
        }

        /// <summary>
        /// Do the actual import.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="quoteId">The unique quote identifier.</param>
        /// <param name="userName">A string with the user name logged in the portal.</param>
        protected virtual void DoImport(ulong projectId, ulong quoteId, string userName)
        {
            // Create a new Worker thread responsible for Importing.
            var worker = new ImportWorkerThread();
            // The list stays locked until the worker is added, so a worker that finishes at once
            // still unregisters after it.
            lock (WorkerList.ImportWorkers)
            {
                // As with export, the quote lookup can throw before the worker starts. Import
                // passes no node list, only the quote, project, plugin and user.
                worker.RunWorkerAsync(new ImportWorkerThreadArguments
                {
                    Quote = GetQuoteById(projectId, quoteId),
                    ProjectId = projectId,
                    Plugin = this,
                    UserName = userName,
                });
                // Once it is completed, it is responsible for unregistering itself from the worker list.
                WorkerList.ImportWorkers.Add(worker);
            }
        }

        /// <summary>
        /// Follows the same pattern as DoImport, but registers in the separate publish list, which
        /// GetStatuses does not read.
        /// </summary>
        protected virtual void DoPublish(ulong projectId, ulong quoteId, string userName)
        {
            // Create a new Worker thread responsible for Publishing.
            var worker = new PublishWorkerThread();
            // The list stays locked until the worker is added, so a worker that finishes at once
            // still unregisters after it.
            lock (WorkerList.PublishWorkers)
            {
                worker.RunWorkerAsync(new PublishWorkerThreadArguments
                {
                    Quote = GetQuoteById(projectId, quoteId),
                    ProjectId = projectId,
                    Plugin = this,
                    UserName = userName,
                });
                // Once it is completed, it is responsible for unregistering itself from the worker list.
                WorkerList.PublishWorkers.Add(worker);
            }
        }
    }
}
