using System;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
    /// <summary>
    /// An accept edit post processor is a rather general purpose facility that allows to execute
    /// some action after the edited value has been accepted. As edits are in principle performed by
    /// a KeyHandler class that is only coupled to the generic editor class, this interface allows
    /// to have flexible extension points.
    /// </summary>
    interface IAcceptEditPostProcessor
    {
        /// <summary>
        /// The actual operation to process given the conext in which to edit a property and the
        /// changed property value.
        /// </summary>
        /// <param name="selectionPrerequisites">Context in which the value was edited.</param>
        /// <param name="value">The new value.</param>
        void PostProcess(object selectionPrerequisites, object value);
    }
}
