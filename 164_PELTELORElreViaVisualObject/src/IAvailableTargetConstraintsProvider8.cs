namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides methods to retrieve further supported features of the target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider8
		:IAvailableTargetConstraintsProvider7
		,IAvailableTargetConstraintsProvider6
		,IAvailableTargetConstraintsProvider5
		,IAvailableTargetConstraintsProvider4
		,IAvailableTargetConstraintsProvider3
		,IAvailableTargetConstraintsProvider2
		,IAvailableTargetConstraintsProvider
		,IAvailableTargetProvider
	{
		/// <summary>
		/// Returns whether the target supports real paint commands.
		/// </summary>
		bool SupportRealPaintCommands 
		{
			// Added in version 8; callers must cast to this interface or a later one to query real
			// paint commands.
			get;
		}
	}
}
