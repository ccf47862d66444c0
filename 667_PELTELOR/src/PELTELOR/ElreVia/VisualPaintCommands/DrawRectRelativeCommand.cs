/*
 * Positions a rectangle from the cursor in IVisuState3 plus fixed offsets and a fixed size, stores
 * it in the inherited Rectangle and lets the base command run with it. Flag bits decide whether
 * the cursor moves afterwards and whether the horizontal span starts at the previous X position
 * from IVisuState4. Drawing happens before the cursor moves, so each rectangle uses the position
 * left by the command before it.
 */
using System;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/*
	 * The command uses the screen position stored in the visu state (XPos, YPos) and updates it by adding
	 * width or height (if the appropriate flags are set). Draws a rectangle with offsets.
	 */
	[TypeGuid("{43D3C362-7D62-41B8-9430-A44963C354F0}")]
	[StorageVersion("3.5.0.0")]
	public class DrawRectRelativeCommand : DrawRectCommand
	{
		#region Private/Protected Fields

		private ushort m_usWidth;
		private ushort m_usHeight;
		private ushort m_usOffsetX;
		private ushort m_usOffsetY;
		private uint m_uiFlags;

		#endregion Private/Protected Fields


		#region Constructors

		public DrawRectRelativeCommand() : base() {}

		internal DrawRectRelativeCommand(ReadHelper rh) : base()
		{
			// Stream layout: rectangle type, width, height, X offset, Y offset as 16-bit words,
			// then a 32-bit flags word.
			m_Type = (RectangleType)rh.ReadWord();			
			m_usWidth = rh.ReadWord();
			m_usHeight = rh.ReadWord();
			m_usOffsetX = rh.ReadWord();
			m_usOffsetY = rh.ReadWord();
			m_uiFlags = rh.ReadDWord();
		}

		#endregion Constructors




		#region Pubic Methods

		public override void Execute(Graphics g, PELTELOR.ElreVia.VisualEditor.IVisualEditorRenderer rend)
		{
			PELTELOR.ElreVia.VisualEditor.IVisuState3 curStateEx3 = rend.VisuState as PELTELOR.ElreVia.VisualEditor.IVisuState3;
			PELTELOR.ElreVia.VisualEditor.IVisuState4 curStateEx4 = rend.VisuState as PELTELOR.ElreVia.VisualEditor.IVisuState4;

			// Without IVisuState3 the command neither draws nor moves the cursor.
			if(curStateEx3 != null)
			{
				// For example XPos 100, YPos 20, offsets 5 and 2, width 30, height 10 give start
				// (105, 22) and end (135, 32).
				Point start = new Point(curStateEx3.XPos + m_usOffsetX, curStateEx3.YPos + m_usOffsetY);
				Point end = new Point(start.X + m_usWidth, start.Y + m_usHeight);

				// The horizontal span then runs from the previous to the current X and the stored
				// width is ignored for it; for example XPosPrev 40, XPos 100, offset 5 give X from
				// 45 to 105.
				if((curStateEx4 != null) && ((m_uiFlags & DRF_USE_PREVIOUS_POSITION) != 0))
				{
					start.X = curStateEx4.XPosPrev + m_usOffsetX;
					end.X = curStateEx3.XPos + m_usOffsetX;
				}
				// Rectangle is assigned before base.Execute so the base call sees this position.
				Rectangle = RectangleCommandBase.GetRectangle(start.X, start.Y, end.X, end.Y);

				base.Execute(g, rend);

				// The width is added even when the previous-position flag chose the span, and the
				// additions happen only after drawing.
				if((m_uiFlags & DRF_UPDATE_XPOS) != 0)
					curStateEx3.XPos += m_usWidth;

				if((m_uiFlags & DRF_UPDATE_YPOS) != 0)
					curStateEx3.YPos += m_usHeight;
			}
		}

		public override string ToString()
		{
			StringBuilder _result = new StringBuilder();

			_result.AppendFormat("DrawRectRelativeCommand:\r\n\tWidth: {0}, Height: {1}, Offset(x): {2}, Offset(y): {3}, Flags: {4}\r\n\t{5}",
				m_usWidth, m_usHeight, m_usOffsetX, m_usOffsetY, m_uiFlags, base.ToString());

			return _result.ToString();
		}		

		#endregion Public Methods


		#region Private Fields

		/// <summary>
		/// Bit values tested against m_uiFlags; they can be combined.
		/// </summary>
		private const uint DRF_UPDATE_XPOS = 1;
		private const uint DRF_UPDATE_YPOS = 2;
		private const uint DRF_USE_PREVIOUS_POSITION = 4;

		#endregion Private Fields
	}
};
