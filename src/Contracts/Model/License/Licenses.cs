/*
 * Bundles a license list with its license data string and signature. The cSignature getter returns
 * an empty string in place of null or empty, so readers never get null from it.
 */
using System.Collections.Generic;

namespace CYLATRO.Wawi.License.Contracts.Model
{
    public class Licenses
    {
        protected string _cSignature;

        public List<License> oLicense_arr { get; set; }

        public string cLicenseData { get; set; }

        public string cSignature
        {
            get { return string.IsNullOrEmpty(this._cSignature) ? "" : _cSignature; }
            set { this._cSignature = value; }
        }
    }
}
