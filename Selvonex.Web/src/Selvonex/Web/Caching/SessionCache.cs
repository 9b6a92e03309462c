/*
 * Stores values in the current request's ASP.NET session state behind ICache, so entries belong to
 * one user session. Each method resolves HttpContext.Current first: with no request context,
 * writes and removals do nothing and reads return null or default, while a context whose Session
 * is null throws ApplicationException. Writes, removals and the create step of GetOrAdd lock the
 * session's SyncRoot, so the lock is per session rather than global.
 */
using System;
using System.Web;
using Selvonex.Core.Caching;
using Selvonex.Core.ExtensionMethods;

namespace Selvonex.Web.Caching
{
    public sealed class SessionCache : ICache<string, object>
    {
        #region Methods

        public void Set(string key, object value)
        {
            HttpContext current = HttpContext.Current;
            if (current != null)
            {
                var session = current.Session;
                if (session == null)
                {
                    throw new ApplicationException(Resource.Exception_CannotGetSessionState);
                }
                lock (session.SyncRoot)
                {
                    session[key] = value;
                }
            }
        }

        public object Get(string key)
        {
            HttpContext current = HttpContext.Current;
            if (current != null)
            {
                var session = current.Session;
                if (session == null)
                {
                    throw new ApplicationException(Resource.Exception_CannotGetSessionState);
                }
                return session[key];
            }
            return null;
        }

        public bool Contains(string key)
        {
            return !Get(key).IsNullOrDefault();
        }

        /// <summary>
        /// Without a request context it returns null and does not call valueCreator. Otherwise it
        /// does an unlocked read and then a second read under SyncRoot, so of two requests in the
        /// same session racing on one key only the first runs valueCreator.
        /// </summary>
        public object GetOrAdd(string key, Func<string, object> valueCreator)
        {
            HttpContext current = HttpContext.Current;
            if (current == null)
            {
                return null;
            }
            var session = current.Session;
            if (session == null)
            {
                throw new ApplicationException(Resource.Exception_CannotGetSessionState);
            }
            object cached = session[key];
            if (cached != null)
            {
                return cached;
            }
            object value = null;
            lock (session.SyncRoot)
            {
                cached = session[key];
                if (cached != null)
                {
                    value = cached;
                }
                else
                {
                    session[key] = value = valueCreator(key);
                }
            }
            return value;
        }

        /// <summary>
        /// Follows a plain (T) cast: a stored value of another type throws InvalidCastException,
        /// and a missing key or a missing request context yields default(T).
        /// </summary>
        public T Get<T>(string pKey)
        {
            HttpContext current = HttpContext.Current;
            if (current == null)
            {
                return default(T);
            }
            var session = current.Session;
            if (session == null)
            {
                throw new ApplicationException(Resource.Exception_CannotGetSessionState);
            }
            object cached = session[pKey];
            if (cached != null)
            {
                return (T)cached;
            }
            return default(T);
        }

        /// <summary>
        /// Removes only when the key currently holds a non-null value; a missing key is a no-op.
        /// </summary>
        public void Remove(string pKey)
        {
            HttpContext current = HttpContext.Current;
            if (current != null)
            {
                var session = current.Session;
                if (session == null)
                {
                    throw new ApplicationException(Resource.Exception_CannotGetSessionState);
                }
                lock (session.SyncRoot)
                {
                    if (session[pKey] != null)
                    {
                        session.Remove(pKey);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the whole session under its lock, not just the keys set through this class, so
        /// other session data is lost too.
        /// </summary>
        public void Clear()
        {
            HttpContext current = HttpContext.Current;
            if (current != null)
            {
                var session = current.Session;
                if (session == null)
                {
                    throw new ApplicationException(Resource.Exception_CannotGetSessionState);
                }
                lock (session.SyncRoot)
                {
                    session.RemoveAll();
                }
            }
        }

        #endregion Methods
    }
}
