// Written from its callers (the input action creator factory, 184's script driver and the close dialog
// control InputCloseDialogControl), in the form of the element model's other input actions.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Input action that closes the open instances of a dialog and gives it the chosen result.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    public class InputCloseDialogAction : GenericObject2, IInputAction, IInputActionHasDeclaration
    {
        /// <summary>
        /// Stored under "Dialog". Empty means no dialog is configured, which makes GenerateSTCode
        /// emit a warning instead of code.
        /// </summary>
        [DefaultSerialization("Dialog")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stDialog = string.Empty;

        /// <summary>
        /// Stored under "Result". Empty is turned into "None" when code is generated.
        /// </summary>
        [DefaultSerialization("Result")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stResult = string.Empty;

        public InputCloseDialogAction()
        {
        }

        /// <summary>
        /// Used by the factory, whose Dialog and Result may still be null if they were never set.
        /// </summary>
        internal InputCloseDialogAction(string stDialog, string stResult)
        {
            // Null becomes empty, so the IsNullOrEmpty check in GenerateSTCode sees an unset
            // dialog as empty.
            _stDialog = stDialog ?? string.Empty;
            _stResult = stResult ?? string.Empty;
        }

        /// <summary>The dialog to close; the control's "Current Dialog" names the dialog the element is in.</summary>
        public string Dialog { get { return _stDialog; } }

        /// <summary>The result given to the dialog: one of the control's results (None, OK, Cancel, ...).</summary>
        public string Result { get { return _stResult; } }

        public override string ToString()
        {
            return _stDialog;
        }

        #region IInputAction members

        /// <summary>
        /// Fetches the dialog from the dialog manager (as the open dialog action does), sets its
        /// result and closes it; with no dialog configured only a compile warning is given.
        /// </summary>
        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            // With no dialog the returned text is a compile-warning directive rather than ST
            // statements, so nothing runs at runtime.
            if (string.IsNullOrEmpty(_stDialog))
                return string.Format("{{warning '{0}' show_compile}}", Strings.NoDialogConfigured);
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            // These default names match the ones GenerateDeclarationSnippet declares, so the code
            // compiles against that snippet.
            string stDialogMngrVar = "pDialogMngr";
            string stDialogVar = "pDialog";
            IInputCodeGenerationData2 data2 = data as IInputCodeGenerationData2;
            // Only exactly two declared variables are taken. Index 0 is the manager and index 1 is
            // the dialog, in the order GetVariablesToDeclare returns them.
            if (data2 != null && data2.DeclaredVariables != null && data2.DeclaredVariables.Length == 2)
            {
                stDialogMngrVar = data2.DeclaredVariables[0].VariableNames[0];
                stDialogVar = data2.DeclaredVariables[1].VariableNames[0];
            }
            string stDialog = _stDialog;
            // The THIS_DIALOG marker is replaced by the name of the object that owns the element
            // in the primary project. Without data or an element, the marker text stays as
            // written.
            if (stDialog == InputCloseDialogControl.THIS_DIALOG && data != null && data.Element != null)
                stDialog = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, data.Element.OwningObjectGuid).Name;
            string stResult = string.IsNullOrEmpty(_stResult) ? "None" : _stResult;
            StringBuilder sb = new StringBuilder(200);
            // For dialog "Dlg" and result "OK" with the default names, the output reads:
            // pDialogMngr := <VisuManagerItf>.GetDialogManager(); pDialog :=
            // pDialogMngr.GetDialog('Dlg'); IF pDialog <> 0 THEN
            // pDialog.SetResult(<Visu_DialogResult>.OK); pDialogMngr.CloseDialog(pDialog); END_IF.
            sb.AppendLine(string.Format("{0} := {1}.GetDialogManager();", stDialogMngrVar, idents.VisuManagerItf));
            sb.AppendLine(string.Format("{0} := {1}.GetDialog('{2}');", stDialogVar, stDialogMngrVar, stDialog));
            // If the lookup returns 0 (no such dialog), the result is not set and the dialog is
            // not closed.
            sb.AppendLine(string.Format("IF {0} <> 0 THEN", stDialogVar));
            // The result is set before CloseDialog, so the dialog carries it when it closes.
            sb.AppendLine(string.Format("\t{0}.SetResult({1}.{2});", stDialogVar, idents.Visu_DialogResult, stResult));
            sb.AppendLine(string.Format("\t{0}.CloseDialog({1});", stDialogMngrVar, stDialogVar));
            sb.AppendLine("END_IF");
            return sb.ToString();
        }

        public void Load(Control control, IVisualElem elem)
        {
            // Fills the editor control from the stored fields. Save does the reverse.
            InputCloseDialogControl ctrl = CheckControl(control);
            ctrl.Dialog = _stDialog;
            ctrl.Result = _stResult;
        }

        public void Save(Control control)
        {
            InputCloseDialogControl ctrl = CheckControl(control);
            _stDialog = ctrl.Dialog;
            _stResult = ctrl.Result;
        }

        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentException for any other control type,
        /// so Load and Save accept only the control CreateControl makes.
        /// </summary>
        private static InputCloseDialogControl CheckControl(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            InputCloseDialogControl ctrl = control as InputCloseDialogControl;
            if (ctrl == null)
                throw new ArgumentException("control");
            return ctrl;
        }

        #endregion

        #region IInputActionHasDeclaration members

        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            // Declares the two names used by default at 63 and 64. The types match
            // GetVariablesToDeclare, in the same order.
            return string.Format("pDialogMngr: {0};\r\npDialog: {1};\r\n", idents.IDialogManager, idents.IVisualisationDialog);
        }

        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            // The order (manager, then dialog) is what GenerateSTCode relies on when it reads
            // DeclaredVariables[0] and [1].
            return new IVariableToDeclare[] { new InputVariableToDeclare(idents.IDialogManager), new InputVariableToDeclare(idents.IVisualisationDialog) };
        }

        #endregion
    }

    /// <summary>
    /// Factory and creator of the close dialog input action.
    /// </summary>
    public class InputCloseDialogActionFactory : IInputActionFactory2, ICloseDialogInputActionCreator
    {
        /// <summary>
        /// Set through ICloseDialogInputActionCreator before CreateInputAction. Both are null until
        /// set.
        /// </summary>
        private string _stDialog;
        private string _stResult;

        public string Name { get { return Strings.InputCloseDialog_Name; } }

        public string Description { get { return Strings.InputCloseDialog_Description; } }

        public string Category { get { return string.Empty; } }

        public Icon SmallIcon
        {
            // Loads the embedded icon from the assembly of the runtime type.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico"); }
        }

        /// <summary>
        /// The same icon serves both sizes.
        /// </summary>
        public Icon LargeIcon { get { return this.SmallIcon; } }

        /// <summary>
        /// The action is offered for every element and event.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            return true;
        }

        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            return true;
        }

        public Control CreateControl()
        {
            return new InputCloseDialogControl();
        }

        public IInputAction CreateInputAction()
        {
            // Each call builds a new action from the current Dialog and Result, so later setter
            // calls do not affect actions already created.
            return new InputCloseDialogAction(_stDialog, _stResult);
        }

        public Type GetActionType()
        {
            return typeof(InputCloseDialogAction);
        }

        #region ICloseDialogInputActionCreator

        public string Dialog
        {
            get { return _stDialog; }
            set { _stDialog = value; }
        }

        public string Result
        {
            get { return _stResult; }
            set { _stResult = value; }
        }

        #endregion
    }
}
