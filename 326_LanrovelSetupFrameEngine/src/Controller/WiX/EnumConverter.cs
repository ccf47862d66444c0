/*
 * Translates between the WiX bootstrapper enums and the framework's contract enums through Convert
 * overloads, one for each direction. Package, feature, request and related-operation states and
 * feature actions are cast through their underlying integer values. Those pairs therefore depend
 * on both enums using the same numbering; a mismatch gives a wrong or undefined member, not an
 * error. Log levels and launch actions are mapped member by member with fallbacks instead, so a
 * value with no counterpart falls to a default, and a round trip can change it.
 */
using System;
using Lanrovel.Setup.Frame.Contracts;
using WixBootstrapper = Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public static class EnumConverter
    {
        /// <summary>
        /// A straight numeric cast: WiX state value 2 becomes whichever PackageStateType member has
        /// value 2, or an unnamed value if none does.
        /// </summary>
        public static PackageStateType Convert(WixBootstrapper.PackageState a)
        {
            return (PackageStateType) a;
        }

        public static LogLevelType Convert(WixBootstrapper.LogLevel a)
        {
            switch (a)
            {
                case WixBootstrapper.LogLevel.Debug:
                    return LogLevelType.Debug;

                case WixBootstrapper.LogLevel.Error:
                    return LogLevelType.Error;

                // WiX None has no framework counterpart, so it shares Information with Standard;
                // converting that back yields Standard, never None.
                case WixBootstrapper.LogLevel.None:
                case WixBootstrapper.LogLevel.Standard:
                    return LogLevelType.Information;

                case WixBootstrapper.LogLevel.Verbose:
                    return LogLevelType.Verbose;

                // Any WiX level added beyond those listed is also reported as Information rather
                // than failing.
                default:
                    return LogLevelType.Information;
            }
        }

        /// <summary>
        /// The reverse mapping is lossy: Warn and Information both become Standard, so a Warn level
        /// read back through the other overload comes out as Information.
        /// </summary>
        public static WixBootstrapper.LogLevel Convert(LogLevelType a)
        {
            switch (a)
            {
                case LogLevelType.Verbose:
                    return WixBootstrapper.LogLevel.Verbose;

                case LogLevelType.Debug:
                    return WixBootstrapper.LogLevel.Debug;

                case LogLevelType.Error:
                    return WixBootstrapper.LogLevel.Error;

                case LogLevelType.Information:
                    return WixBootstrapper.LogLevel.Standard;

                case LogLevelType.Warn:
                    return WixBootstrapper.LogLevel.Standard;

                default:
                    return WixBootstrapper.LogLevel.Standard;
            }
        }

        public static WixBootstrapper.PackageState Convert(PackageStateType a)
        {
            return (WixBootstrapper.PackageState) a;
        }

        /// <summary>
        /// Feature actions rely on matching numbering in both enums, exactly like the state casts
        /// above.
        /// </summary>
        public static WixBootstrapper.FeatureAction Convert(FeatureActionType a)
        {
            return (WixBootstrapper.FeatureAction) a;
        }

        public static FeatureActionType Convert(WixBootstrapper.FeatureAction a)
        {
            return (FeatureActionType) a;
        }

        public static FeatureStateType Convert(WixBootstrapper.FeatureState a)
        {
            return (FeatureStateType) a;
        }

        public static WixBootstrapper.FeatureState Convert(FeatureStateType a)
        {
            return (WixBootstrapper.FeatureState) a;
        }

        public static WixBootstrapper.RelatedOperation Convert(RelatedOperationType a)
        {
            return (WixBootstrapper.RelatedOperation) a;
        }

        public static RelatedOperationType Convert(WixBootstrapper.RelatedOperation a)
        {
            return (RelatedOperationType) a;
        }

        public static RequestStateType Convert(WixBootstrapper.RequestState a)
        {
            return (RequestStateType) a;
        }

        public static WixBootstrapper.RequestState Convert(RequestStateType a)
        {
            return (WixBootstrapper.RequestState) a;
        }

        /// <summary>
        /// LaunchActionType.None and any other unlisted value map to Unknown.
        /// </summary>
        public static WixBootstrapper.LaunchAction Convert(LaunchActionType a)
        {
            switch (a)
            {
                case LaunchActionType.InstallProduct:
                    return WixBootstrapper.LaunchAction.Install;

                case LaunchActionType.ModifyProduct:
                    return WixBootstrapper.LaunchAction.Modify;

                case LaunchActionType.RepairApplication:
                    return WixBootstrapper.LaunchAction.Repair;

                case LaunchActionType.UninstallProduct:
                    return WixBootstrapper.LaunchAction.Uninstall;

                default:
                    return WixBootstrapper.LaunchAction.Unknown;
            }
        }

        /// <summary>
        /// WiX actions other than the four listed, such as Unknown, become None, so Unknown and
        /// None convert into each other in both directions.
        /// </summary>
        public static LaunchActionType Convert(WixBootstrapper.LaunchAction a)
        {
            switch (a)
            {
                case WixBootstrapper.LaunchAction.Install:
                    return LaunchActionType.InstallProduct;

                case WixBootstrapper.LaunchAction.Modify:
                    return LaunchActionType.ModifyProduct;

                case WixBootstrapper.LaunchAction.Repair:
                    return LaunchActionType.RepairApplication;

                case WixBootstrapper.LaunchAction.Uninstall:
                    return LaunchActionType.UninstallProduct;

                default:
                    return LaunchActionType.None;
            }
        }
    }
}
