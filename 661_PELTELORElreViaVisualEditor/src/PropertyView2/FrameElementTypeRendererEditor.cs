/*
 * Shows a cell as its column 1 text plus a button captioned with a localized label, and runs one
 * fixed standard command when the cell is edited. BeginEdit builds a Panel holding that Button and
 * reports the edit complete at once. It then runs the command through Execute, and the button's
 * Click runs Execute again. AcceptEdit hands back the column 1 value unchanged, so editing never
 * alters the cell. DrawCell and the width methods all size the caption by measuring _stLabel with
 * _format.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
	public class FrameElementTypeRendererEditor : ITreeTableViewRenderer, ITreeTableViewEditor
	{
		/// <summary>
		/// Read once in the constructor, then used for the button text, the drawn caption and every
		/// width measurement.
		/// </summary>
		readonly string _stLabel;
		/// <summary>
		/// Typographic, no-wrap format that counts trailing spaces; used only when measuring the
		/// label.
		/// </summary>
		readonly System.Drawing.StringFormat _format;

		public FrameElementTypeRendererEditor()
		{
			_format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic)
			{
				Alignment = System.Drawing.StringAlignment.Near,
				FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces | System.Drawing.StringFormatFlags.NoWrap,
				LineAlignment = System.Drawing.StringAlignment.Center,
				Trimming = System.Drawing.StringTrimming.EllipsisCharacter
			};

			ILocalizedPropertiesHelper helper = APEnvironment.CreateLocalizedPropertiesHelper();
			this._stLabel = helper.Configure;
		}

		#region ITreeTableViewEditor Members

		public object AcceptEdit(ITreeTableViewNode node, Control control)
		{
			// Ignores the control and the edited column, so the stored value always comes back as
			// it was.
			return node.CellValues[1];
		}

		public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			object nodeValue = node.CellValues[nColumnIndex];
			Panel control = new Panel
			{
				Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content)
			};
			// Focus given to the panel is passed on to its button, so keyboard input reaches the
			// button.
			control.GotFocus += OnPanelGotFocus;

			System.Drawing.Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
			Button button = new Button
			{
				FlatStyle = FlatStyle.Standard,
				Text = _stLabel,
				Size = rect.Size,
			};
			// Right-aligns the button with a 2 px margin: a panel 200 wide and a button 80 wide
			// give x = 118.
			button.Location = new System.Drawing.Point(control.Bounds.Width - button.Size.Width - 2, 0);
			button.Font = node.View.Font;
			button.Click += OnButtonClick;

			control.Tag = nodeValue;
			button.Tag = control;
			control.Controls.Add(button);
			// Edit is reported complete, and because OneClickEdit returns true, one click runs the
			// command before the panel is even returned.
			bEditComplete = true;

			Execute();
			return control;
		}

		void Execute()
		{
			try
			{
				// The finally block restores the Default cursor even if the command throws.
				APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;

				// When the command manager lacks ICommandManager2, no command runs.
				ICommandManager2 cmdManager = APEnvironment.Engine.CommandManager as ICommandManager2;
				if (cmdManager != null)
				{
					cmdManager.ExecuteStandardCommand(new Guid("{0042D1D1-EF6F-42F2-840D-BAF6BD55545F}"), false);
				}
			}
			finally
			{
				APEnvironment.FrameForm.Cursor = Cursors.Default;
			}
		}

		void OnPanelGotFocus(object sender, EventArgs e)
		{
			if (((Panel)sender).Controls[0] is Button button)
			{
				button.Focus();
			}
		}

		void OnButtonClick(object sender, EventArgs e)
		{
			Execute();
		}


		public void DrawCell(ITreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			var valueArea = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			valueArea.X += 2;
			valueArea.Width -= 2;

			var buttonArea = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

			var brushForeground = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

			// Always draws column 1's value, whatever column is painted; null or whitespace text
			// is skipped.
			string text = node.CellValues[1]?.ToString();
			{
				if (!string.IsNullOrWhiteSpace(text))
				{
					TextFormatFlags formatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
					TextRenderer.DrawText(g, text, node.View.Font, valueArea,
						((System.Drawing.SolidBrush)brushForeground).Color,
						System.Drawing.Color.Transparent, formatFlags);
				}
			}

			// The button frame covers the whole cell; the caption is drawn over it afterwards.
			ControlPaint.DrawButton(g, buttonArea, ButtonState.Normal);

			// The caption is drawn only if it fits, ending 6 px before the right edge: an area 100
			// wide with a 60 px label gives delta 40, so it shifts 34 px right.
			int nDeltaWidth = valueArea.Width - DeriveExactTextWidth(node.View.Font, g);
			if (nDeltaWidth > 0)
			{
				valueArea.X += nDeltaWidth - 6;
				valueArea.Y = buttonArea.Y;
				g.DrawString(_stLabel, node.View.Font, brushForeground, valueArea);
			}
		}

		public System.Drawing.Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			// Width is label plus 10, capped at the content width and right-aligned: content at
			// x=10, 200 wide, with a 60 px label gives width 70 and X = 138.
			int nWidth = Math.Min(DeriveWidth(node.View.Font, g),
				node.GetBounds(nColumnIndex, CellBoundsPortion.Content).Width);

			var rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			var bounds = new System.Drawing.Rectangle
			{
				Height = rect.Height - 2,
				Width = nWidth,
				X = rect.Left + (rect.Width - nWidth) - 2,
				Y = rect.Top + 1
			};
			return bounds;
		}

		public int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			return DeriveWidth(node.View.Font, g);
		}

		public string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex)
		{
			return string.Empty;
		}

		public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}

		#endregion

		/// <summary>
		/// Adds 10 px of padding to the measured label width.
		/// </summary>
		int DeriveWidth(System.Drawing.Font font, System.Drawing.Graphics g)
		{
			return this.DeriveExactTextWidth(font, g) + 10;
		}

		int DeriveExactTextWidth(System.Drawing.Font font, System.Drawing.Graphics g)
		{
			return (int)Math.Ceiling(g.MeasureString(this._stLabel, font, -1, this._format).Width);
		}
	}

}
