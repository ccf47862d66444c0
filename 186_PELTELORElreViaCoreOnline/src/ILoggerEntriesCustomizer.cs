using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides the "customization" for logger entries
	/// </summary>
	[ReleasedInterface()]
	public interface ILoggerEntriesCustomizer
	{
		/// <summary>
		/// Returns the customizations that apply to the given device identification.
		/// </summary>
		LoggerEntriesCustomizations GetScope(IDeviceIdentification ident);
		/// <summary>
		/// Returns the log info text after customization for display.
		/// </summary>
		string GetLogInfoCustomization(string stLogInfo);
	}
}
