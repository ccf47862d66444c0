namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides methods to retrieve further supported features of
	/// Components that have a registered target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider10
		: IAvailableTargetConstraintsProvider9
		, IAvailableTargetConstraintsProvider8
		, IAvailableTargetConstraintsProvider7
		, IAvailableTargetConstraintsProvider6
		, IAvailableTargetConstraintsProvider5
		, IAvailableTargetConstraintsProvider4
		, IAvailableTargetConstraintsProvider3
		, IAvailableTargetConstraintsProvider2
		, IAvailableTargetConstraintsProvider
		, IAvailableTargetProvider
	{
		/// <summary>
		/// Returns a value indicating if the RoundRect radius is configurable.
		/// </summary>
		bool ConfigurableRoundRectRadius 
		{
			// Each numbered interface repeats all earlier versions in its base list, so one cast
			// reaches every member.
			get;
		}
		
	}
}
