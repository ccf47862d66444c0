namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Interface providing element properties to fill classes.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IFilledElementCreator
    {
        #region Properties
        /// <summary>
        /// Gets or sets the fill attributes.
        /// </summary>
        /// <value>The fill attributes.</value>
        VisuEnumBrushStyle FillAttributes { get; set; }
        #endregion
    }   
}
