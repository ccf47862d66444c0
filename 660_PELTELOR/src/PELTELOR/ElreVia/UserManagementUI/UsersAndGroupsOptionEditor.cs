using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Globals;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Implementation of option editor for user and groups design.
	/// </summary>
	[TypeGuid("{419EF170-BFE9-4bdc-8C53-8449F969598B}")]
	public class UsersAndGroupsOptionEditor : IOptionEditor, IOperationStatusProvider
	{
		#region public methods

        /// <summary>
		/// Gets the OptionRoot of this option editor.
		/// </summary>
		public OptionRoot OptionRoot => OptionRoot.OBJECT_MANAGEMENT_OPTIONS;

		/// <summary>
		/// Gets the large icon.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UserManagementUI.Resources.UsersAndGroupsLarge.ico");
			}
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UsersAndGroupsOptionEditorDescription");
			}
		}


		/// <summary>
		/// Gets the name.
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UsersAndGroupsOptionEditorName");
			}
		}

		/// <summary>
		/// Create the control for display in the settings dialog
		/// </summary>
		public Control CreateControl()
		{
			// Keeps the created control so RegisterCallback can forward to it; each call replaces
			// the stored one.
			_uagOptionCtrl = new UsersAndGroupsOptionControl();
			return _uagOptionCtrl;
		}

		/// <summary>
		/// Gets the icon.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UserManagementUI.Resources.UsersAndGroupsSmall.ico");
			}
		}

		/// <summary>
		/// Saves the option control.
		/// </summary>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// The settings dialog must pass back the control made by CreateControl, otherwise the
			// cast throws InvalidCastException.
			return ((UsersAndGroupsOptionControl)control).Save(ref stMessage, ref failedControl);
		}

		/// <summary>
		/// Registers a callback method for progress visualization
		/// </summary>
		/// <param name="callback">Delegate to progress visualization or cancellation check of called API</param>
		public void RegisterCallback(OperationStatusCallback callback)
		{
			// Before CreateControl has run there is no control, so the callback is silently
			// dropped; it reaches only the most recently created control.
			_uagOptionCtrl?.RegisterCallback(callback);
		}
		#endregion

        #region private members

	    private UsersAndGroupsOptionControl _uagOptionCtrl;

        #endregion
    }
}
