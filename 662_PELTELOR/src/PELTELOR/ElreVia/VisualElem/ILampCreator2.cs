namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Creator interface of image elements.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface ILampCreator2 : ILampCreator
								  , IBooleanElementCreator
								  , IScalingElementCreator
								  , IVisualElemCreator
                                  , IRectangularElementCreator
    {
        /// <summary>
        /// Gets or sets the position of the "bulb" relative to the element point of origin.
        /// </summary>
        /// <value>The element's position.</value>
        System.Drawing.Rectangle Position { get; set; }
    }
}
