/*
 * Parses a URI's path and query into an editable set of query pairs and writes them back as a
 * relative URL. The constructor fills a key-to-value dictionary and a key list that sets output
 * order; AddPair, RemovePair and the indexer keep both in step, and ToString walks the list and
 * formats each key with its current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Selvonex.Web
{
    public sealed class Url
    {
        #region Static Fields

        private static readonly char[] _urlSplitChar;
        private static readonly char[] _urlSplitPath;

        #endregion Static Fields

        #region Fields

        private readonly Dictionary<string, string> _pair;
        private readonly List<string> _sortList = new List<string>();
        private readonly string _url;

        #endregion Fields

        #region Constructors

        public Url(Uri pUri)
        {
            // Only the path is kept, so scheme, host, port and fragment are dropped from the
            // output.
            this._url = pUri.AbsolutePath;
            this._pair = new Dictionary<string, string>();
            // The leading '?' is trimmed and empty pieces are dropped, so "?a=1&&b=2" gives two
            // pieces.
            string[] pieces = pUri.Query.TrimStart(_urlSplitChar).Split(_urlSplitPath, StringSplitOptions.RemoveEmptyEntries);
            foreach (string piece in pieces)
            {
                string[] keyAndValue = piece.Split(new char[] { '=' }, 2);
                string key = keyAndValue[0];
                // A piece without '=' uses the key as its value, so "?flag" gives flag=flag; the
                // value runs from the first '=', so "a=b=c" gives a="b=c".
                string value = (keyAndValue.Length == 2) ? HttpUtility.UrlDecode(keyAndValue[1]) : key;
                // Strips an "amp;" prefix left by HTML-encoded ampersands, so "&amp;x=1" yields
                // key x; the key itself must be longer than those four characters.
                if ((key.Length > 4) && key.Substring(0, 4).Equals("amp;", StringComparison.OrdinalIgnoreCase))
                {
                    key = key.Substring(4);
                }
                if (!string.IsNullOrEmpty(key))
                {
                    // Keys are not URL-decoded, only values; a repeated key keeps its last value.
                    this._pair[WebUtilities.XssClean(key)] = WebUtilities.XssClean(value);
                }
            }
            // Keys enter the order list after parsing, in the dictionary's enumeration order.
            foreach (KeyValuePair<string, string> pair in (from entry in this._pair
                                                           where !string.IsNullOrEmpty(entry.Key)
                                                           select entry))
            {
                this._sortList.Add(pair.Key);
            }
        }

        static Url()
        {
            _urlSplitChar = new char[] { '?' };
            _urlSplitPath = new char[] { '&' };
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns null for a null or empty key and for a key not present; assigning goes through
        /// AddPair.
        /// </summary>
        public string this[string pKey]
        {
            get
            {
                if (string.IsNullOrEmpty(pKey))
                {
                    return null;
                }
                string value;
                if (!this._pair.TryGetValue(pKey, out value))
                {
                    return null;
                }
                return value;
            }
            set
            {
                this.AddPair(pKey, value);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// An empty key is ignored; an existing key keeps its place and gets the new value, and a
        /// new key goes last. Returns this for chaining, so on a URI with path /p and no query,
        /// AddPair("a", "1").AddPair("c", "x y") prints /p?a=1&amp;c=x%20y.
        /// </summary>
        public Url AddPair(string pKey, string pValue)
        {
            if (!string.IsNullOrEmpty(pKey))
            {
                if (this._pair.ContainsKey(pKey))
                {
                    this._pair[pKey] = pValue;
                }
                else
                {
                    this._sortList.Add(pKey);
                    this._pair.Add(pKey, pValue);
                }
            }
            return this;
        }

        public Url RemovePair(string pKey)
        {
            if (this._pair.ContainsKey(pKey))
            {
                this._pair.Remove(pKey);
                this._sortList.Remove(pKey);
            }
            return this;
        }

        public override string ToString()
        {
            return this.ToString(false);
        }

        /// <summary>
        /// With no pairs no '?' is written; with pUseHtmlAttributeEncode the whole result is
        /// encoded, turning each '&amp;' into &amp;amp; for use inside an HTML attribute.
        /// </summary>
        public string ToString(bool pUseHtmlAttributeEncode)
        {
            StringBuilder builder = new StringBuilder(this._url);
            string[] values = this._sortList.Select(this.FormatPair).ToArray();
            if (values.Length > 0)
            {
                builder.Append("?");
                builder.Append(string.Join("&", values));
            }
            if (!pUseHtmlAttributeEncode)
            {
                return builder.ToString();
            }
            return HttpUtility.HtmlAttributeEncode(builder.ToString());
        }

        /// <summary>
        /// A null value prints as empty, giving "k=".
        /// </summary>
        private string FormatPair(string pKey)
        {
            // Keys are path-style encoded (UrlPathEncode leaves '&' and '=' as they are); values
            // are escaped fully, a space as %20.
            return string.Format("{0}={1}", HttpUtility.UrlPathEncode(pKey), Uri.EscapeDataString(this._pair[pKey] ?? string.Empty));
        }
        #endregion Methods
    }
}
