using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Provides functionality to select a version for a version selection provider
	/// </summary>
	[ReleasedInterface]
	public interface IVersionSelectionControl
	{
		/// <summary>
		/// Checks whether a new version is available
		/// </summary>
		/// <param name="bAutomaticUpdate">defines whether the update is performed automatically</param>
		/// <returns>true if a version is available, false if no new version is available</returns>
		bool NewVersionAvailable(bool bAutomaticUpdate);

		/// <summary>
		/// Initializes the VersionSelectionControl
		/// </summary>
		void Initialize();

		/// <summary>
		/// Finishes the VersionSelectionControl by saving the selected versions to the project or system depending on the mode
		/// </summary>
		void Save();

		/// <summary>
		/// Cancels the VersionSelectionControl
		/// </summary>
		void Cancel();

		/// <summary>
		/// Selectes the newest versions of all items which have a matching version available.
		/// </summary>
		/// <returns>Selected versions, key = guid, value = version</returns>
		Dictionary<string, string> SetAllItemsToNewestVersion();
	}


	/// <summary>
	/// Adds the provider identity so a control can be matched to the provider that created it.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionSelectionControl2 : IVersionSelectionControl
	{
		/// <summary>
		/// Identifies the version selection provider this control edits; the other members act only
		/// on that provider's items.
		/// </summary>
		Guid Provider
		{
			get;
		}
	}
}
