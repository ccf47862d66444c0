using System;
using System.Linq;

using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common.Validators {
	/// <summary>
	/// Slave package validator
	/// </summary>
	public class SlavePackageValidator : IPackageValidator {
		private readonly Action<string, LogLevelType> log;
		/// <summary>
		/// Initializes a new instance of the <see cref="SlavePackageValidator"/> class.
		/// </summary>
		public SlavePackageValidator(Action<string, LogLevelType> log) {
			this.log = log;
		}
		/// <summary>
		/// Validates the specified content.
		/// </summary>
		/// <param name="content">The content.</param>
		public void Validate(IBundle content) {
			log( ControllerTextData.FixingSlavePackageStates, LogLevelType.Verbose );
			//slave pkgs should have the state of their master
			var slavePkgs = content.Packages.Where( a => !string.IsNullOrWhiteSpace( a.Settings?.MasterId ) );
			foreach(var slavePkg in slavePkgs) {
				var id = slavePkg.Settings.MasterId;
				// A master id with no matching package leaves the slave unchanged; with duplicate
				// ids the first match wins.
				var masterPkg = content.Packages.FirstOrDefault( a => a.Id==id );
				if(masterPkg!=null &&slavePkg.RequestedState!=masterPkg.RequestedState) {
					log( string.Format( ControllerTextData.FixingSlaveRequestedState, slavePkg.DisplayName, slavePkg.Id, masterPkg.DisplayName, masterPkg.Id, slavePkg.RequestedState, masterPkg.RequestedState ), LogLevelType.Verbose );
					slavePkg.RequestedState = masterPkg.RequestedState;
					// Features are only reset for Present and Absent; for other states they keep
					// their previous request.
					if(slavePkg.RequestedState==RequestStateType.Present) {
						foreach(var sf in slavePkg.Features) {
							sf.RequestedState = FeatureStateType.AllCurrent;
						}
						continue;
					}
					if(slavePkg.RequestedState==RequestStateType.Absent) {
						foreach(var sf in slavePkg.Features) {
							sf.RequestedState = FeatureStateType.CurrentOnly;
						}
					}
				}
			}
		}
	}
}
