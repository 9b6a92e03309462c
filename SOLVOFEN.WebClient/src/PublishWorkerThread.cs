/*
 * Fetches document batches for the quote from the remote server and publishes each one through the
 * plugin, updating counters as it goes, until a batch is flagged as the last. DoWork creates a
 * fresh WorkerContext holding the project id, quote and user name. It sends that context's ID with
 * every GetDocuments request and hands the same context to every PublishRemoteDocument call. The
 * finally block removes the worker from WorkerList.PublishWorkers under that list's lock and then
 * disposes the context.
 */
using System.Linq;
using System.Threading;
using Selvonex.Core.Threading;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Same batch loop as import but publishes each document; exceptions are not caught and leave
    /// DoWork after cleanup.
    /// </summary>
    public class PublishWorkerThread : WorkerThread<PublishWorkerThreadArguments>
    {
        /// <summary>
        /// An instance lock, so it serializes only this worker's own batch processing, not that of
        /// other publish workers.
        /// </summary>
        private readonly object _synLock = new object();

        public int PublishedDocuments { get; private set; }

        public int PublishProgress { get; private set; }

        public ulong ProjectId { get; private set; }

        protected override void DoWork(PublishWorkerThreadArguments publishWorkerThreadArguments)
        {
            ProjectId = publishWorkerThreadArguments.ProjectId;

            var workerContext = WorkerContext.CreateContext();
            workerContext.SetValue("ProjectId", ProjectId);
            workerContext.SetValue("CurrentQuote", publishWorkerThreadArguments.Quote);
            workerContext.SetValue("UserName", publishWorkerThreadArguments.UserName);

            try
            {
                // Running count of documents received across all batches. With an empty batch the
                // foreach never runs, so the progress division never sees a zero total.
                var totalDocs = 0;
                PublishedDocuments = 0;

                while (true)
                {
                    //Take a small break
                    Thread.Sleep(0);

                    var batch = publishWorkerThreadArguments.Plugin.RemoteConnection.Create(ProjectId).GetDocuments(
                        workerContext.ID, publishWorkerThreadArguments.Quote.ID, publishWorkerThreadArguments.UserName);

                    lock (_synLock)
                    {
                        totalDocs += batch.Documents.Count();

                        foreach (var document in batch.Documents)
                        {
                            publishWorkerThreadArguments.Plugin.PublishRemoteDocument(document, workerContext);

                            PublishedDocuments++;

                            // Percentage of documents received so far, not of the whole quote.
                            PublishProgress = (int) (((float) PublishedDocuments/totalDocs)*100);
                        }
                    }

                    // Only the server decides when the loop ends; a batch without LastBatch set
                    // triggers another request.
                    if (batch.LastBatch)
                        break;
                }
            }
            finally
            {
                // Runs even when publishing throws, so a failed worker does not stay in the list.
                lock (WorkerList.PublishWorkers)
                {
                    WorkerList.PublishWorkers.Remove(this);
                }
                WorkerContext.DisposeContext(workerContext);
            }
        }
    }
}
