/*
 * Works out the bundle's install state from its main packages, then sets each package's and
 * feature's requested state for the launch action in Initialize, and corrects those requests in
 * Validate. Initialize writes requested states that Validate then adjusts through the validator
 * chain, or, for a silent removal, clears to None. Packages with an install condition are left out
 * of Initialize's setting steps and logged as skipped. Decisions are logged at verbose level
 * through the injected log delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Engine.Controller.Common.Validators;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common {
	/// <summary>
	/// Package state helper
	/// </summary>
	public class PackageStateHelper {
		private readonly Action<string, LogLevelType> log;
		private readonly IPackageValidator[] validators;
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="PackageStateHelper" /> class.
		/// </summary>
		public PackageStateHelper(Action<string, LogLevelType> log) {
			this.log = log;
			// Validators run in this order, each on the states left by the previous one;
			// BasicValidator runs first and again last, so its rules also cover states the slave
			// and translation validators copied from other packages.
			this.validators = new IPackageValidator[] {
				new BasicValidator(log),
				new SlavePackageValidator(log),
				new TranslationPackageValidator(log),
				new BasicValidator(log)
			};
		}
		/// <summary>
		/// Gets the current state.
		/// </summary>
		/// <param name="content">The content.</param>
		/// <returns></returns>
		public InstallState GetCurrentState(IBundle content) {
			// A null bundle or package list counts as not installed; so does a bundle with no main
			// packages, since every Any check below is then false.
			if(content?.Packages==null) {
				return InstallState.NotInstalled;
			}

			var pkgs = content.Packages.Where( a => a.IsMainPackage() ).ToArray();
			bool IsUpgrade( IPackage p ) {
				return p.RelatedOperation.IsOneOf( RelatedOperationType.Upgrade, RelatedOperationType.UpgradingSameVersion );
			}
			// Checks run in precedence order: upgrade beats obsolete, which beats present. For
			// example, one main package pending an upgrade and another that is Present gives
			// HasPreviousInstalls.
			if(pkgs.Any(IsUpgrade)) {
				return InstallState.HasPreviousInstalls;
			}
			bool IsObsolete( IPackage p ) {
				return p.RelatedOperation==RelatedOperationType.Downgrade||p.CurrentState==PackageStateType.Corrupted;
			}
			if(pkgs.Any(IsObsolete)) {
				return InstallState.ObsoleteProduct;
			}
			if(pkgs.Any(a=>a.CurrentState==PackageStateType.Present)) {
				return InstallState.ProductAlreadyInstalled;
			}
			return InstallState.NotInstalled;
		}

		/// <summary>
		/// Initializes the specified content.
		/// </summary>
		/// <param name="content">The content.</param>
		/// <param name="setupAction">The setup action.</param>
		public void Initialize(IBundle content, LaunchActionType setupAction) {
			var state = GetCurrentState(content);
			log( string.Format( ControllerTextData.DetectedState, state), LogLevelType.Verbose);
			//Set requested state
			if(setupAction==LaunchActionType.Uninstall) {
				// Uninstall wins over any detected state: every unconditioned, non-permanent
				// package is requested Absent with its features at CurrentOnly.
				log(ControllerTextData.InitializeUninstall,LogLevelType.Verbose);
				SetAllPackages( content, RequestStateType.Absent, FeatureStateType.CurrentOnly, true );
				return;
			}
			// Fresh installs and upgrades request Present with all features at AllCurrent;
			// packages marked as downgrades are skipped inside SetAllPackages.
			if(state.IsOneOf(InstallState.NotInstalled, InstallState.HasPreviousInstalls)) {
				log( ControllerTextData.InitializeInstall, LogLevelType.Verbose );
				SetAllPackages( content, RequestStateType.Present, FeatureStateType.AllCurrent, false );
				return;
			}
			// An obsolete product clears requests to None for non-permanent packages;
			// FeatureStateType.Invalid leaves their features as they were.
			if( state == InstallState.ObsoleteProduct) {
				SetAllPackages( content, RequestStateType.None, FeatureStateType.Invalid, true );
				return;
			}

			if(setupAction==LaunchActionType.Repair) {
				SetAllPackages( content, RequestStateType.Cache, FeatureStateType.Invalid, false );
				return;
			}
			// Reached only for an already installed product with a launch action other than
			// Uninstall or Repair, where each package's request follows its current state.
			log( ControllerTextData.InitializeInstalled, LogLevelType.Verbose );
			SetPackageStatesForInstalled( content );

		}
		/// <summary>
		/// Validates the specified content.
		/// </summary>
		/// <param name="content">The content.</param>
		/// <param name="isSilentRemoval">if set to <c>true</c> [is silent removal].</param>
		public void Validate(IBundle content, bool isSilentRemoval ) {
			// Silent removal bypasses the validators and sets every package, including those with
			// an install condition, to None.
			if(isSilentRemoval) {
				ResetAllPackages( content );
				return;
			}
			foreach(var v in this.validators) {
				v.Validate(content);
			}
		}
		/// <summary>
		/// Lazy iterator: the skip messages are logged each time the sequence is enumerated, not
		/// when it is created.
		/// </summary>
		private IEnumerable<IPackage> PackagesWithoutCondition( IBundle content ) {
			if(content?.Packages==null) {
				yield break;
			}
			foreach(var pack in content.Packages) {
				if(pack.HasInstallCondition) {
					log( string.Format( ControllerTextData.SkippingPackage, pack.DisplayName, pack.Id), LogLevelType.Verbose );
					continue;
				}
				yield return pack;
			}
		}

		private void ResetAllPackages( IBundle content ) {
			var newState = RequestStateType.None;
			log( ControllerTextData.FixingPackageStatesHiddenRemoval, LogLevelType.Verbose );
			foreach(var pack in content.Packages) {
				log( string.Format(ControllerTextData.FixingPackageStateHiddenRemoval,pack.DisplayName,pack.Id,pack.RequestedState,newState), LogLevelType.Verbose );
				pack.RequestedState = newState;
			}
		}
		/// <summary>
		/// Skipped packages keep their previous requested state. The downgrade skip applies only
		/// when requesting Present, so Absent, None or Cache still reach downgrade packages.
		/// </summary>
		private void SetAllPackages( IBundle content, RequestStateType packageState, FeatureStateType featureType = FeatureStateType.Invalid, bool skipPermanent = false ) {
			foreach(var pack in PackagesWithoutCondition( content )) {
				if(skipPermanent && pack.Flags.HasFlag(PackageFlags.Permanent)) {
					log( string.Format( ControllerTextData.SkippingPackagePermanent, pack.DisplayName, pack.Id), LogLevelType.Verbose );
					continue;
				}
				if(packageState==RequestStateType.Present&&pack.RelatedOperation==RelatedOperationType.Downgrade) {
					log( string.Format( ControllerTextData.SkippingPackageDowngrade, pack.DisplayName, pack.Id), LogLevelType.Verbose );
					continue;
				}
				log( string.Format( ControllerTextData.RequestedStateSet, pack.Id, pack.RequestedState, packageState, pack.CurrentState), LogLevelType.Verbose );
				pack.RequestedState = packageState;
				if(featureType!=FeatureStateType.Invalid) {
					foreach(var feature in pack.Features) {
						feature.RequestedState = featureType;
					}
				}
			}
		}
		private void SetPackageStatesForInstalled( IBundle content ) {
			foreach(var pack in PackagesWithoutCondition( content )) {
				var originalState = pack.RequestedState;
				// Permanent or corrupted packages are requested Absent and the other listed states
				// Present; an unlisted state throws after earlier packages have already been
				// changed.
				switch(pack.CurrentState) {
					case PackageStateType.Permanent:
					case PackageStateType.Corrupted:
						pack.RequestedState = RequestStateType.Absent;
						break;
					case PackageStateType.Absent:
					case PackageStateType.Superseded:
					case PackageStateType.Present:
					case PackageStateType.Cache:
						pack.RequestedState = RequestStateType.Present;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
				log( string.Format( ControllerTextData.RequestedStateSet, pack.Id, originalState, pack.RequestedState, pack.CurrentState ), LogLevelType.Verbose );
				foreach(var feature in pack.Features) {
					// Features follow their current state: an Invalid feature takes AllCurrent
					// when its package is now requested Present and CurrentOnly otherwise,
					// CurrentOnly stays, and Absent, AllCurrent or All become AllCurrent.
					switch(feature.CurrentState) {
						case FeatureStateType.Invalid:
							feature.RequestedState = pack.RequestedState==RequestStateType.Present?FeatureStateType.AllCurrent:FeatureStateType.CurrentOnly;
							break;
						case FeatureStateType.CurrentOnly:
							feature.RequestedState = FeatureStateType.CurrentOnly;
							break;
						case FeatureStateType.Absent:
						case FeatureStateType.AllCurrent:
						case FeatureStateType.All:
							feature.RequestedState = FeatureStateType.AllCurrent;
							break;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}
			}
		}
	}
}
