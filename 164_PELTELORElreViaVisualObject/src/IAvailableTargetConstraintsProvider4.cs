namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	/// <summary>
	/// Provides methods to retrieve further supported features of
	/// Components that have a registered target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider4
		:IAvailableTargetConstraintsProvider3
		,IAvailableTargetConstraintsProvider2
		,IAvailableTargetConstraintsProvider
		,IAvailableTargetProvider
	{
		/// <summary>
		///	Returns true if gradient fill is supported by the target
		/// </summary>
		bool SupportGradientFill 
		{
			// Added in version 4; only providers implementing this interface or a later one report
			// gradient fill.
			get;
		}
    }
}
