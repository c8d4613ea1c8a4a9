/*
 * Translates between the LicenseApp enum and the license info class for each app, in both
 * directions. GetType picks the class for an enum value and GetLicenseApp reverses that lookup, so
 * the two lists must be kept in step: a new app needs a case in each method.
 */
using System;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Domain;

namespace CYLATRO.Wawi.License
{
    public  class LicenseMapper
    {
        /// <summary>
        /// Returns the class for the given app. A value with no case, such as an integer cast to
        /// LicenseApp that matches no member, falls to default and yields null, so callers must
        /// check the result before using it.
        /// </summary>
        public static Type GetType(LicenseApp app)
        {
            switch (app)
            {
                case LicenseApp.Wms:
                    return typeof(LicenseInfoWms);
                case LicenseApp.WmsMhd:
                    return typeof(LicenseInfoWmsMhd);
                case LicenseApp.WmsMobilerPacktisch:
                    return typeof(LicenseInfoWmsMobilerPacktisch);
                case LicenseApp.WmsMde:
                    return typeof(LicenseInfoWmsMde);
                case LicenseApp.WmsRk:
                    return typeof(LicenseInfoWmsRk);
                case LicenseApp.WmsVb:
                    return typeof(LicenseInfoWmsVb);
                case LicenseApp.Connector:
                    return typeof(LicenseInfoConnector);
                case LicenseApp.Pack:
                    return typeof(LicenseInfoPack);
                case LicenseApp.PosKassensystem:
                    return typeof(LicenseInfoPosKassensystem);
                case LicenseApp.ZahlungsabgleichSdk:
                    return typeof(LicenseInfoZahlungsabgleichSdk);
                case LicenseApp.ZahlungsabgleichFree:
                    return typeof(LicenseInfoZahlungsabgleichFree);
                case LicenseApp.Fulfillment:
                    return typeof(LicenseInfoFulfillment);
                case LicenseApp.Marktanalyse:
                    return typeof(LicenseInfoMarktanalyse);
                case LicenseApp.Multishop:
                    return typeof(LicenseInfoMultishop);
                case LicenseApp.ShippingLabels:
                    return typeof(LicenseInfoShippingLabels);
                case LicenseApp.Ticketsystem:
                    return typeof(LicenseInfoTicketsystem);
                case LicenseApp.Tracking:
                    return typeof(LicenseInfoTracking);
                case LicenseApp.Dummy:
                    return typeof(LicenseInfoDummy);
                // Invalid has its own class here, while GetLicenseApp reaches Invalid only through
                // its fallback, so the round trip Invalid to LicenseInfoInvalid and back to
                // Invalid still holds.
                case LicenseApp.Invalid:
                    return typeof(LicenseInfoInvalid);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Compares Type objects with ==, so only the exact class matches; a subclass of
        /// LicenseInfoWms, for example, does not map to Wms. The checks run in order and the first
        /// match wins.
        /// </summary>
        public static LicenseApp GetLicenseApp(Type type)
        {
            if (type == typeof(LicenseInfoWms))
            {
                return LicenseApp.Wms;
            }
            if (type == typeof(LicenseInfoWmsMhd))
            {
                return LicenseApp.WmsMhd;
            }
            if (type == typeof(LicenseInfoWmsMobilerPacktisch))
            {
                return LicenseApp.WmsMobilerPacktisch;
            }
            if (type == typeof(LicenseInfoWmsMde))
            {
                return LicenseApp.WmsMde;
            }
            if (type == typeof(LicenseInfoWmsRk))
            {
                return LicenseApp.WmsRk;
            }
            if (type == typeof(LicenseInfoWmsVb))
            {
                return LicenseApp.WmsVb;
            }
            if (type == typeof(LicenseInfoConnector))
            {
                return LicenseApp.Connector;
            }
            if (type == typeof(LicenseInfoPack))
            {
                return LicenseApp.Pack;
            }
            if (type == typeof(LicenseInfoPosKassensystem))
            {
                return LicenseApp.PosKassensystem;
            }
            if (type == typeof(LicenseInfoZahlungsabgleichSdk))
            {
                return LicenseApp.ZahlungsabgleichSdk;
            }
            if (type == typeof(LicenseInfoZahlungsabgleichFree))
            {
                return LicenseApp.ZahlungsabgleichFree;
            }
            if (type == typeof(LicenseInfoFulfillment))
            {
                return LicenseApp.Fulfillment;
            }
            if (type == typeof(LicenseInfoMarktanalyse))
            {
                return LicenseApp.Marktanalyse;
            }
            if (type == typeof(LicenseInfoMultishop))
            {
                return LicenseApp.Multishop;
            }
            if (type == typeof(LicenseInfoShippingLabels))
            {
                return LicenseApp.ShippingLabels;
            }
            if (type == typeof(LicenseInfoTicketsystem))
            {
                return LicenseApp.Ticketsystem;
            }
            if (type == typeof(LicenseInfoTracking))
            {
                return LicenseApp.Tracking;
            }
            if (type == typeof(LicenseInfoDummy))
            {
                return LicenseApp.Dummy;
            }

            // Reached for LicenseInfoInvalid, for a null argument and for any type not listed
            // above, so unknown types come back as Invalid rather than raising an error.
            return LicenseApp.Invalid;
        }
    }
}
