using System.ComponentModel;

namespace Selvonex.Core.Threading
{
    /// <summary>
    /// Runs DoWork with its arguments in the background through a BackgroundWorker, which keeps an
    /// exception that escapes DoWork from ending the process.
    /// </summary>
    public abstract class WorkerThread<TArgs>
    {
        public void RunWorkerAsync(TArgs arguments)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) => this.DoWork((TArgs)e.Argument);
            worker.RunWorkerAsync(arguments);
        }

        protected abstract void DoWork(TArgs arguments);
    }
}
