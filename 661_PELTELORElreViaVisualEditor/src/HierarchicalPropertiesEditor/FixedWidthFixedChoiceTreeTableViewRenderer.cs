using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Controls.Controls;
using TreeTableViewNode = PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	/// <summary>
	/// Provides a renderer for table view nodes displaying an editable,
	/// fix choice list cell with a fixed width.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
	internal class FixedWidthFixedChoiceTreeTableViewRenderer : FixedChoiceTreeTableViewRenderer
	{
		#region Fields and Properties

		/// <summary>
		/// Contains the desired width of the column.
		/// </summary>
		private readonly int _nPreferredWidth;

		#endregion

		/// <summary>
		/// Creates a new instance of <see cref="FixedWidthFixedChoiceTreeTableViewRenderer"/> using the specified
		/// entries for the choice list and the specified width.
		/// </summary>
		/// <param name="items">An array of fixed values providing the choices for the list.</param>
		/// <param name="nPreferredWidth">The width in pixels for this node's cell.</param>
		public FixedWidthFixedChoiceTreeTableViewRenderer(ICollection items, int nPreferredWidth) : base(items)
		{
			// Not checked; whatever value is given is reported as the width.
			_nPreferredWidth = nPreferredWidth;
		}

		#region ITreeTableViewRenderer Items

		/// <summary>
		/// Gets the preferred cell width.
		/// </summary>
		/// <param name="node">The node whose cell is to be rendered.</param>
		/// <param name="nColumnIndex">The index of the column whose cell is to be rendered.</param>
		/// <param name="g">The object that shall be used for text measurement.</param>
		/// <returns>The width of the specified cell's content in logical pixels.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Just forwarded")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Just forwarded")]
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			// The arguments are only validated; the width returned never depends on the node or
			// the content.
			if(node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            if (node.View == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
			return _nPreferredWidth;
		}

		#endregion
	}
}
