/*
 * Runs package installation from the command line. It checks the options, sets up the component
 * manager and activates the target profile, then installs each package file or uninstalls each
 * listed package through the shared package engine. Install and uninstall exclude each other, and
 * the profile is checked at the end whatever happened. Output collects the messages and the
 * restart flag for the whole run. The exit code is 0 only when every package step and the profile
 * check succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagerCLI.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagerCLI
{
    #region CLASS : Program
    /// <summary>
    /// The package manager's command line: installs package files into the given profile
    /// (--install="a.package;b.package") or uninstalls installed packages
    /// (--uninstall="{id},version|{id},version") through the package engine.
    /// </summary>
    public static class Program
    {
        #region METHODS
        /// <summary>
        /// Returns 0 when every package was handled and the profile is complete afterwards, else 1.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            CommandLine cmdLine = new CommandLine();
            // Output is created before any check so that option errors are reported too; the
            // verbose switch decides how much it shows.
            Output output = new Output(null, null, cmdLine.ContainsSwitch("verbose"));
            if (cmdLine.HasError)
                return Fail(output, cmdLine.Error);

            string stInstall = cmdLine.GetOptionValue("install");
            string stUninstall = cmdLine.GetOptionValue("uninstall");
            // Exactly one of install and uninstall must be given; both or neither ends the run
            // with 1.
            if (stInstall == null && stUninstall == null)
                return Fail(output, Resources.AtLeastOneOfInstallUninstallUninstallAllRequired + Environment.NewLine + Resources.Usage);
            if (stInstall != null && stUninstall != null)
                return Fail(output, Resources.InstallAndAnotherActionSpecified);

            string stProfile = cmdLine.GetOptionValue("profile");
            if (stProfile == null)
                return Fail(output, Resources.NoTargetProfileSelected);
            string stAdditionalFolder = cmdLine.GetOptionValue("additionalfolder");
            // The additional root folder is set before the component manager is created and its
            // plug-in cache is loaded.
            if (!string.IsNullOrEmpty(stAdditionalFolder))
            {
                if (!Directory.Exists(stAdditionalFolder))
                    return Fail(output, string.Format(Resources.AdditionalFolderDoesNotExist, stAdditionalFolder));
                ComponentManager.SetAdditionalRootFolder(stAdditionalFolder);
            }

            output.WriteInfo(Resources.Initializing);
            ComponentManager3 componentManager = new ComponentManager3();
            componentManager.InitializePlugInCache(null);
            // The profile name is matched ignoring case, but the spelling given on the command
            // line is the one made active.
            if (!componentManager.ProfileList.GetProfiles().Contains(stProfile, StringComparer.OrdinalIgnoreCase))
                return Fail(output, string.Format(Resources.TargetProfileNotAvailable, stProfile));
            componentManager.ActiveProfileName = stProfile;
            IPackageEngine12 engine = (IPackageEngine12)componentManager.GetSharedInstance(typeof(IPackageEngine12));

            // All stops at the first false, so later packages are skipped. For "a;b;c" with b
            // failing, c is never tried. A trailing ';' yields an empty file name, which fails the
            // File.Exists check.
            bool bSuccess = stInstall != null
                ? stInstall.Split(';').All(stFile => Install(engine, output, stFile, cmdLine.ContainsSwitch("hideInUI")))
                : ParseIdsAndVersions(stUninstall).All(package => Uninstall(engine, output, package));

            // The profile check runs even after a failed package step, and both results must hold
            // for exit code 0.
            CheckProfileReporter reporter = new CheckProfileReporter { Successful = true };
            componentManager.CheckProfile(componentManager.ProfileList.GetProfile(stProfile), reporter);
            return bSuccess && reporter.Successful ? 0 : 1;
        }

        private static int Fail(Output output, string stMessage)
        {
            output.WriteError(stMessage);
            return 1;
        }

        /// <summary>
        /// "{id},version|{id},version" as given by the delayed uninstallation.
        /// </summary>
        private static IEnumerable<IdAndVersion> ParseIdsAndVersions(string stPackages)
        {
            // "{g1},1.0|{g2},2.1" gives two pairs. An item without a comma throws
            // IndexOutOfRangeException, and a bad guid or version throws FormatException. ToList
            // parses every item before any uninstall starts.
            return stPackages.Split('|').Select(stPackage => stPackage.Split(','))
                .Select(parts => new IdAndVersion(new Guid(parts[0].Trim()), new Version(parts[1].Trim()))).ToList();
        }

        private static bool Install(IPackageEngine12 engine, Output output, string stFile, bool bHideInUI)
        {
            output.WriteProgress(string.Format(Resources.LoadPackage, stFile));
            if (!File.Exists(stFile))
            {
                output.WriteError(string.Format(Resources.PackageFileNotFound0, stFile));
                return false;
            }
            IPackage package;
            // The file stream is closed once the package has been loaded.
            using (Stream stream = File.OpenRead(stFile))
                package = engine.LoadCompressedPackage(stream);

            // Only a matching id and version counts as already installed. That case is reported
            // and returns true without reinstalling; another version of the same id does not match
            // here.
            IPackageInstallationInfo installed = engine.GetInstalledPackages().FirstOrDefault(info => info.Id == package.Id && info.Version == package.Version);
            if (installed != null)
            {
                output.WriteInfo(string.Format(Resources.PackageAlreadyInstalled, package.Name.LocalizedString, package.Version, installed.Timestamp));
                return true;
            }

            IPackageInstallationContext context = engine.CreateContext(package, InstallationMode.Internal, bHideInUI, stFile);
            context.ComponentProgress += (sender, e) => output.WriteComponentProgress(e);
            context.ItemProgress += (sender, e) => output.WriteItemProgress(e);
            context.LogItemException += (sender, e) => output.WriteLogItemException(e);
            // Post-install action progress is reported only by contexts that implement the fourth
            // context interface.
            if (context is IPackageInstallationContext4 context4)
                context4.PostInstallActionProgress += (sender, e) => output.WritePostInstallActionProgress(e);

            output.WriteProgress(string.Format(Resources.InstallingPackage, package.Name.LocalizedString));
            bool bInstalled = engine.Install(context, false);
            // A needed restart is flagged in Output but does not make the step fail.
            if (context.NeedRestart)
                output.FlagRestart();
            return bInstalled;
        }

        private static bool Uninstall(IPackageEngine12 engine, Output output, IdAndVersion package)
        {
            IPackageInstallationContext context = engine.GetInstalledPackage(package.Id, package.Version);
            if (context == null)
            {
                output.WriteError(string.Format(Resources.PackageNotInstalled, package.Id, package.Version));
                return false;
            }
            output.WriteProgress(string.Format(Resources.UninstallingPackage, context.Package.Name.LocalizedString));
            // The result of Uninstall is not checked, so the step returns true once the package
            // was found.
            engine.Uninstall(context, false);
            return true;
        }
        #endregion // METHODS
    }
    #endregion // CLASS : Program
}
