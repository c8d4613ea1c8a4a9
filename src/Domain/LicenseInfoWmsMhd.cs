/*
 * WmsMhd license kind. Both constructors pass through to LicenseInfoBase, and LicenseApp.WmsMhd
 * decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoWmsMhd : LicenseInfoBase
    {
        public LicenseInfoWmsMhd(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoWmsMhd()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.WmsMhd;
    }
}
