/*
 * Draws and edits a grid cell whose value is a ColorFont. The renderer paints a small swatch of
 * the color, then the font's text form beside it. The editor returns a panel holding a text box
 * for the font text and a "..." button that opens a font dialog. Typed text comes back through
 * AcceptEdit, which parses it into a Font. The dialog path ends the text edit itself and writes
 * the new ColorFont straight to the model node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	#region ColorFontTreeTableViewRenderer

	public class ColorFontTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public ColorFontTreeTableViewRenderer( bool bPathEllipses )
			: base(bPathEllipses)
		{}

		/// <summary>
		/// Shared instance with path ellipses turned off, handed out by ColorLabel.
		/// </summary>
		private static ITreeTableViewRenderer s_colorLabel = new ColorFontTreeTableViewRenderer(false);

		public static ITreeTableViewRenderer ColorLabel
		{
			get { return s_colorLabel; }
		}

		/// <summary>
		/// Static brush used for the swatch frame on every draw, so it is created once rather than
		/// per cell.
		/// </summary>
		private static Brush blackBrush = new SolidBrush( Color.Black );
		/// <summary>
		/// Draws a square swatch sized from the cell height, then moves the text area past it. For
		/// example, with bounds X 0 and height 20, a black 13-pixel square is drawn at (4,4) and an
		/// 11-pixel color square at (5,5), leaving a one-pixel frame. The text then starts at X 25,
		/// and its width shrinks by 25.
		/// </summary>
		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if( node == null )
				throw new ArgumentNullException("node");
			if( g == null )
				throw new ArgumentNullException("g");

			ITreeTableView view = node.View;
			if( view == null )
				throw new ArgumentException("The node is not associated with a view.");

			// The hard cast requires the cell at this column to hold a ColorFont.
			ColorFont value = (ColorFont)node.CellValues[nColumnIndex];
			StringFormat format = _leftFormat;
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);

			// The clip is saved and then restored in finally, so the narrowed clip does not affect
			// later cells, even if drawing throws.
			Region savedClip = g.Clip;
			try
			{
				g.IntersectClip(bounds);
				using (Brush ForeBrush = new SolidBrush(view.ForeColor))
				using (Brush ColorBrush = new SolidBrush(value.Color))
				{
                    g.FillRectangle(blackBrush, bounds.X + 4, bounds.Y + 4, bounds.Height - 7, bounds.Height - 7);
                    g.FillRectangle(ColorBrush, bounds.X + 5, bounds.Y + 5, bounds.Height - 9, bounds.Height - 9);
                    
					// add space between color box and label.
					bounds.X += bounds.Height + 5;
					bounds.Width -= bounds.Height + 5;
                    
					string stText = ConvertToString(value.Font);
					g.DrawString(stText, view.Font, ForeBrush, bounds, format);
				}
			}
			finally
			{
				g.Clip = savedClip;
			}
		}
	}

	#endregion

	#region ColorFontTreeTableViewEditor

	public class ColorFontTreeTableViewEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// Builds a panel covering the cell label, with the button pinned to its right edge and the
		/// text box filling the rest. The button's Tag carries the node and column for the click
		/// handler. The text box's Tag carries the ColorFont that AcceptEdit fills in.
		/// </summary>
		public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, 
			char cImmediate, ref bool bEditComplete)
		{
			if( node == null )
				throw new ArgumentNullException("node");
			ITreeTableView view = node.View;
			if( view == null )
				throw new ArgumentException("The node is not associated with a view.");

			NodeIndexCellData cd = new NodeIndexCellData( node, nColumnIndex );

			ColorFont value = (ColorFont)node.CellValues[nColumnIndex];
			HorizontalAlignment align = view.Columns2[nColumnIndex].TextAlign;
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);

			Panel panel = new Panel();
			TextBox textbox = new TextBox();
			Button button = new Button();

			panel.Bounds = bounds;

			// button
			String Label = "...";
			// The button width grows with the view font. A 9-point font gives 27 pixels, and 8.25
			// points gives 24, because the int cast truncates.
			int nButtonWidth = (int)(view.Font.SizeInPoints * 3);// on some monitors the 3 point are to less

			button.FlatStyle = FlatStyle.Standard;
			button.Text = Label;
			button.Size = new Size( nButtonWidth, bounds.Height );
			// Child coordinates are relative to the panel. The button sits at the panel's right
			// edge, computed before bounds.Width is reduced below.
			button.Location = new Point( bounds.Width - nButtonWidth, 0 );
			button.Font = view.Font;
			button.Tag = cd;

			button.Click	+= new EventHandler(OnFontButtonClick);

			// The text box gets only the width left over, so it does not overlap the button.
			bounds.Width -= nButtonWidth;

			// textbox
			textbox.AutoSize = false;
			textbox.BackColor = view.BackColor;
			textbox.BorderStyle = BorderStyle.FixedSingle;
			textbox.Size = new Size( bounds.Width, bounds.Height );
			textbox.Location = Point.Empty;
			textbox.Font = view.Font;
			textbox.ForeColor = view.ForeColor;
			// A cImmediate of '\0' means the edit started without a keypress, so the current font
			// text is shown and fully selected. Otherwise the typed character replaces the text
			// and the caret is placed after it.
			textbox.Text = (cImmediate == '\0') ? ConvertToString(value.Font) : cImmediate.ToString();
			textbox.TextAlign = align;
			textbox.Tag = value;
			
			if (cImmediate == '\0')
				textbox.SelectAll();
			else
				textbox.Select(1,0);

			// The text box must be added first, because AcceptEdit looks for it at Controls[0].
			panel.Controls.Add(textbox);
			panel.Controls.Add(button);

			return panel;
		}

		/// <summary>
		/// Seeds the dialog with the cell's current font and color, then ends the in-place edit. On
		/// OK, it writes the changed ColorFont to the model node with SetValue instead of going
		/// through AcceptEdit. If the button's Tag is not a NodeIndexCellData, nothing is shown.
		/// </summary>
		private void OnFontButtonClick( object sender, EventArgs e )
		{
			Button button = sender as Button;
			FontDialog dlg = new FontDialog();
			dlg.ShowColor = true;
			dlg.ShowEffects = true;

			NodeIndexCellData cd = button.Tag as NodeIndexCellData;
			if( cd != null )
			{
				ITreeTableView view = cd.Node.View;
				if( view == null )
					throw new ArgumentException("The node is not associated with a view.");

				ITreeTableNode modelNode = view.GetModelNode(cd.Node);
				if( modelNode == null )
					throw new ArgumentException("The node is not associated to a model node.");

				ColorFont cf = (ColorFont)cd.Node.CellValues[cd.ColumnIndex];
				dlg.Font = cf.Font;
				dlg.Color = cf.Color;

				//close textbox editor
				cd.Node.EndEdit(cd.ColumnIndex, true);

				if( dlg.ShowDialog(view) == System.Windows.Forms.DialogResult.OK )
				{
					// Only on OK are the font and color copied and pushed to the model; Cancel
					// leaves the value alone.
					cf.Font = dlg.Font;
					cf.Color = dlg.Color;
					modelNode.SetValue(cd.ColumnIndex, cf);
				}
			}
		}

		/// <summary>
		/// Parses the text box text as a Font and stores it in the ColorFont kept in the Tag, which
		/// keeps its color. Returns null if the panel has no children or its first child is not a
		/// TextBox.
		/// </summary>
		public object AcceptEdit(ITreeTableViewNode node, Control control)
		{
			if( control.Controls.Count>0 )
			{
				TextBox textbox = control.Controls[0] as TextBox;
				if( textbox!=null )
				{
					ColorFont value = (ColorFont)textbox.Tag;
					value.Font = (Font)ConvertFromString(textbox.Text, typeof(Font));
					return value;
				}
			}
			return null;
		}

		public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		#region Common Helpers

		private static ColorFontTreeTableViewEditor s_fontEditor = new ColorFontTreeTableViewEditor();

		public static ITreeTableViewEditor ColorFontEditor
		{
			get { return s_fontEditor; }
		}

		/// <summary>
		/// Returns null for a null value or when no converter can produce a string.
		/// </summary>
		protected virtual string ConvertToString(Object value)
		{
			if( value != null )
			{
				TypeConverter converter = TypeDescriptor.GetConverter(value);
				if( converter != null && converter.CanConvertTo(typeof(String)) )
				{
					return converter.ConvertToString(value);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null for null text or when no converter reads strings. Parse errors from the
		/// converter propagate to the caller.
		/// </summary>
		protected virtual Object ConvertFromString( String stText, Type type )
		{
			if( stText != null )
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				if( converter != null && converter.CanConvertFrom(typeof(String)) )
				{
					return converter.ConvertFromString(stText);
				}
			}
			return null;
		}

		#endregion
	}

	#endregion
}
