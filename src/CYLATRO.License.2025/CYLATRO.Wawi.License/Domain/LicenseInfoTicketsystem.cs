using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoTicketsystem : LicenseInfoBase
    {
        public LicenseInfoTicketsystem(License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoTicketsystem()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Ticketsystem;
    }
}
