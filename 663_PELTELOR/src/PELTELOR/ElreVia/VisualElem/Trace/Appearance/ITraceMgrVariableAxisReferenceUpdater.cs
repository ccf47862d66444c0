namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// Updater for variable-axis-references of a trace
    /// </summary>
    internal interface ITraceMgrVariableAxisReferenceUpdater
    {
        /// <summary>
        /// Begins the update and returns the copy of the trace variables.
        /// </summary>
        ITraceMgrVariable[] BeginUpdate();

        /// <summary>
        /// Ends the updating.
        /// </summary>
        /// <param name="bSomethingChanged">Flag to indicate whether something has changed</param>
        void Endpdate(bool bSomethingChanged);
    }
}
