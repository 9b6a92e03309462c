using System.Collections.Generic;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Lists of running workers; each worker removes itself in its finally block once done. Every
    /// use of a list holds the lock on that list.
    /// </summary>
    public static class WorkerList
    {
        public static readonly List<ExportWorkerThread> ExportWorkers = new List<ExportWorkerThread>();

        public static readonly List<ImportWorkerThread> ImportWorkers = new List<ImportWorkerThread>();

        public static readonly List<PublishWorkerThread> PublishWorkers = new List<PublishWorkerThread>();
    }
}
