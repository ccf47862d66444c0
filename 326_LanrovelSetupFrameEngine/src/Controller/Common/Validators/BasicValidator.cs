/*
 * Applies per-package corrections to requested states, writing None wherever a request conflicts
 * with a package's install condition, flags, mode or version; the checks run in sequence, so a
 * package set to None by an earlier check is not matched by later ones.
 */
using System;

using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common.Validators {
	/// <summary>
	/// Basic package validator
	/// </summary>
	public class BasicValidator : IPackageValidator {
		private readonly Action<string, LogLevelType> log;
		/// <summary>
		/// Initializes a new instance of the <see cref="BasicValidator"/> class.
		/// </summary>
		public BasicValidator(Action<string, LogLevelType> log) {
			this.log = log;
		}
		/// <summary>
		/// Validates the specified content.
		/// </summary>
		/// <param name="content">The content.</param>
		public void Validate(IBundle content) {
			log( ControllerTextData.FixingPackageStatesPhase1, LogLevelType.Verbose );

			foreach(var pack in content.Packages) {
				// A package with an install condition is always set back to None here, whatever
				// Initialize requested.
				if(pack.HasInstallCondition && pack.RequestedState!=RequestStateType.None) {
					log( string.Format( ControllerTextData.FixingPackageStateInstallCondition, pack.DisplayName, pack.Id), LogLevelType.Verbose );
					pack.RequestedState = RequestStateType.None;
				}
				if(pack.RequestedState==RequestStateType.Absent&&pack.Flags.HasFlag(PackageFlags.Permanent)) {
					log( string.Format( ControllerTextData.FixingPackageStatePermanent, pack.DisplayName, pack.Id), LogLevelType.Verbose );
					pack.RequestedState = RequestStateType.None;
				}
				if(pack.RequestedState==RequestStateType.Absent) {
					// A package without Settings is not treated as unremovable, because the
					// null-conditional comparison with true yields false.
					if(pack.Settings?.Mode.HasFlag(PackageModeFlags.Unremovable)==true) {
						log( string.Format( ControllerTextData.FixingPackageStateUnremovable, pack.DisplayName, pack.Id), LogLevelType.Verbose );
						pack.RequestedState = RequestStateType.None;
					}
				}
				if(pack.RequestedState==RequestStateType.Present) {
					// Installing is blocked for downgrades and corrupted packages, the same test
					// PackageStateHelper.GetCurrentState uses for an obsolete product.
					if(pack.RelatedOperation==RelatedOperationType.Downgrade||pack.CurrentState==PackageStateType.Corrupted) {
						log( string.Format( ControllerTextData.FixingPackageStateOldVersion, pack.DisplayName, pack.Id), LogLevelType.Verbose );
						pack.RequestedState = RequestStateType.None;
					}
				}
			}
		}
	}
}
