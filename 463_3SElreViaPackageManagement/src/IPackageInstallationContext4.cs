using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The extended IPackageInstallationContext4 interface adds new methods and properties to the installation context, e.g. hide or show the package in Installed Packages
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext4 : IPackageInstallationContext3
	{
        /// <summary>
        /// Returns the subset of selected components that need elevated rights, so a caller can
        /// decide whether to run the install UAC-aware.
        /// </summary>
        int[] GetSelectedComponentsWhichRequireElevation();
        /// <summary>
        /// Returns whether the given component needs elevated rights.
        /// </summary>
        bool DoesComponentRequireElevation(int componentId);
        /// <summary>
        /// Replaces the whole selection with the given component ids.
        /// </summary>
        void SetSelectedComponents(int[] componentIds);

		/// <summary>
		/// Gets a value indicating whether [hide in UI].
		/// </summary>
		/// <value><c>true</c> if [hide in UI]; otherwise, <c>false</c>.</value>
        bool HideInUI { get; }
        
		/// <summary>
		/// Gets a value indicating the installation mode.
		/// </summary>
        InstallationMode Mode { get; }

        // gets whether this installation is only a repair of an already installed package e.g. by AddProfile.
        bool NeedOptionProtection { get; }

		/// <summary>
		/// Occurs when [post install action progress].
		/// </summary>
		event EventHandler<PostInstallActionProgressEventArgs> PostInstallActionProgress;
	}
}
