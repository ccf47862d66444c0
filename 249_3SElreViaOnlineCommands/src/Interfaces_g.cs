using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Device;
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.OnlineCommands
{

	#region ILoginService

	/// <summary>
	/// The service for the login process. During login there are checks if online change 
	/// or/and download to the target control is needed.
	/// </summary>
	[ReleasedInterface]
	public interface ILoginService
	{
		/// <summary>
		/// Returns the currently configured login service flags.
		/// </summary>
		LoginServiceFlags ServiceFlags { get; }

		/// <summary>
		/// Specifies which applications are about to be logged in, some options used for login in general and two delegates to use instead of dialogs.
		/// <para>The configuration is used when the method <see cref="BeginLogin"/> is called.</para>
		/// </summary>
		/// <param name="owner">The new owner of the service.</param>
		/// <param name="guidApplications">List of Guids of all applications which are about to be logged in</param>
		/// <param name="flags">Options resp. LoginServiceFlags</param>
		/// <param name="dlgOnlineChange">If login detects that an online change is possible, instead of showing the dialog, this callback is called.</param>
		/// <param name="dlgPromptDialog">If the login process has to ask prompt questions instead of showing a dialog window, this callback is used.</param>
		[Obsolete("ILoginService.ConfigureLogin is obsolete, please use ILoginService2.ConfigureLogin instead")]
		void ConfigureLogin(object owner, List<Guid> guidApplications, LoginServiceFlags flags, OnlineChangeDialogDelegate dlgOnlineChange, PromptDialogDelegate dlgPromptDialog);

		/// <summary>
		/// Starts the preconfigured login process (see <see cref="ConfigureLogin"/>) for a list of applications.
		/// </summary>
		/// <param name="owner">The new owner of the service.</param>
		/// <returns>True if the compound login was started.</returns>
        bool BeginLogin(object owner);

		/// <summary>
		/// Ends the login process started by <see cref="BeginLogin"/>.
		/// </summary>
		/// <param name="owner">The owner of the service.</param>
		void EndLogin(object owner);

        /// <summary>
        /// Occurs when the compound login is started.
        /// </summary>
        event CompoundLoginStartedHandler CompoundLoginStarted;

		/// <summary>
		/// Occurs when the login failed or was aborted.
		/// </summary>
		event CompoundLoginAbortedHandler CompoundLoginAborted;

		/// <summary>
		/// Occurs when the login was successfully finished.
		/// </summary>
		event CompoundLoginFinishedHandler CompoundLoginFinished;

        /// <summary>
        /// Occurs after the compound login has been finished.
        /// </summary>
        event CompoundAfterLoginFinishedHandler CompoundAfterLoginFinished;
	}

	/// <summary>
	/// Extension of <see cref="ILoginService"/> with typed prompt handlers and the default prompts.
	/// </summary>
	[ReleasedInterface]
	public interface ILoginService2 : ILoginService
	{
		/// <summary>
		/// Specifies which applications are about to be logged in, some options used for login in general and two delegates to use instead of dialogs.
		/// </summary>
		/// <param name="owner">The new owner of the service.</param>
		/// <param name="guidApplications">List of Guids of all applications which are about to be logged in</param>
		/// <param name="flags">Options resp. LoginServiceFlags</param>
		/// <param name="dlgOnlineChange">Callback used instead of the online change dialog.</param>
		/// <param name="dlgPromptDialog">Callback used instead of the login prompts.</param>
		void ConfigureLogin(object owner, IList<Guid> guidApplications, LoginServiceFlags flags, OnlineChangeDialogHandlerDelegate dlgOnlineChange, LoginDialogHandlerDelegate dlgPromptDialog);

		/// <summary>
		/// Shows the default login prompt.
		/// </summary>
		PromptResult ShowDefaultLoginPrompt(Guid applicationGuid, PromptChoice choice, LoginPromptType promptType, string[] options);

		/// <summary>
		/// Shows the default online change prompt.
		/// </summary>
		PromptOnlineChangeResult ShowDefaultOnlineChangePrompt(Guid applicationGuid, OnlineChangePromptType promptType, out BootProjectTransferMode transferMode);
	}

	/// <summary>
	/// Extension of <see cref="ILoginService2"/> with an event before login.
	/// </summary>
	[ReleasedInterface]
	public interface ILoginService3 : ILoginService2
	{
		/// <summary>
		/// Occurs before the login.
		/// </summary>
		event EventHandler<BeforeLoginEventArgs> BeforeLogin;
	}

	#endregion

	#region IMultipleDownloadApplicationHandler

	/// <summary>
	/// Handles the download of several applications.
	/// </summary>
	[ReleasedInterface]
	public interface IMultipleDownloadApplicationHandler
	{
		/// <summary>
		/// Called once before the per-application steps. The applications array names the guids
		/// that the later calls are made for.
		/// </summary>
		void Initialize(string[] args, Guid[] applications);

		/// <summary>
		/// Each per-application step reports through its out parameters: bAborted for a
		/// cancellation, state for the result kind and errorMessage for the text. The bool return
		/// says whether the step succeeded.
		/// </summary>
		bool PrepareAndCheck(IProgressCallback callback, Guid guidApplication, out bool bAborted, out MultipleDownloadResultState state, out string errorMessage);

		/// <summary>
		/// Takes the same parameters and out values as PrepareAndCheck, so callers can treat the
		/// steps the same way in a loop.
		/// </summary>
		bool TestConnection(IProgressCallback callback, Guid guidApplication, out bool bAborted, out MultipleDownloadResultState state, out string errorMessage);

		/// <summary>
		/// The state reported here is the final result for the application, for example Downloaded,
		/// OnlineChanged or NotChanged.
		/// </summary>
		bool DoDownload(IProgressCallback callback, Guid guidApplication, out bool bAborted, out MultipleDownloadResultState state, out string errorMessage);

		/// <summary>
		/// Takes no arguments, so any cleanup has to rely on what the handler kept from Initialize
		/// and the earlier calls.
		/// </summary>
		void PostProcessing();
	}

	#endregion

	#region IOfflineBootApplicationFilesProvider

	/// <summary>
	/// Creates the boot application files of an application without a connection to the device.
	/// </summary>
	[ReleasedInterface]
	public interface IOfflineBootApplicationFilesProvider
	{
		/// <summary>
		/// Builds the files from the project identified by projectHandle and writes them under
		/// path; no device connection is involved.
		/// </summary>
		void CreateOfflineBootApplicationFiles(int projectHandle, Guid applicationGuid, string path);
	}

	#endregion

	#region IOnlineCodeStateProvider

	/// <summary>
	/// A provider that tracks state of the online code of the code generated since last change of the application.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineCodeStateProvider
	{
		/// <summary>
		/// State of online code
		/// </summary>
		OnlineCodeState CodeState { get; }

		/// <summary>
		/// Set the colors for the status information about the code state. Is called by
		/// the UI to set the configured colors.
		/// </summary>
		/// <param name="changedCodeText">Foreground color for state ONLINECHANGE_NEEDED</param>
		/// <param name="changedCodeBackground">Background color for state ONLINECHANGE_NEEDED</param>
		/// <param name="unchangedCodeText">Foreground color for state UNCHANGED</param>
		/// <param name="unchangedCodeBackground">Background color for state UNCHANGED</param>
		void SetCodeStatusFieldColors(Color changedCodeText, Color changedCodeBackground, Color unchangedCodeText, Color unchangedCodeBackground);

		/// <summary>
		/// Occurs when code state has changed and emits a new state.
		/// </summary>
		event OnlineCodeStateChangedHandler OnlineCodeStateChanged;

		/// <summary>
		/// Occurs when the user has performed a login with changed code.
		/// </summary>
		event LoginWithOutdatedCodeHandler LoginWithOutdatedCodeDetected;
	}

	/// <summary>
	/// Extension of <see cref="IOnlineCodeStateProvider"/>.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineCodeStateProvider2 : IOnlineCodeStateProvider
	{
		/// <summary>
		/// Returns the time of the last modification.
		/// </summary>
		DateTime GetLastModificationTime();
	}

	#endregion

	#region IApplicationContentDiffView

	/// <summary>
	/// Provides a user interface to compare the contents of two <see cref="IApplicationContent"/>
	/// instances.
	/// </summary>
	[ReleasedInterface]
	public interface IApplicationContentDiffView
	{
		/// <summary>
		/// Initializes the user interface with the given <see cref="IApplicationContent"/> instances
		/// which are then shown on the user interface.
		/// </summary>
		/// <param name="appcontent1">The first application content.</param>
		/// <param name="appcontent2">The second application content.</param>
		/// <param name="comcon">The compile context.</param>
		void Initialize(IApplicationContent appcontent1, IApplicationContent appcontent2, ICompileContext9 comcon);

		/// <summary>
		/// Should be called whenever the <see cref="IApplicationContent"/> objects of this user interface
		/// are changed so that changes for the contents are also reflected on the user interface.
		/// </summary>
		void UpdateContents();
	}

	#endregion

	#region IOutdatedDevdescHandler

	/// <summary>
	/// If a device description is outdated during login, this callback is raised to render
	/// a question so you can decide what to do: Continue or cancel.
	/// </summary>
	[ReleasedInterface]
	public interface IOutdatedDevdescHandler
	{
		/// <summary>
		/// Notifies the user about an outdated device description. Returns the result
		/// that determines whether to continue or to abort the login operation.
		/// </summary>
		/// <param name="stMessage">Big Message Text</param>
		/// <param name="identProject">Device ID of the project</param>
		/// <param name="identOnline">Device ID of the target system</param>
		/// <returns>result that determines whether to continue or to abort the login operation.</returns>
		PromptResult HandleOutdatedDevdesc(string stMessage, IDeviceIdentification identProject, IDeviceIdentification identOnline);
	}

	#endregion

	#region IFullInstancePathProvider

	/// <summary>
	/// Returns the full instance path of an object (variable, or any object that can be used in expressions,)
	/// </summary>
	[ReleasedInterface]
	public interface IFullInstancePathProvider
	{

		/// <summary>
		/// Returns the full instance path of an object (variable, or any object that can be used in expressions,)
		/// </summary>
		/// <param name="projectHandle">The project handle</param>
		/// <param name="objectGuid">The object guid of the variable</param>
		/// <param name="applicationName">Name of the application</param>
		/// <param name="fullInstancePath">Result of the full instance path</param>
        /// <param name="applicationGuid">The application guid of the variable</param>
		/// <returns>True if the operation was successfull, otherwise false</returns>
        bool GetFullInstancePath(int projectHandle, Guid objectGuid, string applicationName, out string fullInstancePath, out Guid? applicationGuid);
	}

	#endregion

	#region ISourceDownload

	/// <summary>
    /// Interface for downloading an application including its sources to a device. 
	/// </summary>
	[ReleasedInterface]
	public interface ISourceDownload
	{
        /// <summary>
        /// Starts downloading the current application including its sources to a device.
        /// </summary>
        /// <param name="device">The device to download to.</param>
        /// <param name="mode">The mode of downloading sources.</param>
        void DownloadToDevice(IOnlineDevice device, SourceDownloadMode mode);
	}

    /// <summary>
    /// Identifies the mode of downloading sources.
    /// </summary>
    public enum SourceDownloadMode : uint
    {
        /// <summary>
        /// Sources are automatically downloaded to the device after the application has been downloaded.
        /// </summary>
        [ReleasedEnumMember]
        ImplicitlyAfterDownload = 0,
        /// <summary>
        /// Sources are automatically downloaded to the device after the boot application has been created on device.
        /// </summary>
        [ReleasedEnumMember]
        ImplicitlyAfterCreatingBootProject = 1,
        /// <summary>
        /// Sources are downloaded to the device on their own, as after an explicit download.
        /// </summary>
        [ReleasedEnumMember]
        NormalDownload = 2,
    }

	/// <summary>
    /// Interface for downloading an application including its sources to a device.
	/// </summary>
	[ReleasedInterface]
	public interface ISourceDownload2 : ISourceDownload
	{
		/// <summary>
        /// Starts downloading the current application including its sources to a device.
		/// </summary>
        /// <param name="online">online device</param>
        /// <param name="bCompactDownload">Reduced download of additional files (e.g. iec files, xml files)</param>
        /// <param name="bCheckTargetSettings"><c>true</c> to check whether the target settings in the device tree exactly match
        /// the capabilities of the connected device; <c>false</c> to omit this check.</param>
        /// <param name="guidDeviceObject">The device object identifying the device to download to.</param>
        /// <param name="nProjectHandle">The project to download.</param>
        /// <param name="additionalArchiveCategories">Additional archive categories.</param>
		void DownloadWithParameters(IOnlineDevice10 online, bool bCompactDownload, bool bCheckTargetSettings, Guid guidDeviceObject, int nProjectHandle, params Guid[] additionalArchiveCategories);
	}

	#endregion

    #region ISourceUpload

    /// <summary>
    /// Interface for SourceUpload
    /// </summary>
    [ReleasedInterface]
    public interface ISourceUpload
    {
        /// <summary>
        /// Starts the upload of the sources from a device.
        /// </summary>
        /// <param name="online">Device to be uploaded</param>
        /// <param name="stPathForUpload">Path for upload</param>
        void UploadWithParameters(IOnlineDevice10 online, string stPathForUpload);
    }
    #endregion

	#region IOnlineScout

	/// <summary>
	/// Interface for the OnlineScout. The interface provides an event that fires when a
	/// communication operation with the device is detected.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineScout
	{
        /// <summary>
		/// This event occurs when an operation is detected.
		/// </summary>
		event EventHandler<OnlineEventArgs2> OperationDetected;
	}

	#endregion

}
