/*
 * Reads and writes named string values through the request and response cookies of an HttpContext,
 * with overloads that use HttpContext.Current.
 */
using System;
using System.Web;

namespace Selvonex.Web
{
    public static class Cookies
    {
        #region Methods

        public static string GetValue(string pKey)
        {
            return GetValue(HttpContext.Current, pKey);
        }

        /// <summary>
        /// A null context yields null. A request cookie wins; without one, the session entry of the
        /// same key is used when it is non-null and its string differs from Resource.Empty,
        /// otherwise the result is null.
        /// </summary>
        public static string GetValue(HttpContext pContext, string pKey)
        {
            string value = null;
            if (pContext == null)
            {
                return null;
            }
            HttpCookie cookie = pContext.Request.Cookies[pKey];
            if (cookie == null)
            {
                if ((pContext.Session[pKey] != null) && (pContext.Session[pKey].ToString() != Resource.Empty))
                {
                    value = pContext.Session[pKey].ToString();
                }
                return value;
            }
            return cookie.Value;
        }

        public static bool HasValue(string pKey)
        {
            return !string.IsNullOrEmpty(GetValue(HttpContext.Current, pKey));
        }

        /// <summary>
        /// The cookie expires one month after the current UTC time.
        /// </summary>
        public static void SetValue(string pKey, string pValue)
        {
            SetValue(HttpContext.Current, pKey, pValue, DateTime.UtcNow.AddMonths(1));
        }

        public static void SetValue(string pKey, string pValue, DateTime pExpires)
        {
            SetValue(HttpContext.Current, pKey, pValue, pExpires);
        }

        public static void SetValue(HttpContext pContext, string pKey, string pValue, DateTime pExpires)
        {
            if (pContext != null)
            {
                // Reuses the incoming cookie object when the request has one, then drops any
                // response cookie of that name before adding, so the response carries a single
                // cookie for this key.
                HttpCookie cookie = pContext.Request.Cookies[pKey] ?? new HttpCookie(pKey);
                cookie.Value = pValue;
                cookie.Expires = pExpires;
                pContext.Response.Cookies.Remove(pKey);
                pContext.Response.Cookies.Add(cookie);
            }
        }

        #endregion Methods
    }
}
