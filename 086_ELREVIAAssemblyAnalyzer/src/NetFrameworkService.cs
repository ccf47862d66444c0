namespace ELREVIA.InstallerSupport
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Tells whether an assembly belongs to the .NET Framework: it is signed with one of the
	/// framework's public keys and a file of its name lies in the runtime's folder.
	/// </summary>
	public static class NetFrameworkService
	{
		private static readonly string[] s_frameworkKeyTokens =
		{
			"b77a5c561934e089", "b03f5f7f11d50a3a", "31bf3856ad364e35", "cc7b13ffcd2ddd51", "7cec85d7bea7798e"
		};

		public static bool IsNetFrameworkAssembly(AssemblyName name)
		{
			byte[] token = name?.GetPublicKeyToken();
			if (token == null || token.Length == 0)
				return false;
			string stToken = BitConverter.ToString(token).Replace("-", "").ToLowerInvariant();
			if (!s_frameworkKeyTokens.Contains(stToken))
				return false;
			string stRuntimeFolder = RuntimeEnvironment.GetRuntimeDirectory();
			return File.Exists(Path.Combine(stRuntimeFolder, name.Name + ".dll"))
				|| File.Exists(Path.Combine(stRuntimeFolder, "Facades", name.Name + ".dll"));
		}
	}
}
