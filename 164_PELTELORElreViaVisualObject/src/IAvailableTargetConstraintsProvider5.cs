namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	/// <summary>
	/// Provides methods to retrieve further supported features of
	/// Components that have a registered target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider5
		:IAvailableTargetConstraintsProvider4
		,IAvailableTargetConstraintsProvider3
		,IAvailableTargetConstraintsProvider2
		,IAvailableTargetConstraintsProvider
		,IAvailableTargetProvider
	{
		/// <summary>
		/// Returns whether or not the device supports button image position.
		/// </summary>
		bool SupportButtonImagePosition 
		{
			// Added in version 5; older provider interfaces have no way to report button image
			// position support.
			get;
		}
    }
}
