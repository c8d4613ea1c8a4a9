/*
 * Runs LicenseControlService, built from the real provider, converter, LicenseService and
 * SignatureValidator, against a TestDatabase and a local licence server. Each test gets a fresh
 * database file and a server from LicenseServer.Start on a free loopback port. That server refuses
 * every key with nCode 3, so most tests check what the service writes to tLizenzlog and tLizenz
 * after a refusal. Tests that need a server that accepts use AnsweringServer, which acts as both
 * factory and client and records each request in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using CYLATRO.Wawi.License.BusinessLogic;
using CYLATRO.Wawi.License.Contracts.Model.Web;
using CYLATRO.Wawi.License.Provider;
using CYLATRO.Wawi.License.Stubs;
using Xunit;

namespace CYLATRO.Wawi.License.Tests
{
    /// <summary>
    /// LicenseControlService as the module joins it, against the licence server stand-in on loopback.
    /// </summary>
    public class LicenseControlServiceTests : IDisposable
    {
        /// <summary>
        /// The cMessage the loopback server sends with nCode 3; the assertions expect the service
        /// to write it to tLizenzlog unchanged.
        /// </summary>
        private const string Refused = "Lizenzschlüssel nicht korrekt";

        private readonly TestDatabase _database = new TestDatabase();
        private readonly HttpListener _server;
        private readonly LicenseControlService _service;

        public LicenseControlServiceTests()
        {
            // The server must be listening and LICENSE_SERVER_URL set before any request; the URL
            // adds ls.php below the listener's prefix, so the listener still receives it.
            var address = $"http://127.0.0.1:{FreeLoopbackPort()}/";
            _server = LicenseServer.Start(address);
            Environment.SetEnvironmentVariable("LICENSE_SERVER_URL", address + "ls.php");
            _service = CreateService(new HttpClientFactory());
        }

        public void Dispose()
        {
            // Closing the listener ends LicenseServer's serve loop, which returns once IsListening
            // is false; the database file is deleted afterwards.
            _server.Close();
            _database.Dispose();
        }

        [Fact]
        public void GetLicenseHash_GivesTheStoredKey_AndDeleteLicenseEmptiesTLizenz()
        {
            // With an empty tLizenz there is no key; after StoreLicenses the key is the fixed hash
            // ABC-123 that TestDatabase writes.
            Assert.Null(_service.GetLicenseHash());
            _database.StoreLicenses();
            Assert.Equal("ABC-123", _service.GetLicenseHash());

            // DeleteLicense removes the row itself, so afterwards both the table read and the
            // service answer null.
            _service.DeleteLicense();

            Assert.Null(_database.GetLicense());
            Assert.Null(_service.GetLicenseHash());
        }

        [Theory]
        [InlineData(8, false)]
        [InlineData(6, true)]
        public async Task ResetAsync_IsRefused_AndDeletesOnlyALicenseOlderThan7Days(int daysOld, bool kept)
        {
            // StoreLicensesFrom backdates dDatum; the cut is seven days, so a list received 8 days
            // ago is deleted after the refusal and one from 6 days ago stays, with the refusal
            // logged in both cases.
            _database.StoreLicensesFrom(DateTime.Now.AddDays(-daysOld));

            await _service.ResetAsync("ABC-123");

            Assert.Contains(Refused, _database.GetLogMessages());
            Assert.Equal(kept, _database.GetLicense() != null);
        }

        [Fact]
        public async Task EmptyKey_Throws()
        {
            // A key of only whitespace counts as empty, the same as an empty string, and both
            // calls throw ArgumentNullException.
            await Assert.ThrowsAsync<ArgumentNullException>(() => _service.ResetAsync(" "));
            await Assert.ThrowsAsync<ArgumentNullException>(() => _service.IsLicenseHashValidAsync(""));
        }

        [Fact]
        public async Task IsLicenseHashValidAsync_IsFalse_AndLogsTheError()
        {
            // The refusal gives false without an exception, and the server's message is the only
            // log entry.
            Assert.False(await _service.IsLicenseHashValidAsync("ABC-123"));

            Assert.Equal(new[] { Refused }, _database.GetLogMessages());
        }

        [Fact]
        public async Task RefreshWithNothingStored_LogsNoLicenses()
        {
            // With an empty tLizenz each of the two calls writes the same note once, and
            // RefreshIfRequiredAsync writes no note that a refresh is not yet required.
            await _service.RefreshAsync();
            await _service.RefreshIfRequiredAsync();

            Assert.Equal(new[] { "Aktualisierung der Lizenzen ergab keine Lizenzen", "Aktualisierung der Lizenzen ergab keine Lizenzen" },
                _database.GetLogMessages());
        }

        [Theory]
        [InlineData(1, "Aktualisierung der Lizenzen noch nicht erforderlich")]
        [InlineData(25, Refused)]
        public async Task RefreshIfRequiredAsync_AsksTheServerOnlyAfter24Hours(int hoursOld, string logged)
        {
            // A list received 1 hour ago is fresh, so only the note that no refresh is needed is
            // logged; one 25 hours old is past the 24-hour limit, so the server is asked and its
            // refusal is the sole log entry.
            _database.StoreLicensesFrom(DateTime.Now.AddHours(-hoursOld));

            await _service.RefreshIfRequiredAsync();

            Assert.Equal(new[] { logged }, _database.GetLogMessages());
        }

        [Fact]
        public async Task ResetAsync_WithANewKey_StoresTheServersLicenseList()
        {
            // ABC-123 is stored first, so the test shows that a reset replaces an existing key.
            _database.StoreLicenses();
            var server = new AnsweringServer();
            var service = CreateService(server);
            Assert.Equal("ABC-123", service.GetLicenseHash());

            await service.ResetAsync("XYZ-789");

            // checklicense and gettoken carry only the new key and no token, hence the trailing
            // space; then getlicenses sends the token NEW that gettoken returned.
            Assert.Equal(new[] { "checklicense XYZ-789 ", "gettoken XYZ-789 ", "getlicenses XYZ-789 NEW" }, server.Requests);
            var license = _database.GetLicense();
            Assert.Equal("XYZ-789", license.cAuthId);
            Assert.Equal("XYZ-789", service.GetLicenseHash());
            Assert.Equal("NEW", license.cAuthToken);
            // bLizenzen holds the oLicense_arr JSON exactly as sent, and bSignatur holds the bytes
            // of the Base64 cSignature.
            Assert.Equal(AnsweringServer.LicenseList, Encoding.UTF8.GetString(license.bLizenzen));
            Assert.Equal(new byte[] { 1, 2, 3 }, license.bSignatur);
            // A full success writes nothing to tLizenzlog.
            Assert.Empty(_database.GetLogMessages());
        }

        [Fact]
        public async Task RefreshAsync_WithAWrongToken_RetriesWithoutIt()
        {
            // The stored token is TOKEN, which AnsweringServer refuses with nCode 4 on
            // getlicenses.
            _database.StoreLicenses();
            var server = new AnsweringServer();

            await CreateService(server).RefreshAsync();

            // After that refusal the service logs two notes and falls back to the same three steps
            // as a reset with the stored key ABC-123, ending with the token NEW.
            Assert.Equal(new[] { "getlicenses ABC-123 TOKEN", "checklicense ABC-123 ", "gettoken ABC-123 ", "getlicenses ABC-123 NEW" }, server.Requests);
            Assert.Equal("NEW", _database.GetLicense().cAuthToken);
            Assert.Equal(new[] { "Kein Attribut Token im Serverstream gefunden", "Alte Lizenzdaten vorhanden aber falscher Token. Frage nächsten Server an." },
                _database.GetLogMessages());
        }

        [Fact]
        public async Task NothingListening_GivesAnUnexpectedAnswer()
        {
            // A port freed by FreeLoopbackPort has no listener, so the request fails; _service was
            // built before this change, so the test relies on the URL being read when a request is
            // made.
            Environment.SetEnvironmentVariable("LICENSE_SERVER_URL", $"http://127.0.0.1:{FreeLoopbackPort()}/ls.php");

            Assert.False(await _service.IsLicenseHashValidAsync("ABC-123"));

            Assert.Equal(new[] { "Attribut Antwort im Serverstream enthält nicht den erwarteten Wert" }, _database.GetLogMessages());
        }

        private LicenseControlService CreateService(IHttpClientFactory clientFactory)
        {
            // One LicenseConverter is shared by LicenseControlService and LicenseService; the real
            // SignatureValidator has an empty key and refuses every signature.
            var converter = new LicenseConverter();
            return new LicenseControlService(_database.Context, new LicenseProvider(clientFactory), converter,
                new LicenseService(_database.Context, converter, new SignatureValidator()));
        }

        private static int FreeLoopbackPort()
        {
            // Port 0 lets the system pick a free port; it is read before Stop frees it again for
            // the HTTP listener or, in one test, for nothing at all.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The test's own licence server behind the server's check: it answers in the server's JSON, gives the token NEW,
        /// refuses any other token with nCode 4, and gives a licence list with its signature for the token NEW.
        /// </summary>
        private sealed class AnsweringServer : IHttpClientFactory, IHttpClient
        {
            /// <summary>
            /// The licence list sent for the token NEW; a test compares the stored bLizenzen with
            /// it as UTF-8.
            /// </summary>
            public const string LicenseList = "[{\"kLicense\":1,\"kApplication\":1,\"nActive\":1,\"nLimited\":3}]";

            /// <summary>
            /// Each request as "a authid authtoken", in the order received.
            /// </summary>
            public List<string> Requests { get; } = new List<string>();

            /// <summary>
            /// Ignores the handler and returns itself, so every client the provider makes records
            /// into the same Requests.
            /// </summary>
            public IHttpClient Create(HttpClientHandler handler = null) => this;

            public async Task<HttpResponseMessage> SendAsync(HttpContent content)
            {
                NameValueCollection form = HttpUtility.ParseQueryString(await content.ReadAsStringAsync());
                // A missing authtoken interpolates as empty, giving entries such as "gettoken
                // XYZ-789 ".
                Requests.Add($"{form["a"]} {form["authid"]} {form["authtoken"]}");
                // The first match wins: getlicenses with any token but NEW, including none, gets
                // nCode 4; with NEW it gets the list, cAuthId echoed from the request, and the
                // signature; every other action, such as checklicense, gets a bare nCode 1.
                string answer = form["a"] switch
                {
                    "gettoken" => "{\"nCode\":1,\"cAuthToken\":\"NEW\"}",
                    "getlicenses" when form["authtoken"] != "NEW" => "{\"nCode\":4}",
                    "getlicenses" => $"{{\"nCode\":1,\"cAuthId\":\"{form["authid"]}\",\"cAuthToken\":\"NEW\",\"oData\":{{\"oLicense_arr\":{LicenseList},\"cSignature\":\"AQID\"}}}}",
                    _ => "{\"nCode\":1}"
                };
                // Always status 200, so the cases differ only in the JSON body.
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer) };
            }

            /// <summary>
            /// Empty, so disposing the client leaves Requests readable for the assertions.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
