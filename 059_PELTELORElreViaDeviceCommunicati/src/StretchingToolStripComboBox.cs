/*
 * Tool strip combo box whose preferred width fills the strip's free space. That space is split
 * evenly among all such combo boxes on the strip, and a box is never narrower than its default
 * width.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class StretchingToolStripComboBox : ToolStripComboBox
	{
		[Browsable( true )]
		public bool StretchToParent
		{
			get;
			set;
		}

		public override Size GetPreferredSize( Size constrainingSize )
		{
			// On the overflow menu or on a vertical strip, the default size is used unchanged.
			if( this.IsOnOverflow
				|| this.Owner.Orientation == Orientation.Vertical )
			{
				return this.DefaultSize;
			}

			int nAvailableWidth = this.Owner.DisplayRectangle.Width;

			// With StretchToParent set, the parent's width is used when it is wider than the
			// strip's display area.
			if( this.StretchToParent
				&& this.Owner.Parent != null
				&& nAvailableWidth < this.Owner.Parent.Width )
			{
				nAvailableWidth = this.Owner.Parent.Width;
			}

			if( this.Owner.OverflowButton.Visible )
			{
				nAvailableWidth -= this.Owner.OverflowButton.Width + this.Owner.OverflowButton.Margin.Horizontal;
			}

			int nComboBoxCount = 0;

			// Other visible items subtract their width plus margin, while stretching combo boxes
			// subtract only their margin and share the rest. E.g. width 400, one 80-pixel button
			// and two stretching boxes with zero margins give (400 - 80) / 2 = 160 each.
			foreach( ToolStripItem item in this.Owner.Items )
			{
				if( !item.IsOnOverflow )
				{
					if( item is StretchingToolStripComboBox )
					{
						nComboBoxCount++;
						nAvailableWidth -= item.Margin.Horizontal;
					}
					else
					{
						nAvailableWidth -= item.Width + item.Margin.Horizontal;
					}
				}
			}

			if( nComboBoxCount > 1 )
			{
				nAvailableWidth = nAvailableWidth / nComboBoxCount;
			}

			if( nAvailableWidth < this.DefaultSize.Width )
			{
				nAvailableWidth = this.DefaultSize.Width;
			}

			Size preferredSize = base.GetPreferredSize( constrainingSize );
			preferredSize.Width = nAvailableWidth;

			return preferredSize;
		}
	}
}
