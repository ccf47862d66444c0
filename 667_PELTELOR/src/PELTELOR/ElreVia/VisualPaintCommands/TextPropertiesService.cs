/*
 * Turns packed flag words into GDI+ text settings: DetermineStringFormatStatic builds a
 * StringFormat from alignment and ellipsis bits, and DetermineFontStyleStatic builds a FontStyle
 * while reporting extra styles through a ref argument. The instance methods implement
 * ITextPropertiesService by calling these statics.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{EE8E55F8-7453-465a-91B1-D65E9D19FA43}")]
	public class TextPropertiesService : ITextPropertiesService
	{
		#region ITextPropertiesService Members

		public System.Drawing.StringFormat DetermineStringFormat(uint dwAlignmentCombination)
		{
			return TextPropertiesService.DetermineStringFormatStatic( dwAlignmentCombination );
		}

		public System.Drawing.FontStyle DetermineFontStyle(uint dwFlags)
		{
			// The interface cannot return the sub/superscript extras, so they are collected in a
			// throwaway variable and dropped.
			FontStyleFlags dummy = (FontStyleFlags) 0;
			return TextPropertiesService.DetermineFontStyleStatic( dwFlags, ref dummy );
		}

		#endregion

		#region static methods

		/// <summary>
		/// For example, 0x0005 sets the center bit (0x0001) and the vertical center bit (0x0004)
		/// with 0x0010 clear, which gives Center/Center alignment, NoWrap and no trimming; 0x0003
		/// gives Far, because the right bit is tested first.
		/// </summary>
		public static System.Drawing.StringFormat DetermineStringFormatStatic( uint dwAlignmentCombination )
		{
			System.Drawing.StringFormat result = null;

			// Bit 0x0010 only chooses the trimming; text is NoWrap in both branches.
			if( (dwAlignmentCombination & 0x0010) == 0x0000 )
			{
				result = new System.Drawing.StringFormat( System.Drawing.StringFormatFlags.NoWrap );
				result.Trimming = System.Drawing.StringTrimming.None;
			}
			else
			{
				result = new System.Drawing.StringFormat( System.Drawing.StringFormatFlags.NoWrap );
				result.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;				
			}

			// DT_LEFT is default alignment
			if( (dwAlignmentCombination & 0x0002) != 0x0000 )
			{
				// DT_RIGHT specified
				result.Alignment = System.Drawing.StringAlignment.Far;
			}
			else if( (dwAlignmentCombination & 0x0001) != 0x0000 )
			{
				// DT_CENTER specified
				result.Alignment = System.Drawing.StringAlignment.Center;
			}
			else
			{
				// alignment to left specified or default
				result.Alignment = System.Drawing.StringAlignment.Near;
			}

			// DT_TOP is default alignment
			if( (dwAlignmentCombination & 0x0008) != 0x0000 )
			{
				// DT_BOTTOM specified
				result.LineAlignment = System.Drawing.StringAlignment.Far;
			}
			else if( (dwAlignmentCombination & 0x0004) != 0x0000 )
			{
				// DT_VCENTER specified
				result.LineAlignment = System.Drawing.StringAlignment.Center;
			}
			else
			{
				// alignment to top specified or default
				result.LineAlignment = System.Drawing.StringAlignment.Near;
			}

			// This check runs after the 0x0010 choice, so 0x0200 turns ellipsis trimming on even
			// when 0x0010 is clear.
			if( (dwAlignmentCombination & 0x0200) != 0x0000 ) // DT_END_ELLIPSIS
				result.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;

			if( (dwAlignmentCombination & 0x0100) != 0x0000 ) // DT_PATH_ELLIPSIS
			{
				// Assigning FormatFlags replaces NoWrap instead of adding to it, so with 0x0100
				// set the text may wrap and only whole lines are shown.
				result.FormatFlags = System.Drawing.StringFormatFlags.LineLimit;
				result.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			}

			float[] tabStops = new float[] { 50.0f, 50.0f };
			result.SetTabStops( 0.0f, tabStops );

			return result;
		}

		public static System.Drawing.FontStyle DetermineFontStyleStatic( uint dwFlags, ref FontStyleFlags additionalFontStyle )
		{
			System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;

			// Each bit maps on its own, so 0x0003 gives Bold | Italic; bits 0x10, 0x20 and 0x40
			// leave the returned style alone and are OR'd into additionalFontStyle, which keeps
			// any flags the caller had already set.
			if( (dwFlags & 0x00000002) != 0 ) // bold
				result |= System.Drawing.FontStyle.Bold;

			if( (dwFlags & 0x00000001) != 0 ) // italic
				result |= System.Drawing.FontStyle.Italic;

			if( (dwFlags & 0x00000004) != 0 ) // underline
				result |= System.Drawing.FontStyle.Underline;

			if( (dwFlags & 0x00000008) != 0 ) // strike out
				result |= System.Drawing.FontStyle.Strikeout;

			if( (dwFlags & 0x00000010) != 0 ) // sub-script
                additionalFontStyle = additionalFontStyle | FontStyleFlags.SubScript;

			if( (dwFlags & 0x00000020) != 0 ) // super-script
                additionalFontStyle = additionalFontStyle | FontStyleFlags.SuperScript;

			if( (dwFlags & 0x00000040) != 0 ) // line-height depends on font size
                additionalFontStyle = additionalFontStyle | FontStyleFlags.LineHeightDependOnFontSize;

			return result;
		}

		#endregion
	}
}
