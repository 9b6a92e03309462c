/*
 * Fetches a resource through the inherited fetchData, keeps its raw bytes and exposes them as text
 * through Content.
 */
using Selvonex.Core.ExtensionMethods;
using System;

namespace Selvonex.Web
{
    public sealed class StandardWebRequest : WebResourceRequest
    {
        #region Fields

        private byte[] m_data;

        #endregion Fields

        #region Properties

        public string Content
        {
            get
            {
                return this.m_data.ToUtf8String();
            }
        }

        #endregion Properties

        #region Methods

        public void FetchData(string pUrl)
        {
            this.m_data = this.fetchData(pUrl);
        }

        /// <summary>
        /// Takes the same path as the string overload using uri.ToString(); each fetch replaces the
        /// bytes kept from the previous one.
        /// </summary>
        public void FetchData(Uri uri)
        {
            this.m_data = this.fetchData(uri.ToString());
        }

        #endregion Methods
    }
}
