/*
 * Converts between the license server response, the stored license row, the JSON license list and
 * typed LicenseInfo objects, and turns log rows into LicenseLog entries. ConvertToDbObject stores
 * the license data as UTF-8 bytes. ConvertLicenses reads those bytes back as JSON, and
 * ConvertAllToLicenseInfo then turns that list into objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.BusinessLogic;
using CYLATRO.Wawi.License.Contracts.Model;
using CYLATRO.Wawi.License.Domain;
using cylatroDatabase.classes.cylatroDBClasses;
using Newtonsoft.Json;

namespace CYLATRO.Wawi.License.BusinessLogic
{
    public class LicenseConverter : ILicenseConverter
    {
        #region Public Methods

        /// <summary>
        /// Erzeugt aus der Antwort des Lizenzservers den Eintrag für dbo.tLizenz
        /// </summary>
        public cylatroLizenzBase ConvertToDbObject(ResponseGetLicenses response)
        {
            // Stamped with local time. The signature is decoded from Base64, and a malformed
            // string throws FormatException. Absent data or signature stays null.
            return new cylatroLizenzBase
            {
                cAuthId = response.LicenseHash,
                cAuthToken = response.LicenseToken,
                dDatum = DateTime.Now,
                bLizenzen = response.LicenseData == null ? null : Encoding.UTF8.GetBytes(response.LicenseData),
                bSignatur = response.Signature == null ? null : Convert.FromBase64String(response.Signature)
            };
        }

        /// <summary>
        /// Liest die gespeicherte Lizenzliste (JSON)
        /// </summary>
        public List<Contracts.Model.License> ConvertLicenses(byte[] licenses)
        {
            return JsonConvert.DeserializeObject<List<Contracts.Model.License>>(Encoding.UTF8.GetString(licenses));
        }

        /// <summary>
        /// Erzeugt zu jeder Lizenz das LicenseInfo-Objekt ihrer Anwendung
        /// </summary>
        public LicenseInfoBase[] ConvertAllToLicenseInfo(List<Contracts.Model.License> licenses)
        {
            // Yields one entry per license in input order, including licenses of unknown
            // applications.
            return licenses.Select(license =>
            {
                // An application number not defined in LicenseApp falls back to Invalid, so 3
                // gives WmsMobilerPacktisch and 99 gives Invalid.
                var app = Enum.IsDefined(typeof(LicenseApp), license.kApplication) ? (LicenseApp)license.kApplication : LicenseApp.Invalid;
                // The mapped type must have a public constructor taking a License, which
                // Activator.CreateInstance selects.
                return (LicenseInfoBase)Activator.CreateInstance(LicenseMapper.GetType(app), license);
            }).ToArray();
        }

        public List<LicenseLog> ConvertToLicenseLog(List<cylatroLizenzlogBase> licenseLogs)
        {
            return licenseLogs.Select(log => new LicenseLog
            {
                Message = log.cLog,
                Type = ((LicenseLogType)log.nTyp).ToString(),
                Created = log.dDatum
            }).ToList();
        }

        #endregion Public Methods
    }
}
