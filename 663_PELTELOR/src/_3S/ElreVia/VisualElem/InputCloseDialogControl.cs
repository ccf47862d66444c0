/*
 * Provides a WinForms control for setting up an action that closes a dialog with a chosen result:
 * one combo box picks the target dialog and another picks the result. The constructor fills both
 * lists. The Dialog and Result properties convert between the selected indexes and fixed strings:
 * THIS_DIALOG stands for the first dialog entry, and results use the English names. The
 * IInputActionControl members place and size the control inside its host node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem
{
    public class InputCloseDialogControl : UserControl, IInputActionControl
    {
        /// <summary>
        /// "None;OK;Cancel;Abort;Retry;Ignore;Yes;No";
        /// </summary>
        internal static readonly string RESULT_VALUES_ENGLISH = "None;OK;Cancel;Abort;Retry;Ignore;Yes;No";

        /// <summary>
        /// "Current Dialog"
        /// </summary>
        internal static readonly string THIS_DIALOG = "Current Dialog";

        private System.Windows.Forms.Panel _pnConfiguration;
        private System.Windows.Forms.ComboBox _cbDialog;
        private System.Windows.Forms.Label _lbResult;
        private System.Windows.Forms.ComboBox _cbResult;
        private System.Windows.Forms.Label _lbDialog;
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputCloseDialogControl));
            this._pnConfiguration = new System.Windows.Forms.Panel();
            this._lbResult = new System.Windows.Forms.Label();
            this._cbResult = new System.Windows.Forms.ComboBox();
            this._lbDialog = new System.Windows.Forms.Label();
            this._cbDialog = new System.Windows.Forms.ComboBox();
            this._pnConfiguration.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnConfiguration
            // 
            resources.ApplyResources(this._pnConfiguration, "_pnConfiguration");
            this._pnConfiguration.Controls.Add(this._lbResult);
            this._pnConfiguration.Controls.Add(this._cbResult);
            this._pnConfiguration.Controls.Add(this._lbDialog);
            this._pnConfiguration.Controls.Add(this._cbDialog);
            this._pnConfiguration.Name = "_pnConfiguration";
            // 
            // _lbResult
            // 
            resources.ApplyResources(this._lbResult, "_lbResult");
            this._lbResult.Name = "_lbResult";
            // 
            // _cbResult
            // 
            resources.ApplyResources(this._cbResult, "_cbResult");
            this._cbResult.FormattingEnabled = true;
            this._cbResult.Name = "_cbResult";
            // 
            // _lbDialog
            // 
            resources.ApplyResources(this._lbDialog, "_lbDialog");
            this._lbDialog.Name = "_lbDialog";
            // 
            // _cbDialog
            // 
            resources.ApplyResources(this._cbDialog, "_cbDialog");
            this._cbDialog.FormattingEnabled = true;
            this._cbDialog.Name = "_cbDialog";
            // 
            // InputCloseDialogControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._pnConfiguration);
            this.Name = "InputCloseDialogControl";
            this._pnConfiguration.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public InputCloseDialogControl()
        {
            this.InitializeComponent();

            // The result list is filled from localized text, and its first entry is selected.
            string[] resultsString = Strings.InputDialog_Result.Split(';');
            this._cbResult.Items.AddRange(resultsString);
            this._cbResult.SelectedIndex = 0;

            string[] dialogNames = Utilities.GetAllDialogs(DialogSearchType.AllDialogs);
            // When no dialogs are found, the dialog list stays empty and nothing is selected.
            if (dialogNames.Length > 0)
            {
                // The current-dialog entry always sits at index 0, ahead of the real dialog names.
                this._cbDialog.Items.Add(Strings.CurrentDialog_Name);
                this._cbDialog.Items.AddRange(dialogNames);
                this._cbDialog.SelectedIndex = 0;
            }
        }

        #region IInputActionControl
        /// <summary>
        /// The control runs from X 20 to 20 pixels short of the node's right edge, so X=10 and
        /// Width=300 give a width of 270. Each call adds 20 to the height and moves the panel
        /// another 10 pixels right and down, so repeated calls keep shifting it.
        /// </summary>
        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            this.Location = new System.Drawing.Point(20, 30);
            this.Size = new System.Drawing.Size(nodeBounds.X + nodeBounds.Width - 40, this.Size.Height + 20);
            // for a nicer size of the expected elements, the embedded panel has to be moved down and to the right
            _pnConfiguration.Location = new Point(_pnConfiguration.Location.X + 10, _pnConfiguration.Location.Y + 10);
            this.BorderStyle = BorderStyle.FixedSingle;
        }
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            // InputCloseDialog makes no use of this method
        }
        public long GetPositionOffset(Control control)
        {
            return ControlPositionHelper.CombinePosition(0, 0);
        }
        #endregion

        #region public interface
        public string Dialog
        {
            get
            {
                // Returns empty when nothing is selected, which includes the case of an empty
                // list.
                if (_cbDialog.SelectedItem == null)
                    return String.Empty;

                // Index 0 is the localized current-dialog entry, reported as the fixed THIS_DIALOG
                // text rather than the displayed text.
                if (_cbDialog.SelectedIndex == 0)
                    return THIS_DIALOG;

                // DialogNames must be unique!!!!!
                return _cbDialog.SelectedItem.ToString();
            }
            set
            {
                string dialogName = (value == null) ? String.Empty : value.ToString();
                if (dialogName.Equals(THIS_DIALOG))
                {
                    if (_cbDialog.Items.Count > 0)
                        _cbDialog.SelectedIndex = 0;
                    return;
                }

                // The loop has no break, so if several items match, the last match stays selected.
                // An unknown name leaves the selection unchanged.
                for (int i = 0; i < _cbDialog.Items.Count; i++)
                {
                    if (_cbDialog.Items[i].ToString().Equals(dialogName))
                    {
                        _cbDialog.SelectedIndex = i;
                    }
                }
            }
        }

        public string Result
        {
            get
            {
                // ESUP does not stationary assign the numeric result, 
                // it is only a single string, that is evaluated when the event is triggered.
                string[] theValues = RESULT_VALUES_ENGLISH.Split(new char[] { ';' });
                // The index picks from the English list, so the localized result list must keep
                // the same order. For example, index 2 returns "Cancel" whatever text is shown.
                if (_cbResult.SelectedIndex <= theValues.Length)
                    return theValues[_cbResult.SelectedIndex];
                else
                    return theValues[0];
            }
            set
            {
                string result = (value == null) ? String.Empty : value.ToString();
                string[] theValues = RESULT_VALUES_ENGLISH.Split(new char[] { ';' });
                // A null or unknown value matches nothing and leaves the current selection as it
                // was.
                for (int i = 0; i < theValues.Length; i++)
                {
                    if (theValues[i].Equals(result))
                    {
                        _cbResult.SelectedIndex = i;
                    }
                }
            }
        }
        #endregion
    }
}
