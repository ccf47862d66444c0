using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// View for a font picker.
	/// Refers to <see cref="PELTELOR.ElreVia.VisualElem.FontPicker"/>.
	/// </summary>
	[ReleasedInterface]
	public interface IFontPicker
	{
		/// <summary>
		/// Initializes the specified available fonts.
		/// </summary>
		/// <param name="availableFonts">The available fonts.</param>
		void Initialize(System.Collections.Generic.IEnumerable<INamedFontDescription> availableFonts);

		/// <summary>
		/// Gets or sets the explicit font selection.
		/// Selection can be null, if the 'global fonts' will be used.
		/// </summary>
		/// <value>The explicit font selection.</value>
		IFontDescription ExplicitFontSelection { get; set; }

		/// <summary>
		/// Gets or sets the font selection from available fonts.
		/// Selection can be null, if the 'global fonts' will be used.
		/// </summary>
		/// <value>The font selection.</value>
		INamedFontDescription NamedFontSelection { get; set; }

		/// <summary>
		/// Event occurs if selection has changed.
		/// </summary>
		event EventHandler SelectedFontChanged;
	}

	/// <summary>
	/// Font picker with more features
	/// </summary>
	[ReleasedInterface]
	public interface IFontPicker2 : IFontPicker
	{
		/// <summary>
		/// Gets or sets the text for font picker element hint text
		/// </summary>
		/// <value>
		/// The text for font picker element hint text.
		/// </value>
		string ToolTip { get; set; }
	}
}
