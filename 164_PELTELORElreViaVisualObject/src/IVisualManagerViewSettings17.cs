using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 17 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings17 : IVisualManagerViewSettings16
	{
        #region requiring Runtime V3.5.6 or higher
        /// <summary>
        /// Background image path relative to the project folder (with path delimiters "/")
        /// </summary>
        string BackImage{ get; set; }
        /// <summary>
        /// Top offset of image in visu container area.
        /// </summary>
		int BackImageTop { get; set; }
        /// <summary>
        /// Left offset of image in visu container area.
        /// </summary>
		int BackImageLeft { get; set; }
        /// <summary>
        /// Bottom offset of image in visu container area. Used for vertical tiling and 
        /// vertical outside fit.
        /// </summary>
        int BackImageBot { get; set; }
        /// <summary>
        /// Right offset of image in visu container area. Used for horizontal tiling and 
        /// horizontal outside fit.
        /// </summary>
        int BackImageRight { get; set; }
        /// <summary>
        /// Activate warning for inside fitting of image ratio: if image ratio != visu container area
        /// ratio and BackImageWarning: log message. 
        /// Can be overwritten for individual images in target visu editor.
        /// </summary>
        bool BackImageWarning { get; set; }
        /// <summary>
        /// Activate limitation of image dimension to 16384x16384 or available GPU memory if smaller.
        /// Can be overwritten for individual images in target visu editor.
        /// </summary>
        bool BackImageLimit { get; set; }
        #endregion
	}
}
