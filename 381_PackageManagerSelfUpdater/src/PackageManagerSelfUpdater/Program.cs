/*
 * Command-line installer for a .package file into a root folder. Main validates arguments, makes a
 * random temp folder and parses options. It checks that this process's bitness matches the target
 * executable in the common folder, and relaunches itself in an AppDomain based there with shadow
 * copying if needed. It then waits for executables running from that folder and hands the static
 * settings to an Updater to check, read and install the package.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Linq;
using System.Reflection;

namespace PackageManagerSelfUpdater
{
    public static class Program
    {
        /// <summary>
        /// Options after the two positional arguments come as name/value pairs matched exactly by
        /// Initialize.
        /// </summary>
        private const string COMMONFOLDEROPTION = "--common";
        private const string PLUGINSFOLDEROPTION = "--plugins";
        private const string PROFILESFOLDEROPTION = "--profiles";
        private const string PLUGINCACHEOPTION = "--plugincache";
        private const string HELPOPTION = "--help";

        private const string FOLDER_COMMON = "Common";
        private const string FILE_ELREVIA_EXE = "ELREVIA.exe";
        private const string FILE_PACKAGEMANAGER_EXE = "PackageManager.exe";

        /// <summary>
        /// Filled in Main's order: temp folder first, then the parsed paths and bitness, all passed
        /// on to the Updater.
        /// </summary>
        private static Updater _updater;
        private static string _stTempFolder;

        private static bool _isTargetX64;
        private static string _rootFolder;
        /// <summary>
        /// The relative folders and plug-in cache path stay null when their option is absent; only
        /// the common folder gets a default.
        /// </summary>
        private static string _relativeCommonFolder;
        private static string _relativePluginsFolder;
        private static string _relativeProfilesFolder;
        private static string _customPlugInCachePath;
        private static string _commonFolder;
        public static void Main(string[] args)
        {
            try
            {
                // Help is shown only when --help is the sole argument; anywhere else it fails as
                // an invalid package or unknown option.
                if ((args.Length == 1) && (args[0] == HELPOPTION))
                {
                    Console.WriteLine(Strings.Help);
                    return;
                }

                // Must run first, because Initialize reads args[1] and the Updater reads args[0]
                // without further checks.
                CheckArguments(args);
                CreateTempFolder();
                Initialize(args);
                WaitForRunningProcessesToFinish();
                // Reached only in an AppDomain based on the common folder with shadow copying on,
                // since Initialize otherwise relaunches and exits.
                _updater = new Updater(_rootFolder, _relativeCommonFolder, 
                                        _relativePluginsFolder, _relativeProfilesFolder, 
                                        _customPlugInCachePath, _stTempFolder, _isTargetX64);

                _updater.CheckSignature(args[0]);
                _updater.GetPackageInfo(args[0]);
                _updater.Install();
            }
            catch (Exception ex)
            {
                // Every failure ends here, so failure is reported through the process exit code
                // set here.
                Console.Error.WriteLine(string.Format(Strings.SomethingWentWrong, ex.Message));
                Environment.ExitCode = 1;
            }
            finally
            {
                // _stTempFolder is still null if argument checking failed before the folder was
                // made.
                if ((_stTempFolder != null) && Directory.Exists(_stTempFolder))
                {
                    Directory.Delete(_stTempFolder, recursive: true);
                }
            }
        }

        private static void Initialize(string[] args)
        {
            _rootFolder = args[1];

            if (args.Length > 2)
            {
                for (var i = 2; i < args.Length; i += 2)
                {
                    // A value is missing when the name is the last argument or the next one begins
                    // with "--"; "--common --plugins X" fails on --common.
                    if (((i + 1) == args.Length) || (args[i + 1].StartsWith("--")))
                    {
                        throw new ArgumentException(string.Format(Strings.MissingParameterValue, args[i]));
                    }
                    // A repeated option keeps its last value.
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
            // With no --common, root "C:\App" gives "C:\App\Common".
            _commonFolder = Path.Combine(_rootFolder, _relativeCommonFolder ?? FOLDER_COMMON);

            CheckArchitecture();
            AdjustAppDomain(args);
        }

        private static void CheckArguments(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException(Strings.MissingArguments);
            }
            // The .package suffix check is case-sensitive and looks at the file name only.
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
            // ELREVIA.exe decides the bitness; PackageManager.exe is only used when it is absent.
            var target = Path.Combine(_commonFolder, FILE_ELREVIA_EXE);
            if (!File.Exists(target))
            {
                target = Path.Combine(_commonFolder, FILE_PACKAGEMANAGER_EXE);
            }

            // If neither executable exists, opening the file throws and Main reports the error.
            _isTargetX64 = PlatformUtils.Is64BitExecutable(target);

            var thisIs64Bit = Environment.Is64BitProcess;

            // Any bitness difference stops the run before anything is installed.
            if (thisIs64Bit != _isTargetX64)
            {
                throw new InvalidOperationException(string.Format(
                    Strings.ArchitectureMismatch, 
                    _isTargetX64? "x64" : "x86",
                    thisIs64Bit? "x64" : "x86"));
            }
        }

        private static void AdjustAppDomain(string[] args)
        {
            // Full paths without trailing separators are compared, so "Common\" and "Common"
            // match; the relaunched domain passes this check, so Main continues there.
            if (NormalizeFolder(_commonFolder) != NormalizeFolder(AppDomain.CurrentDomain.BaseDirectory)
                || !AppDomain.CurrentDomain.ShadowCopyFiles)
            {
                Console.WriteLine(string.Format(Strings.MovingAppDomainTo, _commonFolder));
                // The new domain runs Main again with the same args; its exit code becomes this
                // process's exit code.
                Environment.Exit(PlatformUtils.MoveAppDomainAndRelaunch(args, _commonFolder));
            }
        }

        private static string NormalizeFolder(string folder)
        {
            return Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private static void WaitForRunningProcessesToFinish()
        {
            // Y re-checks, any key other than N or Y prints a notice, and each key press counts
            // toward the retry limit.
            var running = InstallationRelevantProcessesRunning();
            var retry = 0;

            while (running)
            {
                // If non installer related processes are still running let the user determine
                // if the installation should run forcefully (continue) or not (cancel).
                var keyInfo = Console.ReadKey();
                if ((keyInfo.KeyChar == 'N') || (keyInfo.KeyChar == 'n'))
                {
                    return;
                }

                if ((keyInfo.KeyChar == 'Y') || (keyInfo.KeyChar == 'y'))
                {
                    Console.WriteLine();
                    running = InstallationRelevantProcessesRunning();
                }
                else
                {
                    Console.WriteLine();
                    Console.WriteLine(Strings.InputKeyNotRecognised);
                }

                // retry is checked before it grows, so the 302nd key press with processes still
                // running throws.
                if (retry > 300)
                {
                    throw new InvalidOperationException(Strings.RetryCounterExceeded);
                }
                retry++;
            }
        }

        private static bool InstallationRelevantProcessesRunning()
        {
            var builder = new StringBuilder();
            foreach (var file in Directory.EnumerateFiles(_commonFolder))
            {
                Process[] processes = null;
                // Processes are matched by name and then by exact main-module path, so same-named
                // programs elsewhere are ignored.
                if (file.EndsWith("exe"))
                {
                    var filename = Path.GetFileNameWithoutExtension(file);
                    processes = Process.GetProcessesByName(filename)
                        .Where((process) => process.MainModule.FileName == file).ToArray();

                    // This updater's own executable is listed only with more than one instance, as
                    // the running one finds itself.
                    if ((processes != null) && (processes.Length > 0)
                        && ((filename != Assembly.GetExecutingAssembly().GetName().Name)
                            || (processes.Length > 1)))
                    {
                        builder.AppendLine(Path.GetFileName(file));
                    }
                }
            }

            var result = builder.ToString();

            if (string.IsNullOrEmpty(result))
            {
                return false;
            }

            Console.WriteLine(string.Format(Strings.ELREVIAStillRunning, result));
            return true;
        }

        private static void CreateTempFolder()
        {
            var retryLimit = 0;
            // Draws random names under the system temp path until one is free; it gives up once
            // 301 drawn names already exist.
            while ((_stTempFolder == null)
                || Directory.Exists(_stTempFolder))
            {
                //generate temp Path
                _stTempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                if (retryLimit > 300)
                {
                    throw new Exception(Strings.TempFolderNotCreated);
                }
                ++retryLimit;
            }
            Directory.CreateDirectory(_stTempFolder);
        }
    }
}
