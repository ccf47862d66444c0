using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Content of an element font.
	/// </summary>
	[ReleasedInterface]
	public interface IFontDesc : IGenericObject
	{
		/// <summary>
		/// Gets or sets the name of the font.
		/// </summary>
		/// <value>The name of the font.</value>
		String Name { get; set; }


		/// <summary>
		/// Gets or sets the size of the font.
		/// </summary>
		/// <value>The size of the font.</value>
		Single Size { get; set; }
	}
	

	/// <summary>
	/// Content of an element font.
	/// </summary>
	[ReleasedInterface]
	public interface IFontDesc2 : IFontDesc
	{
		/// <summary>
		/// Gets or sets the flags.
		/// </summary>
		/// <value>The control code containing bold and italic flag.</value>
		UInt32 Flags { get; set; }
	}
	
	/// <summary>
	/// The content of a PELTELOR.ElreVia.VisualElem.FontPicker.
	/// </summary>
	[ReleasedInterface]
	public interface IFontDescription
	{
		/// <summary>
		/// Gets the name of selected font.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; }

		/// <summary>
		/// Gets the style of the font.
		/// </summary>
		/// <value>The style.</value>
		System.Drawing.FontStyle Style { get; }

		/// <summary>
		/// Gets the font size.
		/// </summary>
		/// <value>The size.</value>
		int Size { get; }

		/// <summary>
		/// Gets the color of the font.
		/// </summary>
		/// <value>The color.</value>
		object Color { get; }
	}
	

	/// <summary>
	/// The content of a PELTELOR.ElreVia.VisualElem.FontPicker.
	/// </summary>
	[ReleasedInterface]
	public interface IFontDescription2 : IFontDescription
	{
		/// <summary>
		/// Sets the color fo the font.
		/// </summary>
		/// <param name="objColor">Font style.</param>
		void SetColor(object objColor);

		/// <summary>
		/// Sets the font properties.
		/// </summary>
		/// <param name="stFontName">Name of the font.</param>
		/// <param name="fontstyle">The font style.</param>
		/// <param name="iFontSize">Size of the font.</param>
		void SetFontProperties(string stFontName, System.Drawing.FontStyle fontstyle, int iFontSize);
	}
	

	/// <summary>
	/// The content of a PELTELOR.ElreVia.VisualElem.FontPicker.
	/// </summary>
	[ReleasedInterface]
	public interface IFontDescription3 : IFontDescription2
	{
		/// <summary>
		/// Gets or sets the double size.
		/// </summary>
		/// <value>The size.</value>
		double DoubleFontSize { get; set; }		
	}

	/// <summary>
	/// Font description
	/// </summary>
	[ReleasedInterface]
	public interface IFontDescription4 : IFontDescription3
	{
		/// <summary>
		/// Gets the localized name of the font for display in style editor.
		/// </summary>
		/// <value>
		/// Localized name of the font.
		/// </value>
		string DisplayName { get; }
	}
}
