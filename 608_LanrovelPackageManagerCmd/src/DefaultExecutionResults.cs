/*
 * Gathers the general return codes the tool reports. Each public static ExecuteResult field pairs
 * a negative number, which Program returns as the process exit code, with a message. The
 * ExecutionResults property finds these fields by reflection for the usage text.
 */
namespace Lanrovel.PackageManagerCmd
{
	using System.Collections.Generic;

	using Lanrovel.Commands.PackageManagement;

	static class DefaultExecutionResults
	{
		/// <summary>
		/// Collects every ExecuteResult held in a static field of this class. The usage text
		/// prints these as the general return values.
		/// </summary>
		public static IEnumerable<ExecuteResult> ExecutionResults
		{
			get
			{
				List<ExecuteResult> executeResults = new List<ExecuteResult>();

				// GetFields with no flags returns only public fields, so a result held in a
				// private field would not be listed; the property itself is not a field and is not
				// picked up.
				foreach (System.Reflection.FieldInfo x in typeof(DefaultExecutionResults).GetFields())
				{
					ExecuteResult executeResult = x.GetValue(null) as ExecuteResult;
					if (executeResult != null)
					{
						executeResults.Add(executeResult);
					}
				}

				return executeResults;
			}
		}

		/// <summary>
		/// Adding another public static ExecuteResult here is enough to have it shown under Return
		/// values.
		/// </summary>
		public static ExecuteResult MissingStartArguments = new ExecuteResult(-1, "Missing or incorrect start argument", null);
		public static ExecuteResult SystemManagerFailed = new ExecuteResult(-90, "Initializing SystemManager failed", null);
		public static ExecuteResult ArgumentsIncorrect = new ExecuteResult(-91, "Arguments incorrect", null);
		public static ExecuteResult FileNotFound = new ExecuteResult(-92, "File or directory does not exists: {0}", null);
		public static ExecuteResult ZipFileNotFound = new ExecuteResult(-100, "Zip file does not exist: {0}", null);
		public static ExecuteResult FolderNotFound = new ExecuteResult(-101, "Folder does not exist: {0}", null);
		public static ExecuteResult DirectoryNotFound = new ExecuteResult(-102, "Directory does not exist: {0}", null);
		public static ExecuteResult OnlyFileNotFound = new ExecuteResult(-103, "File does not exist: {0}", null);
		public static ExecuteResult UnknownError = new ExecuteResult(-98, "Unknown error", null);
		public static ExecuteResult SystemInstallationIncorrect = new ExecuteResult(-99, "Installation of Lanrovel.PackageManagerCmd incorrect", null);
    }
}
