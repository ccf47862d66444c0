using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Implemented if a document has online modes (debug, diagnose, etc.).</summary>
	[ReleasedInterface]
	public interface IHasOnlineMode
	{
		/// <summary>
		/// OnlineState of document</summary>
		OnlineState OnlineState {
			// OnlineState is a struct, so the getter returns a copy; changing a field of it does
			// not change the document.
			get;
			set;
		}

		/// <summary>
		/// Callback; method may show a user interface to make a online state selection
		/// </summary>
		/// <param name="uiServices">OnlineUIServices interface</param>
		/// <param name="onlineState">OnlineState, output parameter</param>
		/// <returns>True if the OnlineState has been changed.</returns>
		bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState);

	}
}
