/*
 * Base for the per-application license views built from a server License. The constructor copies
 * key, account, expiry, count, active flag and description, and each subclass supplies only its
 * LicenseType. That type alone decides Equals and sort order. The validity checks and the count
 * and expiry text helpers read the copied fields.
 */
using System;
using System.Collections.Generic;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;
using CYLATRO.Wawi.License.Properties;

namespace CYLATRO.Wawi.License.Domain
{
    public abstract class LicenseInfoBase : IComparable<LicenseInfoBase>
    {
        /// <summary>
        /// Used as the expiry when the server sends none. GetExpiredInfo compares against it to
        /// show the unlimited text.
        /// </summary>
        private static readonly DateTime DefaultDate = new DateTime(2999, 12, 31);

        /// <summary>
        /// nLimited becomes LicenseCount, and only nActive == 1 counts as active. A null
        /// oApplication leaves Description null.
        /// </summary>
        protected LicenseInfoBase(Contracts.Model.License serverLicense)
        {
            this.LicenseKey    = serverLicense.kLicense;
            this.AccountKey    = serverLicense.kAccount;
            this.ExpireDate    = serverLicense.dExpires ?? DefaultDate;
            this.LicenseCount  = serverLicense.nLimited;
            this.IsActive      = serverLicense.nActive == 1;
            this.Description   = serverLicense.oApplication?.cDescription;
        }

        /// <summary>
        /// Leaves every property at its default: keys and count 0, IsActive false and ExpireDate
        /// DateTime.MinValue, so IsValid returns false.
        /// </summary>
        protected LicenseInfoBase()
        {
        }

        protected abstract LicenseApp LicenseType { get; }

        public int LicenseKey { get; }

        public int AccountKey { get; }

        public DateTime ExpireDate { get; }

        public int LicenseCount { get; }

        public bool IsActive { get; }

        public string Description { get; }

        /// <summary>
        /// Compares the other side's type with this one, which reverses the natural order, so
        /// sorting puts higher LicenseApp values first.
        /// </summary>
        public int CompareTo(LicenseInfoBase other)
        {
            return other.LicenseType.CompareTo(this.LicenseType);
        }

        public bool IsValid()
        {
            return this.IsActive && this.ExpireDate > DateTime.Now;
        }
        /// <summary>
        /// IsValid() compares the exact time, but this overload compares calendar dates, so a
        /// license whose expiry falls today already fails here. Each error text receives this
        /// object's ToString, and the expired one also receives the expiry date.
        /// </summary>
        public bool IsValid(out string error)
        {
            if (!this.IsActive)
            {
                error = string.Format(LicenseResources.LicenseService_Error_LicenseNotActive, this);
                return false;
            }

            if (this.ExpireDate.Date <= DateTime.Today.Date)
            {
                error = string.Format(LicenseResources.LicenseService_Error_LicenseExpired, this, this.ExpireDate);
                return false;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Two licenses match when their LicenseType values are equal, whatever their other fields.
        /// Subclasses narrow this further.
        /// </summary>
        public virtual bool Equals(LicenseInfoBase license)
        {
            if (license == null)
            {
                return false;
            }

            try
            {
                return (license.LicenseType == this.LicenseType);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The base check adds no errors and passes. Overrides call it first and then append their
        /// own messages.
        /// </summary>
        internal virtual bool CheckObjectState(out List<string> errors)
        {
            errors = new List<string>();
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// A count of 0 reads as unlimited even for an inactive license. Otherwise an inactive
        /// license shows the cancelled text instead of its number.
        /// </summary>
        public string GetCountInfo()
        {
            if (this.LicenseCount == 0)
            {
                return LicenseResources.LicenseInfoBase_Count_Unbegrenzt;
            }

            return this.IsActive ? this.LicenseCount.ToString() : LicenseResources.LicenseInfoBase_Count_Gekündigt;
        }

        /// <summary>
        /// An inactive flag is checked before the date. An expiry equal to DefaultDate shows the
        /// unlimited text, and any other expiry shows the short date in the current culture.
        /// </summary>
        public  string GetExpiredInfo()
        {
            if (!this.IsActive)
            {
                return LicenseResources.LicenseInfoBase_Expired_Gekündigt;
            }

            return this.ExpireDate != DefaultDate ? this.ExpireDate.ToShortDateString() : LicenseResources.LicenseInfoBase_Expired_Unbegrenzt;
        }

        public override string ToString()
        {
            return this.Description;
        }
    }
}
