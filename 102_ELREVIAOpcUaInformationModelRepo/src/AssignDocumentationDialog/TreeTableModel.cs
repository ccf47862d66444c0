/*
 * A single-column, flat tree table model with one root node per identification, wired to
 * TreeTableRenderer for display and TreeTableEditor for alias editing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog
{
	internal class TreeTableModel : AbstractTreeTableModel
	{
		internal TreeTableModel(ICollection<IOpcUaInformationModelIdentification> informationModels)
		{
			base.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new TreeTableRenderer(), new TreeTableEditor(), true);
			// A null collection yields a model with the column but no rows.
			if (informationModels != null)
			{
				foreach (IOpcUaInformationModelIdentification item in informationModels)
				{
					base.UnderlyingModel.AddRootNode(new TreeTableNode(item, this));
				}
			}
		}

		/// <summary>
		/// Searches only the root children, in order, and stops at the first node whose
		/// identification equals the argument. Returns null for a null argument or when nothing
		/// matches.
		/// </summary>
		internal TreeTableNode FindNode(IOpcUaInformationModelIdentification ident)
		{
			TreeTableNode targetNode = null;
			if (ident != null)
			{
				int childCount = base.Sentinel.ChildCount;
				bool didFound = false;
				int i = 0;
				while (!didFound && i < childCount)
				{
					TreeTableNode node = base.Sentinel.GetChild(i) as TreeTableNode;
					if (node != null)
						didFound = ident.Equals(node.Identification);

					if (didFound)
						targetNode = node;
					else
						i++;
				}
			}
			return targetNode;
		}
		
	}
}
