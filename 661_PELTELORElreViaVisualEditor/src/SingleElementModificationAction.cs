/*
 * A base class for undoable actions on a single element identified by id. Undo and Redo first call
 * GetModifiableVisualElemList, then resolve the element freshly from the editor. They pass it to
 * the subclass's DoUndo or DoRedo and return whatever that method returns.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region class SingleElementModificationAction

    internal abstract class SingleElementModificationAction : AbstractVisuAction
    {
        #region private fields

        private int _elementId;

        #endregion

        #region constructor

        internal SingleElementModificationAction(VisualEditor editor, int elementId) : base(editor)
        {
            _elementId = elementId;
        }

        #endregion

        #region public methods

        public override object Undo()
        {
            return DoUndo(GetElement());
        }


        public override object Redo()
        {
            return DoRedo(GetElement());
        }

        #endregion

        #region protected methods

        protected abstract object DoUndo(IVisualElem modifiableElement);
        protected abstract object DoRedo(IVisualElem modifiableElement);

        #endregion

        #region private methods

        /// <summary>
        /// The element is found again by id on every call, so the action never keeps an element
        /// object between Undo and Redo. Both the list and the element are asserted to be non-null.
        /// </summary>
        private IVisualElem GetElement()
        {
            var vel = GetModifiableVisualElemList();
            Debug.Assert(vel != null, "vel != null");

            IVisualElem visualElem = _editor.FindElementById(_elementId);
            Debug.Assert(visualElem != null, "visualElem != null");

            return visualElem;
        }

        #endregion
    }

    #endregion
}
