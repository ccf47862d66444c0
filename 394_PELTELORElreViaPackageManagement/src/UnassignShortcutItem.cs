using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Defines an item that removes a keyboard shortcut from all commands.
	/// </summary>
	/// <seealso cref="IUnassignShortcutItem"/>
	/// <seealso cref="Schemas.PackageInfoSchema.PackageInfo.xsd"/>
	internal class UnassignShortcutItem : AbstractAssignShortcutItem, IUnassignShortcutItem, IItem, IItemRequiresTargetProfile, IItemRequiresMultipleCalls, IHasAssociatedOnlineHelpTopic,
		IItemShouldBeExecutedUnconditionally
	{
		/// <summary>
		/// Only Shortcut and Annotation are allowed. No command is named, because every binding of
		/// the shortcut is cleared.
		/// </summary>
		internal UnassignShortcutItem(XmlElement element) : base(element)
		{
			if (element == null) throw new ArgumentNullException("element");
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Shortcut", "Annotation");
			_shortcut = XmlHelper.GetRequiredShortcutElement(element, "Shortcut");
		}

		#region Overrides of AbstractItemWithPostSetupHandler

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
			// A null result means the shortcut is unbound, so nothing is changed. The
			// configuration is still saved.
			Guid[] guids = configuration.GetCommands(Shortcut);
			if (guids != null)
				foreach (Guid guid in guids)
					configuration.UnassignShortcut(guid, Shortcut);
			// The save is scheduled even when no binding was removed.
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
			// Removing this item does not restore the cleared bindings. It only saves the current
			// shortcut configuration again.
			FinalizeFrameConfiguration(context, SaveConfiguration, new string[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
		}
		#endregion

		#region IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword() { return null; }

		public string GetOnlineHelpUrl() { return "ELREVIA_Package_Designer.chm::/PD_UnassignShortcut.htm"; }

		#endregion
		
		/// <summary>
		/// Returns a human-readable kind text for this item.
		/// </summary>
		/// <returns>a human-readable kind text for this item.</returns>
		public override string GetKindText() { return Properties.Resources.UnassignShortcutItem; }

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

		#region Member implementations of IItem

		/// <summary>
		/// Returns the item kind.
		/// </summary>
		/// <value>Always returns <b>ItemKind.UnassignShortcut</b>.</value>
		public override ItemKind Kind { get { return ItemKind.UnassignShortcut; } }

		/// <summary>
		/// Returns the native (not localized) name of the item kind.
		/// </summary>
		/// <value>Returns the String "Unassign shortcut".</value>
		public override string NativeKindText { get { return "Unassign shortcut"; } }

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
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts { get { return GetLocalizedKindTexts("UnassignShortcutItem"); } }
		#endregion

		/// <summary>
		/// Returns an id of the data this item is acting on.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>A string that represents an id for the acted on data.</returns>
		public override string GetDataId(IPackageInstallationContext context)
		{
			// Unlike AssignShortcutItem, the id has no command part, because the item affects
			// every command bound to the shortcut.
			return "Shortcut=" + Shortcut.ToString() + ";Profile=" + context.CurrentTargetProfile + ";User=" + context.CurrentCallDataValue;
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
			// Always null, so the target never counts as existing. This goes together with
			// IItemShouldBeExecutedUnconditionally.
			return null;
		}

		public bool ShouldBeExecutedUnconditionally()
		{
			return true;
		}
	}

	/// <summary>
	/// Shared base for the assign and unassign items. Derived constructors must set _shortcut
	/// themselves.
	/// </summary>
	abstract class AbstractAssignShortcutItem : AbstractFrameConfigurationItem
	{
		protected Shortcut _shortcut;

		internal AbstractAssignShortcutItem(XmlElement element)
		{
		}

		#region Member implementations of IItem

		/// <summary>
		/// Gets or sets the new keyboard shortcut for the command.
		/// </summary>
		/// <value>The new keyboard shortcut for the command.</value>
		public Shortcut Shortcut
		{
			get { return _shortcut; }
			set { _shortcut = value; }
		}

		/// <summary>
		/// Retrieves the data of the item.
		/// </summary>
		/// <returns>The data of the item.</returns>
		public override string GetDataText()
		{
			return _shortcut.ToString();
		}

		/// <summary>
		/// Retrieves the checksum of the source of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// A non-empty checksum string. This method must not return <b>null</b>.
		/// The <see cref="GetSourceChecksum"/> method must always return the same
		/// string for the same data.
		/// </returns>
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// The source checksum is a constant. What the item does is described by its XML alone,
			// not by a file.
			return "1";
		}

		#endregion

		/// <summary>
		/// Shared callback for both shortcut items. The data must be {profile, user}, and saving
		/// always requests a restart.
		/// </summary>
		protected void SaveConfiguration(object finalizationData, out bool bNeedRestart)
		{
			string[] data = finalizationData as string[];
			if (data == null || data.Length != 2) throw new ArgumentException("finalizationData");
			Debug.Assert(s_cache != null);
			s_cache.SaveShortcutConfiguration(data[0], data[1]);
			bNeedRestart = true;
		}

		/// <summary>
		/// Determines whether the item requires elevation for installation.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// <b>true</b> if the item cannot be successfully be installed in the
		/// current environment with the provided installation context without
		/// elevating privileges, or <b>false</b> otherwise.
		/// </returns>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IFrameConfiguration2 config2 = s_cache.FrameConfiguration as IFrameConfiguration2;
			if (config2 == null) return true;
			// This checks the keyboard file, not the toolbar file used by AddToolbarCommandItem.
			string file = config2.GetKeyboardConfigurationFilePath(context.CurrentTargetProfile, context.CurrentCallDataValue);
			if (file != null && !Common.WriteAccess(file)) return true;
			return false;
		}
	}
}
