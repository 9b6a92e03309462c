/*
 * Imports a quote's documents into the plugin. After BeforeImport, it asks the remote connection
 * for batches, giving the context ID each time. Every document in a batch goes to
 * SetRemoteDocument, and the loop stops after a batch flagged LastBatch. Errors are logged and not
 * rethrown. The finally block removes the worker from WorkerList.ImportWorkers and disposes the
 * context.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Selvonex.Core.Threading;
using SOLVOFEN.Logging;

namespace SOLVOFEN.WebClient
{
    public class ImportWorkerThread : WorkerThread<ImportWorkerThreadArguments>
    {
        /// <summary>
        /// Per instance, so it orders access only within this worker, not between import workers.
        /// </summary>
        private readonly object _synLock = new object();

        public int ImportedDocuments { get; private set; }

        public int ImportProgress { get; private set; }

        public ulong ProjectId { get; private set; }

        /// <summary>
        /// Appends to the file, or creates it if absent, when append is true; otherwise it
        /// truncates. FileShare.None makes other opens of the file fail while it is written.
        /// </summary>
        public void FileWrite(string filePath, string message, bool append = true)
        {
            using (var file = new FileStream(filePath, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
            {
                using (var writer = new StreamWriter(file))
                {
                    writer.WriteLine(message);
                }
            }
        }

        protected override void DoWork(ImportWorkerThreadArguments importWorkerThreadArguments)
        {
            ProjectId = importWorkerThreadArguments.ProjectId;

            var workerContext = WorkerContext.CreateContext();
            workerContext.SetValue("ProjectId", ProjectId);
            workerContext.SetValue("CurrentQuote", importWorkerThreadArguments.Quote);
            workerContext.SetValue("UserName", importWorkerThreadArguments.UserName);

            try
            {
                importWorkerThreadArguments.Plugin.BeforeImport(workerContext);

                var totalImportedLocalDocs = 0;
                ImportedDocuments = 0;

                while (true)
                {
                    //Take a small break
                    Thread.Sleep(0);

                    // Each request of this import sends the same workerContext.ID.
                    var batch = importWorkerThreadArguments.Plugin.RemoteConnection.Create(ProjectId).GetDocuments(
                        workerContext.ID, importWorkerThreadArguments.Quote.ID, importWorkerThreadArguments.UserName);

                    lock (_synLock)
                    {
                        // The total grows with each batch. After a first batch of 50, progress is
                        // 100; a second batch of 50 makes it 51 on its first document, then it
                        // climbs back to 100.
                        totalImportedLocalDocs += batch.Documents.Count();

                        foreach (var document in batch.Documents)
                        {
                            importWorkerThreadArguments.Plugin.SetRemoteDocument(document, workerContext);

                            ImportedDocuments++;

                            ImportProgress = (int)(((float)ImportedDocuments / totalImportedLocalDocs) * 100);
                        }
                    }

                    // Only this flag or an exception ends the loop.
                    if (batch.LastBatch)
                        break;
                }
            }
            catch (Exception e)
            {
                importWorkerThreadArguments.Plugin.Logger.Error(e, "Import experienced a fatal error...");
            }
            finally
            {
                lock (WorkerList.ImportWorkers)
                {
                    WorkerList.ImportWorkers.Remove(this);
                }
                WorkerContext.DisposeContext(workerContext);
            }
        }
    }
}
