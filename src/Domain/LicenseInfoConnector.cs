/*
 * Adds shop details to a connector license. The server constructor reads the subscription date,
 * shop type and domain from the requirement list. Equals uses them to match a server license
 * against shop values set on the other object. Domains match by URI host only, and an empty
 * licensed shop type accepts any shop type. CheckObjectState requires both shop type and domain.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CYLATRO.Wawi.License.BusinessLogic;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;
using CYLATRO.Wawi.License.Properties;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoConnector : LicenseInfoBase
    {
        /// <summary>
        /// Requirement keys, looked up by exact, case-sensitive match.
        /// </summary>
        private const string RequirementSubscription = "subscription";
        private const string RequirementShopType     = "type";
        private const string RequirementDomain       = "domain";

        private static readonly DateTime DefaultDate = new DateTime(2999, 12, 31);
        private string _domain;
        /// <summary>
        /// True only for objects built from a server license. Equals uses it to decide which side
        /// holds the licensed values.
        /// </summary>
        private readonly bool _isDbLicense;

        /// <summary>
        /// The base fields are copied first, then the requirement list must be non-null. A missing
        /// or blank requirement becomes an empty string, and a subscription value DateTime.Parse
        /// cannot read throws.
        /// </summary>
        public LicenseInfoConnector(Contracts.Model.License serverLicense)
            : base(serverLicense)
        {
            if (serverLicense.oRequirements == null)
            {
                throw new ArgumentNullException("serverLicense.oRequirements");
            }

            this.Subsciption    = GetSubscription(serverLicense.oRequirements);
            this.ShopType       = GetRequirementString(serverLicense.oRequirements, RequirementShopType);
            this._domain         = GetRequirementString(serverLicense.oRequirements, RequirementDomain);
            this._isDbLicense    = true;
        }

        public LicenseInfoConnector()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Connector;

        public string Domain
        {
            get => _domain;
            set => _domain = value;
        }

        public string ShopType { get; set; }

        public DateTime Subsciption { get; }

        public override bool Equals(LicenseInfoBase license)
        {
            if (!base.Equals(license))
            {
                return false;
            }

            if (license is LicenseInfoConnector licenseInfoConnector)
            {
                // If this object came from the server, it is the license side. Otherwise the
                // argument is, and the other object supplies the input values.
                var licenseConnector = _isDbLicense ? this : licenseInfoConnector;
                var inputConnector = _isDbLicense ? licenseInfoConnector : this;

                if (!DomainEquals(licenseConnector.Domain, inputConnector.Domain))
                {
                    return false;
                }

                // A license without a shop type accepts any input shop type. Otherwise the two
                // must match, ignoring case.
                if (string.IsNullOrEmpty(licenseConnector.ShopType))
                {
                    return true;
                }

                return string.Equals(inputConnector.ShopType, licenseConnector.ShopType, StringComparison.CurrentCultureIgnoreCase);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return this.ShopType + "-" + Description + " (" + this.Domain + ")";
        }

        /// <summary>
        /// Returns at the first gap, so this override adds at most one message.
        /// </summary>
        internal override bool CheckObjectState(out List<string> errors)
        {
            if (!base.CheckObjectState(out errors))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(this.ShopType))
            {
                errors.Add(LicenseResources.LicenseInfoConnector_Error_ShopTypeMissing);
                return false;
            }

            if (string.IsNullOrWhiteSpace(this.Domain))
            {
                errors.Add(LicenseResources.LicenseInfoConnector_Error_DomainMissing);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing or blank subscription falls back to DefaultDate. A present value is parsed
        /// with the invariant culture.
        /// </summary>
        private static DateTime GetSubscription(List<Requirement> requirements)
        {
            var subscription = GetRequirementString(requirements, RequirementSubscription);

            return string.IsNullOrWhiteSpace(subscription)
                ? DefaultDate
                : DateTime.Parse(subscription, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Takes the first requirement whose cKey equals key exactly, so later duplicates are
        /// ignored. A blank or null value comes back as an empty string, never null.
        /// </summary>
        private static string GetRequirementString(List<Requirement> requirements, string key)
        {
            var requirement = requirements.FirstOrDefault(r => r.cKey == key);

            return requirement != null && !string.IsNullOrWhiteSpace(requirement.cValue) ? requirement.cValue : string.Empty;
        }

        /// <summary>
        /// Blank input or a null result from GetUri on either side never matches. Otherwise only
        /// the hosts are compared, ignoring case, so scheme, port and path may differ. A license
        /// domain given as a bare host name matches a shop URL with https and a path on that same
        /// host.
        /// </summary>
        internal static bool DomainEquals(string licenseDomain, string shopDomain)
        {
            if (string.IsNullOrWhiteSpace(licenseDomain) || string.IsNullOrWhiteSpace(shopDomain))
            {
                return false;
            }

            var licenseUri = GetUri(licenseDomain);
            var shopUri = GetUri(shopDomain);

            if (licenseUri == null || shopUri == null)
            {
                return false;
            }

            if (!string.Equals(licenseUri.Host, shopUri.Host, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        private static Uri GetUri(string domain)
        {
            Uri uri = null;
            
            try
            {
                uri = new Uri(domain);
            }
            catch (UriFormatException)
            {
                domain = Uri.UriSchemeHttp + "://" + domain;
            }
            
            try
            {
                uri = new Uri(domain);
            }
            catch (UriFormatException)
            {
            }

            return uri.Trim();
        }
    }
}
