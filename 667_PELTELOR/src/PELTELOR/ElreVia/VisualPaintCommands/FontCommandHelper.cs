/*
 * Maps text flag words to drawing settings: font style bits are passed through to
 * TextPropertiesService, and alignment bits in a ushort choose a Windows Forms horizontal
 * alignment.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	internal abstract class FontCommandHelper
	{
        public enum VerticalAlignmentFlags : ushort
        {
            Top = 0x0000,
            Center = 0x0004,
            Bottom = 0x0008
        }

        public enum HorizontalAlignmentFlags : ushort
        {
            Left = 0x0000,
            Center = 0x0001,
            Right = 0x0002
        }

		#region static methods

        public static FontStyle GetFontFlags(uint dwFlags, ref FontStyleFlags additionalFontStyle)
		{
			return TextPropertiesService.DetermineFontStyleStatic( dwFlags, ref additionalFontStyle );
		}

		public static System.Windows.Forms.HorizontalAlignment GetTextAlignment( ushort usAlign )
		{
			// Right is tested before Center, so a value with both bits set, such as 0x0003, gives
			// Right, and a value with neither bit set, such as 0x0008, gives Left.
			if( (usAlign & (ushort) HorizontalAlignmentFlags.Right) != 0 )
			{
				return System.Windows.Forms.HorizontalAlignment.Right;
			}
			else if( (usAlign & (ushort) HorizontalAlignmentFlags.Center) != 0 )
			{
				return System.Windows.Forms.HorizontalAlignment.Center;
			}
			else
			{
				return System.Windows.Forms.HorizontalAlignment.Left;
			}
		}

		#endregion
	}
}
