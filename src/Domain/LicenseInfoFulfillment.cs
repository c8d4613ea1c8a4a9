/*
 * Fulfillment license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.Fulfillment decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoFulfillment : LicenseInfoBase
    {
        public LicenseInfoFulfillment(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoFulfillment()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Fulfillment;
    }
}
