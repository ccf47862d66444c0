using System;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// Event args containing the row index and new cell value
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets / Sets the identifier
        /// </summary>
        public object Identifier { get; internal set; }

        /// <summary>
        /// Gets the cell value.
        /// </summary>
        public object Value { get; internal set; }

        /// <summary>
        /// Gets the Data property name.
        /// </summary>
        public string DataPropertyName { get; internal set; }
    }
}
