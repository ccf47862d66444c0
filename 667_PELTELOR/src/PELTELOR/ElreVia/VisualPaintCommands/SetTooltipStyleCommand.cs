/*
 * Holds the tooltip look in process-wide static properties that DrawTooltipCommand reads when it
 * paints. The most recently executed style applies to every renderer. Until one runs, the font is
 * null and sizes and colors keep their defaults.
 */
using System;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	static class TooltipStyle
	{
		internal static String Font { get; set; }
		internal static int FontSize { get; set; }
		internal static Color FontColor { get; set; }
		internal static Color BorderColor { get; set; }
		internal static int BorderWidth { get; set; }
		internal static Color FillColor { get; set; }
	}
	
	public class SetTooltipStyleCommand : CommandBase
	{
		private readonly String _stFont;
		private readonly ushort _usFontSize;
		private readonly uint _uiFontColor;
		private readonly uint _uiBorderColor;
		private readonly uint _uiBorderWidth;
		private readonly uint _uiFillColor;
		
		public SetTooltipStyleCommand()
		{
		}
		
		public SetTooltipStyleCommand(ReadHelper rh)
		{
			ushort fontNameLength = rh.ReadWord();
			// Wire order: name length, name, font color, font size, border color, border width,
			// fill color. Font color comes before size.
			_stFont = rh.ReadString(fontNameLength, Encoding.Default);
			_uiFontColor = rh.ReadDWord();
			_usFontSize = rh.ReadWord();
			_uiBorderColor = rh.ReadDWord();
			_uiBorderWidth = rh.ReadDWord();
			_uiFillColor = rh.ReadDWord();
		}
		
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			TooltipStyle.Font = _stFont;
			TooltipStyle.FontSize = _usFontSize;
			// The stored DWORD colors are turned into Color values by ReadHelper.FromDWord.
			TooltipStyle.FontColor = ReadHelper.FromDWord(_uiFontColor);
			TooltipStyle.BorderColor = ReadHelper.FromDWord(_uiBorderColor);
			TooltipStyle.BorderWidth = (int) _uiBorderWidth;
			TooltipStyle.FillColor = ReadHelper.FromDWord(_uiFillColor);
		}
		
		public override string ToString()
		{
			return "SetTooltipStyleCommand";
		}
	}
	
}
