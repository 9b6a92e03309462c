/*
 * Holds the shared, type-wide state of the partial WebUtilities class: compiled patterns, word and
 * tag arrays, lookup dictionaries, pattern lists, one flag and one string. Each field is static
 * readonly, so it can be set only during type initialization and is then shared by every call.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;


namespace Selvonex.Web
{
    public static partial class WebUtilities
    {
        private static readonly Regex htmlTagRegex;
        private static readonly Regex attributeRegex;
        private static readonly Regex entityRegex;
        private static readonly Regex whitespaceRegex;
        private static readonly Regex scriptBlockRegex;
        private static readonly Regex styleBlockRegex;

        private static readonly string[] blockedTags;

        /// <summary>
        /// Readonly fixes only the reference; entries can still be added or changed, and Dictionary
        /// is not safe for concurrent writes.
        /// </summary>
        private static readonly Dictionary<string, string> entityLookup;

        private static readonly Regex urlRegex;
        private static readonly Regex emailRegex;
        private static readonly Regex ipAddressRegex;
        private static readonly string[] allowedSchemes;

        /// <summary>
        /// Stays false unless set during type initialization.
        /// </summary>
        private static readonly bool fullTrust;

        private static readonly Regex quoteRegex;
        private static readonly string[] reservedWords;

        /// <summary>
        /// The list's contents stay mutable despite readonly.
        /// </summary>
        private static readonly List<Regex> stripPatterns;

        private static readonly Dictionary<string, string> tokenMap;

        private static readonly List<Regex> replacePatterns;

        private static readonly string[] ignoredPrefixes;

        private static readonly Regex pathRegex;
        private static readonly Regex queryRegex;
        private static readonly Regex cssRegex;
        private static readonly Regex jsRegex;
        private static readonly Regex hrefRegex;
        private static readonly Regex srcRegex;
        private static readonly Regex cookieRegex;

        private static readonly string lineBreakPattern;
    }
}
