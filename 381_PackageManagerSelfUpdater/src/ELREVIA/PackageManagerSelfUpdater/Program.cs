/*
 * Command-line entry point that installs a .package into an installation root. It validates the
 * arguments, makes a private temp folder, parses the options and checks that this process's
 * bitness matches ELREVIA.exe in the common folder. If it is not already running from the common
 * folder in a shadow-copying AppDomain, it reruns itself there and exits with that run's exit
 * code, so the remaining steps run only inside that domain. There it waits for executables from
 * the common folder to stop, then hands the package to Updater, which first reads it and then
 * installs it. Errors set exit code 1, and the temp folder is deleted on the way out.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using _PackageManagerSelfUpdater.Properties;
using System.Diagnostics.CodeAnalysis;

namespace ELREVIA.PackageManagerSelfUpdater
{
    public static class Program
    {
        #region Argument constants
        /// <summary>
        /// Options follow the two positional arguments as name/value pairs; --help is honoured only
        /// as the sole argument.
        /// </summary>
        private const string COMMONFOLDEROPTION = "--common";
        private const string PLUGINSFOLDEROPTION = "--plugins";
        private const string PROFILESFOLDEROPTION = "--profiles";
        private const string PLUGINCACHEOPTION = "--plugincache";
        private const string HELPOPTION = "--help";
        #endregion

        #region Folder/File constants
        /// <summary>
        /// Default common folder name under the root when --common is not given; ELREVIA.exe inside
        /// it decides the target bitness.
        /// </summary>
        private const string FOLDER_COMMON = "Common";
        private const string FILE_ELREVIA_EXE = "ELREVIA.exe";
        #endregion

        #region Static Fields
        /// <summary>
        /// State shared by the steps of Main; each AppDomain holds its own copies of static fields,
        /// so the relaunched run fills them again from the same arguments.
        /// </summary>
        private static Updater _updater;
        /// <summary>
        /// Random folder under the system temp path, null until CreateTempFolder assigns it, which
        /// the cleanup in Main relies on.
        /// </summary>
        private static string _stTempFolder;
        private static bool _isTargetX64;
        private static string _rootFolder;
        /// <summary>
        /// The relative folders and the cache path stay null when their option is absent, and
        /// Updater receives them as they are.
        /// </summary>
        private static string _relativeCommonFolder;
        private static string _relativePluginsFolder;
        private static string _relativeProfilesFolder;
        private static string _customPlugInCachePath;
        /// <summary>
        /// Root combined with the relative common folder, or with Common by default; used for the
        /// architecture check, the relaunch base and the process scan.
        /// </summary>
        private static string _commonFolder;
        #endregion

        public static void Main(string[] args)
        {
            try
            {
                // With more than one argument, --help is not special: option parsing rejects it as
                // unknown or as missing its value.
                if (args.Length == 1 && args[0] == HELPOPTION)
                {
                    Console.WriteLine(Strings.Help);
                    return;
                }
                // Arguments are validated before anything is created on disk; Initialize may end
                // the process through the relaunch, so the lines after it then run only in the
                // relaunched domain.
                CheckArguments(args);
                CreateTempFolder();
                Initialize(args);
                // Blocks until no executable from the common folder is running, or until the user
                // answers N.
                WaitForRunningProcessesToFinish();

                // The Updater constructor connects to the component manager and initializes the
                // plug-in cache; GetPackageInfo must run before Install because it fills the
                // manifest lists and extracts the archive into the temp folder.
                _updater = new Updater(_rootFolder, _relativeCommonFolder, _relativePluginsFolder, _relativeProfilesFolder, _customPlugInCachePath, _stTempFolder, _isTargetX64);
                _updater.GetPackageInfo(args[0]);
                _updater.Install();
            }
            catch (Exception e)
            {
                // Every failure ends here and is reported through the process exit code set here.
                Console.Error.WriteLine(string.Format(Strings.SomethingWentWrong, e.Message));
                Environment.ExitCode = 1;
            }
            finally
            {
                // The null and existence checks cover failures that happen before the folder was
                // created, such as in CheckArguments.
                if (_stTempFolder != null && Directory.Exists(_stTempFolder))
                {
                    Directory.Delete(_stTempFolder, true);
                }
            }
        }

        #region Private Methods
        private static void Initialize(string[] args)
        {
            // The positional arguments are the package path (args[0], read later by Main) and the
            // root folder; CheckArguments has already ensured both exist.
            _rootFolder = args[1];

            if (args.Length > 2)
            {
                // Options are read in pairs from index 2. Example: pkg.package C:\Root --common
                // Shared puts the common folder at C:\Root\Shared. A trailing name with no value,
                // or a value starting with --, throws MissingParameterValue. A repeated option
                // keeps its last value.
                for (int i = 2; i < args.Length; i += 2)
                {
                    if (i + 1 == args.Length || args[i + 1].StartsWith("--"))
                    {
                        throw new ArgumentException(string.Format(Strings.MissingParameterValue, args[i]));
                    }
                    switch (args[i])
                    {
                        case COMMONFOLDEROPTION:
                            _relativeCommonFolder = args[i + 1];
                            break;
                        case PLUGINSFOLDEROPTION:
                            _relativePluginsFolder = args[i + 1];
                            break;
                        case PROFILESFOLDEROPTION:
                            _relativeProfilesFolder = args[i + 1];
                            break;
                        case PLUGINCACHEOPTION:
                            _customPlugInCachePath = args[i + 1];
                            break;
                        default:
                            throw new ArgumentException(string.Format(Strings.UnknownParameter, args[i]));
                    }
                }
            }

            // The null-coalescing falls back to the Common folder when --common is absent.
            _commonFolder = Path.Combine(_rootFolder, _relativeCommonFolder ?? FOLDER_COMMON);
            // The architecture check runs before the relaunch, so a mismatch fails without
            // creating a domain.
            CheckArchitecture();
            AdjustAppDomain(args);
        }

        private static void CheckArguments(string[] args)
        {
            // At least the package path and the root folder are needed.
            if (args.Length < 2)
            {
                throw new ArgumentException(Strings.MissingArguments);
            }

            // The .package suffix test is case-sensitive, so X.PACKAGE is rejected.
            if (!File.Exists(args[0]) || !Path.GetFileName(args[0]).EndsWith(".package"))
            {
                throw new ArgumentException(string.Format(Strings.PackageInvalid, args[0]));
            }

            if (!Directory.Exists(args[1]))
            {
                throw new ArgumentException(string.Format(Strings.RootDirectoryInvalid, args[1]));
            }
        }

        private static void CheckArchitecture()
        {
            // The target's bitness is read from ELREVIA.exe in the common folder; a missing file
            // throws here.
            _isTargetX64 = PlatformUtils.Is64BitExecutable(Path.Combine(_commonFolder, FILE_ELREVIA_EXE));
            bool is64BitProcess = Environment.Is64BitProcess;

            // The message receives the target's architecture first and the process's second, e.g.
            // x64 then x86 for a 32-bit process with a 64-bit ELREVIA.exe.
            if (is64BitProcess != _isTargetX64)
            {
                throw new InvalidOperationException(string.Format(Strings.ArchitectureMismatch, _isTargetX64 ? "x64" : "x86", is64BitProcess ? "x64" : "x86" ));
            }
        }

        private static void AdjustAppDomain(string[] args)
        {
            // Inside the relaunched domain both conditions hold, so this only relaunches once. Both
            // paths are compared as full paths without trailing separators and ignoring case.
            if (!string.Equals(
                    Path.GetFullPath(_commonFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                    Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                    StringComparison.OrdinalIgnoreCase)
                || !AppDomain.CurrentDomain.ShadowCopyFiles)
            {
                Console.WriteLine(string.Format(Strings.MovingAppDomainTo, _commonFolder));
                // Environment.Exit ends the process with the relaunched run's exit code, so
                // Initialize never returns in the first domain.
                Environment.Exit(PlatformUtils.MoveAppDomainAndRelaunch(args, _commonFolder));
            }
        }

        private static void WaitForRunningProcessesToFinish()
        {
            // When nothing relevant is running, the loop is skipped and no key is read.
            bool installationRelevantProcessesRunning = InstallationRelevantProcessesRunning();
            int retries = 0;

            while (installationRelevantProcessesRunning)
            {
                // N leaves the loop and installation goes ahead even though processes still run; Y
                // rechecks; any other key only prints a hint.
                ConsoleKeyInfo key = Console.ReadKey();
                if (key.KeyChar == 'N' || key.KeyChar == 'n')  
                {
                    break;
                }
                else if (key.KeyChar == 'Y' || key.KeyChar == 'y')
                {
                    Console.WriteLine();
                    installationRelevantProcessesRunning = InstallationRelevantProcessesRunning();
                }
                else
                {
                    Console.WriteLine();
                    Console.WriteLine(Strings.InputKeyNotRecognised);
                }

                // The counter grows on every key other than N, so the 302nd such key throws, even
                // when its recheck found nothing running.
                if (retries > 300)
                {
                    throw new InvalidOperationException(Strings.RetryCounterExceeded); // end program!!
                }

                retries++;
            }
        }

        private static bool InstallationRelevantProcessesRunning()
        {
            StringBuilder runningProcessesFound = new StringBuilder();
            // Only files directly in the common folder are scanned, and only names ending in exe,
            // matched case-sensitively.
            foreach (string file in Directory.EnumerateFiles(_commonFolder))
            {
                Process[] relevantRunningProcesses = null;
                if (file.EndsWith("exe"))
                {
                    string processName = Path.GetFileNameWithoutExtension(file);
                    // Processes are matched by name and then kept only if their main module is
                    // this exact path, compared case-sensitively; a program with the same name
                    // elsewhere does not count.
                    relevantRunningProcesses = Process.GetProcessesByName(processName).Where(process => process.MainModule.FileName == file).ToArray();

                    // Example: one running copy of this updater is ignored and two are listed; any
                    // other exe with a matching process is listed once.
                    if ((relevantRunningProcesses == null || relevantRunningProcesses.Length != 0) // file has a running process
                        && (processName != Assembly.GetExecutingAssembly().GetName().Name            // do not count ourselves (file running multiple times is always my own)
                            || relevantRunningProcesses.Length > 1)) 
                    {
                        runningProcessesFound.AppendLine(Path.GetFileName(file));
                    }
                }
            }
            // The blocking names, one per line, are printed together, and any name makes the
            // result true.
            string programsBlockingUpdate = runningProcessesFound.ToString();
            if (string.IsNullOrEmpty(programsBlockingUpdate))
            {
                return false;
            }
            Console.WriteLine(string.Format(Strings.ELREVIAStillRunning, programsBlockingUpdate));
            return true;
        }

        private static void CreateTempFolder()
        {
            int retries = 0;
            // _stTempFolder starts null, so at least one random name is drawn; a name that already
            // exists is replaced by a new draw.
            while (_stTempFolder == null || Directory.Exists(_stTempFolder))
            {
                _stTempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                // If 301 names in a row already exist, the 302nd draw throws.
                if (retries > 300)
                {
                    throw new Exception(Strings.TempFolderNotCreated);
                }

                retries++;
            }

            // The folder is created only after a free name was found.
            Directory.CreateDirectory(_stTempFolder);
        }
        #endregion
    }
}
