namespace CYLATRO.Wawi.License.Contracts
{
    /// <summary>
    /// Typ eines Eintrags in dbo.tLizenzlog (nTyp)
    /// </summary>
    public enum LicenseLogType
    {
        Error,
        Notice,
        Warning
    }
}
