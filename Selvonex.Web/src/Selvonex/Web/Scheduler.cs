using System;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Caching;

namespace Selvonex.Web
{
    /// <summary>
    /// Runs callbacks on a fixed interval by storing each task as a non-removable cache item whose
    /// expiry triggers OnTaskRemoved, which runs the task and re-adds it.
    /// </summary>
    public static class Scheduler
    {
        #region Static Fields

        private static string _serverUri;
        private static bool isRunning;

        #endregion Static Fields

        #region Methods

        private static void Schedule(ScheduledTask task)
        {
            EnsureKeepAlive();
            if (HttpRuntime.Cache[task.Key] == null)
            {
                // Absolute expiry of now plus Minutes; the removal callback is the timer tick.
                HttpRuntime.Cache.Add(task.Key, task, null, DateTime.Now.AddMinutes(task.Minutes), Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, OnTaskRemoved);
                // Mono's cache stops its expiry timer once no entry is left to expire and then
                // expires an entry only when it is read, so the task reads its entry every
                // interval until it is removed.
                task.Timer = new Timer(key => HttpRuntime.Cache.Get((string)key), task.Key, TimeSpan.FromMinutes(task.Minutes), TimeSpan.FromMinutes(task.Minutes));
            }
        }

        private static void EnsureKeepAlive()
        {
            if (HttpContext.Current != null)
            {
                if (string.IsNullOrEmpty(_serverUri))
                {
                    // The base URI is taken from the first request seen, so scheduling needs an
                    // HttpContext at least once.
                    _serverUri = WebUtilities.GetServerBaseUri(HttpContext.Current.Request);
                }
                // The flag is set before the loop is queued, so a task scheduled before the loop
                // starts does not queue a second one.
                if (!isRunning)
                {
                    isRunning = true;
                    ThreadPool.QueueUserWorkItem(KeepAlive);
                }
            }
        }

        private static void KeepAlive(object state)
        {
            isRunning = true;
            while (true)
            {
                // Every five minutes the site requests its own base URI so the application stays
                // loaded and the cache timers keep firing.
                Thread.Sleep(300000);
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        client.DownloadData(_serverUri);
                    }
                    catch (Exception)
                    {
                        // After a failed request the flag clears and this loop ends, so the next
                        // Schedule queues a new one.
                        isRunning = false;
                        return;
                    }
                }
            }
        }

        private static void OnTaskRemoved(string key, object value, CacheItemRemovedReason reason)
        {
            // The cache may call back while it is locked, so the tick, callback and re-add
            // included, runs on the thread pool.
            ThreadPool.QueueUserWorkItem(_ => Tick((ScheduledTask)value));
        }

        private static void Tick(ScheduledTask task)
        {
            task.Timer.Dispose();
            DateTime tickTime = DateTime.Now;
            // The callback runs only if the task's stored time is in the past; Expires then moves
            // to now.
            if (task.Expires < DateTime.Now)
            {
                if (task.Callback != null)
                {
                    // A callback that throws is logged; the task is still rescheduled below.
                    try
                    {
                        task.Callback();
                    }
                    catch (Exception exception)
                    {
                        Selvonex.Core.Debug.Trace.LogError(exception.ToString());
                    }
                }
                task.Expires = tickTime;
            }
            // Rescheduled whatever the removal reason, so a task repeats for the life of the
            // application.
            Schedule(task);
        }

        public static void Run(int pMinutes, Action pCallbackMethod)
        {
            // Intervals under five minutes are refused.
            if (pMinutes < 5)
            {
                throw new ArgumentOutOfRangeException(Resource.Exception_Scheduler_Minutes);
            }
            if (pCallbackMethod == null)
            {
                throw new ArgumentNullException(Resource.Exception_Scheduler_CallbackMethod);
            }
            ScheduledTask task = new ScheduledTask
            {
                Minutes = pMinutes,
                Key = Guid.NewGuid().ToString(),
                Callback = pCallbackMethod,
                Expires = DateTime.Now
            };
            Schedule(task);
        }
        #endregion Methods

        #region Internal Types

        private sealed class ScheduledTask
        {
            #region Fields

            public Action Callback;
            public DateTime Expires;
            public string Key;
            public int Minutes;
            public Timer Timer;

            #endregion Fields
        }

        #endregion Internal Types
    }
}
