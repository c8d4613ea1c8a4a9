using CYLATRO.Wawi.License.BusinessLogic;
using CYLATRO.Wawi.License.Contracts.Model.Web;
using CYLATRO.Wawi.License.Provider;
using cylatroDatabase.classes.cylatroDBClasses;
using Xunit;

namespace CYLATRO.Wawi.License.Tests
{
    public class LicenseControlServiceTests : System.IDisposable
    {
        private readonly TestDatabase _database = new TestDatabase();
        private readonly LicenseControlService _service;

        public LicenseControlServiceTests()
        {
            var converter = new LicenseConverter();
            _service = new LicenseControlService(_database.Context, new LicenseProvider(new HttpClientFactory()), converter,
                new LicenseService(_database.Context, converter, new SignatureValidator()));
        }

        public void Dispose() => _database.Dispose();

        [Fact]
        public void GetLicenseHash_GivesTheStoredKey_AndDeleteLicenseEmptiesTLizenz()
        {
            Assert.Null(_service.GetLicenseHash());
            _database.StoreLicenses();
            Assert.Equal("ABC-123", _service.GetLicenseHash());

            _service.DeleteLicense();

            cylatroLizenzBase license = new cylatroLizenzBase();
            _database.Context.Execute(context => license = context.DbLicenseRepository.GetLicense());
            Assert.Null(license);
            Assert.Null(_service.GetLicenseHash());
        }
    }
}
