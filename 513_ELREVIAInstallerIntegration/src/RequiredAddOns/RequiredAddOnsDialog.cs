/*
 * Shows the required add-ons in a checkable list and returns the ones the user leaves checked. The
 * constructor adds one row per distinct add-on, all checked at the start, and stores the add-on
 * itself in each row's Tag. After the dialog closes, GetSelectedAddOns reads those Tags back from
 * the checked rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ELREVIA.InstallerIntegration.RequiredAddOns
{
	/// <summary>
	/// Lists the add-ons that the project requires, each with what installing it would do; the checked
	/// ones are to be installed.
	/// </summary>
	internal class RequiredAddOnsDialog : Form
	{
		private readonly ListView _addOnsList = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true };

		public RequiredAddOnsDialog(IEnumerable<IAddOnInformation> requiredAddOns)
		{
			Text = Strings.RequiredAddOnsCategory;
			ClientSize = new System.Drawing.Size(520, 300);
			StartPosition = FormStartPosition.CenterParent;
			_addOnsList.Columns.Add(Strings.CompareView_Add_on, 220);
			_addOnsList.Columns.Add(Strings.CompareView_Installation, 80);
			_addOnsList.Columns.Add(string.Empty, 200);
			// Add-ons that RequiredAddOnsWorker.AddOnInfoEquality judges equal get a single row,
			// and a null Version leaves the second column empty.
			foreach (IAddOnInformation addOn in requiredAddOns.Distinct(RequiredAddOnsWorker.AddOnInfoEquality))
				_addOnsList.Items.Add(new ListViewItem(new[] { addOn.Name, addOn.Version?.ToString(), addOn.Action }) { Checked = true, Tag = addOn });

			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			// Docking runs from the last added control to the first, so the label and the button
			// panel take the top and bottom edges, and the list fills the space between them.
			Controls.Add(_addOnsList);
			Controls.Add(new Label { Dock = DockStyle.Top, Text = Strings.TheFollowAddOnsAreRequired });
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// The add-ons that are checked.
		/// </summary>
		public IEnumerable<IAddOnInformation> GetSelectedAddOns()
		{
			// ToList copies the result, so later changes to the check boxes don't change a list
			// that was already returned.
			return _addOnsList.Items.Cast<ListViewItem>().Where(item => item.Checked).Select(item => (IAddOnInformation)item.Tag).ToList();
		}
	}
}
