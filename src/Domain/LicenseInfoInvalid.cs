/*
 * Invalid license kind. Both constructors pass through to LicenseInfoBase, and LicenseApp.Invalid
 * decides its equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoInvalid : LicenseInfoBase
    {
        public LicenseInfoInvalid(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoInvalid()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Invalid;
    }
}
