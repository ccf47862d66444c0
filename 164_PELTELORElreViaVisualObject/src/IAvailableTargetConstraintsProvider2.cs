namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides methods to retrieve further supported features of
	/// Components that have a registered target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider2
		:IAvailableTargetConstraintsProvider
		, IAvailableTargetProvider
	{
		/// <exclude/>
	    IVisualTargetFonts TargetFonts 
		{
			// Fonts and colors the target offers come back as objects, while element lists below
			// are plain strings.
			get;
		}
		
		/// <exclude/>
	    IVisualTargetColors TargetColors 
		{
			get;
		}
		
		/// <exclude/>
		string AvailableTargetVisualElements 
		{
      		get;
		}
		
		/// <exclude/>
		string NotAvailableTargetVisualElements 
		{
			get;
		}
		
		/// <exclude/>
		[System.Obsolete("Please use IAvailableTargetConstraintsProvider6.AllSupportedImageFormats instead")]
		string TargetImageFormats 
		{
			// Kept for compatibility; newer code reads image formats as a sequence from
			// IAvailableTargetConstraintsProvider6.
			get;
		}
		
		/// <exclude/>
		int MaxNumOfVisualizations
		{
			get;
		}
		
		/// <exclude/>
		int MaxNumOfElementsPerVisualization
		{
			get;
		}
    }
}
