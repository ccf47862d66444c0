namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides methods to retrieve further supported features of
	/// Components that have a registered target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider3
		:IAvailableTargetConstraintsProvider2
		,IAvailableTargetConstraintsProvider
		,IAvailableTargetProvider
	{
		/// <exclude/>
		string InverseAvailableTargetVisualElements 
		{
      		// Comes alongside the available and not-available element strings of
      		// IAvailableTargetConstraintsProvider2.
      		get;
		}
    }
}
