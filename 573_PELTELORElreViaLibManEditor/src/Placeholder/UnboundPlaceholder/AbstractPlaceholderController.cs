namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    /// <summary>
    /// The base of the placeholder version-selection controllers; declared by no part. Its derived controller keeps
    /// all of its own state, so the base adds nothing.
    /// </summary>
    internal abstract class AbstractPlaceholderController
    {
    }
}
