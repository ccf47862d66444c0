/*
 * Renders repository rows as labels and shows repositories that are not editable in italics.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.LibManEditor
{
	class RepositoryTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public RepositoryTreeTableViewRenderer(RepositoryModel model, bool bPathEllipses)
			: base(bPathEllipses)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			_model = model;
		}

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			// Throws when the node is not attached to a view, because the repository node is
			// looked up through that view; rows that are not repository nodes use the base style.
			if (node.View == null)
				throw new InvalidOperationException("The specified node is not associated with a view.");
			RepositoryNode repoNode = node.View.GetModelNode(node) as RepositoryNode;
			if (repoNode != null && !repoNode.Repository.Editable)
				return FontStyle.Italic;
			return base.GetFontStyle(node, nColumnIndex);
		}

		private RepositoryModel _model;
	}
}
