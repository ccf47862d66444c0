/*
 * Adds one read-only string, InteriorRotationElements, to the target provider contract it extends.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider 
		: IAvailableTargetProvider
	{
		/// <exclude/>
		string InteriorRotationElements { 
			get;
		}
		
	}
}
