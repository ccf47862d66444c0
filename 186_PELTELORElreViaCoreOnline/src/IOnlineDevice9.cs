using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// <see cref="IOnlineDevice"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDevice9 : IOnlineDevice8
	{
		/// <summary>
		/// Allows to obtain service handler for using the Shell PLC command.
		/// </summary>
		/// <returns>
		/// Returns the PLCShellServiceHandler object.
		/// </returns>
		IPLCShellServiceHandler CreatePLCShellServiceHandler();

		/// <summary>
		/// Provides information on the maximum size of the service buffer of the target device for creating reading or writing services.
		/// </summary>
		/// <remarks>
		/// This property can be used to calculate the possible in- and output data size of a services to the PLC
		/// So the UserManagement, AdvancedServices and file transfer services use this information.
		/// </remarks>
		int CommunicationBufferSize { get; }
	}
}
