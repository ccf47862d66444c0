using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Callback that finalizes an installed item.
	/// </summary>
	public delegate void FinalizationDelegate(object itemFinalizationData);

	/// <summary>
	/// PackageManager installation context
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext
	{
		/// <summary>
		/// Gets the package.
		/// </summary>
		/// <value>The package.</value>
		IPackage Package{get;}

		/// <summary>
		/// Determines whether [is component selected] [the specified n component id].
		/// </summary>
		/// <param name="nComponentId">The n component id.</param>
		/// <returns>
		/// 	<c>true</c> if [is component selected] [the specified n component id]; otherwise, <c>false</c>.
		/// </returns>
		bool IsComponentSelected(int nComponentId);
		/// <summary>
		/// Gets the selected components.
		/// </summary>
		/// <returns></returns>
		int[] GetSelectedComponents();
		/// <summary>
		/// Selects the component.
		/// </summary>
		/// <param name="nComponentId">The n component id.</param>
		/// <param name="bSelect">if set to <c>true</c> [b select].</param>
		void SelectComponent(int nComponentId, bool bSelect);
		/// <summary>
		/// Selects the complete.
		/// </summary>
		void SelectComplete();
		/// <summary>
		/// Selects the typical.
		/// </summary>
		void SelectTypical();

		/// <summary>
		/// Check, whether a profile should be installed.
		/// </summary>
		/// <returns>true, if a PLC target profile should be installed</returns>
		bool RequiresTargetProfile();
		/// <summary>
		/// Returns the target profiles this package could install; IPackageInstallationContext8
		/// adds an overload that also reports an exception.
		/// </summary>
		string[] CalculatePossibleTargetProfiles();
		/// <summary>
		/// Returns whether the named profile is currently selected.
		/// </summary>
		bool IsTargetProfileSelected(string stProfile);

		/// <summary>
		/// Returns the names of all selected target profiles.
		/// </summary>
		string[] GetSelectedTargetProfiles();

		/// <summary>
		/// Adds the profile to or removes it from the selection, depending on bSelect.
		/// </summary>
		void SelectTargetProfile(string stProfile, bool bSelect);


		/// <summary>
		/// The profile currently being processed; CurrentCallDataValue belongs to it.
		/// </summary>
		string CurrentTargetProfile{get;set;}


		/// <summary>
		/// Gets or sets the current call data value.
		/// For PLC target profiles this is is mostly a device string containing 
		/// e.g. the device type and/or the controller version this package is for.
		/// Also see IDeviceCallData.
		/// </summary>
		/// <value>The current call data value.</value>
		string CurrentCallDataValue{get;set;}


		/// <summary>
		/// Returns the target directory ids that must be configured, each set through
		/// SetTargetDirectory before installing.
		/// </summary>
		int[] GetRequiredTargetDirectoryIdsToConfigure();

		/// <summary>
		/// Gets the target directory.
		/// </summary>
		/// <param name="nTargetDirectoryId">The n target directory id.</param>
		/// <returns></returns>
		string GetTargetDirectory (int nTargetDirectoryId);

		/// <summary>
		/// Sets the target directory.
		/// </summary>
		/// <param name="nTargetDirectoryId">The n target directory id.</param>
		/// <param name="stValue">The st value.</param>
		void SetTargetDirectory (int nTargetDirectoryId, string stValue);

		/// <summary>
		/// Assert environment prerequisites.
		/// </summary>
		/// <param name="nFailedComponentId">The n failed component id.</param>
		/// <param name="reason">The reason.</param>
		/// <returns></returns>
		bool AssertEnvironmentPrerequisites(out int nFailedComponentId, out Exception reason);


		/// <summary>
		/// Returns a timestamp of the package context creation date and time.
		/// </summary>
		/// <value>A timestamp of the package context creation date and time.</value>
		DateTime Timestamp{get;}

		/// <summary>
		/// Gets production information key.
		/// </summary>
		/// <value>Production information key.</value>
		string InstallationKey{get;}

		/// <summary>
		/// Gets the log.
		/// </summary>
		/// <value>The log.</value>
		string Log{get;}

		/// <summary>
		/// Indicates, whether a restart is required after successful installation.
		/// </summary>
		/// <returns/>
		bool NeedRestart{get;}

		/// <summary>
		/// Occurs in case a component progresses.
		/// </summary>
		event EventHandler<ComponentProgressEventArgs> ComponentProgress;
		/// <summary>
		/// Occurs when an item progresses.
		/// </summary>
		event EventHandler<ItemProgressEventArgs> ItemProgress;
		/// <summary>
		/// Occurs when an item causes logging.
		/// </summary>
		event EventHandler<LogItemEventArgs> LogItem;
		/// <summary>
		/// Occurs when an item causes info logging.
		/// </summary>
		event EventHandler<LogItemInfoEventArgs> LogItemInfo;
		/// <summary>
		/// Occurs when an item causes exception logging.
		/// </summary>
		event EventHandler<LogItemExceptionEventArgs> LogItemException;
	}
}
