/*
 * Builds a one-column tree-table model of ticket licenses, with one root row per ITicketLicense,
 * in the given order. Each row is wrapped in a LicenseRepoNode, which supplies a status icon and
 * the license name.
 */
using System.Collections.Generic;

namespace LicenseManager
{
	using PELTELOR.ElreVia.CodeMeter;
	using PELTELOR.ElreVia.Controls.Controls;

	class LicenseModel :
		AbstractTreeTableModel
	{
		#region Constructors

		internal LicenseModel(IEnumerable<ITicketLicense> licenses)
		{
			this.UnderlyingModel.AddColumn(
		string.Empty,
				System.Windows.Forms.HorizontalAlignment.Left,
		IconLabelTreeTableViewRenderer.NormalString,
		TextBoxTreeTableViewEditor.TextBox,
				false);

			foreach (ITicketLicense license in licenses)
				this.UnderlyingModel.AddRootNode(new LicenseRepoNode(license));
		}
		#endregion
	}
}
