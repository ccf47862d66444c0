namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Creator interface of image elements.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IImageCreator : IVisualElemCreator
                                   , IBitmapElementCreator
                                   , IClippingElementCreator
								   , IScalingElementCreator
								   , IRectangularElementCreator
                                   , ITextElementCreator
                                   , IBorderedElementCreator
                                   , IAnimatedElementCreator
								   , IAnimatedRectangularElementCreator
								   , IAnimatedTextElementCreator
								   , IAnimatedBorderedElementCreator
                                   , IAnimatedColoredElementCreator
								   , IAnimatedBitmapElementCreator
    {
        /// <summary>
        /// Gets or sets the transparency state.
        /// Affected by the <see cref="TransparentColor"/> property.
        /// </summary>
        /// <value>
        /// <c>true</c> if transparent; otherwise, <c>false</c>.
        /// </value>        
		bool Transparent { get; set; }

        /// <summary>
        /// Gets or sets the transparent color.
        /// </summary>
        /// <value>
        /// The color used for transparency or <c>null</c> if no individual color is used.
        /// </value>
		System.Drawing.Color TransparentColor { get; set; }
    }
}
