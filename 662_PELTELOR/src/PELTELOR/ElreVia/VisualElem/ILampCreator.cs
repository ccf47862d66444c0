namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Creator interface of image elements.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface ILampCreator : IBooleanElementCreator
								  , IScalingElementCreator
								  , IVisualElemCreator
	{
		/// <summary>
		/// Gets or sets the identifier of the background image.
		/// </summary>
		/// <value>
		/// The identifier of the image edit control or <see langword="null"/>
		/// if no background image is to use.
		/// </value>
		VisuEnumBackgroundImage BackgroundImage{ get; set; }
	}
}
