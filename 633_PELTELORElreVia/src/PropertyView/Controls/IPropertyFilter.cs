namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// Filters <see cref="IPropertyNode"/> by its category and name.
    /// </summary>
    public interface IPropertyFilter
    {
        /// <summary>
        /// Filters an <see cref="IPropertyNode"/> by its category and name.
        /// </summary>
        /// <param name="node">The property node to be filtered.</param>
        /// <returns>The <see cref="PropertyFilterType"/> of the filtered property node.</returns>
        PropertyFilterType Filter(IPropertyNode node);

        /// <summary>
        /// Gets or sets the string specifying the category to filter.
        /// </summary>
        /// <value><c>string.Empty</c> if no category is specified, the specified category name otherwise.</value>
        string SortByCategory { get; set; }
    }
}
