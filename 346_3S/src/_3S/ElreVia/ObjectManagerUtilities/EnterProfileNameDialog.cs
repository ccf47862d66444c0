/*
 * Modal dialog that asks for a profile name. The constructor prefills and selects a suggested
 * name, OK or Cancel closes the form with the matching DialogResult, and the caller reads
 * ProfileName afterwards.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.ObjectManagerUtilities
{
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_cmd_save_project_as.htm")]
	public partial class EnterProfileNameDialog : System.Windows.Forms.Form
	{
		public EnterProfileNameDialog(string stProfileName)
		{
			InitializeComponent();
			_tbProfileName.Text = stProfileName;
			// Selecting all the text lets the user replace the suggested name as soon as they
			// start typing.
			_tbProfileName.SelectAll();
		}

		public string ProfileName { get { return _tbProfileName.Text; } }

		private void OnProfileName_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				_btnOK.DialogResult = DialogResult.OK;
			}
		}

		private void OnBtnOK_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
