/*
 * Application numbers used by the license server. Values count up from Invalid = 0 in declaration
 * order, so Wms is 1, and reordering would change which stored number maps to which app.
 */
namespace CYLATRO.Wawi.License.Contracts
{
    /// <summary>
    /// Anwendungen des Lizenzservers (kApplication)
    /// </summary>
    public enum LicenseApp
    {
        Invalid = 0,
        Wms,
        WmsMhd,
        WmsMobilerPacktisch,
        WmsMde,
        WmsRk,
        WmsVb,
        Connector,
        Pack,
        PosKassensystem,
        ZahlungsabgleichSdk,
        ZahlungsabgleichFree,
        Fulfillment,
        Marktanalyse,
        Multishop,
        ShippingLabels,
        Ticketsystem,
        Tracking,
        Dummy
    }
}
