using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides a value based on the type of online instrumentation.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineInstrumentationProvider
	{
		/// <summary>
		/// What data holds and what is returned both depend on type.
		/// </summary>
		object GetInstrumentedValue(OnlineInstrumentationType type, object data);
	}
}
