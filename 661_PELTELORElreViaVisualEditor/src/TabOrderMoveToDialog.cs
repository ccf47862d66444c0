using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// In no part: written from its caller, the command TabOrderMoveToTabOrder, which shows it over the element list
	/// and hands the entered tab order position to its batch form. The position is a tab index (0 or more; 32767
	/// stands for "no position" in the command's ordering); -1, which the command ignores, until OK is pressed.
	/// </summary>
	public class TabOrderMoveToDialog : Form
	{
		private readonly Label _lblPosition;
		private readonly NumericUpDown _nudPosition;
		private readonly Button _btnOk;
		private readonly Button _btnCancel;
		private int _nUserInput = -1;

		public TabOrderMoveToDialog()
		{
			_lblPosition = new Label { AutoSize = true, Location = new Point(12, 15), Text = Strings.TabOrderMoveToPosition_Description };
			_nudPosition = new NumericUpDown { Location = new Point(12, 40), Width = 120, Minimum = 0, Maximum = short.MaxValue - 1 };
			_btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(140, 80) };
			_btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(225, 80) };
			_btnOk.Click += OnOkClick;

			Text = Strings.TabOrderMoveToPosition_Name;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(312, 115);
			AcceptButton = _btnOk;
			CancelButton = _btnCancel;
			Controls.AddRange(new Control[] { _lblPosition, _nudPosition, _btnOk, _btnCancel });
		}

		/// <summary>The tab order position entered; -1 unless the dialog was confirmed.</summary>
		public int UserInput
		{
			get { return _nUserInput; }
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			_nUserInput = (int)_nudPosition.Value;
		}
	}
}
