/*
 * Builds a one-column tree-table model that lists ticket ID strings, with one read-only root
 * TicketNode per ticket, in the given order.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;

namespace LicenseManager
{
	class TicketModel :
		AbstractTreeTableModel
	{
		#region Constructors

		internal TicketModel(IEnumerable<string> tickets)
		{
			this.UnderlyingModel.AddColumn(
		string.Empty,
				System.Windows.Forms.HorizontalAlignment.Left,
		LabelTreeTableViewRenderer.NormalString,
		TextBoxTreeTableViewEditor.TextBox,
				false);

			foreach (string sticket in tickets)
				this.UnderlyingModel.AddRootNode(new TicketNode(sticket));
		}
		#endregion
	}
}
