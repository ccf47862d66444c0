using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Extends online states for use with flow control.
    /// </summary>
	[ReleasedInterface]
	public interface IHasOnlineMode3 : IHasOnlineMode2
	{
		/// <summary>
        /// Indicates wether flow control is enabled.
		/// </summary>
		bool FlowControlEnabled {
			// Also settable, so callers may switch flow control on or off.
			get;
			set;
		}
	}
}
