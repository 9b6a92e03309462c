using System.Net;

namespace Selvonex.Web
{
    /// <summary>
    /// Base for requests that download a web resource.
    /// </summary>
    public abstract class WebResourceRequest
    {
        #region Methods

        /// <summary>
        /// Downloads the resource at the URL and returns its bytes.
        /// </summary>
        protected byte[] fetchData(string url)
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadData(url);
            }
        }

        #endregion Methods
    }
}
