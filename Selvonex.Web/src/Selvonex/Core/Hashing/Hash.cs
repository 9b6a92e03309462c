using System.Security.Cryptography;
using System.Text;

namespace Selvonex.Core.Hashing
{
    public enum HashType
    {
        MD5
    }

    /// <summary>
    /// Computes digests.
    /// </summary>
    public static class Hash
    {
        /// <summary>
        /// The digest of the data as lower-case hex, two digits a byte.
        /// </summary>
        public static string GetHexHash(byte[] data, HashType type)
        {
            using (HashAlgorithm algorithm = MD5.Create())
            {
                var hex = new StringBuilder();
                foreach (byte b in algorithm.ComputeHash(data))
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
