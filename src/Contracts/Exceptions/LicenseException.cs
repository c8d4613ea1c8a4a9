/*
 * Defines the exceptions the license code raises. LicenseException carries a title and a
 * description through SolvableException, and CreateForModul picks the missing or expired texts for
 * a module. The rest are plain message exceptions that let callers tell apart wrong tokens,
 * invalid licenses or keys, null licenses, web failures, unsaved licenses and uninitialized ones.
 */
using CYLATRO.Shared.Exceptions;
using CYLATRO.Wawi.License.Properties;
using System;

namespace CYLATRO.Wawi.License.Contracts.Exceptions
{
    public class LicenseException : SolvableException
    {
        /// <summary>
        /// The message becomes the description, and the title is fixed to the
        /// LicenseException_LizenzMissing resource text.
        /// </summary>
        public LicenseException(string Message)
            : base(LicenseResources.LicenseException_LizenzMissing, Message)
        {
        }

        public LicenseException(string cTitle, string cDescription)
            : base(cTitle, cDescription)
        {
        }
        /// <summary>
        /// A null expiration date means the module has no license at all. A date means it had one
        /// that ran out, and that date fills the second placeholder of the expired description.
        /// </summary>
        public static LicenseException CreateForModul(string modulName, DateTime? expirationDate)
        {
            if (!expirationDate.HasValue)
            {
                return new LicenseException(
                    string.Format(LicenseResources.LicenseException_ModulLizenzMissing_Msg, modulName),
                    string.Format(LicenseResources.LicenseException_ModulLizenzMissing_Desc, modulName));
            }

            return new LicenseException(
                string.Format(LicenseResources.LicenseException_ModulLizenzExpired_Msg, modulName),
                string.Format(LicenseResources.LicenseException_ModulLizenzExpired_Desc, modulName,
                    expirationDate.Value));
        }

    }

    public class ServerLicenseWrongTokenException : Exception
    {
        public ServerLicenseWrongTokenException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Derives from ArgumentNullException, so a catch for that type also catches this one, with
    /// paramName naming the missing value.
    /// </summary>
    public class LicenseNotInitializedException : ArgumentNullException
    {
        public LicenseNotInitializedException(string paramName, string message) : base(paramName, message)
        {
        }
    }

    public class LicenseNotSavedException : Exception
    {
        public LicenseNotSavedException(string message) : base(message)
        {
        }
    }

    public class ServerLicenseInvalidException : Exception
    {
        public ServerLicenseInvalidException(string message) : base(message)
        {
        }
    }
    
    public class ServerLicenseKeyInvalidException : Exception
    {
        public ServerLicenseKeyInvalidException(string message) : base(message)
        {
        }
    }
    
    public class ServerLicenseNullException : Exception
    {
        public ServerLicenseNullException(string message) : base(message)
        {
        }
    }

    public class ServerLicenseWebException : Exception
    {
        public ServerLicenseWebException(string message) : base(message)
        {
        }
    }
}
