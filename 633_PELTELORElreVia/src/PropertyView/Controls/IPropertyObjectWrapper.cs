namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System.Collections;

    /// <summary>
    /// Wraps <see cref="IPropertyItem.DataObject"/> to an editable one.
    /// </summary>
    public interface IPropertyObjectWrapper
    {
        /// <summary>
        /// Gets or sets the edited <see cref="ArrayList"/> object.
        /// </summary>
        ArrayList ArrayListObject { get; set; }

        /// <summary>
        /// Gets or sets the edited standard object.
        /// </summary>
        object StandardObject { get; set; }

        /// <summary>
        /// Converts an wrapped object to a standard object which represents the wrapped one.
        /// </summary>
        /// <remarks>Do NOT convert the returned standard object back to an array list object.</remarks>
        /// <param name="arrayObject">Object finally to be set.</param>
        /// <returns>Converted object.</returns>
        object ConvertToStandardObject(ArrayList arrayObject);

        /// <summary>
        /// Converts an standard object to an wrapped one which is more editable by the IEC language rules.
        /// </summary>
        /// <param name="standardObject">Edited object to be converted.</param>
        /// <returns>Wrapped object.</returns>
        ArrayList ConvertToArrayObject(object standardObject);
    }

    /// <summary>
    /// Extends the <see cref="IPropertyObjectWrapper"/> by additional methods.
    /// </summary>
    public interface IPropertyObjectWrapper2 : IPropertyObjectWrapper
    {
        /// <summary>
        /// Checks if passed a value is allowed for the original value of <see cref="IPropertyItem.DataObject"/>.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <returns><c>true</c> if accepted, <c>false</c> if rejected.</returns>
        /// <remarks>The wrapped object during editing never should be allowed as an output.</remarks>
        bool IsAllowedValueObject(object value);
    }
}
