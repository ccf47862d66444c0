using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineCommands
{

	#region Delegate definitions

    /// <summary>
    /// Deprecated. Called by the login process instead of showing a login prompt.
    /// </summary>
    /// <param name="applicationGuid">Identifies the application which is going to be logged in.</param>
    /// <param name="choice">The main choice of the login prompt.</param>
    /// <param name="stIdentifier">The text of the prompt.</param>
    /// <param name="options">The options of the prompt.</param>
    /// <deprecated>Please use instead <see cref="LoginDialogHandlerDelegate">LoginDialogHandlerDelegate</see> and <see cref="ILoginService2.ConfigureLogin">ILoginService2.ConfigureLogin</see></deprecated>
	[Obsolete("PromptDialogDelegate is deprecated, please use LoginDialogHandlerDelegate instead.")]
	[ReleasedDelegate]
	public delegate PromptResult PromptDialogDelegate(Guid applicationGuid, PromptChoice choice, string stIdentifier, string[] options);

	/// <summary>
	/// Called by the login process instead of showing a login prompt.
	/// </summary>
	/// <param name="applicationGuid">Identifies the application which is going to be logged in.</param>
	/// <param name="choice">The main choice of the login prompt.</param>
	/// <param name="promptType">The kind of login prompt.</param>
	/// <param name="options">The options of the prompt.</param>
	[ReleasedDelegate]
	public delegate PromptResult LoginDialogHandlerDelegate(Guid applicationGuid, PromptChoice choice, LoginPromptType promptType, string[] options);

	/// <summary>
	/// Deprecated. Called by the login process instead of showing the online change dialog.
	/// </summary>
	/// <deprecated>Please use instead <see cref="OnlineChangeDialogHandlerDelegate">OnlineChangeDialogHandlerDelegate</see></deprecated>
	[Obsolete("OnlineChangeDialogDelegate is deprecated, please use OnlineChangeDialogHandlerDelegate instead.")]
	[ReleasedDelegate]
	public delegate PromptOnlineChangeResult OnlineChangeDialogDelegate(Guid applicationGuid, string stIdentifier, string[] options);

	/// <summary>
	/// Called by the login process instead of showing the online change dialog.
	/// </summary>
	/// <param name="applicationGuid">Identifies the application which is going to be logged in.</param>
	/// <param name="promptType">The kind of online change prompt.</param>
	/// <param name="transferMode">The transfer mode of the boot project.</param>
	[ReleasedDelegate]
	public delegate PromptOnlineChangeResult OnlineChangeDialogHandlerDelegate(Guid applicationGuid, OnlineChangePromptType promptType, out BootProjectTransferMode transferMode);

	/// <summary>
	/// Handler for the event <see cref="ILoginService.CompoundLoginStarted"/>.
	/// </summary>
	[ReleasedDelegate]
	public delegate void CompoundLoginStartedHandler(object sender, LoginServiceEventArgs e);

	/// <summary>
	/// Handler for the event <see cref="ILoginService.CompoundLoginAborted"/>.
	/// </summary>
	[ReleasedDelegate]
	public delegate void CompoundLoginAbortedHandler(object sender, LoginServiceEventArgs e);

	/// <summary>
	/// Handler for the event <see cref="ILoginService.CompoundLoginFinished"/>.
	/// </summary>
	[ReleasedDelegate]
	public delegate void CompoundLoginFinishedHandler(object sender, LoginServiceEventArgs e);

	/// <summary>
	/// Handler for the event <see cref="ILoginService.CompoundAfterLoginFinished"/>.
	/// </summary>
	[ReleasedDelegate]
	public delegate void CompoundAfterLoginFinishedHandler(object sender, LoginServiceEventArgs e);

	/// <summary>
	/// Handler for the event <see cref="IOnlineCodeStateProvider.OnlineCodeStateChanged"/>.
	/// </summary>
	[ReleasedDelegate]
	public delegate void OnlineCodeStateChangedHandler(object sender, OnlineCodeStateEventArgs e);

	/// <summary>
	/// Handler for the event <see cref="IOnlineCodeStateProvider.LoginWithOutdatedCodeDetected"/>.
	/// </summary>
	[ReleasedDelegate]
	public delegate void LoginWithOutdatedCodeHandler(object sender, EventArgs e);

	#endregion

	#region Enumerations

	/// <summary>
	/// The kinds of login prompts.
	/// </summary>
	public enum LoginPromptType : int
	{
		/// <summary>
		/// Values are fixed integers that are part of a released contract, so existing numbers must
		/// not be reassigned or reused when members are added.
		/// </summary>
		[ReleasedEnumMember]
		WarningApplicationLoginDifferentDevice = 0,
		[ReleasedEnumMember]
		QueryCreateApplication = 1,
		[ReleasedEnumMember]
		NoDownloadOnBP = 2,
		[ReleasedEnumMember]
		QueryOnlChangeWithWarning = 3,
		[ReleasedEnumMember]
		QueryOnlChange = 4,
		[ReleasedEnumMember]
		QueryNoOnlChangeWithWarning = 5,
		[ReleasedEnumMember]
		QueryNoOnlChange = 6,
		[ReleasedEnumMember]
		QueryDownloadAlwaysWithWarning = 7,
		[ReleasedEnumMember]
		QueryDownloadAlways = 8,
		[ReleasedEnumMember]
		QueryProgramChangedWithWarning = 9,
		[ReleasedEnumMember]
		QueryProgramChanged = 10,
		[ReleasedEnumMember]
		QueryCreateDevice = 11,
		[ReleasedEnumMember]
		QueryDownloadDevice = 12,
		[ReleasedEnumMember]
		QueryLoginReadOnlyMode = 13,
		/// <summary>
		/// The _CreateBootAppInactive variants pair with values 1, 9 and 10; they carry the same
		/// question for the case where the boot application will not be created.
		/// </summary>
		[ReleasedEnumMember]
		QueryCreateApplication_CreateBootAppInactive = 14,
		[ReleasedEnumMember]
		QueryProgramChangedWithWarning_CreateBootAppInactive = 15,
		[ReleasedEnumMember]
		QueryProgramChanged_CreateBootAppInactive = 16,
	}

	/// <summary>
	/// Options for the login service.
	/// </summary>
	[Flags]
	public enum LoginServiceFlags : uint
	{
		/// <summary>
		/// Each member is a single bit, so flags combine with bitwise OR; a value of zero sets no
		/// option, and Regular is a bit of its own rather than the absence of the others.
		/// </summary>
		[ReleasedEnumMember]
		Regular = 1u,
		[ReleasedEnumMember]
		ForceOnlineChange = 2u,
		/// <summary>
		/// ForceOnlineChange and ForceDownload are separate bits, so nothing in the type stops a
		/// caller from setting both at once.
		/// </summary>
		[ReleasedEnumMember]
		ForceDownload = 4u,
		[ReleasedEnumMember]
		RemoveOrphanedApps = 8u,
		[ReleasedEnumMember]
		CompileCodeBeforeLogin = 16u,
		[ReleasedEnumMember]
		GenerateCodeBeforeLogin = 32u,
		/// <summary>
		/// AbortOnAppForLoginIsRunning covers only the applications being logged in, while
		/// AbortOnAnyAppIsRunning covers every application.
		/// </summary>
		[ReleasedEnumMember]
		AbortOnAppForLoginIsRunning = 64u,
		[ReleasedEnumMember]
		AbortOnAnyAppIsRunning = 128u,
		/// <summary>
		/// SuppressAllDialogs and SuppressAllErrorPopups are independent bits, so suppressing
		/// dialogs leaves error popups to be chosen separately.
		/// </summary>
		[ReleasedEnumMember]
		SuppressAllDialogs = 256u,
		[ReleasedEnumMember]
		SuppressAllErrorPopups = 512u,
		[ReleasedEnumMember]
		AbortOnAnyLoginFailure = 1024u,
	}

	/// <summary>
	/// The result state of a download of one application in a multiple download.
	/// </summary>
	public enum MultipleDownloadResultState : int
	{
		/// <summary>
		/// Reported per application in a multiple download, so one run can end with different
		/// states for different applications.
		/// </summary>
		[ReleasedEnumMember]
		Created = 0,
		[ReleasedEnumMember]
		NotChanged = 1,
		[ReleasedEnumMember]
		OnlineChanged = 2,
		[ReleasedEnumMember]
		Downloaded = 3,
		/// <summary>
		/// SkippedDueToImpossibleOnlineChange differs from Error: the application was left out
		/// rather than failing.
		/// </summary>
		[ReleasedEnumMember]
		SkippedDueToImpossibleOnlineChange = 4,
		[ReleasedEnumMember]
		Error = 5,
		[ReleasedEnumMember]
		CancelledByUser = 6,
	}

	/// <summary>
	/// The kinds of online change prompts.
	/// </summary>
	public enum OnlineChangePromptType : int
	{
		[ReleasedEnumMember]
		QueryOnlineChangeForcedVars = 0,
		[ReleasedEnumMember]
		QueryOnlineChange = 1,
	}

	/// <summary>
	/// The state of the online code.
	/// </summary>
	public enum OnlineCodeState : byte
	{
		/// <summary>
		/// The underlying type is byte, so values must stay within 0 to 255.
		/// </summary>
		[ReleasedEnumMember]
		UNCHANGED = 0,
		[ReleasedEnumMember]
		ONLINECHANGE_NEEDED = 1,
		[ReleasedEnumMember]
		DOWNLOAD_NEEDED = 2,
		/// <summary>
		/// UNKNOWN is also the default value held by OnlineCodeStateEventArgs before the
		/// constructor assigns the real state.
		/// </summary>
		[ReleasedEnumMember]
		UNKNOWN = 3,
	}

	/// <summary>
	/// The answer to an online change prompt.
	/// </summary>
	public enum PromptOnlineChangeResult : byte
	{
		/// <summary>
		/// The underlying type is byte. Login is the answer to log in with neither online change
		/// nor download, while Cancel aborts.
		/// </summary>
		[ReleasedEnumMember]
		LoginWithOnlineChange = 0,
		[ReleasedEnumMember]
		LoginWithDownload = 1,
		[ReleasedEnumMember]
		Login = 2,
		[ReleasedEnumMember]
		Cancel = 3,
	}

	#endregion

	#region Event arguments and exceptions

	/// <summary>
	/// Event arguments of the login service events.
	/// </summary>
	[ReleasedClass]
	public class LoginServiceEventArgs : EventArgs
	{
		/// <summary>
		/// The constructor replaces this list with the list it is given, and that may be null, so
		/// the initial empty list protects nothing once the constructor has run.
		/// </summary>
		private List<Guid> _guidApplications = new List<Guid>();
		private string _stError = string.Empty;

		/// <summary>
		/// Both arguments are stored as they are: the list is not copied, so later changes made by
		/// the caller show through ApplicationObjectGuids.
		/// </summary>
		public LoginServiceEventArgs(List<Guid> guidApplications, string stError)
		{
			_guidApplications = guidApplications;
			_stError = stError;
		}

		/// <summary>
		/// The guids of the applications concerned.
		/// </summary>
		public List<Guid> ApplicationObjectGuids
		{
			// Returns the stored list itself, so handlers that change it change it for every other
			// subscriber too.
			get { return _guidApplications; }
		}

		/// <summary>
		/// The error message.
		/// </summary>
		public string ErrorMessage
		{
			get { return _stError; }
		}
	}

	/// <summary>
	/// Event arguments of the event <see cref="ILoginService3.BeforeLogin"/>.
	/// </summary>
	[ReleasedClass]
	public class BeforeLoginEventArgs : EventArgs
	{
		/// <summary>
		/// Every property has a setter, so BeforeLogin handlers can change the flags and callbacks;
		/// changes are seen by code that reads these arguments after the event is raised.
		/// </summary>
		public BeforeLoginEventArgs(LoginServiceFlags flags, OnlineChangeDialogHandlerDelegate dlgOnline, LoginDialogHandlerDelegate dlgPrompt)
		{
			Flags = flags;
			this.OnlineChangeDialogHandlerDelegate = dlgOnline;
			this.LoginDialogHandlerDelegate = dlgPrompt;
		}

		public LoginServiceFlags Flags { get; set; }

		public OnlineChangeDialogHandlerDelegate OnlineChangeDialogHandlerDelegate { get; set; }

		public LoginDialogHandlerDelegate LoginDialogHandlerDelegate { get; set; }
	}

	/// <summary>
	/// Exception of the login service.
	/// </summary>
	[ReleasedClass]
	public class LoginServiceException : Exception
	{
		public LoginServiceException(string stMessage)
			: base(stMessage)
		{
		}
	}

	/// <summary>
	/// Event arguments of the event <see cref="IOnlineCodeStateProvider.OnlineCodeStateChanged"/>.
	/// </summary>
	[ReleasedClass]
	public class OnlineCodeStateEventArgs : EventArgs
	{
		/// <summary>
		/// The default only applies if the constructor does not assign a state, and the constructor
		/// always does.
		/// </summary>
		private OnlineCodeState _codeState = OnlineCodeState.UNKNOWN;

		public OnlineCodeStateEventArgs(OnlineCodeState codeState)
		{
			_codeState = codeState;
		}

		/// <summary>
		/// The new code state.
		/// </summary>
		public OnlineCodeState CodeState
		{
			get { return _codeState; }
		}
	}

	#endregion
}
