namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Indicates that the ElementIDs of TargetVisu or WebVisu Elements were automatically corrected
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IElementIdsAutomaticallyCorrected
	{
		/// <summary>
		/// Indicates that the ElementIDs of TargetVisu or WebVisu Elements were automatically corrected
		/// </summary>
		bool ElementIdsAutomaticallyCorrected 
		{ 
			// Settable, so the flag can be raised when the element IDs were corrected.
			get; 
			set; 
		}
	}
}
