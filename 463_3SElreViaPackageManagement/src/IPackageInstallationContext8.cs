using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This package installation context introduces a flag whether the installation is to be executed in a deferred manner and a method to calculate target profiles with exception
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext8 : IPackageInstallationContext7
    {
        /// <summary>
        /// Set to force immediate installation instead of deferring it.
        /// </summary>
        bool AvoidDeferredInstallation { get; set;}

        /// <summary>
        /// Reports the failure through exception instead of throwing it.
        /// </summary>
        string[] CalculatePossibleTargetProfiles(out Exception exception);
    }
}
