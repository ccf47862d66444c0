using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using PELTELOR.ElreVia.IPMCLI;

namespace _3S.ElreVia.IPMCLI
{
	class IPMCLI
	{
        /// <summary>
        /// Entry point.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [STAThread]
        static int Main(string[] args)
        {
            // The whole command line after the executable name is searched as one string, so
            // options are found by text rather than by position in args.
            string innerArgs = CommandLineWithoutExeName;
            // With no bootstrap file option this is the outer, non-elevated call. It creates the
            // bootstrap file and relaunches itself. When the option is present, this process is
            // the relaunched one and hands its arguments to Foo.InnerMain.
            if (string.IsNullOrEmpty(GetOptionValue(innerArgs, "bootstrapfile")))
            {
                return ExecuteSelfCall();
            }
            else
            {
                return Foo.InnerMain(args);
            }
        }

        /// <summary>
        /// Starts the elevated process and copies the files listed in the bootstrap file afterwards.
        /// </summary>
        /// <returns>Exit code of the elevated process.</returns>
        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
        private static int ExecuteSelfCall()
        {
            // The bootstrap file is the only channel back from the elevated process, which writes
            // the list of files to copy into it. CreateTempFile can return null after ten name
            // collisions.
            string bootstrapFile = CreateTempFile();
            int exitCode = 0;
            // Initialised empty so that the finally block can read its length even when an early
            // return or exception happens before the file is read.
            string[] filesToCopy = new string[0];

            try
            {
                string innerArgs = CommandLineWithoutExeName;
                string callingProcessIdString = GetOptionValue(innerArgs, "callingProcessId");
                string additionalFolder = GetOptionValue(innerArgs, "additionalfolder") ?? GetOptionValue(innerArgs, "af");
                // The id stays -1 only when the option is absent or empty. int.TryParse sets it to
                // 0 when the text does not parse, and the running-process check then still runs.
                int callingProcessId = -1;
                if (!string.IsNullOrEmpty(callingProcessIdString))
                    int.TryParse(callingProcessIdString, out callingProcessId);

                ResourceManager resourceManager = new ResourceManager(typeof(Strings));
                string elevatedStarterArguments = RebuildArgs(innerArgs, bootstrapFile);
                if (elevatedStarterArguments == null)
                {
                    return 1;
                }
                else if (callingProcessId != -1 && CheckForRunningProcesses(callingProcessId, resourceManager))
                {
                    return 1;
                }

                ProcessStartInfo psi = new ProcessStartInfo()
                {
                    Verb = "runas",
                    FileName = Process.GetCurrentProcess().MainModule.FileName,
                    Arguments = elevatedStarterArguments,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                Process process = Process.Start(psi);
                // Standard output and standard error are drained on separate tasks while the
                // process runs. This keeps a full pipe buffer from stalling the child before
                // WaitForExit returns.
                Task redirectOutputTask = new Task(() => RedirectOutput(process.StandardOutput));
                Task redirectErrorTask = new Task(() => RedirectOutput(process.StandardError));

                redirectOutputTask.Start();
                redirectErrorTask.Start();

                process.WaitForExit();
                exitCode = process.ExitCode;

                string reason = string.Empty;
                // Each line may hold several ';'-separated entries, and all entries are flattened
                // into one array. Even indices are sources and the following odd index is the
                // destination. For example, "a.dll;C:\x\a.dll" gives [a.dll, C:\x\a.dll].
                filesToCopy = File.ReadAllLines(bootstrapFile).SelectMany(line => line.Split(new char[] { ';' })).ToArray();

                // An empty file gives zero entries and passes, meaning there is nothing to copy. A
                // single entry is also accepted, and any other odd count is rejected.
                if (filesToCopy.Length % 2 != 0 && filesToCopy.Length != 1) // Check if filelist is balanced. An empty file is also ok in case we only have to start the program
                {
                    Console.WriteLine(resourceManager.GetString("BootStrapInfoCorrupted"));
                    reason = "Unbalanced Bootstrap File:" + File.ReadAllText(bootstrapFile);
                    CreateCorruptionFile(additionalFolder, reason);
                    return 1;
                }

                int i = 0;
                string destinationFile = string.Empty;

                try
                {
                    // Steps two entries at a time, so source i always pairs with destination i+1.
                    for (i = 0; i < filesToCopy.Length; i += 2)
                    {
                        // Empty sources and entries starting with "::" are skipped, so they are
                        // not copied here.
                        if (!string.IsNullOrEmpty(filesToCopy[i]) && !filesToCopy[i].StartsWith("::"))
                        {
                            destinationFile = filesToCopy[i + 1];
                            // The destination folder is created first because File.Copy does not
                            // create missing directories.
                            Directory.CreateDirectory(Path.GetDirectoryName(filesToCopy[i + 1]));
                            RobustFileOverwrite(filesToCopy[i], destinationFile);
                        }
                    }
                }
                catch(Exception ex)
                {
                    // destinationFile names the last pair attempted, which is the one that failed.
                    reason = "Exception occurred while overwriting file at: " + destinationFile + ex.Message;
                    reason = reason + Environment.NewLine + "Callstack: " + Environment.NewLine + ex.StackTrace;
                    Console.WriteLine("FileCopyException: " + reason);
                    CreateCorruptionFile(additionalFolder, reason);
                    return 2;
                }

                // Each listed destination must exist after the copy. This includes destinations of
                // skipped pairs.
                if (!ValidateInstallation(filesToCopy, out reason))
                {
                    CreateCorruptionFile(additionalFolder, reason);
                    return 3;
                }

                return exitCode;
            }
            finally
            {
                // The bootstrap file is removed on every exit path, including early returns and
                // exceptions.
                DeleteFiles(bootstrapFile);

                // Start the process without parameters in order to start setup shortcut
                if (filesToCopy.Length - 1 > 0)
                {
                    Process.Start(new ProcessStartInfo()
                    {
                        Verb = "runas",
                        FileName = Process.GetCurrentProcess().MainModule.FileName,
                        Arguments = "-cldi=\"false\"",
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardError = true,
                        RedirectStandardOutput = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    }).WaitForExit();
                }

            }
        }

        private static void RedirectOutput(StreamReader outReader)
        {
            while (!outReader.EndOfStream)
            {
                Console.Out.WriteLine(outReader.ReadLine());
            }
        }

        /// <summary>
        /// Overwrites a source file to a destination. Tries to overwrite several times in order to avoid a file lock which is released after
        /// it has been unloaded. Sometimes files are still locked for some short moment.
        /// </summary>
        /// <param name="sourcePath">A valid path to an existing source file.</param>
        /// <param name="destPath">A path where the file shall be copied to.</param>
        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
        private static void RobustFileOverwrite(string sourcePath, string destPath)
        {
            // Copying a file onto itself is skipped. The comparison ignores case, so paths
            // differing only in letter case count as the same.
            if (sourcePath.Equals(destPath, StringComparison.InvariantCultureIgnoreCase))
                return;

            Exception lastException = null;
            // Up to 15 attempts with a 50 ms pause after each IOException, about 750 ms of waiting
            // in total. Other exception types are not retried and propagate at once.
            for (int i = 0; i < 15; ++i)
            {
                try
                {
                    File.Copy(sourcePath, destPath, true);
                }
                catch (IOException iOException)
                {
                    lastException = iOException;
                    System.Threading.Thread.Sleep(50);
                    continue;
                }
                return;
            }

            // Reached only when every attempt threw, so the last IOException is rethrown to the
            // caller.
            if (lastException != null)
                throw lastException;
        }

        /// <summary>
        /// Reads the value of an commandline option.
        /// </summary>
        /// <param name="args">Commandline without mainexe name.</param>
        /// <param name="stOption">Option without the commandline option marker "-","/".</param>
        /// <returns>The value without quotes or null.</returns>
        private static string GetOptionValue(string args, string stOption)
        {
            string stResult;
            // "--" is tested before "-" because "-name" is also a substring of "--name". Matching
            // is by plain Contains, so the first occurrence anywhere in the string wins.
            if (args.Contains("--" + stOption))
            {
                stResult = "--" + stOption;
            }
            else if (args.Contains("-" + stOption))
            {
                stResult = "-" + stOption;
            }
            else if (args.Contains("/" + stOption))
            {
                stResult = "/" + stOption;
            }
            else
            {
                return null;
            }

            if (!string.IsNullOrEmpty(args))
            {
                // index points just past the option name. index+1 skips one separator character
                // such as '=' or a space. For -bootstrapfile="C:\t\x", the '"' is seen at index+1
                // and the value starts after it.
                int index = args.IndexOf(stResult) + stResult.Length;
                char[] endChars;
                string checkArgs;
                if (args.ElementAt(index + 1) == '"' || args.ElementAt(index + 1) == '\'')
                {
                    checkArgs = args.Substring(index + 2);
                    // A quoted value ends at the next quote of either kind. An unquoted value ends
                    // at the next space or at the end of the string.
                    endChars = new char[] { '"', '\'' };
                }
                else
                {
                    checkArgs = args.Substring(index + 1);
                    endChars = new char[] { ' ' };
                }

                // If checkArgs is empty the loop never runs and null is returned, the same as for
                // a missing option.
                for (int i = 0; i < checkArgs.Length; ++i)
                {
                    if (endChars.Contains(checkArgs.ElementAt(i)))
                    {
                        return checkArgs.Substring(0, i);
                    }
                    else if (i == checkArgs.Length - 1)
                    {
                        return checkArgs;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Tries to read the command line parameter part after the main exe.
        /// </summary>
        private static string CommandLineWithoutExeName
        {
            get
            {
                string commandLine = Environment.CommandLine;
                if (string.IsNullOrEmpty(commandLine))
                {
                    return string.Empty;
                }

                int mainExeStringEnd = -1;
                // A quoted executable path ends at its matching quote. An unquoted one ends at the
                // first space. With no arguments, no end is found and an empty string is returned.
                switch (commandLine[0])
                {
                    case '"':
                        mainExeStringEnd = commandLine.IndexOf('\"', 1);
                        break;
                    case '\'':
                        mainExeStringEnd = commandLine.IndexOf('\'', 1);
                        break;
                    default:
                        mainExeStringEnd = commandLine.IndexOf(' ', 1);
                        break;
                }

                if (mainExeStringEnd < 0 || mainExeStringEnd >= commandLine.Length)
                {
                    return string.Empty;
                }

                // For a quoted path, the returned text starts with the space that follows the
                // closing quote.
                return commandLine.Substring(mainExeStringEnd + 1);
            }
        }

        /// <summary>
        /// Deletes files if they exist.
        /// </summary>
        /// <param name="filePaths">Paths of files to delete.</param>
        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
        private static void DeleteFiles(params string[] filePaths)
        {
            foreach (string file in filePaths)
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// This method logs the latest corruption for future analysis.
        /// </summary>
        /// <param name="additionalFolder"></param>
        /// <param name="reason">Reason for the corruption.</param>
        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
        private static void CreateCorruptionFile(string additionalFolder, string reason)
        {
            // A timestamp is added to the reason so that repeated failures appended to the same
            // log can be told apart.
            reason = reason + Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + reason;
            string path;
            if (string.IsNullOrEmpty(additionalFolder))
            {
                // Without an additional folder, the log is written next to this executable under
                // the fixed name "Corrupted".
                path = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "Corrupted");
            }
            else
            {
                path = Path.Combine(additionalFolder, "Corrupted");
            }
            // An existing log is appended to, so earlier failures are kept.
            if (!File.Exists(path))
            {
                File.WriteAllText(path, reason);
            }
            else
            {
                File.AppendAllText(path, Environment.NewLine + reason);
            }
        }

        /// <summary>
        /// Creates an empty temporary file with a random name.
        /// </summary>
        /// <returns>Path of the temp file.</returns>
        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
        private static string CreateTempFile()
        {
            string fileName = null;
            // Up to ten random names are tried. An existing name is discarded so that another file
            // is never reused, and null is returned if all ten collide.
            for (int i = 0; i < 10 && fileName == null; ++i)
            {
                fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                if (!File.Exists(fileName))
                {
                    // The file is created empty at once, so the name is taken before the elevated
                    // process writes to it.
                    File.Create(fileName).Dispose();
                }
                else
                {
                    fileName = null;
                }
            }
            return fileName;
        }

        /// <summary>
        /// Since elevated process does not have a common standard input and output, we create a bootstrap file where we 
        /// co-change our arguments.
        /// </summary>
        /// <param name="args">The arguments without the main executable name.</param>
        /// <param name="bootstrapFile">Path to the bootstrap file.</param>
        /// <returns>The new arguments.</returns>
        private static string RebuildArgs(string args, string bootstrapFile)
        {
            StringBuilder rebuild = new StringBuilder();
            rebuild.Append(args);
            // The path is quoted so that a temp path containing spaces is read back whole by
            // GetOptionValue.
            rebuild.Append(" -bootstrapfile=\"" + bootstrapFile + "\"");
            return rebuild.ToString();
        }

        /// <summary>
        /// Checks after copy that every file is existing.
        /// </summary>
        /// <param name="filesToCopy">Files which should exist.</param>
        /// <param name="reason">The output of the validation.</param>
        /// <returns>True if no files are missing.</returns>
        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
        private static bool ValidateInstallation(string[] filesToCopy, out string reason)
        {
            reason = string.Empty;
            // Only odd indices are checked, because those are the destinations.
            for (int i = 1; i < filesToCopy.Length; i += 2)
            {
                if (!File.Exists(filesToCopy[i]))
                {
                    reason = "Validation failed. The file '" + filesToCopy[i] + "' is required, however it is not existing.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if any of the installed processes are used.
        /// </summary>
        /// <param name="callingProcessId">Value of the commandline option callingprocessid, which should be checked also.</param>
        /// <param name="resourceManager">To get texts of the setup user interface.</param>
        /// <returns>True if there are running installed processes other than this one and the calling one.</returns>
        private static bool CheckForRunningProcesses(int callingProcessId, ResourceManager resourceManager)
        {
            // Only executables in this program's own folder count as suite programs. Path equality
            // is a case-sensitive string compare.
            string[] installedExes = Directory.GetFiles(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "*.exe");
            IList<string> runningInstalledExes = new List<string>();
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    foreach (string installedExe in installedExes)
                    {
                        // This process and the calling process are excluded, since both are
                        // expected to be running during the install.
                        if (process.MainModule.FileName == installedExe && process.Id != Process.GetCurrentProcess().Id && process.Id != callingProcessId)
                            runningInstalledExes.Add(process.ProcessName);
                    }
                }
                catch (Win32Exception)
                {
                    //Some processes will throw win32 exception if calling processmainfilename (access denied).
                }
                catch (InvalidOperationException)
                {
                    // Could happen if process has ended meanwhile we check it here.
                }
            }

            // Any match prints the blocking program names and stops the install before elevation.
            if (runningInstalledExes.Count == 0)
            {
                return false;
            }
            else
            {
                Console.WriteLine(resourceManager.GetString("ProcessBlockedInstallation"));
                foreach (string stExe in runningInstalledExes)
                {
                    Console.WriteLine("- " + stExe);
                }

                return true;
            }
        }
	}
}
