/*
 * Tracking license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.Tracking decides its equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoTracking : LicenseInfoBase
    {
        public LicenseInfoTracking(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoTracking()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Tracking;
    }
}
