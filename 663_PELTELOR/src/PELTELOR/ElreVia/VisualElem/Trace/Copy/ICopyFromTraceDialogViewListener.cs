using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    /// <summary>
    /// Interface between the presenter and the user interface of the trace configuration dialog.
    /// </summary>
    interface ICopyFromTraceDialogViewListener
    {
        /// <summary>
        /// Initializes the specified count trace objects.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        void Initialize(int nProjectHandle);

        /// <summary>
        /// Called when the selected trace has changed.
        /// </summary>
        /// <param name="trace">The trace.</param>
        void TraceChanged(ITraceObject trace);

        /// <summary>
        /// Finishes the copy.
        /// </summary>
        void ExecuteCopy();
    }
}
