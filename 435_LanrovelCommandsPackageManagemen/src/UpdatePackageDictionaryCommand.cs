using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanrovel.Commands.PackageManagement
{
	/// <summary>
	/// Command to search for *.lpk files in a directory and add them to a package dictionary.
	/// </summary>
	[Export(typeof(Command))]
	public class UpdatePackageDictionaryCommand : Command
	{
		private const int UpdateFailure = 2000;

		/// <summary>
		/// Initialize the command.
		/// </summary>
		public UpdatePackageDictionaryCommand()
		{
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="packageDictionaryFile">File info object to the package dictionary file.</param>
		public UpdatePackageDictionaryCommand(FileInfo packageDictionaryFile)
		{
			PackageDictionaryFile = packageDictionaryFile;
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="packageDictionaryFile">File info object to the package dictionary file.</param>
		/// <param name="packagesDirectory">Package directory to use.</param>
		public UpdatePackageDictionaryCommand(FileInfo packageDictionaryFile, DirectoryInfo packagesDirectory)
		{
			PackageDictionaryFile = packageDictionaryFile;
			PackagesDirectory = packagesDirectory;
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="packageDictionaryFile">File info object to the package dictionary file.</param>
		/// <param name="packageFiles">Collection of FileInfo object to the package files.</param>
		public UpdatePackageDictionaryCommand(FileInfo packageDictionaryFile, IEnumerable<FileInfo> packageFiles)
		{
			PackageDictionaryFile = packageDictionaryFile;
			PackageFiles = packageFiles;
		}

		/// <summary>
		/// Initialize the command.
		/// </summary>
		/// <param name="packageDictionaryFile">File info object to the package dictionary file.</param>
		/// <param name="packageFiles">Collection of FileInfo object to the package files.</param>
		/// <param name="filePattern">Regex file patter for the *.lpk files.</param>
		public UpdatePackageDictionaryCommand(FileInfo packageDictionaryFile, IEnumerable<FileInfo> packageFiles, string filePattern)
		{
			PackageDictionaryFile = packageDictionaryFile;
			PackageFiles = packageFiles;
			FilePattern = filePattern;
		}

		/// <summary>File info object to the package dictionary file.</summary>
		public FileInfo PackageDictionaryFile { get; set; }

		/// <summary>The directory to search for package files.</summary>
		public DirectoryInfo PackagesDirectory { get; set; }

		/// <summary>Regex file pattern to filter file names.</summary>
		public string FilePattern { get; set; }

		/// <summary>Package files to include to package dictionary</summary>
		public IEnumerable<FileInfo> PackageFiles { get; set; }

		/// <summary>
		/// Formatted display name of the command for UI.
		/// </summary>
		public override string DisplayName
		{
			get { return Lanrovel.Commands.PackageManagement.Properties.Resources.UpdatePackageDictionary; }
		}

		/// <summary>
		/// Search *.lpk in a directory and add them to a package dictionary.
		/// </summary>
		/// <returns>Execution result with newly updated package dictionary.</returns>
		public override ExecuteResult Execute()
		{
			// The dictionary file is required in every mode; its directory is also the source
			// folder when neither a directory nor a file list is given.
			if (PackageDictionaryFile == null)
				return new ExecuteResult(100, "Package dictionary file");

			try
			{
				var packageRepository = Engineering.SystemManager.GetService<Engineering.PackageManagement.Contracts.Services.IPackageRepository>();

				PackageDictionary packageDictionary;

				// With no directory and no file list, the whole folder holding the dictionary file
				// is scanned by the repository service.
				if (PackagesDirectory == null && PackageFiles == null)
					packageDictionary = packageRepository.UpdateDictionaryFromFolder(PackageDictionaryFile.Directory);
				else
				{
					List<FileInfo> packageFileInfos = new List<FileInfo>();

					// An explicit file list takes precedence over PackagesDirectory when both are
					// set.
					if (PackageFiles != null)
					{
						foreach (var file in PackageFiles)
						{
							// A null FilePattern accepts every file; the pattern is matched
							// against the file name only, not the full path, and a new Regex is
							// built for each file.
							if (FilePattern == null || new Regex(FilePattern).IsMatch(file.Name))
								packageFileInfos.Add(file);
						}
					}
					else
					{
						// FilePattern is not applied to files found in PackagesDirectory; only the
						// *.lpk search filter limits them.
						packageFileInfos.AddRange(GetPackageFiles(PackagesDirectory));
					}
					// The count may be zero, for example when the pattern matches no file or the
					// directory does not exist; the update still runs with an empty list.
					WriteCommandDetail("{0} package files will be include into the dictionary.", packageFileInfos.Count());

					packageDictionary = packageRepository.UpdateDictionary(PackageDictionaryFile, packageFileInfos);
				}

				WriteCommandDetail("Dictionary {0} saved ({1} packages)", PackageDictionaryFile.Name, packageDictionary.PackageManifests.Count());
				return new ExecuteResult(packageDictionary);
			}
			catch (Exception exp)
			{
				// Any failure, including a missing repository service or an invalid regex pattern,
				// ends here and is reported as UpdateFailure with the exception attached.
				Logger.WriteError("Unknown error: {0}", new object[] { exp.ToString() });
				return new ExecuteResult(UpdateFailure, "Update of package dictionary failed", null, exp);
			}
		}

		/// <summary>
		/// Search for package (lpk) files.
		/// </summary>
		/// <param name="packagesDirectory">The package directory to search.</param>
		/// <returns>Collection of package (lpk) files.</returns>
		private IEnumerable<FileInfo> GetPackageFiles(DirectoryInfo packagesDirectory)
		{
			List<FileInfo> drameTroFiles = new List<FileInfo>();

			// A missing or null directory yields an empty list rather than an exception;
			// subfolders are searched as well.
			if ((packagesDirectory != null) && packagesDirectory.Exists)
				drameTroFiles.AddRange(packagesDirectory.GetFiles("*.lpk", SearchOption.AllDirectories));

			return drameTroFiles;
		}
	}
}
