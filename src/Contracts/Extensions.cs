using System;
using System.Linq;

namespace CYLATRO.Wawi.License.Contracts
{
    public static class Extensions
    {
        private const string HostPrefixWww = "www.";

        /// <summary>
        /// Vergleicht den Inhalt zweier Byte-Arrays, null ist nur gleich null
        /// </summary>
        public static bool SequenceEquals(this byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            return first.SequenceEqual(second);
        }

        /// <summary>
        /// Entfernt ein führendes "www." aus dem Host, damit www.shop.de und shop.de dieselbe Domain sind
        /// </summary>
        public static Uri Trim(this Uri uri)
        {
            if (uri == null || !uri.Host.StartsWith(HostPrefixWww, StringComparison.OrdinalIgnoreCase))
            {
                return uri;
            }
            return new UriBuilder(uri) { Host = uri.Host.Substring(HostPrefixWww.Length) }.Uri;
        }
    }
}
