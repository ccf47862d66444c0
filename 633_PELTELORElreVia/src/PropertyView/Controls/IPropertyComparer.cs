namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// Compares two <see cref="IPropertyNode"/> by its type or by its name.
    /// </summary>
    public interface IPropertyComparer
    {
        /// <summary>
        /// Compares two <see cref="IPropertyNode"/>.
        /// </summary>
        /// <param name="node1">The first property node.</param>
        /// <param name="node2">The second property node.</param>
        /// <returns><c>-1</c> if the first is smaller than the second object, <c>1</c> if the first object is greater than the second object and <c>0</c> if both objects are equal.</returns>
        int Compare(IPropertyNode node1, IPropertyNode node2);

        /// <summary>
        /// Gets or sets a value indicating whether the comparison will be done by type.
        /// </summary>
        /// <value><c>true</c> if the comparison will be done by type, <c>false</c> otherwise.</value>
        bool SortByType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="SortByType"/> will compare by name ascending or descending.
        /// </summary>
        /// <value><c>true</c> if the comparison will be done by name ascending, <c>false</c> otherwise.</value>
        bool SortAscending { get; set; }
    }
}
