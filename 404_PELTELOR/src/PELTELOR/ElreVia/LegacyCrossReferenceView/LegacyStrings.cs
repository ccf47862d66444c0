namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
    /// <summary>
    /// The legacy view's texts (LegacyStrings.resx, written from the names it reads through the host's resource
    /// manager; no part holds them).
    /// </summary>
    internal class LegacyStrings
    {
    }
}
