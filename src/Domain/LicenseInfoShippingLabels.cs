/*
 * Shipping label license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.ShippingLabels decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoShippingLabels : LicenseInfoBase
    {
        public LicenseInfoShippingLabels(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoShippingLabels()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.ShippingLabels;
    }
}
