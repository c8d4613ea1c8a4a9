/*
 * Ticket system license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.Ticketsystem decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoTicketsystem : LicenseInfoBase
    {
        public LicenseInfoTicketsystem(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoTicketsystem()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Ticketsystem;
    }
}
