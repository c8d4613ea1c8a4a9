// Stand-in for the maker's licence server (ls.php), which can't be had here. It listens on the loopback address given
// on its command line (default http://127.0.0.1:8731/), reads each POST (a, authid, authtoken) and answers in the
// server's JSON with nCode 3: every licence key is refused.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace CYLATRO.Wawi.License.Stubs
{
    public static class LicenseServer
    {
        private const string DefaultAddress = "http://127.0.0.1:8731/";

        public static void Main(string[] args)
        {
            var address = args.Length > 0 ? args[0] : DefaultAddress;
            using (Start(address))
            {
                Console.WriteLine("Lizenzserver (Stand-in) hört auf " + address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public static HttpListener Start(string address)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            Task.Run(() => ServeAsync(listener));
            return listener;
        }

        private static async Task ServeAsync(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    var form = HttpUtility.ParseQueryString(await reader.ReadToEndAsync());
                    var answer = JsonSerializer.SerializeToUtf8Bytes(new { nCode = 3, cMessage = "Lizenzschlüssel nicht korrekt", cAuthId = form["authid"] });
                    context.Response.ContentType = "application/json; charset=utf-8";
                    await context.Response.OutputStream.WriteAsync(answer);
                    context.Response.Close();
                }
            }
        }
    }
}
