using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    /// <summary>
    /// Interface between the model and the user interface of the trace configuration dialog.
    /// </summary>
    interface ICopyFromTraceDialogModelListener
    {
        /// <summary>
        /// Sets control enabled.
        /// </summary>
        /// <param name="editorPosition">Position of the editor.</param>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        void SetEnabled(EditorPosition editorPosition, bool bEnable);

        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="editorPosition">Position of the editor.</param>
        /// <param name="stErrorMsg">The st error MSG.</param>
        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        /// <summary>
        /// Shows the available traces.
        /// </summary>
        /// <param name="availableTraces">The available traces.</param>
        void ShowAvailableTraces(ICollection<IObject> availableTraces);

        /// <summary>
        /// Shows the trace.
        /// </summary>
        /// <param name="trace">The trace.</param>
        void ShowTrace(ITraceObject trace);
    }
}
