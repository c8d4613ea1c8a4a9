/*
 * WmsMobilerPacktisch license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.WmsMobilerPacktisch decides its equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoWmsMobilerPacktisch : LicenseInfoBase
    {
        public LicenseInfoWmsMobilerPacktisch(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoWmsMobilerPacktisch()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.WmsMobilerPacktisch;
    }
}
