/*
 * Extension helpers that HTML-encode and HTML-decode strings and strip characters that XML 1.0
 * disallows, either by one regex or by a per-character filter; both keep the same set of chars.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SOLVOFEN.SharedData
{
    public static class StringUtils
    {

        public static string HtmlEncode(this string source)
        {
            return System.Web.HttpUtility.HtmlEncode(source);
        }

        public static string CleanInvalidXmlChars(this string text)
        {
            // From xml spec valid chars: 
            // #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]     
            // any Unicode character, excluding the surrogate blocks, FFFE, and FFFF. 
            string re = @"[^\x09\x0A\x0D\x20-\uD7FF\uE000-\uFFFD\uD800-\uDFFF]";
            return Regex.Replace(text, re, "");
        }

        public static string HtmlDecode(this string source)
        {
            return System.Web.HttpUtility.HtmlDecode(source);
        }

        public static string SanitizeXmlString(this string inString)
        {
            // Null returns null here, while the regex variant would throw on null input.
            if (inString == null) return null;

            var sb = new StringBuilder();
            foreach (var c in inString.Where(IsXmlChar))
            {
                sb.Append(c);
            }
            return sb.ToString();
        }

        public static bool IsXmlChar(this char character)
        {
            switch (character)
            {
                case '\u0009':
                case '\u000A':
                case '\u000D':
                    return true;
                default:
                    if (character >= 0x0020 && character <= 0xD7FF)
                         return true;
                    if (character >= 0xE000 && character <= 0xFFFD)
                        return true;
                    // Surrogates pass so that pairs stay intact, which matches the ranges in
                    // CleanInvalidXmlChars.
                    return char.IsSurrogate(character);
            }
        }
    }
}
