/*
 * Provides the undo and redo actions that write one value into an HTML5 control data model and
 * then bring the editor view back in line with it. AbstractUndoAction maps the IUndoableAction
 * calls onto DoUndo and DoRedo. AssignSimpleValueAction holds the new and old values and assigns
 * one of them through the subclass's Assign, followed by RefreshControl.
 * AssignGeneralSimpleValueAction gets its model from the general controller, refreshes that
 * controller's field and then restores the caret position saved for the direction being replayed.
 * Concrete actions such as AssignCompanyAction only choose the editor field and the model
 * property.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace _3S.Html5ControlEditor.Editor
{
    /// <summary>
    /// Undo and Redo always return null, and Merge always returns false, so the undo manager never
    /// folds two of these actions into one.
    /// </summary>
    internal abstract class AbstractUndoAction : IUndoableAction
    {
        protected abstract void DoUndo();
        protected abstract void DoRedo();
        public virtual string Description { get { return "NoDescription"; } }

        #region IUndoableAction

        public virtual object Undo()
        {
            DoUndo();
            return null;
        }

        public virtual object Redo()
        {
            DoRedo();
            return null;
        }

        public virtual bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
    #region General
    /// <summary>
    /// Stores the caret position from before and after the edit, so undo and redo each put the
    /// caret back where it was for that state of the text.
    /// </summary>
    internal abstract class AssignGeneralSimpleValueAction<T> : AssignSimpleValueAction<T>
    {
        private readonly GeneralEditorPosition _editorPositon;
        private readonly Html5ControlGeneralController _controller;
        private readonly int _iSelectionStartNew;
        private readonly int _iSelectionStartOld;

        protected AssignGeneralSimpleValueAction(Html5ControlGeneralController controller, GeneralEditorPosition editorPosition, T newValue, T oldValue, int iSelectionStartNew, int iSelectionStartOld)
            : base(newValue, oldValue)
        {
            _editorPositon = editorPosition;
            _controller = controller;
            _iSelectionStartNew = iSelectionStartNew;
            _iSelectionStartOld = iSelectionStartOld;
        }
        #region Overrides of AssignSimpleValueAction<T>

        protected override IHtml5ControlDataModel DataModel
        {
            get
            {
                return _controller.DataModel;
            }
        }

        /// <summary>
        /// The base call assigns the value and refreshes the field before the caret is set, so the
        /// caret lands in the text that the refresh has just written.
        /// </summary>
        protected override void DoUndo()
        {
            base.DoUndo();
            SetSelectionStart(_iSelectionStartOld);
        }
        protected override void DoRedo()
        {
            base.DoRedo();
            SetSelectionStart(_iSelectionStartNew);
        }
        protected override void RefreshControl()
        {
            _controller.Update(_editorPositon);
        }
        protected void SetSelectionStart(int iSelectionStart)
        {
            _controller.SetSelectionStart(_editorPositon, iSelectionStart);
        }
        #endregion
    }

    /// <summary>
    /// Binds the Company field to the model's Company property. The controller, caret positions and
    /// values pass straight to the base class.
    /// </summary>
    internal class AssignCompanyAction : AssignGeneralSimpleValueAction<string>
    {
        internal AssignCompanyAction(Html5ControlGeneralController controller, string newValue, string oldValue, int iSelectionStartNew, int iSelectionStartOld)
                : base(controller, GeneralEditorPosition.Company, newValue, oldValue, iSelectionStartNew, iSelectionStartOld)
        {
        }

        protected override void Assign(IHtml5ControlDataModel model, string value)
        {
            model.Company = value;
        }
    }
    #endregion
    #region private actions
    /// <summary>
    /// Both values are captured when the action is created, so replaying it does not read the
    /// model's current value again.
    /// </summary>
    internal abstract class AssignSimpleValueAction<T> : AbstractUndoAction
    {
        private readonly T _newValue;
        private readonly T _oldValue;

        protected abstract IHtml5ControlDataModel DataModel { get; }

        protected abstract void Assign(IHtml5ControlDataModel model, T value);
        protected abstract void RefreshControl();

        protected AssignSimpleValueAction(T newValue, T oldValue)
        {
            _newValue = newValue;
            _oldValue = oldValue;
        }

        /// <summary>
        /// Assigns the value and then refreshes the view, so the view shows the model after the
        /// change; the assert catches a missing model only in debug builds.
        /// </summary>
        private void DoAssign(T value)
        {
            Debug.Assert(DataModel != null, "DataModel != null");
            Assign(DataModel, value);
            RefreshControl();
        }

        protected override void DoUndo()
        {
            DoAssign(_oldValue);
        }

        protected override void DoRedo()
        {
            DoAssign(_newValue);
        }
    }
    #endregion
}
