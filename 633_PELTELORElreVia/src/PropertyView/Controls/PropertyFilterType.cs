namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// The results a <see cref="IPropertyFilter"/> can return for a property node.
    /// </summary>
    public enum PropertyFilterType
    {
        /// <summary>
        /// The property node is shown.
        /// </summary>
        SHOW = 0,

        /// <summary>
        /// The property node is hidden.
        /// </summary>
        HIDE = 1,

        /// <summary>
        /// The property node and its childs are hidden.
        /// </summary>
        HIDE_ALSO_CHILDS = 2
    }
}
