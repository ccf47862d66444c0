using System;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// Event args containing the row index and new cell value
    /// </summary>
    public class DataValidatingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets / Sets the identifier
        /// </summary>
        public object Identifier { get; internal set; }

        /// <summary>
        /// Gets or Sets whether the validation succeeded causing the edit to be saved
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets the cell value used for reset.
        /// </summary>
        public string Value { get; internal set; }

        /// <summary>
        /// Gets the Data property name used for updating the values in the row.
        /// </summary>
        public string DataPropertyName { get; internal set; }
    }
}
