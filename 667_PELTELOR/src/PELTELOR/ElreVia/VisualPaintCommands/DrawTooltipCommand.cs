using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{42941FA5-6858-419F-AEC6-FABCFF1AFEB6}")]
	[StorageVersion("3.3.0.0")]
	public class DrawTooltipCommand : CommandBase
	{
		private Point _ptPosition;
		private Boolean _bIntelByteorder;
		private readonly RawStringHelper _rawStTooltip;
		private Boolean _newTooltip;
		
		public DrawTooltipCommand()
		{
			
		}
		
		public DrawTooltipCommand(ReadHelper rh, Boolean bWstring)
		{
			ushort length = rh.ReadWord();
			
			if (bWstring) {
				length *= 2;
			}
			
			_rawStTooltip = rh.ReadRawString(length, bWstring);
			_ptPosition = new Point(rh.ReadShort(), rh.ReadShort());
			
			_bIntelByteorder = rh.IntelByteOrder;
			
			uint flags = rh.ReadDWord();
			
			if ((flags & 0x1) == 0x1) {
				_newTooltip = true;
			} else {
				_newTooltip = false;
			}
		}
		
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			if (rend is IOnlineEditorRenderer) {
				IOnlineEditorRenderer OnlRend = (IOnlineEditorRenderer) rend;

				// convert byte-string into unicode string.
				_rawStTooltip.convertByteToString(rend);
				
				Font f = new Font(TooltipStyle.Font, (float)TooltipStyle.FontSize, GraphicsUnit.Pixel);
				SizeF szText = g.MeasureString(_rawStTooltip.String, f);
				szText.Width += 2 + (TooltipStyle.BorderWidth * 2); // two pixels between text and border, borders on both sides
				szText.Height += 2 + (TooltipStyle.BorderWidth * 2);
				Rectangle rect = GetTooltipRect(OnlRend.Size, _ptPosition, szText.ToSize());

				// Clear clipping area in case of Hotkey command spanning the entire rect, 
				// then clearing the clipping area from another devicepanic. Really. Point is - we overwrite old tooltips
				// and there shouldn't be left over tooltip parts when scrolling out of devicepanic. 
				g.ResetClip();

				// draw tooltip filling
				g.FillRectangle(new SolidBrush(TooltipStyle.FillColor), rect);
				
				// draw tooltip rect
				Pen pen = new Pen(TooltipStyle.BorderColor);
				pen.Width = TooltipStyle.BorderWidth;
				g.DrawRectangle(pen, rect);

				Point ptText = rect.Location;
				ptText.Offset(2 + TooltipStyle.BorderWidth, 1 + TooltipStyle.BorderWidth);
				
				// draw tooltip text
				g.DrawString(_rawStTooltip.String, f, new SolidBrush(TooltipStyle.FontColor), ptText);

				VisuStateData visState = VisuStateData.AssureAvailable(rend);
				if (_newTooltip) {
					visState.PreviousTooltipRect = Rectangle.Empty;
				}
				
				// invalidate 
				// 1. if new tooltip
				// 2. if tooltip moves to another location
				if (rect != visState.PreviousTooltipRect) {
					Rectangle invalidationRect = FitRectToLineWidth(rect, (int) pen.Width);
					rend.AddInvalidRect(invalidationRect);
					OnlRend.PostEvent(513, 0, 0, Rectangle.Empty, GetRectangleAsBytes(invalidationRect, _bIntelByteorder));					
					visState.PreviousTooltipRect = rect;
				}
			}
		}
		
		private static Rectangle FitRectToLineWidth(Rectangle r, int lineWidth)
		{
			int offset = lineWidth / 2;
			int increment = offset * 2 + 1;
			return new Rectangle(r.X - offset, r.Y - offset, r.Width + increment, r.Height + increment);
		}

		public override string ToString()
		{
			return String.Format("DrawTooltipCommand:\n\t{0}\n\tat {1}/{2}", _rawStTooltip.String, _ptPosition.X, _ptPosition.Y);
		}
		
		private byte[] GetRectangleAsBytes(Rectangle r, Boolean bIntelByteorder)
		{
			if (!bIntelByteorder) {
				return new byte[] {
					(byte)(r.Left >> 8 & 0xFF),
					(byte)(r.Left & 0xFF),
					(byte)(r.Top >> 8 & 0xFF),
					(byte)(r.Top & 0xFF),
					(byte)(r.Right >> 8 & 0xFF),
					(byte)(r.Right & 0xFF),
					(byte)(r.Bottom >> 8 & 0xFF),
					(byte)(r.Bottom & 0xFF)
				};
			}
			return new byte[] {
				(byte)(r.Left & 0xFF),
				(byte)(r.Left >> 8 & 0xFF),
				(byte)(r.Top & 0xFF),
				(byte)(r.Top >> 8 & 0xFF),
				(byte)(r.Right & 0xFF),
				(byte)(r.Right >> 8  & 0xFF),
				(byte)(r.Bottom & 0xFF),
				(byte)(r.Bottom >> 8 & 0xFF)
			};
		}
		
		Rectangle GetTooltipRect(Size edSize, Point ptMouse, Size szText)
		{
			int xPos;
			if (ptMouse.X + 20 + szText.Width >= edSize.Width) {
				xPos = ptMouse.X - szText.Width - 20;
			} else {
				xPos = ptMouse.X + 20;
			}
			
			int yPos;
			if (ptMouse.Y + 20 + szText.Height >= edSize.Height) {
				yPos = ptMouse.Y - szText.Height - 20;
			} else {
				yPos = ptMouse.Y + 20;
			}
			
			if (xPos < 0) {
				// we don't want to paint at the very first column of the editor -> visibility
				int minX = 0;
				if (szText.Width < (edSize.Width - 10)) {
					minX = 10;
				}				
				xPos = minX;
			}
			
			if (yPos < 0) {
				// we don't want to paint at the uppermost row of the editor -> visibility
				int minY = 0;
				if (szText.Height < (edSize.Height - 10)) {
					minY = 10;
				}
				yPos = minY;
			}
			
			return new Rectangle(xPos, yPos, szText.Width, szText.Height);
		}
	}
}
