using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
	/// <summary>
	/// This tree table view renderer for the observation types manages the
	/// widths for the rows when they are not customized.
	/// </summary>
	sealed class ObservationTypeTreeTableViewRenderer : ColumnWidthPreservingTreeTableRenderer
	{
		#region fields
		/// <summary>
		/// Negative means no preferred width, and the measured text width is used.
		/// </summary>
		private int _iPreferredWidth;
		#endregion
		
		#region construction
		/// <param name="iPreferredWidth">
		/// The width of the "name cell" in a customized state.
		/// </param>
		internal ObservationTypeTreeTableViewRenderer (int iPreferredWidth)
			: base (false)
		{
			_iPreferredWidth = iPreferredWidth;
		}
		#endregion
		
		/// <summary>
		/// Returns the preferred width of a cell in a specified node.
		/// Checks whether the cell contains an observation type with or
		/// without a name. When there is no name and there was a preferred width
		/// handed over to this renderer, it returns this value, else it utilizes the
		/// super class' method to calculate the width. This renderer is only used for the first
		/// column (column 0), so this method assumes the column is 0 for performance reasons.
		/// </summary>
		public override int GetPreferredWidth (TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if ( node != null ) {
				// A width the user has set wins over both the preferred width and measurement.
				if ( IsStoredColumnWidthAvailable (node, nColumnIndex)) {
					return base.GetPreferredWidth (node, nColumnIndex, g);
				}	
				// Determine name for node using grid cell as default
				string stName = null;
				IObservationType observationType = node.CellValues[nColumnIndex] as IObservationType;
				if (observationType != null) {
					stName = observationType.Name;
				}
				
				// Unnamed rows, such as the empty row showing the add hint, take the preferred
				// width so the column does not shrink to nothing.
				if (string.IsNullOrEmpty (stName) && _iPreferredWidth >= 0) {
					return _iPreferredWidth;
				} else {
					TreeTableView view = node.View;

					if ( view != null ) {
						// to utilize the format with with Trimming characters is not possible without changes to
						// the GetPreferredWidth - method
						StringFormat format = GetStringFormat (view, nColumnIndex);

						// The font is measured in the cell's own style, so bold cells are not
						// measured too narrow; it is disposed after measuring.
						using ( Font measureFont = new Font (view.Font, GetFontStyle (node, nColumnIndex))) {
							Size size = TextRenderer.MeasureText( stName, measureFont );
							// Two pixels of padding; a name measuring 80 wide gives 82.
							return size.Width + 2;
						}
					}
				}
			}
			
			// Also returned when the node has no view.
			return 0;
		}

		/// <summary>
		/// Draws the text of the observation type. The icon is drawn by the implementation in the normal grid view.
		/// If there is no text fetched from the observation type, the hint to put an observation type is drawn.
		/// The method assumes that the name column is the first one (nColumnIndex == 0) for performance reasons.
		/// </summary>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if ( node != null && g != null ) {
				TreeTableView view = node.View;
				if ( view != null ) {
					IObservationType observationType = node.CellValues[nColumnIndex] as IObservationType;
					// display the name of the observation type
					Rectangle boundsRectangle = node.GetBounds ( nColumnIndex, CellBoundsPortion.Text );
					// A null cell is the placeholder row; the hint text is cut to the cell width
					// so it does not spill over.
					if ( observationType == null ) {
						SolidBrush brush = new SolidBrush( Color.DarkGray );
						string stText = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText 
							(Strings.AddNewAlarmHint_Text, 
							boundsRectangle.Width, 
							view.Font);
						g.DrawString( stText, view.Font, brush, boundsRectangle.Left, boundsRectangle.Top );
					} else {
						SolidBrush brush = new SolidBrush( view.ForeColor );
						Icon icon = AlarmTreeTableModel.DetermineIcon (observationType);
						if (icon == null) {
							g.DrawString( observationType.Name , view.Font, brush, boundsRectangle.Left, boundsRectangle.Top );
						} else {
							int iIconWidth = icon.Size.Width;
							g.DrawIcon(icon, boundsRectangle.Left, boundsRectangle.Top);
							// The text starts after the icon; a 16 pixel icon at Left 4 puts the
							// name at 20.
							g.DrawString( observationType.Name , view.Font, brush, boundsRectangle.Left + iIconWidth, boundsRectangle.Top );
						}
					}
				}
			}
		}
	}
}
