/*
 * Joins LicenseModule to a TypeRegistrar as the host would and runs one refresh through the
 * resolved services on an empty test database.
 */
using System.Threading.Tasks;
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Wawi.License.Contracts.BusinessLogic;
using Xunit;

namespace CYLATRO.Wawi.License.Tests
{
    public class LicenseModuleTests
    {
        [Fact]
        public async Task Initialize_RegistersBothServices_AndAJobRunsThroughThemOnTheDatabase()
        {
            using (new TestDatabase())
            {
                var registrar = new TypeRegistrar();
                new LicenseModule(registrar).Initialize();

                await registrar.Resolve<ILicenseControlService>().RefreshAsync();

                // Both services work on the same tLizenzlog: the refresh's note is read back
                // through ILicenseService.
                var log = Assert.Single(registrar.Resolve<ILicenseService>().GetLicenseLog());
                Assert.Equal("Aktualisierung der Lizenzen ergab keine Lizenzen", log.Message);
            }
        }
    }
}
