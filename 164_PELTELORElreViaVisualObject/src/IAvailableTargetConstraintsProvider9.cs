namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides methods to retrieve further supported features of the target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider9
		:IAvailableTargetConstraintsProvider8
		,IAvailableTargetConstraintsProvider7
		,IAvailableTargetConstraintsProvider6
		,IAvailableTargetConstraintsProvider5
		,IAvailableTargetConstraintsProvider4
		,IAvailableTargetConstraintsProvider3
		,IAvailableTargetConstraintsProvider2
		,IAvailableTargetConstraintsProvider
		,IAvailableTargetProvider
	{
		/// <summary>
		/// Returns true if the target supports anti aliasing per single element.
		/// </summary>
		bool TargetvisualizationAntialiasingPerSingleElement 
		{
			// Added in version 9; anti-aliasing per single element can only be queried through
			// this interface or a later one.
			get;
		}
	}
}
