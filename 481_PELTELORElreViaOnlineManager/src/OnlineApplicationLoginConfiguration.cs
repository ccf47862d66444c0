using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Default implementation of the <see cref="IOnlineApplicationLoginConfiguration"/> interface
	/// </summary>
	public class OnlineApplicationLoginConfiguration : IOnlineApplicationLoginConfiguration
	{
		/// <summary>
		/// Gets or sets the client modes to use
		/// </summary>
		/// <value>
		/// The client modes the client should supported during login
		/// </value>
		public ApplicationLoginClientModes ClientModes { get; set; }
	}
}
