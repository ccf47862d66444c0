using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator {

	/// <summary>
	/// Command to execute the application list view
	/// </summary>
	[TypeGuid("{CB65A30D-212C-4492-9881-4EDBD0CC60BB}")]
	public class ApplicationListCommand : ITextCommand3 {

		/// <summary>
		/// Batch command name: view applicationlistcommand
		/// </summary>
		public string[] BatchCommand {
			get {
				return BATCH_COMMAND;
			}
		}

		readonly static string[] BATCH_COMMAND = new string[] { "view", "applicationlistcommand" };

		/// <summary>
		/// The factory GUID (none).
		/// </summary>
		protected Guid FactoryGuid {
			get {
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Return of subcommands (applications and POUs).
		/// </summary>
		public string[] Subcommands {
			get {
				if (APEnvironment.Engine.Projects.PrimaryProject == null) {
					return new string[] { };
				}

				IEnumerable<IMetaObjectStub> applications = HMICommon.GetAllApplications();
				if (applications.Count() == 0) {
					return new string[] { } ;
				}
					
				List<String> names = new List<String>();
				foreach (IMetaObjectStub app in applications) {
					IMetaObjectStub ms = HMICommon.GetDevice(app);
					// Entries read "Device.Application", the exact format that ExecuteBatch
					// compares against.
					names.Add(ms.Name + "." + app.Name);
				}
				// "POUs" is always last and has no GUID, so it sits one past the end of
				// SubCommandsGuid.
				names.Add("POUs");
				return names.ToArray();
			}
		}

		/// <summary>
		/// Return of subcommands GUID.
		/// </summary>
		private Guid[] SubCommandsGuid {
			get {
				if (APEnvironment.Engine.Projects.PrimaryProject == null) {
					return new Guid[] { };
				}

				IEnumerable<IMetaObjectStub> applications = HMICommon.GetAllApplications();
				if (applications.Count() == 0) {
					return new Guid[] { };
				}

				List<Guid> names = new List<Guid>();
				foreach (IMetaObjectStub app in applications) {
					// Must enumerate applications in the same order as Subcommands, since
					// CurrentText indexes one array by a position found in the other.
					names.Add(app.ObjectGuid);
				}

				return names.ToArray();
			}
		}

		#region ITextCommand
		/// <summary>
		/// Description of the command
		/// </summary>
		public string Description {
			get {
				return Strings.ApplicationListCommand_Description;
			}
		}

		/// <summary>
		/// Name of the command
		/// </summary>
		public string Name {
			get {
				return Strings.ApplicationListCommand_Name;
			}
		}

		/// <summary>
		/// Tooltip of the button
		/// </summary>
		public string ToolTipText {
			get {
				return Name;
			}
		}

		/// <summary>
		/// Show command in menu or toolbar
		/// </summary>
		/// <param name="bContextMenu">If true in context menu, otherwise in menu or toolbar</param>
		/// <returns></returns>
		public bool IsVisible(bool bContextMenu) {
			// Offered only in menus or toolbars, and only when the HMI perspective is enabled.
			return !bContextMenu && OptionHelper .UseHmiPerspective;
		}

		/// <summary>
		/// Enabled state of the command
		/// </summary>
		public virtual bool Enabled {
			get {
				return true;
			}
		}

		/// <summary>
		/// Adds the command in an User-Interface.
		/// </summary>
		public void AddedToUI() {
		}

		/// <summary>
		/// Removes the command from the User-Interface.
		/// </summary>
		public void RemovedFromUI() {
		}

		/// <summary>
		/// The category of the command.
		/// </summary>
		public Guid Category {
			get {
				return AbstractViewCommand.GUID_VIEWCOMMANDCATEGORY;
			}
		}

		/// <summary>
		/// The small icon.
		/// </summary>
		public System.Drawing.Icon SmallIcon {
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.HMIProjectWizard.Resources.DevicesSmall.ico");
			}
		}

		/// <summary>
		/// The large icon of the command.
		/// </summary>
		public System.Drawing.Icon LargeIcon {
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.HMIProjectWizard.Resources.DevicesLarge.ico");
			}
		}
		#endregion

		#region ITextCommand2
		/// <summary>
		/// Returns the current text of the subcommand.
		/// </summary>
		/// <value>The current text.</value>
		public string CurrentText	{
			get	{
				int index = 0;
				IProject primary = APEnvironment.Engine.Projects.PrimaryProject;

				if (primary == null) {
					return string.Empty;
				}

				Guid[] guids = SubCommandsGuid;

				if (Subcommands.Length == 0) {
					return string.Empty;
				}

				foreach (Guid g in guids) {
					if (primary.ActiveApplication == g) {
						break;
					}
					index++;
				}

				// POU mode overrides any matching application, so the text shows "POUs" even while
				// an active application is still set.
				if (HMICommon.POUsActive == true) {
					index = guids.Length;
				}

				// The index is the position of the active application in the GUID list, or
				// guids.Length when none matches or POU mode is on; both cases select the trailing
				// "POUs" entry, so Subcommands must stay one longer than the GUID list and in the
				// same order.
				return Subcommands[index];
			}
		}

		/// <summary>
		/// Returns <see cref="DropDownListStyle.ContextMenu"/>, it defines the behaviour of the combo box in the context menu.
		/// </summary>
		/// <value>The drop down list style.</value>
		public DropDownListStyle DropDownListStyle {
			get {
				return DropDownListStyle.ContextMenu;
			}
		}

		/// <summary>
		/// Liste der Subcommands.
		/// </summary>
		/// <value>The list items.</value>
		public string[] ListItems {
			get {
				return Subcommands;
			}
		}

		/// <summary>
		/// Executes the batch.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		public virtual void ExecuteBatch(string[] arguments) {
			if (arguments == null) {
				throw new ArgumentNullException("arguments");
			}

			// At most one argument is accepted; with none, arguments[0] below throws.
			if (arguments.Length > 1) {
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			}

			// Requires the user interface and an open project
			if (APEnvironment.Engine.Frame == null || APEnvironment.Engine.Projects.PrimaryProject == null) {
				throw new BatchInteractiveException(BatchCommand);
			}

			Guid theGuid = Guid.Empty;
			IEnumerable<IMetaObjectStub> applications = HMICommon.GetAllApplications();

			// Without any application there is nothing to switch to, so this is reported like a
			// missing user interface.
			if (applications.Count() == 0) {
				throw new BatchInteractiveException(BatchCommand);
			}

			foreach (IMetaObjectStub app in applications) {
				// The argument must equal the same "Device.Application" string that Subcommands
				// builds, so both places must format names identically.
				if (HMICommon.GetDevice(app).Name + "." + app.Name == arguments[0]) {
					theGuid = app.ObjectGuid;
					break;
				}
			}

			// Any argument that matches no application, including "POUs" or an unknown name,
			// switches to POU mode and leaves the active application unchanged.
			if (theGuid != Guid.Empty) {
				IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
				// POU mode is cleared before the active application is set, so listeners of the
				// changed event see a consistent state.
				HMICommon.POUsActive = false;
				primary.ActiveApplication = theGuid;
				HMIViewsUpdater.Singleton.CallActiveApplicationChangedEvent();
			} else {
				HMICommon.POUsActive = true;
				HMIViewsUpdater.Singleton.CallActiveApplicationChangedEvent();
			}
		}

		/// <summary>
		/// Creates the batch arguments.
		/// </summary>
		/// <param name="stText">The text.</param>
		/// <param name="bInvokedByContextMenu">if set to <c>true</c> [b invoked by context menu].</param>
		/// <returns></returns>
		public string[] CreateBatchArguments(string stText, bool bInvokedByContextMenu) {
			return new string[] { stText };
		}

		/// <summary>
		/// Creates the batch arguments.
		/// </summary>
		/// <param name="stText">The text.</param>
		/// <returns></returns>
		public string[] CreateBatchArguments(string stText) {
			return new string[] { stText };
		}
		#endregion
	}
}
