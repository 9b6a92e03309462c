using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Security.Permissions;
using System.Security;
using Selvonex.Core.ExtensionMethods;

namespace Selvonex.Web
{
	/// <summary>
	/// Métodos para ajudar em aplicações web.
	/// </summary>
	public static partial class WebUtilities
	{
		public static bool IsFullTrust
		{
			get { return fullTrust; }
		}

		#region Utf<->XML conversions

		/// <summary>
		/// Converte certas entidades Html para os respectivos caracteres Utf-8.
		/// </summary>
		/// <param name="pText">A entrada de texto.</param>
		/// <param name="pInputIsXml">Indica se a entrada é um documento XML. Para um documento XML é importante não converter &amp;, &lt;, &gt;, &quot; e &apos; cujas conversões resultariam um texto XML incorreto.</param>
		public static string EntitiesToUtf(this string pText, bool pInputIsXml = false)
		{
			var j = 0;
			for (;;)
			{
				var i = pText.IndexOf('&', j);
				if (i == -1)
					break;
				// The search for ';' is capped at 64 characters from the '&', so a longer run is
				// never treated as an entity; Math.Min keeps the count inside the string.
				var k = pText.IndexOf(';', i, Math.Min(64, pText.Length - i));
				if (k == -1)
					j = i + 1;
				else
				{
					// Scanning resumes just past the '&' even after a replacement, because Replace
					// rewrites every occurrence and can shorten the text ahead of the cursor.
					j = i + 1;
					var e = pText.Substring(i, k - i + 1);
					if (entityLookup.ContainsKey(e))
						pText = pText.Replace(e, entityLookup[e]);
				}
			}
			// ReSharper disable once InvertIf
			if (!pInputIsXml)
				return pText.Replace(@"&lt;", "<").Replace(@"&gt;", ">").Replace(@"&quot;", "\"").Replace(@"&apos;", "'").Replace(@"&amp;", "&");
			return pText;
		}

		/// <summary>
		/// Uses a regular expression to encode as &amp;amp; the ampersands that do not start an entity.
		/// </summary>
		public static string FixBadlyEncodedAmpersands(this string pText)
		{
			return attributeRegex.Replace(pText, "&amp;");
		}


		/// <summary>
		/// Removes script and style blocks, the strip patterns and any remaining tags from the
		/// text.
		/// </summary>
		public static string XssClean(string pText)
		{
			if (string.IsNullOrEmpty(pText))
				return pText;
			var text = scriptBlockRegex.Replace(pText, string.Empty);
			text = styleBlockRegex.Replace(text, string.Empty);
			foreach (Regex pattern in stripPatterns)
				text = pattern.Replace(text, string.Empty);
			return htmlTagRegex.Replace(text, string.Empty);
		}

		#endregion Utf<->XML conversions

		#region GetCompressionMethod

		public static CompressionMethod GetCompressionMethod(HttpRequest pRequest)
		{
			var acceptEncoding = pRequest.Headers["Accept-Encoding"];
			if (string.IsNullOrEmpty(acceptEncoding))
				return CompressionMethod.None;
			var browser = pRequest.Browser;
			// Compression is refused for Internet Explorer below version 7 even when it sends
			// Accept-Encoding.
			if (browser.Browser == "IE" && browser.MajorVersion < 7)
			{
				// IE6 and older can't cope with compression.
				return CompressionMethod.None;
			}
			var allEncodings = acceptEncoding.Split(',');
			return GetCompressionMethodByKnownEncodings(allEncodings);
		}

		/// <summary>
		/// Picks the compression for the encodings a client accepts: the first of gzip or deflate
		/// in the client's order, none when it names neither. Quality values are ignored.
		/// </summary>
		public static CompressionMethod GetCompressionMethodByKnownEncodings(string[] pEncodings)
		{
			foreach (var encoding in pEncodings)
			{
				var name = encoding.Split(';')[0].Trim().ToLowerInvariant();
				if (name == "gzip" || name == "x-gzip")
					return CompressionMethod.GZip;
				if (name == "deflate")
					return CompressionMethod.Deflate;
			}
			return CompressionMethod.None;
		}

		#endregion GetCompressionMethod

		#region WebSite uri/directory

		/* USAGES:
		* Within a page you can access the current Request object with the HttpContext.Current.Request property. 
		* Within a user control you can access the current Request object with the HttpContext.Request property. 
		*/
		public static string GetServerBaseUri(HttpRequest pRequest)
		{
			if (pRequest == null)
				return string.Empty;
			var appUri = pRequest.Url.Scheme + "://" + pRequest.Url.Authority + pRequest.ApplicationPath;
			// Trimming then appending guarantees exactly one trailing slash, whether
			// ApplicationPath is "/" or "/app".
			return appUri.TrimEnd('/') + '/';
		}
		
		public static string GetServerBaseUri()
		{
			// Throws when there is no current HttpContext, unlike the overload, which returns an
			// empty string for a null request.
			return GetServerBaseUri(HttpContext.Current.Request);
		}

		#endregion WebSite uri/directory
	} // class WebUtilities
} // namespace Selvonex.Web
