using System;
using System.IO;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Contracts
{
    public static class SafetyEnvironment
	{
		/// <summary>Return the directory of the safety parameter editor, null if the assembly location cannot be determined</summary>
		public static DirectoryInfo SafetyParameterEditorDirectory
		{
			get
			{
				// CodeBase is a file URI; UriBuilder yields its path part, which stays
				// percent-escaped, so spaces arrive as %20 until unescaped.
				var uri = new UriBuilder(typeof(SafetyEnvironment).Assembly.CodeBase);
				var assemblyLocation = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
				// GetDirectoryName returns null for a root path; then no editor directory is
				// given.
				return assemblyLocation == null ? null : new DirectoryInfo(Path.Combine(assemblyLocation, "SafetyEditor"));
			}
		}
	}
}
