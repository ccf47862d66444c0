namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// The different types a node expansion could be set when using <see cref="IPropertyModelProvider2"/>.
    /// </summary>
    public enum PropertyNodeExpansionType
    {
        /// <summary>
        /// Expand all nodes of an <see cref="IPropertyModel"/>.
        /// </summary>
        EXPAND_ALL,

        /// <summary>
        /// Collapse all nodes of an <see cref="IPropertyModel"/>.
        /// </summary>
        COLLAPSE_ALL,

        /// <summary>
        /// Expand node as it was before changing <see cref="IPropertyNode"/>.
        /// </summary>
        EXPAND_AS_BEFORE
    }
}
