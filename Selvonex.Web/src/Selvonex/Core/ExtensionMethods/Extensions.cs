using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Selvonex.Core.ExtensionMethods
{
    /// <summary>
    /// Extension methods for objects, strings and byte arrays.
    /// </summary>
    public static class Extensions
    {
        #region Methods

        /// <summary>
        /// True for null and for the default value of the type.
        /// </summary>
        public static bool IsNullOrDefault<T>(this T value)
        {
            return value == null || EqualityComparer<T>.Default.Equals(value, default(T));
        }

        /// <summary>
        /// Decodes the bytes as UTF-8; null stays null.
        /// </summary>
        public static string ToUtf8String(this byte[] value)
        {
            return value == null ? null : Encoding.UTF8.GetString(value);
        }

        public static byte[] ToByteArray(this string value)
        {
            return value.ToByteArray(Encoding.UTF8);
        }

        public static byte[] ToByteArray(this string value, Encoding encoding)
        {
            return encoding.GetBytes(value);
        }

        /// <summary>
        /// Appends '/' unless the string already ends with it.
        /// </summary>
        public static string EnsureTrailingUrlSegmentSeparatorChar(this string value)
        {
            return value.EndsWith("/") ? value : value + "/";
        }

        public static string FormatInvariant(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        #endregion Methods
    }
}
