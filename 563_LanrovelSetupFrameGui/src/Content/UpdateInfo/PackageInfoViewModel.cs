/*
 * Wraps one IPackage for display in an update overview, working out on each read the installed
 * version to show and an UpgradeActionMode from the package's current state, requested state and
 * related operation. Nothing is cached, so every property reflects the package as it is when the
 * binding reads it.
 */
using System;

using Lanrovel.Setup.Frame.Contracts;

using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.UpdateInfo
{
    public class PackageInfoViewModel : BindableBase
    {
        private readonly IPackage package;

        public PackageInfoViewModel(IPackage package)
        {
            this.package = package;
        }

        /// <summary>
        /// The package's own version is shown only when it is present and no related package is
        /// involved. Otherwise a non-blank related version is used, and failing that the
        /// not-installed text. Example: an absent package with related version "1.2" yields "1.2";
        /// with a blank related version it yields TextData.VersionNotInstalled.
        /// </summary>
        public string InstalledVersion =>
            (package.CurrentState == PackageStateType.Present && package.RelatedOperation == RelatedOperationType.NoAction) ?
            package.Version :
            string.IsNullOrWhiteSpace(package.RelatedVersion) == false ? package.RelatedVersion : TextData.VersionNotInstalled;

        public UpgradeActionMode Mode
        {
            get
            {
                switch (package.RelatedOperation)
                {
                    case RelatedOperationType.NoAction:
                        // An install condition outranks the requested state only when nothing is
                        // requested; with any request the switch below decides.
                        if (package.HasInstallCondition && package.RequestedState == RequestStateType.None)
                        {
                            return UpgradeActionMode.Condition;
                        }

                        switch (package.RequestedState)
                        {
                            case RequestStateType.None:
                                return UpgradeActionMode.Undefined;
                            case RequestStateType.Cache:
                            case RequestStateType.Absent:
                                return UpgradeActionMode.Remove;
                            case RequestStateType.CacheAndPresent:
                                return UpgradeActionMode.Cache;
                            case RequestStateType.Repair:
                                return UpgradeActionMode.Repair;
                            case RequestStateType.Present:
                                // A present request on a package that is already present changes
                                // nothing, hence NoAction rather than Install.
                                return package.CurrentState != PackageStateType.Present ? UpgradeActionMode.Install : UpgradeActionMode.NoAction;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                    // Every related operation other than NoAction maps to one fixed mode and
                    // ignores the requested and current state. An enum value without a case
                    // throws, so a newly added value needs its own case here.
                    case RelatedOperationType.MinorUpgrade:
                        return UpgradeActionMode.SkipDowngrade;
                    case RelatedOperationType.MajorUpgrade:
                        return UpgradeActionMode.UpgradeMinor;
                    case RelatedOperationType.UpdateToNever:
                        return UpgradeActionMode.UpgradeMajor;
                    case RelatedOperationType.RepairInstallNever:
                        return UpgradeActionMode.Repair;
                    case RelatedOperationType.RemoveInstallNever:
                        return UpgradeActionMode.Remove;
                    case RelatedOperationType.SameVersionReinstall:
                        return UpgradeActionMode.Install;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public string Name => package.DisplayName;

        public string NewVersion => package.Version;
    }
}
