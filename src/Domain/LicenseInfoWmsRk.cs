/*
 * WmsRk license kind. Both constructors pass through to LicenseInfoBase, and LicenseApp.WmsRk
 * decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoWmsRk : LicenseInfoBase
    {
        public LicenseInfoWmsRk(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoWmsRk()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.WmsRk;
    }
}
