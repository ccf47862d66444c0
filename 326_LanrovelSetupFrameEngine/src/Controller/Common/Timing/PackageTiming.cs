using System;

using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common.Timing {
	/// <summary>
	/// Package timing
	/// </summary>
	internal class PackageTiming {
		private static readonly TimeSpan DefaultEstimatedInstallTime = TimeSpan.FromSeconds( 10 );
		/// <summary>
		/// Initializes a new instance of the <see cref="PackageTiming" /> class.
		/// </summary>
		/// <param name="package">The package.</param>
		public PackageTiming(IPackage package) {
			this.Package = package;
			// A missing or zero Duration in the settings falls back to the 10 second default, and
			// IsDefaultEstimation records that.
			var defaultTime = this.Package.Settings?.Duration??TimeSpan.Zero;
			this.IsDefaultEstimation = defaultTime==TimeSpan.Zero;
			// && binds tighter than ||, so a cached package always counts, while a Present request
			// counts only when the package is not already present.
			this.WillBeInstalled = Package.CurrentState!=PackageStateType.Present && Package.RequestedState==RequestStateType.Present || Package.RequestedState==RequestStateType.Cache;
			Estimated = this.IsDefaultEstimation ? PackageTiming.DefaultEstimatedInstallTime : defaultTime;
		}
		/// <summary>
		/// Gets the estimated.
		/// </summary>
		/// <value>
		/// The estimated.
		/// </value>
		public TimeSpan Estimated { get; }
		/// <summary>
		/// Gets a value indicating whether this instance is default estimation.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is default estimation; otherwise, <c>false</c>.
		/// </value>
		public bool IsDefaultEstimation { get; }
		/// <summary>
		/// Gets a value indicating whether this instance is done.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is done; otherwise, <c>false</c>.
		/// </value>
		public bool IsDone => Measured!=TimeSpan.Zero;
		/// <summary>
		/// Gets or sets the measured.
		/// </summary>
		/// <value>
		/// The measured.
		/// </value>
		public TimeSpan Measured { get; set; }
		/// <summary>
		/// Gets the package.
		/// </summary>
		/// <value>
		/// The package.
		/// </value>
		public IPackage Package { get; }
		/// <summary>
		/// Gets or sets the start ticks.
		/// </summary>
		/// <value>
		/// The start ticks.
		/// </value>
		public long StartTicks { get; set; }
		/// <summary>
		/// Gets a value indicating whether this instance will be installed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance will be installed; otherwise, <c>false</c>.
		/// </value>
		public bool WillBeInstalled { get; }
		/// <inheritdoc/>
		public override string ToString() => string.Format(
				ControllerTextData.ToStringPackageTiming,
				Package.Id,
				Estimated,
				IsDefaultEstimation,
				Measured,
				WillBeInstalled
			);
	}
}
