namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides methods to retrieve further supported features of the Target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider7
		:IAvailableTargetConstraintsProvider6
		,IAvailableTargetConstraintsProvider5
		,IAvailableTargetConstraintsProvider4
		,IAvailableTargetConstraintsProvider3
		,IAvailableTargetConstraintsProvider2
		,IAvailableTargetConstraintsProvider
		,IAvailableTargetProvider
	{
		/// <summary>
		/// Returns whether or not semi transparent drawing is possible.
		/// </summary>
		bool SupportSemiTransparentDrawing 
		{
			// Version 7 adds four members here, including the default for transferring SVG and
			// converted images.
			get;
		}
		
		/// <summary>
		/// Returns a string containing the additional visualization elements supported by the target.
		/// </summary>
		string AdditionalAvailableTargetVisualElements
		{
			get;
		}
		
		/// <summary>
		/// Returns whether or not SVG is fully supported.
		/// </summary>
		bool SVGFullSupported 
		{
			get;
		}

	/// <exclude />
		bool TransferSvgAndConvertedImagesDefaultValue { get; }
	}
}
