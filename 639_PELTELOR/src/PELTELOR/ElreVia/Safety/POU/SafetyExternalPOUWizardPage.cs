/*
 * A wizard page that collects a POU's name, comment and two call options, with the POU type fixed
 * to function block and its group disabled. The two option checkboxes are kept mutually exclusive
 * by their change handlers. Online help is given by a fixed URL with no keyword.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Safety.POU
{
	public partial class SafetyExternalPOUWizardPage : UserControl, IHasAssociatedOnlineHelpTopic
	{
        public SafetyExternalPOUWizardPage()
		{
			this.InitializeComponent();
            // The group is disabled on the next line, so function block stays the only type.
            this._radioButtonFunctionBlock.Checked = true;
            this._groupBoxPOUType.Enabled = false;
            this._groupBoxCallOnce.Enabled = true;
		}

		public Control ObjectNameControl
		{
            // Returns the name text box itself, not its text.
            get { return this._textBoxName; }
		}

        public string Comment
        {
            get { return this._textComment.Text; }
            set { this._textComment.Text = value; }
        }

        public bool CallOnce
        {
            get { return this._checkBoxSingleCall.Checked; }
            set { this._checkBoxSingleCall.Checked = value; }
        }

        public bool SysInterface
        {
            get { return this._checkBoxSysInterface.Checked; }
            set { this._checkBoxSysInterface.Checked = value; }
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        private void _checkBoxSingleCall_CheckedChanged(object sender, EventArgs e)
        {
            // Checking one option clears the other. The other's handler then sees its box
            // unchecked and does nothing, so the two handlers cannot loop.
            if (this._checkBoxSingleCall.Checked)
                this._checkBoxSysInterface.Checked = false;
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        private void _checkBoxSysInterface_CheckedChanged(object sender, EventArgs e)
        {
            if (this._checkBoxSysInterface.Checked)
                this._checkBoxSingleCall.Checked = false;
        }

        #region IHasAssociatedOnlineHelpTopic Member

        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; help comes from the URL below.
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return OnlineHelpTopics.CTRL_EXTERN_POU_EDITOR;
        }

        #endregion
	}
}
