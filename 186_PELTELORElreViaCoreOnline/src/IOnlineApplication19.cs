using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Adds a Download overload that chooses what goes into the boot project through transferMode.
	/// It also adds a switch for whether the current position follows the breakpoint when changes
	/// are downloaded while the application is running.
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication19 : IOnlineApplication18
	{
		/// <summary>Download the current application providing and enabling control about the boot mode the application will be downloaded to.</summary>
		/// <param name="bOnlineChange">true for online change, false otherwise</param>
		/// <param name="transferMode">Mode to decide if source+debug should also be downloaded, or only source or only debug or nothing</param>
		void Download(bool bOnlineChange, BootProjectTransferMode transferMode);

        /// <summary>
        /// Set TRUE if DownloadChanges and ChangeNow on BreakPoint should set PC to breakpoint, on effect within the position view.
        /// Set FALSE for now behaviour where effekt is on the sources in source only mode within visu views as well as downloaded objects.
        /// Get returns the last value set.
        /// </summary>
        bool DoUpDateCurrentPositionInRunState { get; set; }
    }
}
