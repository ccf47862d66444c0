namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides methods to retrieve further supported features of
	/// Components that have a registered target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider11
		: IAvailableTargetConstraintsProvider10
		, IAvailableTargetConstraintsProvider9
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
		/// Returns true if the overlay supported by this device does not support flipping the whole page
		/// </summary>
		bool DeviceSupportsOnlyOverlay
		{
			// Added in version 11; callers holding an older provider interface cannot see this
			// flag or GeneralPropertySupport.
			get;
		}
		/// <summary>
		/// Returns whether the general Properties section with background, off and on value shall be visible at all only with no Templiko element
		/// </summary>
		bool GeneralPropertySupport
		{
			get;
		}
	}
}
