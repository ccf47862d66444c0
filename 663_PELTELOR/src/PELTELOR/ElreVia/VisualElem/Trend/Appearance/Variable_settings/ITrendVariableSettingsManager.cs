using PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings;

namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
    /// <summary>
    /// Manages the variable settings tab of the trend appearance dialog.
    /// </summary>
    interface ITrendVariableSettingsManager
    {
        /// <summary>
        /// Gets the table model, representing the trend table
        /// </summary>
        TrendVariableTableModel TableModel { get;}

        /// <summary>
        /// Tells whether the variable settings tab is shown in the dialog.
        /// </summary>
        bool DialogTabIsVisible { get; }

        /// <summary>
        /// Works on a copy of the diagram settings.
        /// </summary>
        void Initialize(IDiagramSettings DiagramSettingsWorkingCopy);
    }
}
