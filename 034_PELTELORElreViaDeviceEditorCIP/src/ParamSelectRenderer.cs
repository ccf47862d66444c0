using System.Drawing;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// Renderer that shows nodes with children in bold.
	/// </summary>
	public class ParamSelectRenderer : LabelTreeTableViewRenderer
	{
		#region constructors
		///<summary>
		///Constructor. Creates a renderer...
		///</summary>
		///<param name="bPathEllipses">Passed on to the base renderer.</param>
		public ParamSelectRenderer(bool bPathEllipses) : base(bPathEllipses)
		{
			// NOP
		}
		#endregion

		public static ITreeTableViewRenderer NormalString { get; } = new ParamSelectRenderer(false);

		protected override FontStyle GetFontStyle(ITreeTableViewNode viewNode, int nColumnIndex){
			TreeTableViewNode node = viewNode as TreeTableViewNode;
			// Any model node with children is drawn bold. Groups without children look like
			// parameters.
			bool isParamGroup = node!=null && node.View.GetModelNode(node).HasChildren;

			return isParamGroup ? base.GetFontStyle(node, nColumnIndex) | FontStyle.Bold : base.GetFontStyle(node,nColumnIndex);
		}
	}
}
