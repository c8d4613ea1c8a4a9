/*
 * Dummy license kind. Both constructors pass through to LicenseInfoBase, and LicenseApp.Dummy
 * decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoDummy : LicenseInfoBase
    {
        public LicenseInfoDummy(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoDummy()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Dummy;
    }
}
