/*
 * Turns any reference object into a Base64 text token and back: JSON serialization, XXTea
 * encryption with one static key, then Base64, with Decrypt reversing each step.
 */
using Selvonex.Core.Crypto;
using Selvonex.Core.ExtensionMethods;
using Selvonex.Web.Remoting.Serialization.Json;
using System;

namespace SOLVOFEN.SharedData
{
    public static class Utils
    {
        private static readonly byte[] _superSecretPassword = "REPLACE_WITH_SECRET_KEY".ToByteArray();

        public static string Encrypt<T>(this T item) where T : class
        {
            // Null becomes an empty string, which Decrypt maps back to null.
            return item == null ? String.Empty : Convert.ToBase64String(XXTea.Encrypt(JsonMapper.ToJson(item, true).ToByteArray(), _superSecretPassword));
        }

        public static T Decrypt<T>(this string value) where T : class
        {
            // All whitespace is removed first, so tokens wrapped with line breaks still decode;
            // null or empty input yields null.
            return !String.IsNullOrEmpty(value) ? JsonMapper.ToObject<T>(XXTea.Decrypt(Convert.FromBase64String(System.Text.RegularExpressions.Regex.Replace(value, @"\s", "", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.CultureInvariant)), _superSecretPassword).ToUtf8String()) : null;
        }
    }
}
