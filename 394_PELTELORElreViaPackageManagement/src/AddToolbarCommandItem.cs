using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;
using Path = PELTELOR.ElreVia.PackageManagement.Path;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Defines an item that adds a command as a toolbar item.
	/// </summary>
	/// <seealso cref="IAddToolbarCommandItem"/>
	/// <seealso cref="CommandInsertionPosition"/>
	/// <seealso cref="Schemas.PackageInfoSchema.PackageInfo.xsd"/>
	internal class AddToolbarCommandItem : AbstractAddCommandItem, IAddToolbarCommandItem, IAddCommandItem, IItem, IItemRequiresTargetProfile, IItemRequiresMultipleCalls, IHasAssociatedOnlineHelpTopic
	{

		/// <summary>
		/// The base call passes false; what that flag controls is decided by the base class.
		/// </summary>
		internal AddToolbarCommandItem(XmlElement element, Package package) : base(element, false, package)
		{
		}

		#region Implementation of IAddToolbarCommandItem

		#endregion

		#region Implementation of IItem

		/// <summary>
		/// Returns the item kind.
		/// </summary>
		/// <value>Always returns <b>ItemKind.AddToolbarCommand</b>.</value>
		public override ItemKind Kind { get { return ItemKind.AddToolbarCommand; } }

		/// <summary>
		/// Returns the native (not localized) name of the item kind.
		/// </summary>
		/// <value>Returns the String "Add toolbar command".</value>
		public override string NativeKindText { get { return "Add toolbar command"; } }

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
		public override IEnumerable<string> LocalizedKindTexts { get { return GetLocalizedKindTexts("AddToolbarCommandItem"); } }

		/// <summary>
		/// Returns a human-readable kind text for this item
		/// </summary>
		/// <returns>A human-readable kind text for this item</returns>
		public override string GetKindText() { return Properties.Resources.AddToolbarCommandItem; }

		#endregion

		#region Implementation of IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword() { return null; }

		public string GetOnlineHelpUrl() { return "ELREVIA_Package_Designer.chm::/PD_AddToolBarCommand.htm"; }

		#endregion

		#region Overrides of AbstractItem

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
			// The configuration comes from the shared cache, so this check reads the same state
			// that CreateTarget and DeleteTarget change.
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IToolbarConfiguration configuration = s_cache.LoadToolbarConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// "1" is only a presence marker. Any toolbar holding the command counts, not only the
			// one named by the insertion path.
			return configuration != null && configuration.FindCommandToolbarItem(CommandGuid) != null ? "1" : null;
		}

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

			// A missing toolbar is created first, so every insertion position below has a toolbar
			// to index into.
			IToolbarConfiguration toolbarConfiguration = s_cache.LoadToolbarConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			IToolbar toolbar = FindToolbar(toolbarConfiguration);
			if (toolbar == null) toolbar = CreateToolbar(toolbarConfiguration);
			int index;
			// Before an unknown reference command, the item goes to the front. After an unknown
			// reference command, or for any other Where value, it goes to the end.
			switch (InsertionPosition.Where)
			{
				case Where.First:
					index = 0;
					break;
				case Where.Last:
					index = toolbar.Items.Count;
					break;
				case Where.Before:
					index = FindCommandToolbarItem(toolbar, InsertionPosition.CommandGuid);
					if (index < 0) index = 0;
					break;
				case Where.After:
					index = FindCommandToolbarItem(toolbar, InsertionPosition.CommandGuid);
					// After a found reference at index 2, the new item goes to index 3. If the
					// reference is missing, it is appended.
					if (index >= 0) index++; else index = toolbar.Items.Count;
					break;
				default:
					index = toolbar.Items.Count;
					break;
			}
			// The command goes in first. The separator is then inserted at the same index, which
			// pushes the command one place down, so the separator ends up in front of it.
			toolbar.Items.Insert(index, toolbarConfiguration.CreateCommandToolbarItem(CommandGuid));
			if (BeginGroup) toolbar.Items.Insert(index, toolbarConfiguration.CreateSeparatorToolbarItem());

			// Profile and user are passed as a two-element array, which SaveConfiguration checks
			// before saving.
			FinalizeFrameConfiguration(context, SaveConfiguration, new string[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
		}

		/// <summary>
		/// This is the finalization callback. The data must be exactly {profile, user}, otherwise
		/// an ArgumentException is thrown. A save always asks for a restart.
		/// </summary>
		private void SaveConfiguration(object finalizationData, out bool bNeedRestart)
		{
			string[] data = finalizationData as string[];
			if (data == null || data.Length != 2) throw new ArgumentException("finalizationData");
			Debug.Assert(s_cache != null);
			s_cache.SaveToolbarConfiguration(data[0], data[1]);
			bNeedRestart = true;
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
			// An existing entry, and the separator placed in front of it, is removed before the
			// command is inserted again.
			if (context == null) throw new ArgumentNullException("context");
			Debug.Assert(s_cache != null);
			IToolbarConfiguration toolbarConfiguration = s_cache.LoadToolbarConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			IToolbar toolbar = FindToolbar(toolbarConfiguration);
			if (toolbar != null)
			{
				int index = FindCommandToolbarItem(toolbar, CommandGuid);
				if (index >= 0)
				{
					toolbar.Items.RemoveAt(index);
					if (BeginGroup && index > 0 && !(toolbar.Items[index - 1] is ICommandToolbarItem))
						toolbar.Items.RemoveAt(index - 1);
				}
			}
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
			IToolbarConfiguration toolbarConfiguration = s_cache.LoadToolbarConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			IToolbar toolbar = FindToolbar(toolbarConfiguration);
			// A missing toolbar or command means there is nothing to remove, so no save happens
			// and no restart is requested.
			if (toolbar == null) { bNeedRestart = false; return; }
			int index = FindCommandToolbarItem(toolbar, CommandGuid);
			if (index < 0) { bNeedRestart = false; return; }
			// Only the first match is removed. A separator inserted with BeginGroup stays in
			// place.
			toolbar.Items.RemoveAt(index);

			FinalizeFrameConfiguration(context, SaveConfiguration, new string[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
		}

		#endregion

		/// <summary>
		/// The toolbar is created under the neutral name, and one localized name is added for each
		/// culture defined in InsertionPath.
		/// </summary>
		IToolbar CreateToolbar(IToolbarConfiguration toolbarConfiguration)
		{
			Debug.Assert(toolbarConfiguration != null);
			IToolbar toolbar = toolbarConfiguration.CreateToolbar(InsertionPath.NeutralString);
			foreach (CultureInfo ci in InsertionPath.DefinedCultures)
				toolbar.LocalizedNames[ci] = InsertionPath.GetLocalizedString(ci);
			toolbarConfiguration.Toolbars.Add(toolbar);
			return toolbar;
		}


		IToolbar FindToolbar(IToolbarConfiguration toolbarConfiguration)
		{
			Debug.Assert(toolbarConfiguration != null);
			// Iteration 0 tries the neutral name, and iterations 1..n try each defined culture in
			// turn. With two cultures there are three lookups, and the first hit wins.
			for (int i = 0; i < InsertionPath.DefinedCultures.Length + 1; ++i)
			{
				string stText;
				if (i == 0) 
					stText = InsertionPath.NeutralString;
				else
					stText = InsertionPath.GetLocalizedString(InsertionPath.DefinedCultures[i - 1]);
				IToolbar toolbar = toolbarConfiguration.FindToolbar(null, stText);
				if (toolbar != null) return toolbar;
			}
			return null;
		}

		/// <summary>
		/// Returns the index of the first command item with this GUID, or -1. Separators and other
		/// item types are skipped.
		/// </summary>
		static int FindCommandToolbarItem(IToolbar toolbar, Guid commandGuid)
		{
			for (int i = 0; i < toolbar.Items.Count; ++i)
				if (toolbar.Items[i] is ICommandToolbarItem && ((ICommandToolbarItem)toolbar.Items[i]).CommandGuid == commandGuid)
					return i;
			return -1;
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
			// Without IFrameConfiguration2 the file path cannot be checked, so elevation is
			// assumed.
			IFrameConfiguration2 config2 = s_cache.FrameConfiguration as IFrameConfiguration2;
			if (config2 == null) return true;
			string file = config2.GetToolbarConfigurationFilePath(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// A null path means there is no file to check, so no elevation is needed.
			if (file != null && !Common.WriteAccess(file)) return true;
			return false;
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

	}

	/// <summary>
	/// Describes the position where a command is to be inserted in a menu or a toolbar.
	/// </summary>
	public class CommandInsertionPosition : ICommandInsertionPosition
	{
		/// <summary>
		/// _commandGuid is meaningful only for Before and After. For First and Last it stays
		/// Guid.Empty.
		/// </summary>
		Where _where;
		Guid _commandGuid;
		internal CommandInsertionPosition(XmlElement element)
		{
			if (element == null) throw new ArgumentNullException("element");
			// The Where element must exist and must have no child elements or attributes of its
			// own. Matching its text is case-sensitive.
			XmlElement whereElement = XmlHelper.GetRequiredSingleElement(element, "Where");
			XmlHelper.CheckAllowedElementsNoAttributes(whereElement);
			string stWhere = whereElement.InnerText;
			switch (stWhere)
			{
				case "First":
					_where = Where.First;
					// Each case checks which siblings are allowed, so a Command element under
					// First or Last is rejected.
					XmlHelper.CheckAllowedElementsNoAttributes(element, "Where");
					break;
				case "Last":
					_where = Where.Last;
					XmlHelper.CheckAllowedElementsNoAttributes(element, "Where");
					break;
				case "Before":
					_where = Where.Before;
					_commandGuid = XmlHelper.GetRequiredGuidElement(element, "Command");
					XmlHelper.CheckAllowedElementsNoAttributes(element, "Where", "Command");
					break;
				case "After":
					_where = Where.After;
					_commandGuid = XmlHelper.GetRequiredGuidElement(element, "Command");
					XmlHelper.CheckAllowedElementsNoAttributes(element, "Where", "Command");
					break;
				default:
					// Any other text, including an empty one, is a schema error.
					throw new System.Xml.Schema.XmlSchemaException(String.Format(Properties.Resources.UnknownValue, stWhere, element.Name));
			}
		}
		internal CommandInsertionPosition(Where where, Guid commandguid)
		{
			_where = where;
			_commandGuid = commandguid;
		}

		#region ICommandInsertionPosition implementation

		/// <summary>
		/// Gets or sets the condition for this insertion position.
		/// </summary>
		/// <value>The condition for this insertion position.</value>
		public Where Where
		{
			get { return _where; }
			set { _where = value; }
		}

		/// <summary>
		/// Gets or sets the GUID of the command object that is used as reference for insertion.
		/// </summary>
		/// <value>The GUID of the command object that is used as reference for insertion.</value>
		public Guid CommandGuid
		{
			get { return _commandGuid; }
			set { _commandGuid = value; }
		}

		#endregion

	}
}
