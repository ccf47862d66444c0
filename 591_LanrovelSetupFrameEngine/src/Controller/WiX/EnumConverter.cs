/*
 * Translates between the WiX bootstrapper API's enums and the setup framework's contract enums,
 * with one Convert overload per direction. Package, feature and request states map name for name
 * and throw ArgumentOutOfRangeException for any unlisted value. Log levels and launch actions fall
 * back to a default instead of throwing. Related operations are converted by casting the
 * underlying integer, so the result is whichever member carries the same number.
 */
using System;
using Lanrovel.Setup.Frame.Contracts;
using WixToolset.BootstrapperApplicationApi;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public static class EnumConverter
    {
        /// <summary>
        /// The five named states map one to one, and any other value, such as a number outside the
        /// named members, throws.
        /// </summary>
        public static PackageStateType Convert(PackageState a)
        {
            switch (a)
            {
                case PackageState.Unknown:
                    return PackageStateType.Unknown;
                case PackageState.Obsolete:
                    return PackageStateType.Obsolete;
                case PackageState.Absent:
                    return PackageStateType.Absent;
                case PackageState.Present:
                    return PackageStateType.Present;
                case PackageState.Superseded:
                    return PackageStateType.Superseded;
                default:
                    throw new ArgumentOutOfRangeException(nameof(a), a, null);
            }
        }

        /// <summary>
        /// This mapping is lossy: None and Standard both become Warn, Verbose becomes Info, and any
        /// unlisted value also yields Warn rather than throwing.
        /// </summary>
        public static LogLevelType Convert(LogLevel a)
        {
            switch (a)
            {
                case LogLevel.Debug:
                    return LogLevelType.Debug;
                case LogLevel.Error:
                    return LogLevelType.Error;
                case LogLevel.None:
                case LogLevel.Standard:
                    return LogLevelType.Warn;
                case LogLevel.Verbose:
                    return LogLevelType.Info;
                default:
                    return LogLevelType.Warn;
            }
        }

        /// <summary>
        /// This is not the exact inverse of the overload above. Warn and any unlisted level become
        /// Standard, so Standard -&gt; Warn -&gt; Standard round-trips but None -&gt; Warn -&gt;
        /// Standard does not.
        /// </summary>
        public static LogLevel Convert(LogLevelType a)
        {
            switch (a)
            {
                case LogLevelType.Info:
                    return LogLevel.Verbose;
                case LogLevelType.Debug:
                    return LogLevel.Debug;
                case LogLevelType.Error:
                    return LogLevel.Error;
                default:
                    return LogLevel.Standard;
            }
        }

        /// <summary>
        /// This mirrors the WiX-to-contract package state mapping, so the two round-trip exactly
        /// for the five named states.
        /// </summary>
        public static PackageState Convert(PackageStateType a)
        {
            switch (a)
            {
                case PackageStateType.Unknown:
                    return PackageState.Unknown;
                case PackageStateType.Obsolete:
                    return PackageState.Obsolete;
                case PackageStateType.Absent:
                    return PackageState.Absent;
                case PackageStateType.Present:
                    return PackageState.Present;
                case PackageStateType.Superseded:
                    return PackageState.Superseded;
                default:
                    throw new ArgumentOutOfRangeException(nameof(a), a, null);
            }
        }

        /// <summary>
        /// Feature states map member for member, and an unlisted value throws.
        /// </summary>
        public static FeatureStateType Convert(FeatureState a)
        {
            switch (a)
            {
                case FeatureState.Unknown:
                    return FeatureStateType.Unknown;
                case FeatureState.Absent:
                    return FeatureStateType.Absent;
                case FeatureState.Advertised:
                    return FeatureStateType.Advertised;
                case FeatureState.Local:
                    return FeatureStateType.Local;
                case FeatureState.Source:
                    return FeatureStateType.Source;
                default:
                    throw new ArgumentOutOfRangeException(nameof(a), a, null);
            }
        }

        /// <summary>
        /// This is the inverse of the feature mapping above, so the five named states round-trip
        /// unchanged.
        /// </summary>
        public static FeatureState Convert(FeatureStateType a)
        {
            switch (a)
            {
                case FeatureStateType.Unknown:
                    return FeatureState.Unknown;
                case FeatureStateType.Absent:
                    return FeatureState.Absent;
                case FeatureStateType.Advertised:
                    return FeatureState.Advertised;
                case FeatureStateType.Local:
                    return FeatureState.Local;
                case FeatureStateType.Source:
                    return FeatureState.Source;
                default:
                    throw new ArgumentOutOfRangeException(nameof(a), a, null);
            }
        }

        public static RelatedOperation Convert(RelatedOperationType a)
        {
            // This is a plain numeric cast. A value with no member of the same number yields an
            // unnamed enum value rather than an exception.
            return (RelatedOperation) a;
        }

        public static RelatedOperationType Convert(RelatedOperation a)
        {
            // The same numeric cast in the other direction, with the same behaviour for unmatched
            // numbers.
            return (RelatedOperationType) a;
        }

        public static RequestStateType Convert(RequestState a)
        {
            switch (a)
            {
                case RequestState.None:
                    return RequestStateType.None;
                case RequestState.ForceAbsent:
                    return RequestStateType.ForceAbsent;
                case RequestState.Absent:
                    return RequestStateType.Absent;
                case RequestState.Cache:
                    return RequestStateType.Cache;
                case RequestState.Present:
                case RequestState.ForcePresent:
                    // ForcePresent has no contract counterpart and collapses into Present.
                    // Converting back therefore gives Present, not ForcePresent.
                    return RequestStateType.Present;
                case RequestState.Repair:
                    return RequestStateType.Repair;
                default:
                    throw new ArgumentOutOfRangeException(nameof(a), a, null);
            }
        }

        /// <summary>
        /// Every contract state maps to its same-named WiX value. ForceAbsent stays forced, but
        /// Present always becomes the non-forced Present.
        /// </summary>
        public static RequestState Convert(RequestStateType a)
        {
            switch (a)
            {
                case RequestStateType.None:
                    return RequestState.None;
                case RequestStateType.ForceAbsent:
                    return RequestState.ForceAbsent;
                case RequestStateType.Absent:
                    return RequestState.Absent;
                case RequestStateType.Cache:
                    return RequestState.Cache;
                case RequestStateType.Present:
                    return RequestState.Present;
                case RequestStateType.Repair:
                    return RequestState.Repair;
                default:
                    throw new ArgumentOutOfRangeException(nameof(a), a, null);
            }
        }

        /// <summary>
        /// Any contract action other than these four becomes LaunchAction.Unknown.
        /// </summary>
        public static LaunchAction Convert(LaunchActionType a)
        {
            switch (a)
            {
                case LaunchActionType.Install:
                    return LaunchAction.Install;
                case LaunchActionType.Modify:
                    return LaunchAction.Modify;
                case LaunchActionType.Repair:
                    return LaunchAction.Repair;
                case LaunchActionType.Uninstall:
                    return LaunchAction.Uninstall;
                default:
                    return LaunchAction.Unknown;
            }
        }

        /// <summary>
        /// Any WiX action not listed here becomes LaunchActionType.Unknown, and that is the value
        /// the no-UI front end receives from SetupBootstrapper for such actions.
        /// </summary>
        public static LaunchActionType Convert(LaunchAction a)
        {
            switch (a)
            {
                case LaunchAction.Install:
                    return LaunchActionType.Install;
                case LaunchAction.Modify:
                    return LaunchActionType.Modify;
                case LaunchAction.Repair:
                    return LaunchActionType.Repair;
                case LaunchAction.Uninstall:
                    return LaunchActionType.Uninstall;
                default:
                    return LaunchActionType.Unknown;
            }
        }
    }
}
