using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Describes extended Online application interface to ontain application information
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication10 : IOnlineApplication9
	{
		/// <summary>
		/// Read extended application information from the controller
		/// </summary>		
		IOnlineApplicationInfo ReadApplicationInfo();
	}
}
