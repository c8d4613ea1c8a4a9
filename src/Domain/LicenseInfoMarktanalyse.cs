/*
 * Market analysis license that also exposes an auth token taken from the server requirements. The
 * token lookup runs in the constructor after the base constructor has set the fields that IsValid
 * reads.
 */
using System.Linq;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoMarktanalyse : LicenseInfoBase
    {
        public LicenseInfoMarktanalyse(Contracts.Model.License serverLicense) : base(serverLicense)
        {
            AuthToken = GetAuthTokenFromRequirement(serverLicense.oRequirements);
        }

        public LicenseInfoMarktanalyse()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Marktanalyse;
        public string AuthToken { get; }

        /// <summary>
        /// Returns null for an invalid license or a missing or empty list. Otherwise it returns the
        /// value of the first requirement, whatever its key, provided that value is not blank.
        /// </summary>
        private string GetAuthTokenFromRequirement(System.Collections.Generic.List<Requirement> requirements)
        {
            if (IsValid() && requirements != null)
            {
                var licReq = requirements.FirstOrDefault();
                if (licReq != null)
                {
                    if (!string.IsNullOrWhiteSpace(licReq.cValue))
                    {
                        return licReq.cValue;
                    }
                }
            }

            return null;
        }
    }
}
