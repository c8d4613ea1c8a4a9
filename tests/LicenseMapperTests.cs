/*
 * Round-trips each LicenseApp through LicenseMapper.GetType and GetLicenseApp.
 */
using System;
using CYLATRO.Wawi.License.Contracts;
using Xunit;

namespace CYLATRO.Wawi.License.Tests
{
    public class LicenseMapperTests
    {
        [Fact]
        public void LicenseMapper_GetTypeAndGetLicenseAppAgreeForEveryApp()
        {
            // A value missing from either mapping fails here.
            foreach (LicenseApp app in Enum.GetValues(typeof(LicenseApp)))
            {
                Assert.Equal(app, LicenseMapper.GetLicenseApp(LicenseMapper.GetType(app)));
            }
        }
    }
}
