using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Defines an item that creates a keyboard shortcut for a command.
	/// </summary>
	/// <seealso cref="IAssignShortcutItem"/>
	/// <seealso cref="Schemas.PackageInfoSchema.PackageInfo.xsd"/>
	internal class AssignShortcutItem : AbstractAssignShortcutItem, IAssignShortcutItem, IItem, IItemRequiresTargetProfile, IItemRequiresMultipleCalls, IHasAssociatedOnlineHelpTopic
	{
		Guid _commandGuid;

		/// <summary>
		/// The base constructor ignores the element, so all parsing happens here.
		/// </summary>
		internal AssignShortcutItem(XmlElement element) : base(element)
		{
			if (element == null) throw new ArgumentNullException("element");
			// Only Command, Shortcut and Annotation are allowed. Command and Shortcut are
			// required.
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Command", "Shortcut", "Annotation");
			_commandGuid = XmlHelper.GetRequiredGuidElement(element, "Command");
			_shortcut = XmlHelper.GetRequiredShortcutElement(element, "Shortcut");
		}

		#region Implementation of IAssignShortcutItem

		/// <summary>
		/// Gets or sets the GUID of the command that is to get a new keyboard shortcut.
		/// </summary>
		/// <value>The GUID of the command that is to get a new keyboard shortcut.</value>
		public Guid CommandGuid
		{
			get { return _commandGuid; }
			set { _commandGuid = value; }
		}

		#endregion

		#region Implementation of IItem

		/// <summary>
		/// Performs the actual creation of the target of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <param name="bNeedRestart">
		/// Upon successful return, indicates whether a restart shall be enforced.
		/// </param>
		/// <exception cref="SetupFailedException">
		/// If a setup error occured, for example because the setup was cancelled by the user.
		/// </exception>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IShortcutConfiguration configuration = s_cache.LoadShortcutConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// The configuration is used without a null check, unlike in GetTargetChecksum.
			configuration.AssignShortcut(CommandGuid, Shortcut);
			FinalizeFrameConfiguration(context, SaveConfiguration, new string[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
		}

		/// <summary>
		/// Overwrites the target of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <param name="bNeedRestart">
		/// Upon successful return, indicates whether a restart shall be enforced.
		/// </param>
		/// <exception cref="SetupFailedException">
		/// If a setup error occured, for example because the setup was cancelled by the user.
		/// </exception>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Performs the actual removal of the target of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <param name="bNeedRestart">
		/// Upon successful return, indicates whether a restart shall be enforced.
		/// </param>
		/// <exception cref="SetupFailedException">
		/// If a removal error occurred, for example because the removal was cancelled by the user.
		/// </exception>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IShortcutConfiguration configuration = s_cache.LoadShortcutConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// Only this command's binding is removed. The same shortcut on other commands is left
			// alone.
			configuration.UnassignShortcut(CommandGuid, Shortcut);
			FinalizeFrameConfiguration(context, SaveConfiguration, new string[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
		}
		#endregion

		#region Overrides of AbstractItem
		/// <summary>
		/// Returns a if of the data this item is acting on.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>A string that represents an id for the acted on data.</returns>
		public override string GetDataId(IPackageInstallationContext context)
		{
			// The id combines command, shortcut, profile and user, so the same assignment for two
			// users or profiles gets two different ids.
			return String.Format("Command={0};Shortcut={1};Profile={2};User={3}",
				CommandGuid.ToString(), Shortcut.ToString(), context.CurrentTargetProfile, context.CurrentCallDataValue);
		}

		/// <summary>
		/// Retrieves the checksum of the target of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// A non-empty checksum string if the target exists, or <b>null</b>
		/// if the target does not exist.
		/// </returns>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IShortcutConfiguration configuration = s_cache.LoadShortcutConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			System.Windows.Forms.Shortcut[] shortcuts = configuration == null ? null : configuration.GetShortcuts(CommandGuid);
			// The target counts as present only if this exact shortcut is among the command's
			// shortcuts.
			return shortcuts != null && Array.IndexOf(shortcuts, Shortcut) >= 0 ? "1" : null;
		}

		/// <summary>
		/// Determines whether the item requires a restart for the changes in this item to be effective.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// <b>true</b> if the setup must be restarted after the item has been installed in the
		/// current environment with the provided installation context, or <b>false</b> otherwise.
		/// </returns>
		/// <remarks>
		/// Restart dependencies in sub-items should not be evaluated.
		/// </remarks>
		public override bool RequiresRestart(IPackageInstallationContext context)
		{
			return true;
		}
		#endregion

		#region Member implementations of IItem

		/// <summary>
		/// Returns the item kind.
		/// </summary>
		/// <value>Always returns <b>ItemKind.AssignShortcut</b>.</value>
		public override ItemKind Kind { get { return ItemKind.AssignShortcut; } }

		/// <summary>
		/// Returns the native (not localized) name of the item kind.
		/// </summary>
		/// <value>Returns the String "Assign shortcut".</value>
		public override string NativeKindText { get { return "Assign shortcut"; } }

		/// <summary>
		/// Retrieves the localized names for the item kind.
		/// </summary>
		/// <value>
		/// Enumerates the (possibly neutral) culture of this satellite
		/// assembly followed by the cultures of other (seriously
		/// translated) satellite assemblies.
		/// </value>
		/// <remarks>
		/// Although the native name is also a localized name, it is
		/// usually not part of the enumeration.
		/// </remarks>
		/// <seealso cref="NativeKindText"/>
		/// <seealso cref="GetKindText"/>
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts { get { return GetLocalizedKindTexts("AssignShortcutItem"); } }

		#endregion
		
		#region Implementation of IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword() { return null; }

		public string GetOnlineHelpUrl() { return "ELREVIA_Package_Designer.chm::/PD_AssignShortcut.htm"; }

		#endregion

		/// <summary>
		/// Returns a human-readable kind text for this item.
		/// </summary>
		/// <returns>a human-readable kind text for this item.</returns>
		public override string GetKindText(){ return Properties.Resources.AssignShortcutItem;  }
	}
}
