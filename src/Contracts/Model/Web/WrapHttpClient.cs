/*
 * Wraps an HttpClient that posts content to the license server. SendAsync builds a POST, sets
 * fixed headers and sends it, and Dispose releases the wrapped client.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.License.Contracts.Model.Web
{
    public class WrapHttpClient : IHttpClient
    {
        private readonly HttpClient _client;

        public WrapHttpClient(HttpClient client)
        {
            _client = client;

            // 100000 ms gives each request a limit of 100 seconds.
            _client.Timeout = TimeSpan.FromMilliseconds(100000);
        }

        public async Task<HttpResponseMessage> SendAsync(HttpContent content)
        {
            // The LICENSE_SERVER_URL environment variable overrides the built-in endpoint. It is
            // read on every call, so a change applies to the next request.
            var requestMessage = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("LICENSE_SERVER_URL") ?? "https://lic.licensing.example/ls.php")
            {
                Version = HttpVersion.Version11,
                Content = content
            };

            SetHeaders(requestMessage);

            return await _client.SendAsync(requestMessage).ConfigureAwait(false);
        }

        public void Dispose()
        {
            _client?.Dispose();
        }

        /// <summary>
        /// Replaces the default user agent and asks the server to close the connection after the
        /// reply. It also sends an Authorization header with the bare Anonymous scheme and no
        /// credentials.
        /// </summary>
        private static void SetHeaders(HttpRequestMessage request)
        {
            request.Headers.UserAgent.Clear();
            request.Headers.TryAddWithoutValidation("User-Agent", "connectClient/1.0 (+http://www.vendor.example)");
            request.Headers.ConnectionClose = true;
            request.Headers.Authorization = new AuthenticationHeaderValue("Anonymous");
        }
    }
}
