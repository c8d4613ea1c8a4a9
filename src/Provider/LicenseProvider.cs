/*
 * Talks to the license web server through form-encoded requests and turns its JSON answers into
 * result objects. Each request sends a method name, the license hash as auth id and optionally a
 * token. RequestAsync does not let HTTP or parsing failures escape; it records them in the status
 * code and message of the response. ValidateResponse then turns a bad status or result code into
 * an exception. The public methods catch those exceptions and return results marked invalid with
 * the exception message. An empty hash is rejected with an exception before any request is made.
 */
using CYLATRO.Wawi.License.Contracts.Model;
using CYLATRO.Wawi.License.Contracts.Model.Web;
using CYLATRO.Wawi.License.Contracts.Provider;
using CYLATRO.Wawi.License.Contracts.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYLATRO.Wawi.License.Provider
{
    using CYLATRO.Wawi.License.Properties;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    public class LicenseProvider : ILicenseProvider
    {
        /// <summary>
        /// JSON property names used to read the raw license array out of the response body.
        /// </summary>
        private const string TokenData = "oData";

        private const string TokenLicenseArray = "oLicense_arr";

        /// <summary>
        /// Form field names of the request.
        /// </summary>
        private const string RequestKeyMethod = "a";

        private const string RequestKeyAuthId = "authid";

        private const string RequestKeyAuthToken = "authtoken";

        private readonly IHttpClientFactory _clientFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseProvider"/> class.
        /// </summary>
        /// <param name="clientFactory">The client factory.</param>
        public LicenseProvider(IHttpClientFactory clientFactory)
        {
            _clientFactory = clientFactory;
        }

        public async Task<ResponseLicense> CheckLicenseAsync(string licenseHash)
        {
            if (string.IsNullOrWhiteSpace(licenseHash))
            {
                // This argument check comes before the try block, so it is the one error that
                // reaches the caller.
                throw new ArgumentNullException(nameof(licenseHash));
            }

            ResponseLicense response;

            try
            {
                response = await RequestAsync("checklicense", licenseHash);
                ValidateResponse(response);
            }
            catch (Exception e)
            {
                return new ResponseLicense { IsValid = false, Message = e.Message };
            }

            // IsValid is set only after ValidateResponse has accepted the response.
            response.IsValid = true;

            return response;
        }

        public async Task<ResponseGetLicenses> GetLicensesAsync(string licenseHash, string licenseToken = null)
        {
            if (string.IsNullOrWhiteSpace(licenseHash))
            {
                throw new ArgumentNullException(nameof(licenseHash));
            }

            ResponseLicense response;

            try
            {
                // Without a token, the method checks the license, fetches a token with the hash
                // and then requests the licenses with that token. A supplied token skips the first
                // two calls.
                if (licenseToken == null)
                {
                    response = await RequestAsync("checklicense", licenseHash);
                    ValidateResponse(response);
                    response = await RequestAsync("gettoken", licenseHash);
                    ValidateResponse(response);
                    licenseToken = response.ResponseContent.cAuthToken;
                }

                response = await RequestAsync("getlicenses", licenseHash, licenseToken);
                ValidateResponse(response);
            }
            catch (Exception e)
            {
                return new ResponseGetLicenses { IsValid = false, Message = e.Message };
            }

            // ConvertResponse runs outside the try block, so its exceptions reach the caller
            // instead of producing an invalid result.
            return ConvertResponse(response);
        }

        private static ResponseGetLicenses ConvertResponse(ResponseLicense licenseResponse)
        {
            Licenses licenses = null;
            JToken licenseData = null;
            if (licenseResponse.ResponseContent.oData != null)
            {
                // oData is deserialized to read the signature. The license array itself is read
                // again from the raw body and serialized compactly, rather than taken from the
                // typed model.
                licenses = JsonConvert.DeserializeObject<Licenses>(licenseResponse.ResponseContent.oData.ToString());
                var jRoot = JObject.Parse(licenseResponse.RawData);
                var jData = jRoot[TokenData];
                licenseData = jData[TokenLicenseArray];
                licenses.cLicenseData = licenseData.ToString(Formatting.None);
            }

            return new ResponseGetLicenses
            {
                LicenseData = licenseData?.ToString(Formatting.None),
                LicenseToken = licenseResponse.ResponseContent.cAuthToken,
                LicenseHash = licenseResponse.ResponseContent.cAuthId,
                Signature = licenses?.cSignature,
                IsValid = true
            };
        }

        private static void ValidateResponse(ResponseLicense licenseResponse)
        {
            // Checks run in this order: HTTP status, missing response, missing content, then the
            // result code. Code 3 means an invalid key, code 4 an invalid token, and any other
            // value except 1 raises the server message.
            if (licenseResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new ServerLicenseWebException(String.Format(LicenseResources.LicenseServerResponse_Error_AntwortNotValid, $"{licenseResponse.StatusCode}({(int)licenseResponse.StatusCode}) - {licenseResponse.Message}"));
            }

            if (licenseResponse == null)
            {
                throw new ServerLicenseNullException(LicenseResources.LicenseServerResponse_Error_AntwortMissing);
            }

            if (licenseResponse.ResponseContent == null)
            {
                throw new ServerLicenseNullException(LicenseResources.LicenseServerResponse_Error_InhaltMissing);
            }

            if (licenseResponse.ResponseContent.nCode == 3)
            {
                throw new ServerLicenseKeyInvalidException(LicenseResources.LicenseServerResponse_Error_LizenzschluesselNotValid);
            }

            if (licenseResponse.ResponseContent.nCode == 4)
            {
                throw new ServerLicenseWrongTokenException(LicenseResources.LicenseServerResponse_Error_TokenNotValid);
            }

            if (licenseResponse.ResponseContent.nCode != 1)
            {
                throw new ServerLicenseInvalidException(licenseResponse.ResponseContent.cMessage);
            }
        }

        private static HttpContent GetRequestContent(string licenseRequestMethod, string authId, string authToken)
        {
            var postData = new List<KeyValuePair<string, string>>
            {
                new(RequestKeyMethod, licenseRequestMethod),
                new(RequestKeyAuthId, authId)
            };
            // The token field is left out when it is null or whitespace, as in the checklicense
            // and gettoken calls.
            if (!string.IsNullOrWhiteSpace(authToken))
            {
                postData.Add(new(RequestKeyAuthToken, authToken));
            }
            return new FormUrlEncodedContent(postData);
        }

        private async Task<ResponseLicense> RequestAsync(string licenseRequestMethod, string authId, string authToken = null)
        {
            var licenseResponse = new ResponseLicense();
            // The client's SendAsync takes only the content, so the target of the request comes
            // from the factory.
            var client = _clientFactory.Create();

            var requestContent = GetRequestContent(licenseRequestMethod, authId, authToken);
            try
            {
                using (var response = await client.SendAsync(requestContent))
                {
                    var content = await response.Content.ReadAsStringAsync();

                    licenseResponse.StatusCode = response.StatusCode;
                    licenseResponse.RawData = content;
                    // The raw text is kept next to the typed object because ConvertResponse parses
                    // it again. Deserialization errors are handled by the general catch below.
                    licenseResponse.ResponseContent = JsonConvert.DeserializeObject<Response>(content);
                }
            }
            catch (WebException w)
            {
                // Only protocol errors carry a status from the server's response. Other web
                // exception statuses leave status and message as they are in a new
                // ResponseLicense.
                if (w.Status == WebExceptionStatus.ProtocolError)
                {
                    licenseResponse.Message = w.Message;
                    licenseResponse.StatusCode = ((HttpWebResponse)w.Response).StatusCode;
                }
            }
            catch (Exception e)
            {
                licenseResponse.Message = e.Message;
                // Any other failure, including bad JSON, is marked with SeeOther so that
                // ValidateResponse rejects it and reports the message.
                licenseResponse.StatusCode = HttpStatusCode.SeeOther;
            }

            return licenseResponse;
        }
    }
}
