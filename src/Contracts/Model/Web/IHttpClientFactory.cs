/*
 * Creates IHttpClient instances, optionally around a given HttpClientHandler.
 */
using System.Net.Http;

namespace CYLATRO.Wawi.License.Contracts.Model.Web
{
    public interface IHttpClientFactory
    {
        IHttpClient Create(HttpClientHandler handler = null);
    }
}
