/*
 * Checks the two user texts LicenseException.CreateForModul builds for a module licence, chosen by
 * whether an expiry date is given.
 */
using System;
using CYLATRO.Wawi.License.Contracts.Exceptions;
using Xunit;

namespace CYLATRO.Wawi.License.Tests
{
    public class LicenseExceptionTests
    {
        [Fact]
        public void CreateForModul_GivesTheMissingOrTheExpiredText()
        {
            // A null date means that no licence exists at all.
            var missing = LicenseException.CreateForModul("WMS", null);
            Assert.Equal("Modul WMS nicht unterstützt", missing.Title);
            Assert.Equal("Für die Benutzung des Moduls \"WMS\" ist keine gültige Lizenz vorhanden", missing.Message);

            var expiredOn = new DateTime(2024, 3, 31);
            var expired = LicenseException.CreateForModul("WMS", expiredOn);
            Assert.Equal("Modullizenz WMS ist abgelaufen", expired.Title);
            // The date enters the text with DateTime's default formatting for the current culture.
            Assert.Equal($"Die Modullizenz WMS ist am {expiredOn} ausgelaufen.", expired.Message);
        }
    }
}
