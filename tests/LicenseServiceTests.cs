/*
 * Tests how LicenseService reads a stored licence list. It covers which licence class each entry
 * becomes, its count and expiry texts, the cache, the validity checks with their error texts,
 * connector matching by domain and shop type, and the log. The constructor stores six licences
 * through TestDatabase, one of them with an application number that LicenseApp doesn't name. It
 * builds the service with AcceptingSignatureValidator so the stored list passes the signature
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYLATRO.Wawi.License.BusinessLogic;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.BusinessLogic;
using CYLATRO.Wawi.License.Contracts.Model;
using CYLATRO.Wawi.License.Domain;
using Xunit;

namespace CYLATRO.Wawi.License.Tests
{
    public class LicenseServiceTests : IDisposable
    {
        /// <summary>
        /// One date far ahead and one long past; WMS counts as running and Tracking as expired only
        /// while the clock lies between them.
        /// </summary>
        private static readonly DateTime WmsExpires = new DateTime(2030, 12, 31);
        private static readonly DateTime TrackingExpired = new DateTime(2020, 1, 31);

        private readonly TestDatabase _database = new TestDatabase();
        private readonly LicenseService _service;

        public LicenseServiceTests()
        {
            // Pack is inactive and Tracking is expired; Connector and Marktanalyse carry their
            // details as requirements; 999 has no LicenseApp name and becomes a
            // LicenseInfoInvalid.
            _database.StoreLicenses(
                Create(LicenseApp.Wms, "WMS", 1, 3, WmsExpires),
                Create(LicenseApp.Pack, "Pack", 0, 2),
                Create(LicenseApp.Tracking, "Tracking", 1, 0, TrackingExpired),
                Create(LicenseApp.Connector, "Connector", 1, 0, null,
                    ("domain", "https://www.shop.de"), ("type", "Shopware"), ("subscription", "2030-06-30")),
                Create(LicenseApp.Marktanalyse, "Marktanalyse", 1, 0, null, ("token", "MA-TOKEN")),
                Create((LicenseApp)999, "Unbekannt", 1));
            // The real SignatureValidator would refuse the stored signature and leave only the
            // free licence, as a test below shows.
            _service = new LicenseService(_database.Context, new LicenseConverter(), new AcceptingSignatureValidator());
        }

        public void Dispose() => _database.Dispose();

        [Fact]
        public void GetAllLicenses_GivesEachLicenseAsItsClass_PlusTheFreeLicense()
        {
            var licenses = _service.GetAllLicenses();

            // Classes follow the stored order, with LicenseInfoZahlungsabgleichFree appended last
            // although it is not stored, making seven.
            Assert.Equal(new[] { typeof(LicenseInfoWms), typeof(LicenseInfoPack), typeof(LicenseInfoTracking), typeof(LicenseInfoConnector),
                typeof(LicenseInfoMarktanalyse), typeof(LicenseInfoInvalid), typeof(LicenseInfoZahlungsabgleichFree) }, licenses.Select(l => l.GetType()));
            Assert.Equal("Zahlungsmodul(Free)", licenses.Last().ToString());
            Assert.Equal("Shopware-Connector (https://www.shop.de)", licenses[3].ToString());
            // nLimited 3 gives "3", an inactive licence gives "gekündigt" whatever its limit, and
            // nLimited 0 gives "unbegrenzt"; the expiry text shows the date even when it has
            // passed, as for Tracking, and "unbegrenzt" when there is none.
            Assert.Equal(new[] { "3", "gekündigt", "unbegrenzt", "unbegrenzt", "unbegrenzt", "unbegrenzt", "unbegrenzt" }, licenses.Select(l => l.GetCountInfo()));
            Assert.Equal(new[] { WmsExpires.ToShortDateString(), "gekündigt", TrackingExpired.ToShortDateString(), "unbegrenzt", "unbegrenzt", "unbegrenzt", "unbegrenzt" },
                licenses.Select(l => l.GetExpiredInfo()));
        }

        [Fact]
        public void ClearCache_ReadsAChangedLicenseListAgain()
        {
            // The list is read once and kept: storing a new one changes nothing until ClearCache.
            Assert.Equal(7, _service.GetAllLicenses().Count);
            _database.StoreLicenses(Create(LicenseApp.Wms, "WMS", 1));
            Assert.Equal(7, _service.GetAllLicenses().Count);

            _service.ClearCache();

            Assert.Equal(new[] { "WMS", "Zahlungsmodul(Free)" }, _service.GetAllLicenses().Select(l => l.ToString()));
        }

        [Fact]
        public void RealSignatureValidator_RefusesTheStoredList_OnlyTheFreeLicenseIsThere()
        {
            var service = new LicenseService(_database.Context, new LicenseConverter(), new SignatureValidator());

            // With the stored signature refused, only the free licence remains; the instance from
            // GetInstance() also sees only it, and WMS counts as invalid there.
            Assert.IsType<LicenseInfoZahlungsabgleichFree>(Assert.Single(service.GetAllLicenses()));
            Assert.IsType<LicenseInfoZahlungsabgleichFree>(Assert.Single(LicenseService.GetInstance().GetAllLicenses()));
            Assert.False(LicenseService.GetInstance().LicenseExistsAndIsValid<LicenseInfoWms>());
        }

        [Fact]
        public void LicenseExistsAndIsValid_IsTrueOnlyForAnActiveUnexpiredLicense_WithTheReasonOtherwise()
        {
            // An active licence with a future date passes with an empty error, whether asked by
            // type parameter or by Type with an empty setter.
            Assert.True(_service.LicenseExistsAndIsValid<LicenseInfoWms>(out var error));
            Assert.Equal(string.Empty, error);
            Assert.True(_service.LicenseExistsAndIsValid(typeof(LicenseInfoWms), out error, new Dictionary<string, object>()));
            // LicenseExists only asks whether an entry is there, so the inactive Pack still
            // counts.
            Assert.True(_service.LicenseExists<LicenseInfoPack>());

            // Inactive gives the "nicht mehr aktiv" text, while an expired date gives the
            // "abgelaufen" text with the date in current-culture format.
            Assert.False(_service.LicenseExistsAndIsValid<LicenseInfoPack>(out error));
            Assert.Equal("Lizenz Pack ist nicht mehr aktiv", error);
            Assert.False(_service.LicenseExistsAndIsValid(typeof(LicenseInfoTracking), out error));
            Assert.Equal($"Lizenz Tracking ist am {TrackingExpired} abgelaufen.", error);
            Assert.False(_service.LicenseExistsAndIsValid(typeof(LicenseInfoTracking)));

            // A licence that is not there gives no text of its own: the host builds it with LicenseException.CreateForModul.
            Assert.False(_service.LicenseExistsAndIsValid<LicenseInfoFulfillment>(out error));
            Assert.Equal(string.Empty, error);
            Assert.False(_service.LicenseExists(typeof(LicenseInfoFulfillment)));
        }

        [Theory]
        [InlineData("shop.de", "Shopware", true, "")]
        [InlineData("www.shop.de", "shopware", true, "")]
        [InlineData("shop.de", "Magento", false, "Der Shoptyp \"Magento\" ist nicht gültig")]
        [InlineData("other.de", "Shopware", false, "Es muss eine Lizenz für Connector für other.de vorhanden sein")]
        public void ConnectorLicense_MatchesByDomainHostAndShopType(string domain, string shopType, bool expected, string expectedError)
        {
            // Keys are LicenseInfoConnector property names; this setter dictionary and the action
            // overload below must give the same answer.
            var setter = new Dictionary<string, object> { { nameof(LicenseInfoConnector.Domain), domain }, { nameof(LicenseInfoConnector.ShopType), shopType } };

            Assert.Equal(expected, _service.LicenseExistsAndIsValid(typeof(LicenseInfoConnector), out var error, setter));
            Assert.Equal(expectedError, error);
            Assert.Equal(expected, _service.LicenseExistsAndIsValid<LicenseInfoConnector>(c =>
            {
                c.Domain = domain;
                c.ShopType = shopType;
            }));
        }

        [Fact]
        public void ConnectorCheck_WithoutShopType_IsRefused_AndLogsTheMissingShopType()
        {
            // Without a shop type no stored connector matches: the answer is the general "Keine
            // Lizenz gefunden", and the missing type is logged as an error.
            Assert.False(_service.LicenseExistsAndIsValid<LicenseInfoConnector>(out var error, c => c.Domain = "shop.de"));
            Assert.Equal("Keine Lizenz gefunden", error);

            var log = Assert.Single(_service.GetLicenseLog());
            Assert.Equal("Im Connector-Lizenz-Eintrag ist der Shoptyp (Requirement \"cValue\" ) nicht angegeben", log.Message);
            Assert.Equal(nameof(LicenseLogType.Error), log.Type);

            // A ShopType of null in the setter takes the same path and logs the same message
            // again, making two.
            Assert.False(_service.LicenseExists(typeof(LicenseInfoConnector), new Dictionary<string, object> { { "Domain", "shop.de" }, { "ShopType", null } }));
            Assert.Equal(2, _service.GetLicenseLog().Count(l => l.Message == log.Message));
        }

        [Fact]
        public void GetLicense_GivesTheDetailsOfTheStoredLicense()
        {
            // The Marktanalyse token requirement becomes AuthToken.
            Assert.Equal("MA-TOKEN", Assert.IsType<LicenseInfoMarktanalyse>(_service.GetLicense<LicenseInfoMarktanalyse>()).AuthToken);
            Assert.True(_service.TryGetLicense(out LicenseInfoMarktanalyse marktanalyse));
            Assert.Equal("MA-TOKEN", marktanalyse.AuthToken);

            var setter = new Dictionary<string, object> { { "Domain", "shop.de" }, { "ShopType", "Shopware" } };
            var connector = Assert.IsType<LicenseInfoConnector>(_service.GetLicense(typeof(LicenseInfoConnector), setter));
            // The subscription requirement "2030-06-30" is read into Subsciption as a date.
            Assert.Equal(new DateTime(2030, 6, 30), connector.Subsciption);
            Assert.True(_service.TryGetLicense(typeof(LicenseInfoConnector), out var found, setter));
            // GetLicense and TryGetLicense return the same object for the same setter.
            Assert.Same(connector, found);
            // A licence that isn't stored gives null.
            Assert.Null(_service.GetLicense<LicenseInfoFulfillment>());
        }

        [Fact]
        public void GetLicenseLog_GivesWhatLicenseLoggerWrote()
        {
            // LicenseLogger writes to tLizenzlog, which GetLicenseLog reads back in the order
            // written.
            var logger = new LicenseLogger(_database.Context, NLog.LogManager.GetLogger("LicenseServiceTests"));
            var before = DateTime.Now;

            logger.LogError("Fehler");
            logger.LogNotice("Hinweis");
            logger.LogWarning("Warnung");
            // An exception is logged with its message and the type Error.
            logger.LogException(new InvalidOperationException("Ausnahme"));

            var logs = _service.GetLicenseLog();
            Assert.Equal(new[] { "Fehler", "Hinweis", "Warnung", "Ausnahme" }, logs.Select(l => l.Message));
            Assert.Equal(new[] { "Error", "Notice", "Warning", "Error" }, logs.Select(l => l.Type));
            // Created is the local time of writing.
            Assert.All(logs, l => Assert.InRange(l.Created, before, DateTime.Now));
        }

        /// <summary>
        /// Builds a licence as the server's list holds it: kApplication is the LicenseApp number,
        /// and each (Key, Value) pair becomes a Requirement with cKey and cValue.
        /// </summary>
        private static Contracts.Model.License Create(LicenseApp app, string description, int active, int limited = 0, DateTime? expires = null,
            params (string Key, string Value)[] requirements)
        {
            return new Contracts.Model.License
            {
                kApplication = (int)app,
                nActive = active,
                nLimited = limited,
                dExpires = expires,
                oRequirements = requirements.Select(r => new Requirement { cKey = r.Key, cValue = r.Value }).ToList(),
                oApplication = new Application { cDescription = description }
            };
        }

        /// <summary>
        /// The test's own signature check: it accepts the stored list, so the tests begin behind the licence check.
        /// </summary>
        private sealed class AcceptingSignatureValidator : ISignatureValidator
        {
            /// <summary>
            /// Accepts any pair of non-null arrays, so the stored signature bytes 1, 2, 3 pass.
            /// </summary>
            public bool Verify(byte[] data, byte[] signature) => data != null && signature != null;
        }
    }
}
