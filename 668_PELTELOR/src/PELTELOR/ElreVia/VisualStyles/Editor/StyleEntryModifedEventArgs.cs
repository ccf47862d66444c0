namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using System;

    /// <summary>
    /// EventArgs having additional information about modifications of a control style for the <see cref="VisualizationStyle.StyleEntryModifiedInControl"/> event.
    /// </summary>
    internal class StyleEntryModifedEventArgs : EventArgs
    {
        /// <summary>
        /// All three values are fixed at construction; the event arguments are read-only.
        /// </summary>
        private Int64 _lEntryId;
        private StyleEntryModificationType _modification;
        private Object _newValue;

        /// <summary>
        /// Initializes a new instance of the StyleEntryModifedEventArgs class.
        /// </summary>
        internal StyleEntryModifedEventArgs(Int64 entryId, StyleEntryModificationType modification, Object value)
        {
            _lEntryId = entryId;
            _modification = modification;
            _newValue = value;
        }

        /// <summary>
        /// The modification type (add or remove).
        /// </summary>
        internal StyleEntryModificationType Modification
        {
            get { return _modification; }
        }

        /// <summary>
        /// The ID of the <see cref="StyleDataEntry"/> the <see cref="StyleControlStylesNode"/> belongs to.
        /// </summary>
        public Int64 EntryId
        {
            get { return _lEntryId; }
        }

        /// <summary>
        /// The new value after the modification.
        /// </summary>
        public Object Value
        {
            get { return _newValue; }
        }
    }
}
