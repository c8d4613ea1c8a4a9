/*
 * Wms license kind. Both constructors pass through to LicenseInfoBase, and LicenseApp.Wms decides
 * equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoWms : LicenseInfoBase
    {
        public LicenseInfoWms(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoWms()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Wms;
    }
}
