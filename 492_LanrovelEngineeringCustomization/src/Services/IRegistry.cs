using Microsoft.Win32;

namespace Lanrovel.Engineering.Customization.Contracts.Services
{
	/// <summary>
	/// Provides access information about the registry.
	/// </summary>
	public interface IRegistry
	{
		/// <summary>
		/// Gets a value indicating the registry key of the currently installed Engineering Tools from the registry.
		/// </summary>
		RegistryKey GetRegistryKeyFromToolRegistration();

		/// <summary>
		/// Gets a value indicating the registry key from the provided path.
		/// </summary>
		RegistryKey GetRegistryKeyFromToolRegistration(string path);
	}
}
