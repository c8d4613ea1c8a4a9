/*
 * Disposable HTTP client abstraction that sends content and returns the response.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.License.Contracts.Model.Web
{
    public interface IHttpClient : IDisposable
    {
        Task<HttpResponseMessage> SendAsync(HttpContent content);
    }
}
