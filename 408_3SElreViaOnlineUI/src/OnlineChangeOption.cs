using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Provides online change option enums.
	/// </summary>
	public enum OnlineChangeOption
	{
		/// <summary>
        /// If any APPLICATION is running, the download is not performed
		/// </summary>
		[ReleasedEnumMember]
		Never = 0,
		/// <summary>
        /// If any APPLICATION is running, it tries an online change
		/// </summary>
		[ReleasedEnumMember]
		Try = 1, 
		/// <summary>
        /// If any APPLICATION is running, it tries an online change. In case of error, the APPLICATION is stopped and started cold.
		/// </summary>
		[ReleasedEnumMember]
		Force = 2,
		/// <summary>
        /// If any APPLICATION is running, it tries an online change. In case of error, the APPLICATION isn't stopped.
		/// </summary>
		[ReleasedEnumMember]
		Keep = 3,
	}
}
