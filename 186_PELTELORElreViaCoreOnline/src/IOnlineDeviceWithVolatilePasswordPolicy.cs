using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides access to the password policy settings of the runtime system.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDeviceWithVolatilePasswordPolicy
	{
		/// <summary>
		/// Whether the runtime system has password policy settings.
		/// </summary>
		bool HasRuntimePasswordPolicySettings { get; }

		/// <summary>
		/// The password policy settings of the runtime system.
		/// </summary>
		RuntimePasswordPolicySettings RuntimePasswordPolicySettings { get; }
	}
}
