/*
 * Builds IHttpClient wrappers. A client made without a handler shares this factory's single
 * default handler, which does not follow redirects, so 3xx replies come back to the caller
 * unchanged.
 */
using System.Net.Http;

namespace CYLATRO.Wawi.License.Contracts.Model.Web
{
    public class HttpClientFactory : IHttpClientFactory
    {
        private readonly HttpClientHandler _defaultClientHandler = new HttpClientHandler
        {
            AllowAutoRedirect = false
        };

        public IHttpClient Create(HttpClientHandler handler = null)
        {
            handler = handler ?? this._defaultClientHandler;
            return new WrapHttpClient(new HttpClient(handler));
        }
    }
}
