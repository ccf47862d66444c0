using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Xml;
using System.Diagnostics;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Defines an item that customizes keyboard shortcuts.
	/// </summary>
	/// <seealso cref="IKeyboardConfigurationItem"/>
	/// <seealso cref="Schemas.PackageInfoSchema.PackageInfo.xsd"/>
	internal class KeyboardConfigurationItem : AbstractCommandConfigurationItem, IKeyboardConfigurationItem, IHasAssociatedOnlineHelpTopic
	{
		internal KeyboardConfigurationItem(XmlElement element, Package package) : base(element, package) { }

		#region IKeyboardConfigurationItem Members
		#endregion

		#region Members of IItem

		/// <summary>
		/// Returns the item kind.
		/// </summary>
		/// <value>Always returns <b>ItemKind.KeyboardConfiguration</b>.</value>
		public override ItemKind Kind { get { return ItemKind.KeyboardConfiguration; } }

		/// <summary>
		/// Returns the native (not localized) name of the item kind.
		/// </summary>
		/// <value>Returns the String "Keyboard configuration".</value>
		public override string NativeKindText { get { return "Keyboard configuration"; } }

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
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts { get { return GetLocalizedKindTexts("KeyboardConfigurationItem"); } }

		/// <summary>
		/// Returns a human-readable kind text for this item.
		/// </summary>
		/// <returns>A human-readable kind text for this item.</returns>
		public override string GetKindText() { return Properties.Resources.KeyboardConfigurationItem; }
		#endregion

		#region Implementation of OnlineHelp.IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword() { return null; }

		public string GetOnlineHelpUrl() { return "ELREVIA_Package_Designer.chm::/PD_KeyboardConfiguration.htm"; }

		#endregion

		protected override string GetTargetPath()
		{
			Debug.Assert(FrameConfiguration2 != null);
			// A null user argument selects the profile-level keyboard file, unlike the shortcut
			// items, which pass the current user.
			return FrameConfiguration2.GetKeyboardConfigurationFilePath(Profile, null);
		}
	}
}
