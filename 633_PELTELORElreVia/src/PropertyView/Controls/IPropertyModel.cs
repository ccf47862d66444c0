namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using PELTELOR.ElreVia.PropertyView2;

    /// <summary>
    /// Tree-table model of property nodes that also reports values changed through the property
    /// dialog.
    /// </summary>
    public interface IPropertyModel : ITreeTableModel
    {
        /// <summary>
        /// Is raised after one or more property values are changed on hand of a dialog (<see cref="IPropertyDialog"/>).
        /// </summary>
        event PropertyModelEventHandler ChangedProperties;
    }

    /// <summary>
    /// Adds a notification raised once the property dialog has closed.
    /// </summary>
    public interface IPropertyModel2 : IPropertyModel
    {
        /// <summary>
        /// Is raised after the property dialog (<see cref="IPropertyDialog"/>) is closed.
        /// </summary>
        event PropertyModelEventHandler DialogClosed;
    }
}
