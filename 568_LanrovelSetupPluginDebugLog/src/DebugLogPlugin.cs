/*
 * Appends a text snapshot of the setup configuration to a log file in the temp folder at several
 * setup steps, unless the build configuration is Release. The plugin's step callbacks either call
 * Dump with their own name or do nothing. Dump appends to the same file every time, so the file
 * grows across steps and across runs. The file path is fixed once in the constructor and is the
 * only state the calls share.
 */
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.Gui;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Lanrovel.Setup.Plugin.DebugLog
{
    public class DebugLogPlugin : IPlugin
    {
        public string Name => "Debug-Info Plugin";
        public int Priority => 10;

        /// <summary>
        /// Full path of the log, built once as the temp folder joined with "SetupDebugLog.txt".
        /// </summary>
        private readonly string file;

        public DebugLogPlugin()
        {
            string tempFolder = Path.GetTempPath();
            // The temp path may not exist yet. Creating it keeps the later append from failing on
            // a missing directory.
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            file = Path.Combine(tempFolder, "SetupDebugLog.txt");
        }

        public void OnStep1PreInitialize(ISetupConfig config)
        {
            // Passing the callback name explicitly puts it in the block header, showing which step
            // wrote the block.
            Dump(config, nameof(OnStep1PreInitialize));
        }

        public void OnStep2Initialized(ISetupConfig config)
        {
            Dump(config, nameof(OnStep2Initialized));
        }

        public void OnStep3LicenseChange(ISetupConfig config)
        {
            Dump(config, nameof(OnStep3LicenseChange));
        }

        public void OnStep4PlanningComplete(ISetupConfig config)
        {
            Dump(config, nameof(OnStep4PlanningComplete));
        }

        public void OnStep5StartInstall(ISetupConfig config)
        {
        }

        public void OnStep6InstallationDone(ISetupConfig config, bool success)
        {
            Dump(config, nameof(OnStep6InstallationDone));
        }

        public void OnStep7HiddenRemoval(ISetupConfig config)
        {
        }

        /// <summary>
        /// Builds the whole block in memory, then writes it with a single append. An I/O error is
        /// not caught here and reaches the caller of the step callback.
        /// </summary>
        private void Dump(ISetupConfig config, [CallerMemberName] string sender = "")
        {
            // Release builds return before anything is built or written.
            if (config.BuildConfiguration == BuildConfigurationType.Release)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();
            // The header line carries the local time and the step name, so blocks from different
            // steps can be told apart.
            builder.AppendLine($"##### {DateTime.Now} ##### {sender}");
            builder.AppendLine("InstallPath " + config.InstallPath);
            builder.AppendLine("WorkingFolderPath " + config.WorkingFolderPath);
            builder.AppendLine("SourcePath " + config.SourcePath);
            builder.AppendLine("TempFolder " + config.TempFolder);
            builder.AppendLine($"ConfigurationFile {config.CommandLineOptions}");
            builder.AppendLine($"Action {config.BootstrapperAction}");
            builder.AppendLine("ForbiddenProcessNames " + string.Join(", ", config.GetForbiddenProcessNames()));
            // When License is null, the null-conditional gives null, which concatenates as empty
            // text. The label still appears, with no value after it.
            builder.AppendLine("License-CompanyName " + config.License?.CompanyName);
            builder.AppendLine($"License-InstallationDate {config.License?.InstallationDate}");
            builder.AppendLine("License-LicenseNumber " + config.License?.LicenseNumber);
            builder.AppendLine("License-UserName " + config.License?.UserName);
            builder.AppendLine($"License-InstallationDate {config.License?.InstallationDate}");
            builder.AppendLine($"License-LastStartDate {config.License?.LastStartDate}");
            builder.AppendLine($"License-TestPeriod {config.License?.TestPeriod}");
            builder.AppendLine($"License-TermsAccepted {config.LicenseTermsAccepted}");
            builder.AppendLine($"State {config.State}");
            builder.AppendLine($"ReleaseState {config.ReleaseState}");
            builder.AppendLine($"IsSilent {config.IsSilent}");
            builder.AppendLine("Setup-name (short) " + config.Content?.SetupShortTitle);
            builder.AppendLine("Setup-application name (long) " + config.Content?.SetupApplicationTitle);
            // If Content or Packages is null, the count is null and prints as nothing rather than
            // 0.
            builder.AppendLine($"Content-Packages-count {config.Content?.Packages?.Count()}");
            builder.AppendLine($"DetectedInstallationState {config.DetectedInstallationState}");
            builder.AppendLine($"IsRebootRequired {config.IsRebootRequired}");
            // Prints True or False, or nothing when Content or Packages is null.
            builder.AppendLine($"Some are present {config.Content?.Packages?.Any(e => e.CurrentState == PackageStateType.Present)}");
            builder.AppendLine($"BuildConfiguration {config.BuildConfiguration}");
            builder.AppendLine($"InstallPathMaxLength {config.InstallPathMaxLength}");

            // Each package gets its own tab-indented block, preceded by a blank line.
            if (config.Content?.Packages != null)
            {
                foreach (var package in config.Content.Packages)
                {
                    builder.AppendLine();
                    builder.AppendLine("\t PACKAGE DisplayName:\t" + package.DisplayName);
                    builder.AppendLine($"\t PACKAGE CurrentState:\t{package.CurrentState}");
                    builder.AppendLine("\t PACKAGE Description:\t" + package.Description);
                    builder.AppendLine($"\t PACKAGE Flags:\t{package.Flags}");
                    builder.AppendLine($"\t PACKAGE RequestedState:\t{package.RequestedState}");
                    builder.AppendLine($"\t PACKAGE RelatedOperation:\t{package.RelatedOperation}");
                    builder.AppendLine($"\t PACKAGE Mode:\t{package.Settings?.Mode}");
                    // With null Settings, the Mode line above prints empty. This marker line makes
                    // that case visible.
                    if (package.Settings == null)
                    {
                        builder.AppendLine("\t\t##### Settings was NULL ######");
                    }
                    builder.AppendLine($"\t PACKAGE HasInstallCondition:\t{package.HasInstallCondition}");
                }
            }

            if (config.Content?.PreRequirements != null)
            {
                foreach (var preRequirement in config.Content.PreRequirements)
                {
                    builder.AppendLine("\t Prerequirement Id=" + preRequirement.Id + ", DisplayName:\t" + preRequirement.DisplayName);
                }
            }

            // The trailing blank line separates this snapshot from the next appended one.
            builder.AppendLine();

            // AppendAllText creates the file if it is absent and never truncates it, so snapshots
            // from earlier runs stay in the file.
            File.AppendAllText(file, builder.ToString());

        }
    }
}
