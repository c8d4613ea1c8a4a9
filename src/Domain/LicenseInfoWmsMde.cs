/*
 * WmsMde license kind. Both constructors pass through to LicenseInfoBase, and LicenseApp.WmsMde
 * decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoWmsMde : LicenseInfoBase
    {
        public LicenseInfoWmsMde(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoWmsMde()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.WmsMde;
    }
}
