using System;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Creator interface for elements of type <see cref="VisualElemEnum.Frame"/>.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IFrameCreator : IVisualElemCreator
                                   , IClippingElementCreator
								   , IScalingElementCreator
								   , IRectangularElementCreator
								   , IBorderedElementCreator
								   , ITextElementCreator
								   , IAnimatedElementCreator
								   , IAnimatedTextElementCreator
								   , IAnimatedBorderedElementCreator
                                   , IAnimatedColoredElementCreator
    {
        /// <summary>
        /// Returns the animation visualization of a frame.
        /// </summary>
        /// <value>Visualization name</value>
        string[] ContainedVisualizations {get;}

        /// <summary>
        /// Sets the frames visualizations
        /// </summary>
        /// <param name="stsNewVisus">An array of visualization names</param>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="gdUsingApplication">Guid of owner to use visualization</param>
        void SetContainedVisualizations(string[] stsNewVisus, int nProjectHandle, Guid gdUsingApplication);
        /// <summary>
        /// Sets the parameter for a frame visualization.
        /// </summary>
        /// <param name="stVisuName">Frame visualization name</param>
        /// <param name="stParameterName">Name of parameter to set</param>
        /// <param name="stValue">Value for parameter</param>
        void SetVisualizationParameter(string stVisuName, string stParameterName, string stValue);
    }

    /// <summary>
    /// Adds switch-frame selection on top of the frame's list of contained visualizations.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IFrameCreator2 : IFrameCreator
    {
        /// <summary>
        /// Gets or sets the switchframe variable name, which determines which animation visualization is used.
        /// Value values = 0 .. (visualizationcount - 1) result in displaying the visualization
        /// with the respective index in the animationvisualizations listproperty;
        /// every other value will disable the frame as a whole
        /// </summary>
        /// <value>Visualization name</value>
        string SwitchFrameVariable { get; set; }            
    }
}
