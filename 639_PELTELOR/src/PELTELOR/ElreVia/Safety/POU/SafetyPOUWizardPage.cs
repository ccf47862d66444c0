/*
 * Collects a POU's name, comment, type (program or function block) and call-once flag on a wizard
 * page and exposes them as properties. The program radio button's CheckedChanged handler ties the
 * call-once checkbox to the type: a program forces call-once on and locks it, while a function
 * block clears it and lets the user choose.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Safety.POU
{
	public partial class SafetyPOUWizardPage : UserControl, IHasAssociatedOnlineHelpTopic
	{
		public SafetyPOUWizardPage(SafetyCodeLevel level)
		{
			InitializeComponent();

			// Starts as a program, so call-once is checked and its group is disabled.
			_radioButtonProgram.Checked = true;
            _radioButtonFunctionBlock.Checked = false;
			_checkBoxSingleCall.Checked = true;
			_groupBoxCallOnce.Enabled = false;
        }

		public Control ObjectNameControl
		{
			get { return _textBoxName; }
		}

		public string Comment
		{
			get { return _textComment.Text; }
			set { _textComment.Text = value; }
		}

		public string POUType
		{
			get
			{
				return _radioButtonProgram.Checked ? "PROGRAM" : "FUNCTION_BLOCK";
			}
			set
			{
				// Any value other than these two leaves the current selection unchanged.
				if ("PROGRAM" == value)
				{
					_radioButtonProgram.Checked = true;
				}
				else if ("FUNCTION_BLOCK" == value)
				{
					_radioButtonFunctionBlock.Checked = true;
				}
			}
		}

		public bool CallOnce
		{
			get { return _checkBoxSingleCall.Checked; }
			set { _checkBoxSingleCall.Checked = value; }
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "MethodName")]
		private void _radioButtonProgram_CheckedChanged(object sender, EventArgs e)
		{
			if (_radioButtonProgram.Checked)
			{
				_checkBoxSingleCall.Checked = true;
				_groupBoxCallOnce.Enabled = false;
			}
			else
			{
				// Switching to function block clears call-once and unlocks the group.
				_checkBoxSingleCall.Checked = false;
				_groupBoxCallOnce.Enabled = true;
			}
		}

		#region IHasAssociatedOnlineHelpTopic Members

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return OnlineHelpTopics.CTRL_POU_EDITOR;
		}

		#endregion
	}
}
