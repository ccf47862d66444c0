using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface to set and get informations for visu-string settings in a visu project
    /// </summary>
    [ReleasedInterface]
	public interface IVisualProjectSettingsProvider
    {
		/// <summary>
		/// Gets or sets a value indicating whether to use unicode.
		/// </summary>
		/// <value><c>true</c> if [use unicode]; otherwise, <c>false</c>.</value>
		bool UseUnicode { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to use property handling.
		/// </summary>
		/// <value><c>true</c> if [use property handling]; otherwise, <c>false</c>.</value>
		bool UsePropertyHandling { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use any direct visu overlay capabilities (UseOverlay of _VisuType settings)
        /// </summary>
        /// <value><c>true</c> if [UseOverlay]; otherwise, <c>false</c>.</value>
        bool UseOverlay { get; set; }
    }

    /// <exclude/>
    /// <summary>
    /// Interface to set and get informations for visu-string settings in a visu project
    /// </summary>
    [ReleasedInterface]
	public interface IVisualProjectSettingsProvider2 : IVisualProjectSettingsProvider
	{
        /// <summary>
        /// Defines whether to use the implicit checks for visualization POUs
        /// </summary>
        /// <value><c>true</c> if [UseImplicitCheckForVisu]; otherwise, <c>false</c>.</value>
        bool ImplicitChecksForVisualizationPOUs { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface to set and get informations for visu-string settings in a visu project
	/// </summary>
    [ReleasedInterface]
	public interface IVisualProjectSettingsProvider3 : IVisualProjectSettingsProvider2
	{
		/// <summary>
		/// Generates UTF-8 encoded STs if true
		/// It doesn't make sense to use this if AllowCodePageCharsOnly == true (default)
		/// </summary>
		bool UseUtf8Encoding { get; }
	}
}
