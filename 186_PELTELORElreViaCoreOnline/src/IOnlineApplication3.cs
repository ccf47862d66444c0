using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication3 : IOnlineApplication2
	{
		/// <summary>
		/// Creates the whole boot application on the device
		/// </summary>
		void CreateBootProject();
		
	}
}
