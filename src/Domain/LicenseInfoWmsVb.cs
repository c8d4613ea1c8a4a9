/*
 * WmsVb license kind. Both constructors pass through to LicenseInfoBase, and LicenseApp.WmsVb
 * decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoWmsVb : LicenseInfoBase
    {
        public LicenseInfoWmsVb(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoWmsVb()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.WmsVb;
    }
}
