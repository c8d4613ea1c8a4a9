/*
 * Queries over the known licenses and the license log. Each check comes in a generic form, where
 * an Action sets properties on a new T, and in a Type form, where a name-to-value dictionary does
 * the same. The variants with an out parameter also return an error text.
 */
using System;
using System.Collections.Generic;
using CYLATRO.Wawi.License.Domain;

namespace CYLATRO.Wawi.License.Contracts.BusinessLogic
{
    public interface ILicenseService
    {
        List<LicenseInfoBase> GetAllLicenses();

        void ClearCache();

        /// <summary>
        /// The generic overloads require T to derive from LicenseInfoBase and to have a
        /// parameterless constructor.
        /// </summary>
        bool LicenseExists<T>(Action<T> setter = null) where T : LicenseInfoBase, new();

        bool LicenseExists(Type type, Dictionary<string, object> setter = null);

        bool LicenseExistsAndIsValid<T>(Action<T> setter = null) where T : LicenseInfoBase, new();

        bool LicenseExistsAndIsValid<T>(out string error, Action<T> setter = null) where T : LicenseInfoBase, new();

        bool LicenseExistsAndIsValid(Type type, Dictionary<string, object> setter = null);

        bool LicenseExistsAndIsValid(Type type, out string error, Dictionary<string, object> setter = null);

        LicenseInfoBase GetLicense<T>(Action<T> setter = null) where T : LicenseInfoBase, new();

        LicenseInfoBase GetLicense(Type type, Dictionary<string, object> setter = null);

        bool TryGetLicense<T>(out T licenseInfo, Action<T> setter = null) where T : LicenseInfoBase, new();

        bool TryGetLicense(Type type, out LicenseInfoBase licenseInfo, Dictionary<string, object> setter = null);

        /// <summary>
        /// Returns the stored log rows as LicenseLog entries.
        /// </summary>
        List<LicenseLog> GetLicenseLog();
    }
}
