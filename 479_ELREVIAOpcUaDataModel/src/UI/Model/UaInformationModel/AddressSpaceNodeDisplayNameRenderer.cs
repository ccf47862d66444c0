using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel
{
	/// <summary>
	/// Provides functionality for drawing and editing a <see cref="UaInformationModel"/> item names.
	/// </summary>
	public class AddressSpaceNodeDisplayNameRenderer : MultiLinkLabelTreeTableViewRendererEditor
	{
		/// <summary>
		/// Renderer and editor are separate shared instances, and they are used across all rows.
		/// </summary>
		internal static ITreeTableViewRenderer RendererInstance { get; } = new AddressSpaceNodeDisplayNameRenderer(false);
		internal static ITreeTableViewEditor EditorInstance { get; } = new AddressSpaceNodeDisplayNameRenderer(false);

		/// <summary>
		/// Initializes a new instance of <see cref="AddressSpaceNodeDisplayNameRenderer"/>
		/// </summary>
		/// 
		/// <param name="bPathEllipses">Not used.</param>
		public AddressSpaceNodeDisplayNameRenderer(bool bPathEllipses)
		{
		}

		/// <summary>
		/// Returns opaque solid brush to use for drawing the specified <see cref="TreeTableViewNode"/> foreground.
		/// </summary>
		/// 
		/// <param name="node">The associated node.</param>
		/// <param name="nColumnIndex">The associated zero-based column index.</param>
		/// 
		/// <returns>The <see cref="Brush"/> for drawing foreground.</returns>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// Rows that are not address space nodes keep the base colouring.
			if(node.View.GetModelNode(node) is AdressSpaceNode asn)
			{
				// Nodes for unsupported features are drawn in the system gray text colour; all
				// others use the view's fore colour.
				return asn.IsUnsupportedFeature ? new SolidBrush(SystemColors.GrayText) : new SolidBrush(node.View.ForeColor);
			}
			else
			{
				return base.GetForeColorBrush(node, nColumnIndex);
			}
		}
	}
}
