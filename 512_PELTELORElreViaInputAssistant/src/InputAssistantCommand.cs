namespace PELTELOR.ElreVia.InputAssistant
{

	#region Using Directives

	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.WatchList;

	#endregion


	/// <summary>
	/// Implementation of ICommand interface for the input assistant
	/// </summary>
	[TypeGuid("{1C74F00C-6A9B-47b9-99BE-E74B1D767545}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_input_assistant.htm")]
	[AssociatedOnlineHelpTopic("core.InputAssistant.SmartCoding.chm::/Input_Assistant.htm")]
	public class InputAssistantCommand : IStandardCommand
	{

		#region ICommand Members
		/// <summary>
		/// Get all the arguments for a batch invocation.
		/// </summary>
		///
		/// <remarks>
		/// This method must return a string Array.
		/// </remarks>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>
		/// Get the tooltip-text of the command.
		/// </summary>
		/// <value>The tooltip-text.</value>
		public string ToolTipText
		{
			 get	{ return Name; }
		}

		/// <summary>
		/// Get if the command should appear in the user interface.
		/// </summary>
		///
		/// <remarks>
		/// Note that this does not guarantee that the command can actually be invoked by the user
		/// if it is visible at the moment.  If this method returns true, for example, a menu item
		/// for this command might be disabled (aka grayed) depending on availability.
		/// </remarks>
		///
		/// <param name="bContextMenu">Indicates if a context menu is requested.</param>
		///
		/// <returns>true if the command should be visible, false otherwise.</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// Outside a context menu the command is always listed; in a context menu it shows only
			// when a focused element can receive the insertion.
			return !bContextMenu || Target != null;
		}

		/// <summary>
		/// Get a reference to an Icon-instance containing a large icon for the command.
		/// </summary>
		/// <value>
		/// An icon instance containing a large icon, or null if not available.
		/// </value>
		public Icon LargeIcon
		{
			get
			{
				// just return a regular icon instead of a large icon
				return SmallIcon;
			}
		}

		/// <summary>
		/// Get the self-describing message text for this command.
		/// </summary>
		/// <value>The self-describing message text.</value>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputAssistant_Description"); }
		}

		/// <summary>
		/// Get the name of the command.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputAssistant_Name"); }
		}

		/// <summary>
		/// Gets whether or not this command is currently executable.
		/// </summary>
		/// <value>
		/// True if the command can currently be invoked and the command is not disabled; otherwise false.
		/// </value>
		/// <returns>True if the command is currently enabled; otherwise false.</returns>
		public bool Enabled
		{
			get
			{
				// Target is read once so the null check and the IsEnabled call work on the same
				// focused element.
				IInputAssistantTarget iat = Target;
				return
					APEnvironment.Engine.Frame != null &&
					iat != null &&
					iat.IsEnabled &&
					APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		/// <summary>
		/// Invoke the specified command via a batch request.
		/// </summary>
		/// <remarks>
		/// This method perhaps can throw the following exceptions:
		/// <see cref="Exception"/>,
		/// <see cref="OperationCanceledException"/>,
		/// <see cref="BatchTooManyArgumentsException"/>,
		/// <see cref="BatchMissingArgumentsException"/>.
		/// </remarks>
		/// <param name="arguments">The array of arguments for the invocation; must not be null.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			// The batch command takes no arguments; any argument count above zero is rejected
			// instead of being ignored.
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			// Frame, target and project handle are read once up front, since focus can change
			// while the checks run.
			IFrame frame = APEnvironment.Engine.Frame;
			IInputAssistantTarget iat = Target;
			int nProjectHandle = ProjectHandle;
			// A handle of -1 means no project could be found for the active window, so no dialog
			// is opened.
			if (frame != null && iat != null && iat.IsEnabled && nProjectHandle > -1)
			{
				Guid objectGuid = Guid.Empty;
				// A target that supplies its own object GUID takes precedence; an empty GUID from
				// it falls back to the editor's object.
				if (iat is IInputAssistantTarget2)
				{
					// the target is an IInputAssistantTarget2
					objectGuid = ((iat as IInputAssistantTarget2).InputAssistantGuid);
				}
				if (objectGuid == Guid.Empty)
				{
					objectGuid = ObjectGuid;
				}

				InputAssistantDialog dialog = new InputAssistantDialog();
				dialog.Initialize(iat, nProjectHandle, objectGuid, null);
				// The dialog is modal and owned by the main frame, so execution waits here until
				// the user closes it.
				dialog.ShowDialog(APEnvironment.FrameForm);
				// Disposed right after closing because ShowDialog does not dispose the form on its
				// own.
				dialog.Dispose();
			}
		}

		/// <summary>
		/// Get a reference to an Icon-instance containing a small icon for the command.
		/// </summary>
		/// <value>
		/// An icon instance containing a small icon, or null if not available.
		/// </value>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.InputAssistantSmall.ico");
			}
		}

		/// <summary>
		/// Called by the environment when the command is added to the menus.
		/// </summary>
		public void AddedToUI()
		{
			// do nothing
		}

		/// <summary>
		/// Called by the environment when the command is removed from the menus.
		/// </summary>
		public void RemovedFromUI()
		{
			// do nothing
		}

		/// <summary>
		/// Returns the category of this command.
		/// </summary>
		public Guid Category
		{
			get
			{
				return GUID_SMARTCODINGCOMMANDCATEGORY;
			}
		}

		/// <summary>
		/// Returns the name of the command for batch invocation.
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				 return BATCH_COMMAND;
			}
		}
		#endregion

		#region static helper methods
		/// <summary>
		/// Returns the target where the command will be executed.
		/// </summary>
		private static IInputAssistantTarget Target
		{
			get
			{
				// Looked up again on every access, so two reads can return different elements if
				// focus moves in between.
				return UIHelper.GetFirstFocusedUiElement<IInputAssistantTarget>();
			}
		}

		/// <summary>
		/// Returns proper project handle relative to current window.
		/// </summary>
		private static int ProjectHandle
		{
			get
			{
				// Callers have already checked that a frame exists; the dereferences below rely on
				// it.
				Debug.Assert(APEnvironment.Engine.Frame != null);

				// WORKAROUND: Fix Bug 20368
				if (Target is IWatchListView && APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
				}
				// An editor in front decides the project, so the dialog lists identifiers from the
				// project that editor belongs to.
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView != null)
				{
					return editorView.Editor.ProjectHandle;
				}
				IView view = APEnvironment.Engine.Frame.ActiveView;
				// Other views fall back to the primary project; with no project open at all the
				// result is -1.
				if (view != null && APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
				}
				return -1;
			}
		}

		/// <summary>
		/// Returns proper POU GUID (if it exists)
		/// </summary>
		private static Guid ObjectGuid
		{
			get
			{
				Debug.Assert(APEnvironment.Engine.Frame != null);

				// For a watch list no single object is in scope, so an empty GUID is returned.
				if(Target is IWatchListView)
				{
					// all POUs are allowed, local variables of the first POU are inserted
					// --> give an empty GUID
					return Guid.Empty;
				}
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				// With no editor in front, an empty GUID is passed on as well.
				if(editorView == null)
					return Guid.Empty;
				return editorView.Editor.ObjectGuid;
			}
		}
		#endregion

		#region Private Variables
		// ICommand attributes
		private static readonly string[] BATCH_COMMAND = new string[] {"inputassistant"};
		/// <summary>
		/// Command category shared by the smart coding commands; changing it moves the command to
		/// another group.
		/// </summary>
		private static readonly Guid GUID_SMARTCODINGCOMMANDCATEGORY = new Guid("{EF2C3A50-5BA7-4f7d-A0E1-E702DF97C610}");
		#endregion
	}

}
