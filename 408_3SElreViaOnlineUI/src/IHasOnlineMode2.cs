using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Implemented if a document has online modes (debug, diagnose, etc.).</summary>
	[ReleasedInterface]
	public interface IHasOnlineMode2 : IHasOnlineMode
	{
		/// <summary>
		/// Callback: Time critical operation does not perform any output except output to the error list.
		/// Also called for execution of commands.</summary>
		/// <returns>True to indicate the object calls other time critical operations.</returns>
		bool NotifyOnly();
	}
}
