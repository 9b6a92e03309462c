/*
 * Connects EPiServer content to a remote translation client through the plugin base class. It
 * publishes the enabled languages and two browser panes (pages and blocks), and builds and caches
 * tree nodes for those panes. It turns selected nodes into content ids, and exports or imports one
 * document per node. Tree state lives in the static dictionaries _tree and _blockTree, which every
 * instance and request shares under a lock on _tree. LoadItems fills the root entry "0" of both,
 * GetChildren loads deeper levels on demand, and ListPackageFiles rebuilds the trees in a quote's
 * source language before marking selected and partially selected nodes. Most methods write to a
 * text log under App_Data, which GetLog and GetLogEntries read back grouped by timestamp.
 */
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using AlmeFen.Models;
using log4net.Layout;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Web;
using SOLVOFEN.Configuration;
using SOLVOFEN.SharedData.POCOs;
using SOLVOFEN.WebClient;

namespace Connector.Models
{
    #region ALTEVIA Connector Models
    /// <summary>
    /// Plugin that adapts the EPiServer CMS to the TranslationServicesConnector.
    /// </summary>
    public class ConnectorModels : SOLVOFEN.WebClient.AbstractSolvofenClientPlugin
    {
        /// <summary>
        /// Pane ids. GetChildren compares its paneID against them, and ListPackageFiles matches the
        /// remote pane nodes' IDs against them.
        /// </summary>
        const string CONTENT_TYPE_DOCUMENTS = "Pages";
        const string CONTENT_TYPE_BLOCKS = "Blocks";
        /// <summary>
        /// Page type name that BindPages leaves out of the page tree.
        /// </summary>
        const string PAGE_TYPE_RecycleBin = "SysRecycleBin";
        /// <summary>
        /// Set by LoadItems, so they hold whatever the most recent call loaded, in that call's
        /// language, for every instance.
        /// </summary>
        static IEnumerable<ContentData> rootPages = null;
        static IEnumerable<IContent> globalBlocksFolder = null;

        /// <summary>
        /// Every writer of the connector's log file takes this lock, so requests on other threads
        /// never open the file at the same time.
        /// </summary>
        internal static readonly object LogFileLock = new object();

        /// <summary>
        /// Each call rebuilds the path from the application root and holds LogFileLock while
        /// writing. Every line starts with DateTime.Now and " -- ", the separator that GetLog
        /// splits on. Any exception is swallowed, so a logging failure never reaches the caller.
        /// </summary>
        public static void Log(string msg)
        {
            // String.Format gets no arguments here, so the combined path passes through unchanged.
            string ConnectorLogFile = String.Format(CultureInfo.CurrentCulture, Path.Combine(
                HttpRuntime.AppDomainAppPath, @"modules\AlmeFen\App_Data\EPiServerHelper_Log.txt"));
            try
            {
                lock (LogFileLock)
                {
                    if (!File.Exists(ConnectorLogFile))
                    {
                        using (StreamWriter sw = File.CreateText(ConnectorLogFile))
                        {
                            //create the log
                            sw.WriteLine(DateTime.Now + " -- " + msg);
                        }
                    }
                    else
                    {
                        using (StreamWriter sw = File.AppendText(ConnectorLogFile))
                        {
                            //append to the log
                            sw.WriteLine(DateTime.Now + " -- " + msg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Only the parameterless constructor assigns this. After the other constructor, or after a
        /// failed cast, it stays null.
        /// </summary>
        protected IConnectorSettingsManager configurationManager { get; private set; }

        // Treenode per pane
        private static Dictionary<string, List<TreeNode>> _tree = new Dictionary<string, List<TreeNode>>();
        /// <summary>
        /// Both caches are keyed by parent node id, and the root of each pane is stored under "0".
        /// Requests read and change both only while they hold the lock on _tree.
        /// </summary>
        private static Dictionary<string, List<TreeNode>> _blockTree = new Dictionary<string, List<TreeNode>>();

        #region Configuration

        /// <summary>
        /// The base class receives a fresh SettingsManager, and the cast below assumes its
        /// ConfigurationManager implements IConnectorSettingsManager. An invalid cast is logged and
        /// construction still completes.
        /// </summary>
        public ConnectorModels() : base(new SettingsManager())
        {
            try
            {
                this.configurationManager = (IConnectorSettingsManager)this.ConfigurationManager;
            }
            catch (Exception exc)
            {
                // Log entries for exceptions start with the integer value of
                // enumLogging.Exception, followed by the message and the inner exception.
                Log(string.Format("{0} {1} || {2} ConnectorModels()", (int)enumLogging.Exception, exc.Message, exc.InnerException));
                if (exc.InnerException != null)
                    Log(exc.InnerException.ToString());
            }
        }

        /// <summary>
        /// Returns the List&lt;string&gt; typed as object, with one "ID x - response" line per id
        /// that published. An id that throws is logged and left out, so the result can be shorter
        /// than the input. A null array throws in the foreach, and the outer catch logs it, so the
        /// method returns an empty list.
        /// </summary>
        internal static object Publish(String[] contentIds)
        {
            List<String> result = new List<String>();
            try
            {
                foreach (var id in contentIds)
                {
                    try
                    {
                        IGPITranslatable translatable = new ALTEVIATranslatableItem(id);
                        // Settings are reloaded for each id, so each publish uses the
                        // PublishSetting stored at that moment.
                        var settings = LoadSettings();
                        var response = translatable.Publish(settings.PublishSetting);
                        result.Add(string.Format("ID {0} - {1}", id, response));
                        Log(string.Format("Publish Result: ID {0} - {1}", id, response));
                    }
                    catch (Exception exc)
                    {
                        Log(string.Format("Publish Error: ID {0} - {1}", id, exc.ToString()));
                    }
                }
                
            }
            catch (Exception exc)
            {
                Log(string.Format("{0} {1} || {2} Publish()", (int)enumLogging.Exception, exc.Message, exc.InnerException));
            }
            return result;
        }

        /// <summary>
        /// This constructor does not assign configurationManager.
        /// </summary>
        public ConnectorModels(IConfigurationManager configurationManager) : base(configurationManager)
        {
        }

        /// <summary>
        /// Load settings
        /// </summary>
        public static SettingsModel LoadSettings()
        {
            SettingsModel settings = SettingsManager.Instance.LoadSettings();
            return settings;
        }

        /// <summary>
        /// Save settings
        /// </summary>
        public static bool SaveSettings(SettingsModel model)
        {
            bool result = SettingsManager.Instance.SaveSettings(model);
            Log("connector settings saved : " + result);
            return result;
        }

        /// <summary>
        /// Delete settings
        /// </summary>
        public static void DeleteSettings()
        {
            SettingsManager.Instance.DeleteAllSettings();
            Log("connector settings deleted");
        }

        /// <summary>
        /// Check if connector have been configured
        /// </summary>
        public static string CheckAuthenticationSettings()
        {
            // Returns an HTML script fragment for a page to embed, not a boolean.
            var settings = LoadSettings();

            var resultJs = new StringBuilder();
            // The script acts only if window.selvonex exists with the needed function. Without a token
            // it opens the configuration screen and the error message; with a token it opens the
            // quotes screen.
            resultJs.Append(@"<script type=""text/javascript"">if (window.selvonex && ");
            // A null or empty token counts as not configured. For example, an empty token produces
            // "if (window.selvonex && window.selvonex.showScreen){ ... }" with both calls inside
            // the braces. A token produces a single showScreen statement guarded by
            // window.selvonex.init.
            if (string.IsNullOrEmpty(settings.AuthorizationToken))
            {
                resultJs.Append("window.selvonex.showScreen){ selvonex.showScreen('showConfigurationScreen'); selvonex.showModalMessage('modalMessageConfigError_tpl');}");
            }
            else
            {
                resultJs.Append("window.selvonex.init) selvonex.showScreen('listQuotesScreen');");
            }
            resultJs.Append("</script>");
            return resultJs.ToString();
        }

        /// <summary>
        /// Bind Blocks
        /// </summary>
        private static List<TreeNode> BindBlocks(IEnumerable<IContent> items, string key, enumRecType recType, List<string> selectedItems = null)
        {
            List<TreeNode> treenodes = new List<TreeNode>();

            foreach (var item in items)
            {
                // A node counts as selected only when its content link string is in selectedItems.
                // A null list means nothing is selected.
                TreeNode treenode = new TreeNode { ID = item.ContentLink.ToString(), Selected = (selectedItems == null ? false : selectedItems.Contains(((item.ContentLink.ToString())))) };
                if (item is BlockData)
                {
                    // For example, a block with content link 42 named "Footer" gets the display
                    // name "Id: 42 Footer".
                    treenode.Name = "Id: " + item.ContentLink + " " + item.Name;
                    treenode.ContentType = TreeContentType.File; //leaves
                }

                else if (item is ContentFolder)
                {
                    treenode.Name = item.Name;
                    treenode.ContentType = TreeContentType.Folder;
                }
                else
                {
                    treenode.ContentType = TreeContentType.Undefined;
                }

                // Items typed Undefined are built but never added, so any other content type under
                // a folder is dropped.
                if (treenode.ContentType != TreeContentType.Undefined &&
                    IsContentPublished(item) &&
                    !item.IsDeleted)
                {
                    treenodes.Add(treenode);
                }

            }
            Log(String.Format("Passed recType: {0} BindBlocks()", recType));
            _blockTree.Add(key, treenodes);
            return treenodes;
        }


        /// <summary>
        /// Bind
        /// </summary>
        private static List<TreeNode> BindPages(IEnumerable<ContentData> items, string key, List<string> selectedItems = null)
        {
            // Every item is cast to PageData, so a non-page item throws an InvalidCastException. A
            // page is kept only if it is published, its StartPublish is already in the past, it is
            // not of the recycle bin type, its Deleted is null, and the current principal has some
            // access to it. The list is then attached to the tree through AddNodesToTree.
            List<TreeNode> treenodes = new List<TreeNode>();
            var _contentLoader = ServiceLocator.Current.GetInstance<IContentLoader>();

            foreach (var cItem in items)
            {
                var item = (PageData)cItem;
                if (IsContentPublished(item) &&
                    item.StartPublish < DateTime.Now &&
                    item.PageTypeName != PAGE_TYPE_RecycleBin &&
                    item.Deleted == null
                    ) // Don't need to include unpublished pages
                {
                    // This issues one extra child query per kept page. It exists only to decide
                    // whether the node can be expanded.
                    var childNode = _contentLoader.GetChildren<PageData>(item.PageLink);
                    var childCount = childNode.Count() > 0;
                    TreeNode tempNode = new TreeNode
                    {
                        ID = item.PageLink.ToString(),
                        Name = "Id: " + item.PageLink + " " + item.PageName,
                        ContentType = childCount ? TreeContentType.FileAndFolder : TreeContentType.File,
                        Selected = (selectedItems == null ? false : selectedItems.Contains(item.PageLink.ToString()))
                    };

                    // if the user has no read access to specific page, don't include it in the treenodes
                    var ACL = item.ACL;
                    var access = ACL.QueryAccess(PrincipalAccessor.Current);
                    // Any access level other than NoAccess, even read-only, keeps the page.
                    if (access != EPiServer.Security.AccessLevel.NoAccess)
                    {
                        try
                        {
                            treenodes.Add(tempNode);
                        }
                        catch (Exception exc)
                        {
                            Log(((int)enumLogging.Exception) + " " + string.Format(CultureInfo.InvariantCulture + " " + exc.Message + @"||" + exc.InnerException) + " " + string.Format(CultureInfo.InvariantCulture, "BindPages() / treenodes.add(page) of type page / key={0}", key));
                            throw new Exception(exc.Message, exc.InnerException);
                        }
                    }
                }
            }
            try
            {
                // A new key appears in _tree only while it is empty, so once "0" is stored, deeper
                // lists are attached as Children of a root-level node with a matching id.
                // GetChildren then finds no entry for those parents and loads them again on each
                // request.
                AddNodesToTree(ref _tree, key, treenodes);
            }
            catch (Exception exc)
            {
                Log(((int)enumLogging.Exception) + " " + exc.Message + @"||" + exc.InnerException + " BindPages()/_tree.add(key, treenodes)");
                throw;
            }
            Log(@"Passed BindPages() " + key);
            return treenodes;
        }

        /// <summary>
        /// Nodes are matched only in the top-level list of each entry, not inside Children. A match
        /// gets the new nodes as its Children, replacing those of an earlier expansion, instead of
        /// a key of its own. A new key is added only while the dictionary is empty, which is how
        /// LoadItems stores the root list under "0".
        /// </summary>
        private static void AddNodesToTree(ref Dictionary<string, List<TreeNode>> tree, string key, List<TreeNode> treeNodes)
        {
            // Finds every entry whose top-level list contains a node with this id. Example: with
            // {"0": [node 5, node 7]} and key "7", node 7's Children become treeNodes and the
            // dictionary gains no new key.
            var existingKeys = tree.Where(t => t.Value.Where(d => d.ID == key).Count() > 0).Select(f => f.Key);


            foreach (var existingKey in existingKeys)
            {
                // Only a node's Children property is replaced here, and the dictionary itself is
                // not modified while the lazy query is enumerated.
                tree[existingKey].Where(i => i.ID == key).First().Children = treeNodes;
            }

            // treeNodes wont be found if its a Drafted/unpublished content. Make sure its added to the tree
            if (tree.Count == 0 && treeNodes.Count > 0)
                tree.Add(key, treeNodes);


        }

        /// <summary>
        /// Gets the configuration for the connector. This function is specific for the CMS you are using, but most data is about locales.
        /// </summary>
        /// <returns>ConnectorConfiguration object filled with your CMS connector specific config</returns>
        protected override ConnectorConfiguration GetConfigurationInternal()
        {
            // This call runs outside the try, so a failure to list the languages is not logged.
            IList<LanguageBranch> languages = ServiceLocator.Current.GetInstance<ILanguageBranchRepository>().ListEnabled();
            try
            {
                // Clearing both caches means the next LoadItems or GetChildren call rebuilds them
                // from the CMS.
                lock (_tree)
                {
                    _tree.Clear();
                    _blockTree.Clear();
                }

                var config = new ConnectorConfiguration();
                var settings = LoadSettings();

                // populate all of the languages the CMS supports per node.
                var sourceLanguages = new List<NameIDPair>();
                foreach (var n in languages)
                {
                    // The plain "zh" branch is sent under the id "zh-cn". Every other language
                    // uses its LanguageID unchanged, with the culture's display name as the label.
                    if (n.LanguageID == "zh")
                    {
                        sourceLanguages.Add(new NameIDPair("zh-cn", n.Culture.DisplayName));
                    }
                    else
                    {
                        sourceLanguages.Add(new NameIDPair(n.LanguageID, n.Culture.DisplayName));
                    }
                }

                config.SourceLanguages = sourceLanguages;
                // The same list is used for both sides, so any enabled language can be a source or
                // a target.
                config.TargetLanguages = sourceLanguages;

                var principle = PrincipalAccessor.Current;
                config.UserName = principle.Identity.Name;

                // Each pane uses its constant as both id and name. These ids are the paneID values
                // that GetChildren and ListPackageFiles branch on.
                config.DocumentBrowserPanes = new List<NameIDPair>{
                    new NameIDPair(CONTENT_TYPE_DOCUMENTS, CONTENT_TYPE_DOCUMENTS),
                    new NameIDPair(CONTENT_TYPE_BLOCKS, CONTENT_TYPE_BLOCKS) };
                return config;
            }
            catch (Exception exc)
            {
                Log(((int)enumLogging.Exception) + " " + exc.Message + @"||" + exc.InnerException + " GetConfigurationInternal()");
                throw;
            }
        }

        #endregion

        #region Communication with CMS

        /// <summary>
        /// Gets the children - or descendants of a given node
        /// </summary>
        /// <param name="projectId">”ID”: xsd:long,</param>
        /// <param name="parentNodeID">”parentNodeID”: string id for parent node ''</param>
        /// <param name="sourceLanguage">”sourceLanguage”: string iso code of document’s language</param>
        /// <returns>TreeNode with Children</returns>
        public override IEnumerable<TreeNode> GetChildren(ulong projectId, string parentNodeID, string sourceLanguage, string paneID, ulong packageID = 0)
        {
            // An unknown culture name, or a null one, throws here, before either try block, so the
            // error is not logged.
            CultureInfo langCulture = new CultureInfo(sourceLanguage);

            LoaderOptions langOptions = new LoaderOptions();
            langOptions.Add(LanguageLoaderOption.Specific(langCulture));

            var selectedNodes = new List<string>();
            var selectedPartiallyNodes = new List<string>();
            // A packageID of 0 means there is no package, so nothing is marked selected. Otherwise
            // the remote package tree is flattened into selected ids.
            if (packageID != 0)
            {
                var quoteRoot = RemoteConnection.Create(projectId).ListPackageFiles(packageID);
                selectedNodes = GetAllSelectedNodes(quoteRoot);
            }

            if(selectedNodes.Count() > 0)
            {
                // The partially selected ids are the ancestors of the selected content. They let a
                // collapsed parent show that something below it is chosen.
                selectedPartiallyNodes = GetPartiallySelected(selectedNodes);
            }

            if (paneID == CONTENT_TYPE_DOCUMENTS)
            {
                try
                {

                    List<TreeNode> nodes;
                    lock (_tree)
                    {
                        // Pane root "0" is never loaded here. If the caches were cleared, for
                        // example by GetConfigurationInternal, a request for "0" returns null
                        // until LoadItems runs again.
                        _tree.TryGetValue(parentNodeID, out nodes);
                        if (nodes == null && parentNodeID != "0")
                        {
                        
                            var loaded = ServiceLocator.Current.GetInstance<IContentLoader>().GetChildren<PageData>(new PageReference(parentNodeID), langOptions);
                            nodes = BindPages(loaded, parentNodeID, selectedNodes);
                        }
                    }


                    if(nodes != null)
                    {
                        foreach(TreeNode node in nodes)
                        {                            
                            // A node is marked "Partially" only when it is not selected itself but
                            // appears among the ancestors of selected content. Otherwise Status is
                            // null. Example: if page 12 is selected under parent 5, node 5 gets
                            // "Partially" and node 12 gets null. Cached nodes are shared objects,
                            // so each call overwrites their Status.
                            node.Status = ((node.Selected || selectedPartiallyNodes.Contains(node.ID) != true) ? null : "Partially");
                        }
                        return nodes;
                    }
                    return null;
                }
                catch (Exception exc)
                {
                    Log(((int)enumLogging.Exception) + " " + exc.Message + " ||" + exc.InnerException + " " + string.Format(CultureInfo.InvariantCulture, "GetChildren() / Pages / parentNodeId={0} ", parentNodeID));
                    // The rethrown exception keeps the message and inner exception but not the
                    // original exception's type.
                    throw new Exception(exc.Message, exc.InnerException);
                }
            }
            else if (paneID == CONTENT_TYPE_BLOCKS)
            {
                try
                {
                    List<TreeNode> nodes;
                    lock (_tree)
                    {
                        // Pre load blocks for root folder
                        _blockTree.TryGetValue(parentNodeID, out nodes);
                        if (nodes == null && parentNodeID != "0")
                        {
                            // Folder ids are wrapped in a PageReference to load their children.
                            // The TryGetValue miss above means BindBlocks' Add will not collide
                            // for this key.
                            var loaded = ServiceLocator.Current.GetInstance<IContentLoader>().GetChildren<IContent>(new PageReference(parentNodeID), langOptions);
                            nodes = BindBlocks(loaded, parentNodeID, enumRecType.IsBlock, selectedNodes);
                        }
                    }

                    if (nodes != null)
                    {
                        foreach (TreeNode node in nodes)
                        {                            
                            node.Status = ((node.Selected || selectedPartiallyNodes.Contains(node.ID) != true) ? null : "Partially");
                        }
                        return nodes;
                    }
                    return null;
                }
                catch (Exception exc)
                {
                    Log(((int)enumLogging.Exception) + " " + exc.Message + @"||" + exc.InnerException + " " + string.Format(CultureInfo.InvariantCulture, "GetChildren() / Blocks / parentNodeId={0} ", parentNodeID));
                    throw new Exception(exc.Message, exc.InnerException);
                }
            }
            else
            {
                Log("Passed GetChildren()");
                return null;
            }
        }

        /// <summary>
        /// Flattens the tree depth-first, with each selected id placed before the ids below it, and
        /// keeps any duplicates. Example: an unselected root whose selected child A has a selected
        /// child B gives [A, B]. Every node's Children must be non-null, because Count is read on
        /// each one.
        /// </summary>
        public override List<string> GetAllSelectedNodes(IEnumerable<TreeNode> treeNodes)
        {
            var result = new List<string>();
            foreach (var treeNode in treeNodes)
            {
                var partialResult = new List<string>();
                if (treeNode.Selected != false)
                {
                    result.Add(treeNode.ID);
                }
                if (treeNode.Children.Count > 0)
                {
                    partialResult = GetAllSelectedNodes(treeNode.Children);
                }

                if (partialResult.Count > 0)
                {
                    result.AddRange(partialResult);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the contents for a package
        /// </summary>
        /// <param name="projectId">“projectId”: xsd:integer,</param>
        /// <param name="quoteId">“quoteId”: xsd:integer</param>
        /// <returns>List of root nodes to render in DocumentBrowser.</returns>
        public override IEnumerable<TreeNode> ListPackageFiles(ulong projectId, ulong quoteId, bool doOverride = true)
        {
            // The whole method runs under the lock. LoadItems takes the same lock again, which
            // works because C# locks are reentrant for the thread that holds them.
            lock (_tree)
            {
                // The static trees are cleared and rebuilt in the quote's source language before they
                // replace the pane contents below; the lock keeps other requests off them meanwhile.
                LoadItems(GetQuoteById(projectId, quoteId).SourceLanguageISOCode);

                var treeRoot = RemoteConnection.Create(projectId).ListPackageFiles(quoteId);
                var selectedNodes = new List<string>();
                var selectedPartiallyNodes = new List<string>();

                // With quoteId 0 the remote tree is still fetched, but nothing is treated as
                // selected.
                if (quoteId != 0)
                {
                    selectedNodes = GetAllSelectedNodes(treeRoot);
                }

                if(selectedNodes.Count() > 0)
                {
                    selectedPartiallyNodes = GetPartiallySelected(selectedNodes);
                }

                // With doOverride set, each pane's remote children are replaced by the freshly
                // cached root list, but only when that cache has entries. LoadItems stores no page
                // root when no root page passes the filters, and in that case the Pages pane keeps
                // its remote children.
                if (doOverride)
                {
                    foreach (var paneNode in treeRoot)
                    {
                        if (paneNode.ID == CONTENT_TYPE_DOCUMENTS &&
                            _tree.Count() > 0)
                        {
                            paneNode.Children = _tree[@"0"];
                        }
                        else if (paneNode.ID == CONTENT_TYPE_BLOCKS &&
                            _blockTree.Count() > 0)
                        {
                            paneNode.Children = _blockTree[@"0"];
                        }


                        foreach (var node in paneNode.Children)
                        {
                        
                            // LoadItems binds the root nodes with no selection list, so selection
                            // is checked against selectedNodes here rather than through
                            // node.Selected.
                            node.Status = ((selectedNodes.Contains(node.ID) || selectedPartiallyNodes.Contains(node.ID) != true) ? null : "Partially");
                        }
                    }
                }

                SanitizeTreeNodes(treeRoot, selectedNodes);
                return treeRoot;
            }
        }

        /// <summary>
        /// Collects the parent ids of every selected item, duplicates included. An item that throws
        /// is logged and contributes nothing, so the remaining items still count.
        /// </summary>
        private List<string> GetPartiallySelected(IEnumerable<string> selectedNodes)
        {
            var result = new List<string>();
            try
            {
                foreach (var node in selectedNodes)
                {
                    try
                    {
                        IGPITranslatable item = new ALTEVIATranslatableItem(node);
                        result.AddRange(item.GetParentsIds());
                    }
                    catch (Exception exc)
                    {
                        Log(((int)enumLogging.Exception) + " " + exc.Message + @"||" + exc.InnerException + " " + string.Format("GetPartiallySelected() selectedNodes={0}, loop node= {1}", String.Join(",", selectedNodes.ToArray()), node));
                       
                    }
                }
            }
            catch (Exception exc)
            {
                Log(((int)enumLogging.Exception) + " " + exc.Message + @"||" + exc.InnerException + " " + string.Format("GetPartiallySelected() selectedNodes={0}", String.Join(",", selectedNodes.ToArray()) ));
                throw;
            }
            return result;
        }

        /// <summary>
        /// Collects the ids of the selected content below a tree node, including the content they use
        /// </summary>
        /// <returns>Distinct list of content ids</returns>
        protected override ICollection<string> ConvertTreeNodesToIds(TreeNode treeRoot, string sourceLanguage = "", bool withName = false)
        {
            // Walks the children of treeRoot, not the root itself. A selected node that exists and
            // is not deleted adds its own id and the ids of the content it uses. Folder and
            // FileAndFolder nodes are always recursed into, selected or not. A node that throws is
            // logged and skipped together with its subtree. Example: selected 5 and 12 both using
            // block 30 give [5, 30, 12, 30], and Distinct reduces this to [5, 30, 12].
            List<string> contentIdList = new List<string>();

            try
            {
                foreach (TreeNode node in treeRoot.Children)
                {
                    try
                    {
                        // The source language is passed as both language arguments, because only
                        // the source content is read here.
                        IGPITranslatable item = new ALTEVIATranslatableItem(node.ID, sourceLanguage, sourceLanguage);
                        if (node.Selected)
                        {
                            if (item.Exists() && !item.IsDeleted())
                            {
                                contentIdList.Add(node.ID);
                                contentIdList.AddRange(item.GetUsedContentIds(withName));
                            }                            
                        }

                        if (node.ContentType == TreeContentType.Folder || 
                            node.ContentType == TreeContentType.FileAndFolder)
                        {
                            contentIdList.AddRange(ConvertTreeNodesToIds(node, sourceLanguage, withName));
                        }
                    }
                    catch (Exception exc)
                    {
                        Log(((int)enumLogging.Exception) + " " + exc.Message + @"||" + exc.InnerException + " ConvertTreeNodesToIds()");
                    }

                }
            }
            catch (Exception exc)
            {
                Log(((int)enumLogging.Exception) + " " + exc.Message + @"||" + exc.InnerException + " ConvertTreeNodesToIds()");
                throw;
            }
            return contentIdList.Distinct().ToList();
        }

        protected override ICollection<IContentInfo> ConvertTreeNodesToContentInfo(TreeNode treeRoot, string sourceLanguage = "")
        {
            List<IContentInfo> contentTrees = new List<IContentInfo>();

            try
            {
                // withName keeps its default of false, so only bare ids are wrapped.
                var ids = ConvertTreeNodesToIds(treeRoot, sourceLanguage);

                foreach (var id in ids)
                {
                    contentTrees.Add(new ContentInfo(id));
                }
            }
            catch (Exception exc)
            {
                Log(((int)enumLogging.Exception) + " " + exc.Message + @"||" + exc.InnerException + " ConvertTreeNodesToContentInfo()");
                throw;
            }

            return contentTrees.Distinct().ToList();
        }

        /// <summary>
        /// Callers that already hold the lock, such as ListPackageFiles, can still enter because
        /// the lock is reentrant.
        /// </summary>
        public override void LoadItems(string sourceLanguageStr)
        {
            lock (_tree)
            {
                var _contentLoader = ServiceLocator.Current.GetInstance<IContentLoader>();
                LoaderOptions langOptions = new LoaderOptions();

                // With an empty language, these loads run without options and are then replaced by
                // the loads below with an empty options set. With a language, only the loads below
                // run, restricted to that culture.
                if (string.IsNullOrEmpty(sourceLanguageStr))
                {
                    rootPages = _contentLoader.GetChildren<PageData>(ContentReference.RootPage);
                    globalBlocksFolder = _contentLoader.GetChildren<IContent>(ContentReference.GlobalBlockFolder);
                }
                else
                {
                    CultureInfo langCulture = new CultureInfo(sourceLanguageStr);

                    langOptions.Add(LanguageLoaderOption.Specific(langCulture));
                }

                rootPages = _contentLoader.GetChildren<PageData>(ContentReference.RootPage, langOptions);

                globalBlocksFolder = _contentLoader.GetChildren<IContent>(ContentReference.GlobalBlockFolder, langOptions);

                // Clear the tree dict
                _tree.Clear();
                _blockTree.Clear();

                // Pre load blocks for root folder
                if (globalBlocksFolder != null)
                {
                    // The root blocks are bound with no selection list. The block cache always
                    // gets a "0" entry here, even when that entry is an empty list.
                    BindBlocks(globalBlocksFolder, "0", enumRecType.isFirst);
                }

                // Pre load pages for root folder
                if (rootPages != null)
                {
                    BindPages(rootPages, "0");
                }
            }
        }

        /// <summary>
        /// Gets the serialized document to be transfered to remote system
        /// </summary>
        /// <param name="paneID">”paneID”: xsd:string</param>
        /// <param name="nodeID">”nodeID”: xsd:string</param>
        /// <param name="context">”context”:{...} </param>
        public override RemoteDocument GetRemoteDocument(string paneID, string nodeID, WorkerContext context)
        {
            // context must hold a RemoteQuote under "CurrentQuote", or the cast fails before the
            // try.
            var currentQuote = (RemoteQuote)context.GetValue(@"CurrentQuote");

            var language = currentQuote.SourceLanguageISOCode;
            // Both cultures come from the same ISO code, and a code that CultureInfo rejects
            // throws here, outside the try.
            CultureInfo cii = new CultureInfo(currentQuote.SourceLanguageISOCode);

            CultureInfo newCulture = new CultureInfo(currentQuote.SourceLanguageISOCode);

            RemoteDocument xliff = null;
            try
            {
                // The quote's source culture name is given as both languages, in the canonical
                // casing CultureInfo.Name returns (for example "en-US").
                var epiPage = new ALTEVIATranslatableItem(nodeID, cii.Name, newCulture.Name);
                string error = string.Empty;
                xliff = epiPage.CreateXliffFile(out error);
                // A reported error is only logged, and the document from CreateXliffFile is still
                // returned.
                if (!string.IsNullOrEmpty(error))
                    Log(error);
            }
            catch (Exception exc)
            {
                Log(string.Format("ERROR: Trying to Get EPiSErver Source {0}; ID: {1}; Quote: {2}; Source Language: {3}; {4}", paneID, nodeID, currentQuote.ID, cii.Name, exc.Message));
                if (exc.InnerException != null)
                    Log(exc.InnerException.ToString());
            }

            // Null when creating the document threw.
            return xliff;

        }

        /// <summary>
        /// Imports a translated document from the remote system as a new language version
        /// </summary>
        /// <param name="document">translated document</param>
        /// <param name="context">”context”:{...} </param>
        public override void SetRemoteDocument(RemoteDocument document, WorkerContext context)
        {

            try
            {
                var currentQuote = (RemoteQuote)context.GetValue(@"CurrentQuote");

                // The target language comes from the translated document and the source language
                // from the quote.
                IGPITranslatable item = new ALTEVIATranslatableItem(document.ID, currentQuote.SourceLanguageISOCode, document.Language);
                var settings = LoadSettings();
                // The stored publish setting is applied before Translate, so it governs the new
                // language version.
                item.SetPublishSetting(settings.PublishSetting);
                item.Translate(document); // Creates new language instance                

                Log(string.Format("Successfully translated {0} {1} to language: {2}.", document.DocumentType, document.ID, document.Language));
            }
            catch (Exception exc)
            {
                // The error is logged and rethrown, so the import does not count this document as
                // delivered.
                Log(((int)enumLogging.Exception) + " PageId:  " + document.ID + " " + exc.Message + " " + exc.Data + " " ) ;
                throw;
            }

        }

        public override void PublishRemoteDocument(RemoteDocument pDocument, WorkerContext context)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Public Static Functions
        /// <summary>
        /// Both bind methods use this to keep only content in the Published state.
        /// </summary>
        public static bool IsContentPublished(IContent content)
        {
            var publishedStateAssessor = ServiceLocator.Current.GetInstance<IPublishedStateAssessor>();
            return publishedStateAssessor.IsPublished(content, PagePublishedStatus.Published);
        }

        /// <summary>
        /// With the default of -1, timeBack stays at DateTime's default minimum, so every entry is
        /// returned. Example: daysBack 7 keeps groups stamped later than seven days ago, and
        /// daysBack 0 keeps only stamps after the current moment. Groups come back in ascending
        /// time order, and lines within a group keep their file order.
        /// </summary>
        public static IEnumerable<string> GetLogEntries(int daysBack = -1)
        {
            DateTime timeBack = new DateTime();
            List<string> recentRevisions = new List<string>();
            if (daysBack >= 0)
            {
                timeBack = DateTime.Now.AddDays(daysBack * -1);
            }

            var GroupBydate = GetLog()?.OrderBy(l => l.Key);
            if (GroupBydate != null)
                recentRevisions = GroupBydate.Where(l => l.Key > timeBack).SelectMany(d => d.ToList()).ToList();

            return recentRevisions;
        }

        /// <summary>
        /// The number becomes the content id, with empty source and target languages, and the used
        /// content ids are returned with names.
        /// </summary>
        public static IEnumerable<string> GetRelatedContent(int IdContent)
        {
            List<string> t = new List<string>();

            IGPITranslatable item = new ALTEVIATranslatableItem(IdContent.ToString(), "", "");

            t = item.GetUsedContentIds(true).ToList();

            return t;
        }

        /// <summary>
        /// The string is passed as a content id, in the same way as GetRelatedContent.
        /// </summary>
        public IEnumerable<string> GetContentList(string IdProject)
        {
            List<string> t = new List<string>();

            IGPITranslatable item = new ALTEVIATranslatableItem(IdProject, "", "");

            t = item.GetUsedContentIds(true).ToList();

            return t;
        }

        /// <summary>
        /// Log writes DateTime.Now in the current culture's default format, and DateTime.Parse
        /// reads it with the current culture. Both must therefore run under the same culture for
        /// the prefixes to parse. Timestamps have one-second resolution, so lines written within
        /// the same second fall into one group.
        /// </summary>
        public static IEnumerable<IGrouping<DateTime, string>> GetLog()
        {
            // the log file directory
            var ConnectorLogFile = String.Format(CultureInfo.CurrentCulture, Path.Combine(
                HttpRuntime.AppDomainAppPath, @"modules\AlmeFen\App_Data\EPiServerHelper_Log.txt"));

            IEnumerable<IGrouping<DateTime, string>> t;

            try
            {
                if (File.Exists(ConnectorLogFile))
                {
                    // Lines without the separator are skipped and entries are grouped by their
                    // timestamp. The grouping runs here, so one prefix that fails to parse throws
                    // inside the try, which the catch turns into a null result for the whole log.
                    t = File.ReadAllLines(ConnectorLogFile).Where(d => d.IndexOf(" -- ") >= 0).GroupBy(l => DateTime.Parse(l.Substring(0, l.IndexOf(" -- ")))).ToList();
                }
                else
                {
                    // Null, not an empty sequence, means there is no log file.
                    t = null;
                }
            }
            catch (Exception)
            {
                t = null;
            }

            return t;
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// BindBlocks only writes this value into its log message.
        /// </summary>
        private enum enumRecType
        {
            isFirst = 1,
            IsFolder = 2,
            IsBlock = 3
        }
        #endregion
    }
    #endregion
}
