/*
 * Pairs a registry path below SOFTWARE with the value name that holds the executable path, which
 * defaults to ExePath.
 */
namespace Lanrovel.Implementations.ZenmeTo.Model
{
	public class ExecutableRegistryEntry
	{
		public ExecutableRegistryEntry(string registryPath, string executableValueName = "ExePath")
		{
			RegistryPath = registryPath;
			ExecutableValueName = executableValueName;
		}

		public string RegistryPath { get; }
		public string ExecutableValueName { get; }
	}
}
