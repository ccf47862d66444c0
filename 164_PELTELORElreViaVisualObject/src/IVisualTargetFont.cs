using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Provides interface to a device defined font
    /// </summary>
    [ReleasedInterface]
    public interface IVisualTargetFont
    {
        /// <summary>
        /// Gets the name of the target font.
        /// </summary>
        /// <value>The name of the target font.</value>
        string FontName { get; }

        /// <summary>
        /// Gets the name of the windows matching font.
        /// </summary>
        /// <value>The name of the windows matching font.</value>
        string WindowsMatchingFontName { get; }

        /// <summary>
        /// Gets the sizes as comma separated list of integer.
        /// </summary>
        /// <value>The sizes.</value>
        string Sizes { get; }

        /// <summary>
        /// Gets the styles as comma separated list of integer.
        /// </summary>
        /// <value>The styles.</value>
        string Styles { get; }
    }

    /// <exclude/>
    /// <summary>
    /// Provides interface to a device defined font including styles bold
    /// </summary>
    [ReleasedInterface]
    public interface IVisualTargetFont2 : IVisualTargetFont
    {
        /// <summary>
        /// Gets the name of the windows matching font for font weight light.
        /// </summary>
        /// <value>The name of the windows matching font <c>Light</c></value>
        string WindowsMatchingFontNameLight { get; }

        /// <summary>
        /// Gets the name of the windows matching font for font weight medium.
        /// </summary>
        /// <value>The name of the windows matching font <c>Medium</c></value>
        string WindowsMatchingFontNameMedium { get; }

        /// <summary>
        /// Gets the name of the windows matching font for font weight black.
        /// </summary>
        /// <value>The name of the windows matching font <c>Black</c></value>
        string WindowsMatchingFontNameBlack { get; }
	}
	
	/// <exclude/>
	/// <summary>
	/// Provides interface to a device defined font including character sets and the hint for effects
	/// </summary>
    [ReleasedInterface]
	public interface IVisualTargetFont3 : IVisualTargetFont2
	{
		/// <summary>
		/// Gets the font's character sets.
		/// May be null only until RT V4.3 since it is a character set feature introduced with RT V4.3.
		/// </summary>
		/// <returns> CharacterSets IEnumerable </returns>
		IEnumerable<ICharacterSet> CharacterSets { get; }

		/// <summary>
		/// Gets the font preview dialog's ShowCharacterSets flag.
		/// </summary>
		/// <returns> ShowCharacterSets flag </returns>
		bool ShowCharacterSets { get; }

		/// <summary>
		/// Gets the font preview dialog's ShowEffects flag.
		/// </summary>
		/// <returns> ShowEffects flag </returns>
		bool ShowEffects { get; }
	}

	/// <summary>
	/// An IEnumerable of IVisualTargetFont
	/// </summary>
    [ReleasedInterface]
	public interface IVisualTargetFonts
    {
        /// <summary>
        /// Gets the target fonts.
        /// </summary>
        /// <value>The target fonts.</value>
        IVisualTargetFont[] TargetFonts { get; }
    }
}
