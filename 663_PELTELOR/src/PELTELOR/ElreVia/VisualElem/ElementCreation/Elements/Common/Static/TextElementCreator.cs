/*
 * Abstract base for text element creators. Public setters and two SetFont overloads record the
 * text, tooltip, alignments and font in private fields, and the override of
 * SetVisualElementMembers copies every recorded value into a GenericVisualElem. Strings and fonts
 * count as recorded when they are not null, and the two alignment enums count when they are not
 * negative, since both start at -1. Both SetFont overloads target the same font member path.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// Code shared between all text element creators.
	/// </summary>
	internal abstract class TextElementCreator : AbstractVisualElemCreator, ITextElementCreator2
	{
		#region internal members
		/// <summary>
		/// Sets all members in the visual element passed as parameter to the values specified in the this
		/// creator.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (this._stText != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticTexts.pstText",
					this._stText);
			}
			if (this._stTooltip != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_StaticTexts.pstToolTip", this._stTooltip);
			}
			// The alignment fields start at -1, so this test skips them until a setter assigns a
			// value; the value is then written as its ToString text.
			if (0 <= (int)this._horizontalAlignment)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pStaticTextProperties..HorizontalAlignment", this._horizontalAlignment.ToString());
			}
			if (0 <= (int)this._verticalAlignment)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pStaticTextProperties..VerticalAlignment", this._verticalAlignment.ToString());
			}
			// _fontColor only matters together with _font, since SetFont(Font, Color) assigns both
			// at once; a null font leaves the font member unwritten.
			if (this._font != null)
			{
				AbstractVisualElemCreator.SetFont(genericVisualElem,
					"m_pStaticTextProperties..Font", this._font, this._fontColor);
			}
			// When both overloads have been used, the style font is written after the plain font,
			// to the same path.
			if (this._styleColoredFont != null)
			{
				AbstractVisualElemCreator.SetFont(genericVisualElem,
					"m_pStaticTextProperties..Font", this._styleColoredFont);
			}
		}
		#endregion
		#region setter methods to be exposed in the API
		public string Text
		{
			set
			{
				this._stText = value;
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string Tooltip
		{
			set
			{
				this._stTooltip = value;
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public VisuEnumHorizontalAlignment HorizontalAlignment
		{
			set
			{
				this._horizontalAlignment = value;
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public VisuEnumVerticalAlignment VerticalAlignment
		{
			set
			{
				this._verticalAlignment = value;
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		#endregion
		#region methods with parameters of type Font
		/// <summary>
		/// A later call replaces the earlier font and colour. This overload does not clear a style
		/// font set through the other overload, so both stay recorded.
		/// </summary>
		public void SetFont(Font font, Color color)
		{
			this._font = font;
			this._fontColor = color;
		}
		#endregion
		#region methods with parameters of type INamedStyle
		/// <summary>
		/// Sets the font with which the text is drawn.
		/// </summary>
		/// <param name="styleFont"> The font to be set. </param>
		public void SetFont(INamedStyleFont styleFont)
		{
			this._styleColoredFont = styleFont;
		}
		#endregion

		#region private member variables
		private string _stText;
		private string _stTooltip;
		private Font _font;
		private Color _fontColor;
		private INamedStyleFont _styleColoredFont;
		private VisuEnumHorizontalAlignment _horizontalAlignment = (VisuEnumHorizontalAlignment)(-1);
		private VisuEnumVerticalAlignment _verticalAlignment = (VisuEnumVerticalAlignment)(-1);
		#endregion
	}
}
