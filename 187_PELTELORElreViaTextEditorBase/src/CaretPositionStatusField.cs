/*
 * A status bar field that shows the caret's line, virtual column and character column for the
 * focused SynEdControl. It reads these through Common's reflection helpers, and a double-click
 * runs a go-to-line command. When no such control has focus, the field is hidden and its text is
 * empty.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TextEditorBase.Properties;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextEditorBase
{
	[TypeGuid("{461641F3-B789-4b80-8E88-7569287E4D79}")]
	public class CaretPositionStatusField : ITextStatusField
	{
		#region Construction

		static CaretPositionStatusField()
		{
			DOUBLECLICK_COMMAND = new GoToLineCommand();
			FORMAT = Resources.CaretPositionStatusField_Format;
		}


		#endregion

		#region ITextStatusField Members

		public string Text
		{
			get
			{
				object synEdControl = Common.FocusedSynEdControl;
				if (synEdControl != null)
				{
					// Any failure from reflection or the buffer is swallowed by the catch and
					// falls through to empty text, so reading the status bar never throws.
					try	
					{
						// CaretLine is zero-based, so adding 1 gives the shown line; nLine - 1
						// turns it back into an index for the buffer calls.
						int nLine = Common.SynEdControl_GetCaretLine(synEdControl) + 1;
						int nOffset = Common.SynEdControl_GetCaretPosition(synEdControl);
						object buffer = Common.SynEdControl_GetBuffer(synEdControl);
						// The column is the caret offset minus the line's start offset, plus one.
						// For example, offset 57 on a line starting at 50 gives column 8.
						int nColumn = nOffset - Common.Buffer_GetLineStartOffset(buffer, nLine - 1) + 1;
						// The buffer measures the virtual width up to the zero-based column, and
						// the result is made one-based. FORMAT then receives the line, the virtual
						// column and the character column, in that order.
						int nVirtualColumn = Common.Buffer_GetVirtualWidth(buffer, nLine - 1, nColumn - 1) + 1;
						return string.Format(FORMAT, nLine, nVirtualColumn, nColumn);
					}
					catch { }
				}
				return string.Empty;
			}
		}

		public int Width
		{
			get { return 160; }
		}

		public ICommand DoubleClickCommand
		{
			get { return DOUBLECLICK_COMMAND; }
		}

		public Color BackColor
		{
			get { return Color.Transparent; }
		}

		public Color ForeColor
		{
			get { return SystemColors.ControlText; }
		}

		public bool Visible
		{
			get { return Common.FocusedSynEdControl != null; }
		}

		#endregion

		private static readonly string FORMAT;

		private static readonly ICommand DOUBLECLICK_COMMAND;
	}
}
