/*
 * Turns command-line options into a CommandArguments object, logs it, and runs install, uninstall
 * or repair steps chosen by the execution mode. Repair is the uninstall steps followed by the
 * install steps. Inside each, the operation mode decides the work: Execute runs the package
 * manager and the follow-up actions in a fixed order, Prepare only prepares device removal, and
 * any other value does nothing. The process exit code is 0, or the HResult of an exception caught
 * in Run.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs
{
    using System;
    using System.Linq;
    using System.Reflection;
    using CliCaller;
    using CustomActions;
    using Microsoft.Extensions.CommandLineUtils;
    using PackageManager;

    internal class Program
    {
        /// <summary>
        /// A single shared logger is handed to every action, so all output follows the console
        /// redirection made at startup.
        /// </summary>
        private static readonly Lanrovel.Setup.Contracts.ILog Logger = new ConsoleLogger();
        private static readonly string LogSectionSeparator = "##################################";

        public Program()
        {
        }

        private static void LogCommandArguments(CommandArguments a)
        {
            Logger.Log(TextData.MainLogCommandArguments);
            // Reflection picks every public property with both a getter and a setter, so a
            // property added to CommandArguments is logged without further changes.
            var props = a.GetType().GetProperties().Where(p => p.CanWrite && p.CanRead);
            foreach (PropertyInfo prop in props)
            {
                Logger.Log(TextData.MainCommandArgumentSetting, prop.Name, prop.GetValue(a));
            }
            Logger.Log(LogSectionSeparator);
        }

        private static void LogStartAction(string name)
        {
            Logger.Log(LogSectionSeparator);
            Logger.Log(TextData.MainStartAction, name);
        }

        private static void Main(string[] args)
        {
            // Passing true makes unrecognised options throw during Execute, which happens outside
            // Run's try/catch.
            var app = new CommandLineApplication(true);
            var modeOfOperation = app.Option("-m", "Operation mode", CommandOptionType.SingleValue);
            var installFolder = app.Option("-p", "The installation folder of the PLC-Designer plugins with version", CommandOptionType.SingleValue);
            var safetySourceFolder = app.Option("-r", "The source folder of the safety-plugin", CommandOptionType.SingleValue);
            var safetyPath = app.Option("-s", "Safety subpath", CommandOptionType.SingleValue);
            var substitutionFolder = app.Option("-f", "A relative path with a file which should replace another file", CommandOptionType.SingleValue);
            var logPath = app.Option("-l", "The logfile-path", CommandOptionType.SingleValue);
            var profileName = app.Option("-b", "Profile name", CommandOptionType.SingleValue);
            var payloadFolder = app.Option("-h", "Payload folder", CommandOptionType.SingleValue);
            var modeOfExecution = app.Option("-a", "Mode", CommandOptionType.SingleValue);
            var x64System = app.Option("-v", "Version", CommandOptionType.SingleValue);
            var noDrameTros = app.Option("-nlp", "No Lanrovel Packages", CommandOptionType.SingleValue);
            var noBasePackages = app.Option("-nbp", "No Base Packages", CommandOptionType.SingleValue);
            var noSpecialPackages = app.Option("-nsp", "No Special Packages", CommandOptionType.SingleValue);
            app.OnExecute(() =>
            {
                // Redirection comes first so that everything after it, including the argument
                // dump, goes to the requested log. A missing -l value reaches RedirectConsole as
                // an empty string.
                Logger.RedirectConsole(CommandArguments.RemoveDoubleSlashes(logPath.Value()));

                // A missing or unparsable value for -m or -a falls back to Undefined.
                var parsed = Enum.TryParse<OperationMode>(modeOfOperation.Value(), out var mode);
                var pauMode = Enum.TryParse<ExecutionMode>(modeOfExecution.Value(), out var pauExecutionMode);
                
                // Any non-empty -v value sets IsX64System, while each of the three skip flags is
                // true only for exactly "1". ProfileName is not passed through
                // RemoveDoubleSlashes, so it stays null when -b is omitted.
                var a = new CommandArguments
                {
                    ModeOperation = parsed ? mode : OperationMode.Undefined,
                    InstallMainFolder = CommandArguments.RemoveDoubleSlashes(installFolder.Value()),
                    SafetyPluginSourcePathRelative = CommandArguments.RemoveDoubleSlashes(safetySourceFolder.Value()),
                    SafetyPluginTargetSubPath = CommandArguments.RemoveDoubleSlashes(safetyPath.Value()),
                    SubstitutionFilesSourceFolderRelative = CommandArguments.RemoveDoubleSlashes(substitutionFolder.Value()),
                    IsX64System = !string.IsNullOrEmpty(x64System.Value()),
                    PayloadFolder = CommandArguments.RemoveDoubleSlashes(payloadFolder.Value()),
                    ProfileName = profileName.Value(),
                    ModeExecution = pauMode ? pauExecutionMode : ExecutionMode.Undefined,
                    NoDrameTros = noDrameTros.Value() == "1",
                    NoBasePackages = noBasePackages.Value() == "1",
                    NoSpecialPackages = noSpecialPackages.Value() == "1"
                };

                return Run(a);
            });
            // Null arguments become empty strings, and each argument is trimmed of whitespace and
            // then of leading and trailing '/' and '\', so "\\server\share\" arrives as
            // "server\share".
            var args1 = (args ?? Array.Empty<string>()).Select(a => (a ?? "").Trim().Trim(['/', '\\'])).ToArray();
            // The exit code is whatever the OnExecute delegate returns from Run.
            Environment.Exit(app.Execute(args1));
        }

        private static int Run(CommandArguments a)
        {
            try
            {
                LogCommandArguments(a);
                switch (a.ModeExecution)
                {
                    case ExecutionMode.Install:
                        RunInstall(a);
                        break;

                    case ExecutionMode.Uninstall:
                        RunUninstall(a);
                        break;

                    case ExecutionMode.Repair:
                        // Both halves get the same arguments, and in Prepare mode the uninstall
                        // half does nothing.
                        RunUninstall(a);
                        RunInstall(a);
                        break;

                    default:
                        // Values outside the named members throw here, and the catch below returns
                        // that exception's HResult.
                        throw new ArgumentOutOfRangeException();

                    case ExecutionMode.Undefined:
                        // Undefined means -a was missing or not parsed; the arguments have already
                        // been logged, but no action runs.
                        return 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // The exception is printed and its HResult becomes the exit code, and the steps
                // after the failing one are skipped.
                return ex.HResult;
            }
            return 0;
        }

        private static void RunInstall(CommandArguments a)
        {
            if (a.ModeOperation == OperationMode.Execute)
            {
                // One instance serves both package-manager phases.
                var packageManagerCliAction = new PackageManagerCliAction(a, Logger);

                LogStartAction("PackageManagerCliAction (1/2)");
                // Base packages are installed before Lanrovel packages, and both before the
                // 32/64-bit substitution, so the substituted files are not overwritten by a later
                // package install.
                if (!a.NoBasePackages)
                    packageManagerCliAction.RunInstallBasePackages();
                
                if (!a.NoDrameTros)
                    packageManagerCliAction.RunInstallDrameTros();
                
                LogStartAction("Substitute32to64BitActionAction");
                // The substitution runs whichever skip flags are set.
                new Substitute32to64BitActionAction(a, Logger).ReplaceFilesPlugin();

                // PLCDESIGNERPLUG-237 - We should first install lanrovel packages and then special ones
                // This is because special plugins may have lanrovel packages as parent packages, which are
                // only installed in the (1/2) PackageManager run, but not in the (2/2) run
                LogStartAction("PackageManagerCliAction (2/2)");
                if (!a.NoSpecialPackages)
                    packageManagerCliAction.RunInstallSpecialPackages();

                // In Execute mode these clean-up actions run after all package installs, whatever
                // the skip flags.
                LogStartAction("RemoveUnwantedDevicesAction");
                new RemoveUnwantedDevicesAction(Logger).RemoveUnwantedDevices();

                LogStartAction("AdaptElreViaDevDescAction");
                new AdaptElreViaDevDescAction(Logger).ModifyDeviceDescriptions();
                LogStartAction("DeletePlugInCache");
                // The plugin cache is deleted last, after every package and file change.
                new DeletePlugInCache(a, Logger).Execute();
            }
            else if (a.ModeOperation == OperationMode.Prepare)
            {
                // In Prepare mode only RemoveUnwantedDevicesAction.Prepare runs; no packages are
                // installed and no files are substituted.
                LogStartAction("SubstituteFilesAction");
                new RemoveUnwantedDevicesAction(Logger).Prepare();
            }
        }

        private static void RunUninstall(CommandArguments a)
        {
            // Only Execute mode uninstalls; Prepare and Undefined do nothing here.
            if (a.ModeOperation == OperationMode.Execute)
            {
                LogStartAction("PackageManagerCliAction");
                new PackageManagerCliAction(a, Logger).RunUninstall();
            }
        }
    }
}
