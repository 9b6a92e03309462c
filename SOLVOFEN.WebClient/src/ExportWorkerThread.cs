/*
 * Exports a quote's documents to the server. For each group of node IDs it gets documents through
 * the plugin and skips IDs it has already seen. Documents at or above TRANSFER_SIZE_LIMIT are
 * uploaded on their own in chunks. Smaller ones are collected into a batch, which is sent when its
 * count or size reaches a limit, or when a look-ahead at the next document shows the batch would
 * pass MAX_TRANSFER_SIZE_LIMIT. After any remaining batch is sent, the quote goes to
 * SendQuoteToGpms and then AfterExport runs. A WorkerContext passes the project, the nodes and the
 * quote to the plugin's hooks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Selvonex.Core.Threading;
using Selvonex.Web.Remoting;
using SOLVOFEN.Logging;
using SOLVOFEN.SharedData;
using SOLVOFEN.SharedData.POCOs;

namespace SOLVOFEN.WebClient
{
    public class ExportWorkerThread : WorkerThread<ExportWorkerThreadArguments>
    {
        /// <summary>
        /// Static, so the fetch-and-queue block runs for only one export worker at a time in the
        /// process, not just within this instance.
        /// </summary>
        private static readonly object _synLock = new object();

        /// <summary>
        /// Assigned at the start of DoWork; ComputeTotal reads it, so it must be set before
        /// progress is computed.
        /// </summary>
        protected ExportWorkerThreadArguments Arguments;

        /// <summary>
        /// Counts node IDs processed, including ones whose fetch returned null or whose document ID
        /// was already seen; IDs skipped at the first seenIds check are not counted.
        /// </summary>
        public int ExportedDocuments { get; private set; }

        public int ExportProgress { get; private set; }

        public ulong ProjectId { get; private set; }

        /// <summary>
        /// Tries the upload up to five times, waiting ten seconds after each of the first four
        /// failures, so a call that fails every time waits 40 seconds in all before the fifth
        /// exception is rethrown.
        /// </summary>
        private static void SendDocuments(AbstractSolvofenClientPlugin plugin,
            ICollection<RemoteDocument> documents, ulong projectId, ulong quoteId, string userName)
        {
            var retryAttempts = 0;
            while (retryAttempts < 5)
            {
                try
                {
                    plugin.RemoteConnection.Create(projectId).AddDocuments(quoteId, documents, userName);

                    plugin.Logger.Info("Successfully transferred {0} documents to quote# {1}", documents.Count, quoteId);
                    break;
                }
                catch (Exception e)
                {
                    plugin.Logger.Error(e,
                        "Failed to add documents to quote# {0}, Attempt No: {1}. Will wait ten (10) seconds before re-trying..",
                        quoteId, retryAttempts + 1);
                    // On the fifth failed attempt the exception goes up to DoWork, which logs it
                    // and ends the export without sending the quote on.
                    if (retryAttempts == 4)
                    {
                        throw;
                    }
                    Thread.Sleep(TimeSpan.FromSeconds(10));
                }

                retryAttempts++;
            }
        }

        /// <summary>
        /// Sends every chunk under one upload ID with the full content length as Size, then commits
        /// the document; there is no retry here, and any failure is logged and rethrown.
        /// </summary>
        private static void SendChunkedDocument(AbstractSolvofenClientPlugin plugin,
            RemoteDocument document, ulong projectId, ulong quoteId, string userName)
        {
            try
            {
                var uploadId = Guid.NewGuid().ToString("D");

                var pieces = CreateChunks(document);

                // Each pass sends one piece and removes it by its offset key, so the loop ends
                // once the dictionary is empty.
                while (pieces.Any())
                {
                    var current = pieces.First();

                    var chunk = new RemoteDocumentChunk
                    {
                        Data = current.Value,
                        Offset = current.Key,
                        UploadId = uploadId,
                        Size = document.Contents.Length
                    };

                    plugin.RemoteConnection.Create(projectId).AddDocumentChunk(chunk, quoteId, userName);

                    pieces.Remove(current.Key);
                }

                // The bytes have already gone out as chunks, so the commit carries only the
                // document's other fields; this also clears Contents on the caller's object.
                document.Contents = null;
                plugin.RemoteConnection.Create(projectId).CommitDocument(document, uploadId, quoteId, userName);

                plugin.Logger.Info("Successfully transferred chunked document {0} to quote# {1}", document.ID, quoteId);
            }
            catch (Exception e)
            {
                plugin.Logger.Error(e, "Failed to add chunked document {0} to quote# {1}", document.ID, quoteId);
                throw;
            }
        }

        /// <summary>
        /// Splits Contents into pieces keyed by byte offset, each CHUNKED_SIZE_LIMIT long except a
        /// shorter last one; empty contents give an empty dictionary.
        /// </summary>
        private static IDictionary<int, byte[]> CreateChunks(RemoteDocument document)
        {
            var pieces = new Dictionary<int, byte[]>();

            using (var ms = new MemoryStream(document.Contents))
            {
                var index = 0;

                //For some reason, WCF is unable to handle more than 8M. The High Level BCL uses binary serialization. Which essentially, serializes/deserializes a type. So this isn't a wcf limitation per say but a deserialization limitation. 
                //Fortunately, we can get away with only deserializing the chunks, as they are the only large chunkable objects.
                //However, we can't use 8 chunks because the padding buffer from WCF adds 2048 bytes.
                //Therefore our Maximum chunk size is 1048576.
                while (ms.Position < ms.Length)
                {
                    byte[] chunkedBytes;
                    // With 2500 bytes and a limit of 1000, offsets 0 and 1000 get full pieces; at
                    // 2000, 2000 + 1000 > 2500, so only the last 500 bytes are read.
                    if (index + Constants.CHUNKED_SIZE_LIMIT > ms.Length)
                    {
                        chunkedBytes = new byte[(int)ms.Length - index];
                        ms.Read(chunkedBytes, 0, ((int)ms.Length - index));
                    }
                    else
                    {
                        chunkedBytes = new byte[Constants.CHUNKED_SIZE_LIMIT];
                        ms.Read(chunkedBytes, 0, Constants.CHUNKED_SIZE_LIMIT);
                    }

                    pieces.Add(index, chunkedBytes);

                    // The stream position after the read becomes the key of the next piece.
                    index = (int)ms.Position;
                }
            }

            return pieces;
        }

        /// <summary>
        /// Sums the lengths of all node ID lists, duplicates included; it is called only after at
        /// least one ID exists, so it is never zero.
        /// </summary>
        private int ComputeTotal()
        {
            return Arguments.Nodes.Select(node => node.Value.Count).Sum();
        }

        protected override void DoWork(ExportWorkerThreadArguments exportWorkerThreadArguments)
        {
            Arguments = exportWorkerThreadArguments;
            ProjectId = exportWorkerThreadArguments.ProjectId;

            var workerContext = WorkerContext.CreateContext();
            workerContext.SetValue("ProjectId", ProjectId);
            workerContext.SetValue("ExportNodes", exportWorkerThreadArguments.Nodes);
            workerContext.SetValue("CurrentQuote", exportWorkerThreadArguments.Quote);

            try
            {

                exportWorkerThreadArguments.Plugin.BeforeExport(workerContext);

                // Keys are IDs of documents already sent or queued, and values are unused. Node
                // IDs are checked against the same keys, so a node is skipped when its ID matches
                // a seen document ID.
                var seenIds = new Dictionary<string, string>();

                var documents = new List<RemoteDocument>();
                var documentsCount = 0;
                ulong currentDocumentsSize = 0;
                var breakOutOnSizeExceed = false;

                ExportedDocuments = 0;
                var quoteId = exportWorkerThreadArguments.Quote.ID;
                var userName = exportWorkerThreadArguments.UserName;

                foreach (var keyValuePair in exportWorkerThreadArguments.Nodes)
                {
                    // Holds the look-ahead document fetched for the next index; it starts empty in
                    // each group because look-ahead never crosses groups.
                    RemoteDocument cachedDocument = null;

                    for (var index = 0; index < keyValuePair.Value.Count; index++)
                    {
                        var nodeId = keyValuePair.Value[index];

                        lock (_synLock)
                        {
                            // The look-ahead fetched for this node is discarded, and this continue
                            // also skips the flush check for this pass.
                            if (seenIds.ContainsKey(nodeId))
                            {
                                cachedDocument = null;
                                continue;
                            }

                            // Reuses the document fetched as look-ahead in the previous pass, so a
                            // node is not fetched twice.
                            var currentDocument = cachedDocument ?? exportWorkerThreadArguments.Plugin.GetRemoteDocument(keyValuePair.Key, nodeId, workerContext);
                            cachedDocument = null;

                            ExportedDocuments++;

                            if ((currentDocument != null))
                            {
                                // This continue also skips the progress update, the look-ahead and
                                // the flush check.
                                if (seenIds.ContainsKey(currentDocument.ID))
                                    continue;

                                //Hardcore settings over here 
                                if ((ulong)currentDocument.Contents.Length >= Constants.TRANSFER_SIZE_LIMIT)
                                {
                                    // Large documents go out at once and never count toward
                                    // documentsCount or currentDocumentsSize.
                                    SendChunkedDocument(exportWorkerThreadArguments.Plugin, currentDocument,
                                        ProjectId, quoteId, userName);
                                }
                                else
                                {
                                    documentsCount++;
                                    documents.Add(currentDocument);
                                    currentDocumentsSize += Convert.ToUInt64(currentDocument.Contents.Length);
                                }

                                // Recorded after either path so later repeats of this document are
                                // skipped.
                                seenIds.Add(currentDocument.ID, null);
                            }

                            var total = ComputeTotal();
                            // With 3 of 8 node IDs processed, 3/8 = 0.375 becomes 37, since the
                            // cast truncates.
                            ExportProgress = (int)(((float)ExportedDocuments / total) * 100);

                            //attempt to lookup and determine if the next file will exceed.
                            if (index < keyValuePair.Value.Count - 1)
                            {
                                // Fetches the next node's document now, so its size can be checked
                                // before it is queued; a null result counts as size 0.
                                cachedDocument = exportWorkerThreadArguments.Plugin.GetRemoteDocument(keyValuePair.Key, keyValuePair.Value[index + 1], workerContext);

                                var size = (ulong)(cachedDocument == null ? 0 : cachedDocument.Contents.Length);

                                // With 900 bytes queued, 200 more and a limit of 1000, this is
                                // true and the batch is sent before the next document joins it.
                                breakOutOnSizeExceed = (currentDocumentsSize + size) > Constants.MAX_TRANSFER_SIZE_LIMIT;
                            }
                        }

                        //We are conservative here. 98 is the max records but we try to account for the added XLF overhead
                        if (!breakOutOnSizeExceed && documentsCount < Constants.MAX_TRANSFER_COUNT_LIMIT && currentDocumentsSize < Constants.TRANSFER_SIZE_LIMIT)
                            continue;

                        //take a small break
                        Thread.Sleep(0);

                        // Reached when the look-ahead flag is set, the count reaches
                        // MAX_TRANSFER_COUNT_LIMIT or the queued size reaches TRANSFER_SIZE_LIMIT;
                        // it runs outside the lock.
                        SendDocuments(exportWorkerThreadArguments.Plugin, documents, ProjectId, quoteId, userName);

                        Thread.Sleep(0);

                        // Resets the batch state so the next batch starts empty.
                        documentsCount = 0;
                        currentDocumentsSize = 0;
                        breakOutOnSizeExceed = false;
                        documents.Clear();
                    }
                }

                // Sends the documents still queued after the last group.
                if (documents.Count > 0)
                {
                    SendDocuments(exportWorkerThreadArguments.Plugin, documents, ProjectId, quoteId, userName);
                }


                exportWorkerThreadArguments.Plugin.Logger.Info("Export completed. About to change status...");
                // Reached only if every upload succeeded; any exception skips this and
                // AfterExport.
                exportWorkerThreadArguments.Plugin.RemoteConnection.Create(ProjectId).SendQuoteToGpms(quoteId, userName, exportWorkerThreadArguments.QuickQuote);

                exportWorkerThreadArguments.Plugin.Logger.Info("Export completed. Status changed.");
                exportWorkerThreadArguments.Plugin.AfterExport(workerContext);
            }
            catch (Exception e)
            {
                // Logged and not rethrown, so the worker ends quietly from its caller's view.
                exportWorkerThreadArguments.Plugin.Logger.Error(e, "Export experienced a fatal error...");
            }
            finally
            {
                // Runs on success or failure; the removal holds the list's lock, and the context
                // is dropped afterwards.
                lock (WorkerList.ExportWorkers)
                {
                    WorkerList.ExportWorkers.Remove(this);
                }
                WorkerContext.DisposeContext(workerContext);
            }
        }
    }
}
