using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Datatype for OnlineUIServices events (<see cref="IOnlineUIServices2.AfterLogin"/> and <see cref="IOnlineUIServices2.AfterLogout"/>)</summary>
	[ReleasedClass]
	public class OnlineUIServicesEventArgs : EventArgs {
		/// <summary>
		/// Set once in the constructor; the class offers no way to change it.
		/// </summary>
		private Guid _onlineApplicationGuid;

		/// <summary>
		/// Initializes a new instance of the OnlineUIServicesEventArgs class</summary>
		/// <param name="onlineApplicationGuid">Guid of the online application</param>
		public OnlineUIServicesEventArgs (Guid onlineApplicationGuid) : base() {
			// Handlers of both AfterLogin and AfterLogout read this guid to see which online
			// application changed.
			_onlineApplicationGuid = onlineApplicationGuid;
		}

		/// <summary>
		/// Guid of the online application</summary>
		public Guid OnlineApplicationGuid {
			get {return _onlineApplicationGuid;}
		}
	}
}
