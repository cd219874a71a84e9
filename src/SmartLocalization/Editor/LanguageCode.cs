namespace SmartLocalization.Editor
{
    /// <summary>
    /// This is a separate type from SolraVio.LanguageCode. The two only match by integer value
    /// while member order stays identical.
    /// </summary>
    public enum LanguageCode
    {
        en,
        tr,
        fr,
        es,
        ru,
        de,
        enGB
    }
}
