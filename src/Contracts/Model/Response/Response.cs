/*
 * Models license server replies. Response is the decoded body with code, message, auth id and
 * token, plus an untyped payload. ResponseLicense wraps it with the HTTP status, raw text, a
 * validity flag and a message, and ResponseGetLicenses adds license data, signature, hash and
 * token.
 */
namespace CYLATRO.Wawi.License.Contracts.Model
{
    public class Response
    {
        public int nCode { get; set; }

        public string cMessage { get; set; }

        public string cAuthId { get; set; }

        public string cAuthToken { get; set; }

        public object oData { get; set; }
    }

    public class ResponseGetLicenses : ResponseLicense
    {
        public string LicenseData { get; set; }
        public string Signature { get; set; }
        public string LicenseHash { get; set; }
        public string LicenseToken { get; set; }
    }

    public class ResponseLicense
    {
        public System.Net.HttpStatusCode StatusCode { get; set; }
        public Response ResponseContent { get; set; }
        public string RawData { get; set; }
        public bool IsValid { get; set; }
        public string Message { get; set; }
    }
}
