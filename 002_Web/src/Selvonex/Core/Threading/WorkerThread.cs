using System.Threading;

namespace Selvonex.Core.Threading
{
    /// <summary>
    /// Runs DoWork with its arguments on a background thread of its own.
    /// </summary>
    public abstract class WorkerThread<TArgs>
    {
        public void RunWorkerAsync(TArgs arguments)
        {
            new Thread(() => this.DoWork(arguments)) { IsBackground = true }.Start();
        }

        protected abstract void DoWork(TArgs arguments);
    }
}
