/*
 * Drives PackageManagerCLI.exe, found in the installation's Common folder, to install package
 * files from the setup payload into a profile; on uninstall it deletes package state instead. The
 * constructor derives every folder from the command arguments and builds one CliExecutor whose
 * output passes through OnExtractMessage. Single installs send one file per call, while bulk
 * installs send a whole folder with --installAll. Base packages install primary singles before the
 * BasePackages bulk. DrameTros installs three named packages with exit-code checks before its bulk
 * run. Special packages install X64Packages, on 64-bit systems only, before Packages.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.Setup.CliCaller;
using Lanrovel.Setup.Contracts;

namespace Lanrovel.Setup.Plcd.FinalJobs.PackageManager
{
    #region Using Directives
    
    using Lanrovel.Setup.Plcd.FinalJobs.CustomActions;

    #endregion

    public class PackageManagerCliAction
    {
        #region Constants

        private const string CliExecutableName = "PackageManagerCLI.exe";
        private const string PackageDbFileName = "PackageDB";
        private const string SpecialDrameTroLesCore = "Lanrovel LES Core";
        private const string SpecialLanrovelUtilities = "Lanrovel Utilities";
        private const string SpecialLanrovelEssentials = "Lanrovel Essential";

        #endregion

        #region Fields

        /// <summary>
        /// InstallMainFolder\AdditionalFolders\Default is appended as --additionalfolder unless a
        /// caller opts out.
        /// </summary>
        private readonly string additionalFolderDefaultPath;
        private readonly CliExecutor cliExecutor;
        private readonly DisplayMessageDetector displayMessageDetector;
        private readonly string harvestFolder;
        private readonly bool isX64System;
        private readonly string drameTrosFolder;
        private readonly ILog log;
        private readonly string packageDatabaseFolder;
        private readonly string primaryPackageFolder;
        private readonly string profileName;
        /// <summary>
        /// Filled from the payload's arguments file on the first Value access, then kept for the
        /// object's lifetime.
        /// </summary>
        private readonly Lazy<string[]> setupCommandArguments;
        private readonly string singlePackageFolder;

        private readonly string x64PackageFolder;

        #endregion

        #region Constructors and Destructors

        public PackageManagerCliAction(CommandArguments args, ILog log)
        {
            this.log = log;

            var workingFolder = Path.Combine(args.InstallMainFolder, "Common");

            // Example: InstallMainFolder D:\App gives the folder D:\App\PackageDB; RunUninstall
            // deletes the file D:\App\PackageDB\PackageDB inside it.
            this.packageDatabaseFolder = Path.Combine(args.InstallMainFolder, PackageDbFileName);
            this.additionalFolderDefaultPath = Path.Combine(args.InstallMainFolder, "AdditionalFolders", "Default");
            // All package sources sit under the payload folder: BasePackages, Packages, DrameTros,
            // X64Packages and PrimaryPackages.
            this.harvestFolder = Path.Combine(args.PayloadFolder, "BasePackages");
            this.singlePackageFolder = Path.Combine(args.PayloadFolder, "Packages");
            this.drameTrosFolder = Path.Combine(args.PayloadFolder, "DrameTros");
            this.x64PackageFolder = Path.Combine(args.PayloadFolder, "X64Packages");
            this.primaryPackageFolder = Path.Combine(args.PayloadFolder, "PrimaryPackages");
            this.profileName = args.ProfileName;
            this.isX64System = args.IsX64System;

            // The mode is only logged; no method here branches on it.
            var installMode = args.ModeExecution;

            // Created before cliExecutor because OnExtractMessage, handed to the executor as its
            // callback, reads this field.
            this.displayMessageDetector = new DisplayMessageDetector();
            this.cliExecutor = new CliExecutor(workingFolder, CliExecutableName, this.OnExtractMessage, log);
            // Evaluation is deferred: ReadCommandArgsFile needs
            // cliExecutor.CommandLineArgumentsFile, and no file is read until
            // setupCommandArguments.Value is first used.
            this.setupCommandArguments = new Lazy<string[]>(() => { return this.ReadCommandArgsFile(args.PayloadFolder); });

            // Records each derived folder and whether it exists before any CLI call runs.
            log.Log(TextData.PackageManagerCliAction_StartInMode, installMode);
            log.Log(TextData.PackageManagerCliAction_WorkingFolder, workingFolder, Directory.Exists(workingFolder));
            log.Log(TextData.PackageManagerCliAction_ProfileName, this.profileName);
            log.Log(TextData.PackageManagerCliAction_HarvestPath, this.harvestFolder, Directory.Exists(this.harvestFolder));
            log.Log(TextData.PackageManagerCliAction_SinglePackagePath, this.singlePackageFolder);
            log.Log(TextData.PackageManagerCliAction_DrameTrosPath, this.drameTrosFolder, Directory.Exists(this.drameTrosFolder));
            log.Log(TextData.PackageManagerCliAction_SingleX64PackagePath, this.x64PackageFolder);
            log.Log(TextData.PackageManagerCliAction_PackageDatabaseFolder, this.packageDatabaseFolder, Directory.Exists(this.packageDatabaseFolder));
            log.Log(TextData.PackageManagerCliAction_IsX64System, this.isX64System);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Deletes cache files directly; no CLI call is involved.
        /// </summary>
        public void ClearCache()
        {
            var cacheFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "AP",
                "PlugInCaches");
            // Only top-level *.cache files are removed. If the cache folder is missing, there is
            // nothing to remove.
            var fileEntries = Directory.Exists(cacheFolder) ? Directory.GetFiles(cacheFolder, "*.cache") : new string[0];

            this.log.Log(TextData.PackageManagerCliAction_ClearApplicationCache, fileEntries.Length, cacheFolder);

            // File.Delete exceptions are not caught, so one locked file ends the loop and leaves
            // the later files in place.
            foreach (var fileName in fileEntries)
            {
                this.log.Log(TextData.PackageManagerCliAction_DeleteFile, fileName);
                File.Delete(fileName);
            }
        }

        public void RunInstallBasePackages()
        {
            this.log.Log(TextData.PackageManagerCliAction_StartInstallBasePackages);

            // Primary packages go first, one call each, without --additionalfolder. The harvested
            // base packages then follow in one bulk call that does pass it.
            this.InstallSingles(this.primaryPackageFolder, false);
            this.InstallBulk(this.harvestFolder);

            this.log.Log(TextData.PackageManagerCliAction_SuccessBasePackages);
        }

        public void RunInstallDrameTros()
        {
            this.log.Log(TextData.PackageManagerCliAction_StartInstallDrameTros);

            // An exception from a required single install passes through here, so the success
            // message is logged only when every install has returned.
            this.InstallDrameTros();

            this.log.Log(TextData.PackageManagerCliAction_SuccessDrameTros);
        }

        public void RunInstallSpecialPackages()
        {
            this.log.Log(TextData.PackageManagerCliAction_StartInstallSpecialPackages);

            // X64Packages installs before Packages, and only when the command arguments report a
            // 64-bit system.
            if (this.isX64System)
            {
                this.InstallSingles(this.x64PackageFolder);
            }

            this.InstallSingles(this.singlePackageFolder);

            this.log.Log(TextData.PackageManagerCliAction_SuccessSpecialPackages);
        }

        public void RunUninstall()
        {
            this.log.Log(TextData.PackageManagerCliAction_StartUninstall);

            // Only the package database file is removed; no CLI uninstall runs.
            var filePathPackageDb = Path.Combine(this.packageDatabaseFolder, PackageDbFileName);
            var fileExists = File.Exists(filePathPackageDb);

            this.log.Log(TextData.PackageManagerCliAction_RemovingDatabaseFile, fileExists, filePathPackageDb);

            if (fileExists)
            {
                File.Delete(filePathPackageDb);
            }

            this.log.Log(TextData.PackageManagerCliAction_EndUninstall);
        }

        #endregion

        #region Methods

        private void InstallBulk(string packageDirectoryPath, bool installInAdditionalFolder = true)
        {
            // A missing or empty folder is logged and skipped rather than failing the step.
            if (Directory.Exists(packageDirectoryPath))
            {
                var harvestPackages =
                    Directory.GetFiles(packageDirectoryPath, "*.package", SearchOption.TopDirectoryOnly)
                        .ToList();

                // Every file is logged, but the CLI receives only the folder, and --installAll
                // takes all of it in one run.
                harvestPackages.ForEach(f => { this.log.Log(TextData.PackageManagerCliAction_FoundHarvestFile, f); });

                if (harvestPackages.Any())
                {
                    // Values are wrapped in double quotes without escaping, so the profile name
                    // and paths must not contain a double quote. The repository root is a fixed
                    // path on drive C; with the default Constants.PlcDesignerFolder it ends in
                    // Lanrovel\PlcDesigner4.
                    var setupArguments = $"--profile=\"{this.profileName}\" --installAll=\"{packageDirectoryPath}\"" +
                                         $" --repositoryRoot=\"C:\\ProgramData\\Roaming\\Lanrovel\\{Constants.PlcDesignerFolder}\" " +
                                         " --productPathComponent=\"PLCDesigner\" " +
                                         " --verbose";

                    if (installInAdditionalFolder)
                    {
                        setupArguments += $" --additionalfolder=\"{this.additionalFolderDefaultPath}\"";
                    }

                    // In bulk mode the return code is not examined.
                    this.cliExecutor.RunCli(setupArguments);
                }
                else
                {
                    this.log.Log(TextData.PackageManagerCliAction_EmptyFolder, packageDirectoryPath);
                }
            }
            else
            {
                this.log.Log(TextData.PackageManagerCliAction_InvalidPackageFolderPath, this.harvestFolder);
            }
        }

        private void InstallDrameTros()
        {
            if (Directory.Exists(this.drameTrosFolder))
            {
                // Only top-level *.package files count, and an empty list skips every install
                // below.
                var packagesToInstallExists = Directory.GetFiles(this.drameTrosFolder, "*.package", SearchOption.TopDirectoryOnly);

                if (packagesToInstallExists.Any())
                {
                    // The match is a case-sensitive substring test on the full path. For example,
                    // ...\DrameTros\Lanrovel LES Core.package matches. With no match,
                    // FirstOrDefault yields null, which InstallLanrovelSinglePackage logs and
                    // skips.
                    var lenseCore = packagesToInstallExists.FirstOrDefault(f => f.Contains(SpecialDrameTroLesCore));
                    this.InstallLanrovelSinglePackage(lenseCore);

                    var lenseUtilities = packagesToInstallExists.FirstOrDefault(f => f.Contains(SpecialLanrovelUtilities));
                    this.InstallLanrovelSinglePackage(lenseUtilities);

                    // The constant has no trailing s, so a file named Lanrovel Essentials also
                    // matches.
                    var lenseEssentials = packagesToInstallExists.FirstOrDefault(f => f.Contains(SpecialLanrovelEssentials));
                    this.InstallLanrovelSinglePackage(lenseEssentials);

                    // The bulk call gets the whole folder, which still holds the three files
                    // installed above.
                    this.InstallBulk(this.drameTrosFolder);
                }
                else
                {
                    this.log.Log(TextData.PackageManagerCliAction_EmptyFolder, this.drameTrosFolder);
                }
            }
            else
            {
                this.log.Log(TextData.PackageManagerCliAction_InvalidPackageFolderPath, this.drameTrosFolder);
            }
        }

        /// <summary>
        /// Exit codes 0 and 2 count as success. Any other code is logged and thrown, which ends
        /// InstallDrameTros before the bulk call.
        /// </summary>
        private void InstallLanrovelSinglePackage(string filePath, bool hideInUi = false)
        {
            // Null or empty means the caller found no matching file. This is logged and treated as
            // nothing to install.
            if (string.IsNullOrEmpty(filePath))
            {
                this.log.Log(TextData.PackageManagerCliAction_MissingFile);
                return;
            }

            // DisplayMessage gets the bare package name, while the log gets the full path.
            this.cliExecutor.DisplayMessage(string.Format(TextData.PackageManagerCliAction_InstallingSinglePackage, Path.GetFileNameWithoutExtension(filePath)));
            this.log.Log(TextData.PackageManagerCliAction_InstallingSinglePackage, filePath);

            // --additionalfolder is always added here; there is no parameter to leave it out.
            var setupArguments = $"--profile=\"{this.profileName}\" --install=\"{filePath}\"" +
                                 $" --repositoryRoot=\"C:\\ProgramData\\Roaming\\Lanrovel\\{Constants.PlcDesignerFolder}\"" +
                                 " --productPathComponent=\"PLCDesigner\"" +
                                 " --verbose" +
                                 $" --additionalfolder=\"{this.additionalFolderDefaultPath}\"";
            if (hideInUi)
            {
                setupArguments += " --hideInUI";
            }

            var returnCode = this.cliExecutor.RunCli(setupArguments);

            switch (returnCode)
            {
                case 0:
                case 2:
                    return;
                default:
                    // The exception message is the same text just logged, carrying the bare file
                    // name and the returned code.
                    var error = string.Format(TextData.PackageManagerCliAction_ErrorInInstallingPackage, Path.GetFileNameWithoutExtension(filePath), returnCode);
                    this.log.Log(error);
                    throw new Exception(error);
            }
        }

        /// <summary>
        /// Unlike InstallLanrovelSinglePackage, this passes no --repositoryRoot and never examines
        /// an exit code. Each file is handed to the CLI in turn.
        /// </summary>
        private void InstallSingles(string path, bool installInAdditionalFolder = true)
        {
            if (Directory.Exists(path))
            {
                // Files install in the order GetFiles returns them, which is not guaranteed to be
                // sorted.
                var mappingResult = Directory.GetFiles(path, "*.package", SearchOption.TopDirectoryOnly).ToList();

                if (mappingResult.Any())
                {
                    foreach (var filePath in mappingResult)
                    {
                        this.cliExecutor.DisplayMessage(string.Format(TextData.PackageManagerCliAction_InstallingSinglePackage, Path.GetFileNameWithoutExtension(filePath)));
                        this.log.Log(TextData.PackageManagerCliAction_InstallingSinglePackage, filePath);

                        var setupArguments = $"--profile=\"{this.profileName}\" --install=\"{filePath}\"" +
                                             " --productPathComponent=\"PLCDesigner\"" +
                                             " --verbose";

                        // RunInstallBasePackages passes false for primary packages; the other
                        // callers keep the default of true.
                        if (installInAdditionalFolder)
                        {
                            setupArguments += $" --additionalfolder=\"{this.additionalFolderDefaultPath}\"";
                        }

                        this.cliExecutor.RunCli(setupArguments);
                    }
                }
                else
                {
                    this.log.Log(TextData.PackageManagerCliAction_EmptyFolder, path);
                }
            }
            else
            {
                this.log.Log(TextData.PackageManagerCliAction_InvalidPackageFolderPath, path);
            }
        }

        /// <summary>
        /// Callback handed to cliExecutor. It returns the text DisplayMessageDetector extracts from
        /// raw, or an empty string when none is found.
        /// </summary>
        private string OnExtractMessage(string raw)
        {
            string message;

            return this.displayMessageDetector.TryExtractMessage(raw, out message) ? message : "";
        }

        private string[] ReadCommandArgsFile(string payloadFolder)
        {
            try
            {
                // The file name comes from the executor, and a missing file counts as no
                // arguments.
                var path = Path.Combine(payloadFolder, this.cliExecutor.CommandLineArgumentsFile);
                var entries = File.Exists(path) ? File.ReadAllLines(path) : new string[0];

                this.log.Log(TextData.PackageManagerCliAction_ReadArgumentsFile, path, entries.Length);

                // Each line is logged with its zero-based index.
                for (var i = 0; i < entries.Length; i++)
                {
                    this.log.Log(TextData.PackageManagerCliAction_ReadArgumentsFileEntry, i, entries[i]);
                }

                return entries;
            }
            catch (Exception e)
            {
                this.log.Log(e.ToString());
                return new string[0];
            }
        }

        /// <summary>
        /// Skips the first line and any blank lines before testing. Example: lines ["a", "", "b"]
        /// with s =&gt; s == "b" give true, while the same predicate on ["b"] alone gives false.
        /// </summary>
        private bool SetupHadSwitch(Func<string, bool> expression) => this.setupCommandArguments.Value.Skip(1).Where(s => !string.IsNullOrEmpty(s)).Any(expression);

        #endregion
    }
}
