/*
 * Pack license kind. Both constructors pass through to LicenseInfoBase, and LicenseApp.Pack
 * decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoPack : LicenseInfoBase
    {
        public LicenseInfoPack(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoPack()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Pack;
    }
}
