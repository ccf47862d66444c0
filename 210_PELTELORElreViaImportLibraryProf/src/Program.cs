/*
 * Command-line tool that takes exactly two subjects, a repository folder and a profile file,
 * imports the profile into that repository through LibraryProfileManager, and prints each stored
 * entry. It returns 0 on success and 1 for a bad command line, a missing folder or file, or any
 * exception during the import.
 */
using System;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ImportLibraryProfile
{
	class Program
	{
		static int Main(string[] args)
		{
			System.Console.WriteLine(System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttribute<System.Reflection.AssemblyTitleAttribute>().Title);
			System.Console.WriteLine(System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttribute<System.Reflection.AssemblyCopyrightAttribute>().Copyright);
			System.Console.WriteLine();

			//
			// check command line
			//

			CommandLine cmdLine = new CommandLine();

			// Any count other than two prints the usage text and exits with 1.
			if (cmdLine.Subjects.Length != 2)
			{
				System.Console.WriteLine("ERROR:");
				System.Console.WriteLine("Invalid command line specification.");
				System.Console.WriteLine();
				System.Console.WriteLine("USAGE:");
				System.Console.WriteLine("ImportLibraryProfile <repos-path> <profile-path>");
				System.Console.WriteLine("   <repos-path>   The absolute path to the library repository folder");
				System.Console.WriteLine("   <profile-path> The absolute path to the library profile to be imported");
				System.Console.WriteLine();

				return 1;
			}

			string stReposFolder = cmdLine.Subjects[0];
			string stProfile	 = cmdLine.Subjects[1];

			System.Console.WriteLine("Repository folder: " + stReposFolder);
			System.Console.WriteLine("Library profile:   " + stProfile);
			System.Console.WriteLine();

			//
			// check arguments
			//

			if (!Directory.Exists(stReposFolder))
			{
				System.Console.WriteLine("ERROR:");
				System.Console.WriteLine("Repository folder does not exist.");
				System.Console.WriteLine();

				return 1;
			}

			// The profile's existence is checked up front so a missing file gets its own message
			// rather than an exception.
			if (!File.Exists(stProfile))
			{
				System.Console.WriteLine("ERROR:");
				System.Console.WriteLine("Profile does not exist.");
				System.Console.WriteLine();

				return 1;
			}

			//
			// start real import
			//

			try
			{
				// The constructor already loads any existing repository profile, so the import
				// merges into it.
				LibraryProfileManager repos = new LibraryProfileManager(stReposFolder);

				LibraryProfileEntry[] entries, defaultResolutionEntries;
				LibraryProfileBlacklist blacklist;

				using (Stream stream = File.OpenRead(stProfile))
					repos.Import(stream, null, out entries, out defaultResolutionEntries, out blacklist);

				// The count covers only stored entries, which with no handler is every parsed
				// entry; blacklist names are not counted.
				System.Console.WriteLine("Successfully imported " + (entries.Length + defaultResolutionEntries.Length) + " profile entries:");
				foreach (LibraryProfileEntry entry in entries)
				{
					System.Console.WriteLine();
					System.Console.WriteLine("Placeholder name: " + entry.PlaceholderName);
					System.Console.WriteLine("Compiler version: " + ((entry.CompilerVersion != null) && (entry.CompilerVersion != NULL_VERSION) ? entry.CompilerVersion.ToString() : "<none>"));
					System.Console.WriteLine("Group name:       " + (entry.GroupName != null ? entry.GroupName : "<none>"));
					System.Console.WriteLine("Resolution:       " + entry.Resolution);
				}
				foreach (LibraryProfileEntry entry in defaultResolutionEntries)
				{
					System.Console.WriteLine();
					System.Console.WriteLine("(Default resolution)");
					System.Console.WriteLine("Placeholder name: " + entry.PlaceholderName);
					System.Console.WriteLine("Compiler version: " + ((entry.CompilerVersion != null) && (entry.CompilerVersion != NULL_VERSION) ? entry.CompilerVersion.ToString() : "<none>"));
					System.Console.WriteLine("Group name:       " + (entry.GroupName != null ? entry.GroupName : "<none>"));
					System.Console.WriteLine("Resolution:       " + entry.Resolution);
				}
				System.Console.WriteLine();

				return 0;
			}
			catch (Exception e)
			{
				// Any failure, such as malformed XML or an unwritable profile file, is reported by
				// its message with exit code 1.
				System.Console.WriteLine("ERROR:");
				System.Console.WriteLine(e.Message);
				System.Console.WriteLine();

				return 1;
			}
		}

		/// <summary>
		/// Mirrors the manager's no-version marker, which is private there.
		/// </summary>
		static readonly Version NULL_VERSION = new Version(0, 0, 0, 0);
	}
}
