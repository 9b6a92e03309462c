/*
 * Wraps the process-wide ASP.NET runtime cache behind ICache with string keys, so every instance
 * reads and writes the same entries. Writes, removals and the create step of GetOrAdd take one
 * static lock shared by all instances, while plain reads go to the cache without it.
 */
using System;
using System.Collections;
using System.Web;
using Selvonex.Core.Caching;
using Selvonex.Core.ExtensionMethods;

namespace Selvonex.Web.Caching
{
    public sealed class RuntimeCache : ICache<string, object>
    {
        #region Static Fields

        private static readonly object _thisLock = new object();

        #endregion Static Fields

        #region Methods

        public void Set(string key, object value)
        {
            lock (_thisLock)
            {
                HttpRuntime.Cache[key] = value;
            }
        }

        public object Get(string key)
        {
            return HttpRuntime.Cache[key];
        }

        public bool Contains(string key)
        {
            return !Get(key).IsNullOrDefault();
        }

        /// <summary>
        /// Checks the cache once without the lock and returns a hit at once; on a miss it checks
        /// again under the lock, so when two callers race here for the same key only the first runs
        /// valueCreator and the second gets the value the first stored.
        /// </summary>
        public object GetOrAdd(string key, Func<string, object> valueCreator)
        {
            object value = null;
            object cached = HttpRuntime.Cache[key];
            if (cached != null)
            {
                return cached;
            }
            lock (_thisLock)
            {
                cached = HttpRuntime.Cache[key];
                if (cached != null)
                {
                    value = cached;
                }
                else
                {
                    HttpRuntime.Cache[key] = value = valueCreator(key);
                }
            }
            return value;
        }

        /// <summary>
        /// A stored value of another type makes the cast throw InvalidCastException; a missing key
        /// gives default(T), for example 0 for int.
        /// </summary>
        public T Get<T>(string pKey)
        {
            object cached = HttpRuntime.Cache[pKey];
            if (cached != null)
            {
                return (T)cached;
            }
            return default(T);
        }

        public void Remove(string pKey)
        {
            lock (_thisLock)
            {
                if (HttpRuntime.Cache[pKey] != null)
                {
                    HttpRuntime.Cache.Remove(pKey);
                }
            }
        }

        public void Clear()
        {
            lock (_thisLock)
            {
                foreach (DictionaryEntry entry in HttpRuntime.Cache)
                {
                    HttpRuntime.Cache.Remove(entry.Key.ToString());
                }
            }
        }

        #endregion Methods
    }
}
