/*
 * Sets each translation package's requested state from the package named by its TranslationForId,
 * and marks its features AllCurrent when the result is Present. A translation package whose target
 * id matches no package keeps its state.
 */
using System;
using System.Linq;

using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common.Validators {
	/// <summary>
	/// Translation package validator
	/// </summary>
	/// <seealso cref="IPackageValidator" />
	public class TranslationPackageValidator : IPackageValidator {
		private readonly Action<string, LogLevelType> log;
		/// <summary>
		/// Initializes a new instance of the <see cref="TranslationPackageValidator"/> class.
		/// </summary>
		public TranslationPackageValidator(Action<string, LogLevelType> log) {
			this.log = log;
		}
		/// <summary>
		/// Validates the specified settings.
		/// </summary>
		/// <param name="content">The settings.</param>
		public void Validate(IBundle content) {
			log( ControllerTextData.FixingTranslationPackageStates, LogLevelType.Verbose );
			//slave packages should have the state of their master
			var slavePkgs = content.Packages.Where( a => !string.IsNullOrWhiteSpace( a.Settings?.TranslationForId ) );
			foreach(var translationPkg in slavePkgs) {
				var id = translationPkg.Settings.TranslationForId;
				// Only the first package with a matching id is used.
				var masterPkg = content.Packages.FirstOrDefault( a => a.Id==id );
				if(masterPkg!=null) {
					var state = GetRequestedTranslationPackageState(masterPkg);
					log( string.Format( ControllerTextData.FixingTranslationRequestedState, translationPkg.DisplayName, translationPkg.Id, masterPkg.DisplayName, masterPkg.Id, masterPkg.RequestedState, state ), LogLevelType.Verbose );
					// The state is written even when unchanged, and features are touched only when
					// the result is Present.
					translationPkg.RequestedState = state;
					if(translationPkg.RequestedState==RequestStateType.Present) {
						foreach(var sf in translationPkg.Features) {
							sf.RequestedState = FeatureStateType.AllCurrent;
						}
					}
				}
			}
		}
		private RequestStateType GetRequestedTranslationPackageState(IPackage p ) {
			if( p==null) {
				return RequestStateType.None;
			}
			// Cache on the target carries over as Cache. Otherwise Present results only when the
			// target is currently Permanent and requested Present; for example, a target that is
			// currently Present and requested Present gives None.
			if(p.RequestedState==RequestStateType.Cache) {
				return RequestStateType.Cache;
			}
			if(p.CurrentState!=PackageStateType.Permanent || p.RequestedState!=RequestStateType.Present ) {
				return RequestStateType.None;
			}
			return RequestStateType.Present;
		}
	}
}
