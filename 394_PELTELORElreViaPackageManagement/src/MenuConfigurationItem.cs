using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Xml;
using System.Diagnostics;

#pragma warning disable 618

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Defines an item that customizes a menu.
	/// </summary>
	/// <seealso cref="IMenuConfigurationItem"/>
	/// <seealso cref="Schemas.PackageInfoSchema.PackageInfo.xsd"/>
	internal class MenuConfigurationItem : AbstractCommandConfigurationItem, IMenuConfigurationItem, IHasAssociatedOnlineHelpTopic
	{
		internal MenuConfigurationItem(XmlElement element, Package package) : base(element, package){ }

		#region IMenuConfigurationItem Members

		#endregion

		#region Members of IItem

		/// <summary>
		/// Returns the item kind.
		/// </summary>
		/// <value>Always returns <b>ItemKind.MenuConfiguration</b>.</value>
		public override ItemKind Kind { get { return ItemKind.MenuConfiguration; } }

		/// <summary>
		/// Returns the native (not localized) name of the item kind.
		/// </summary>
		/// <value>Returns the String "Menu configuration".</value>
		public override string NativeKindText { get { return "Menu configuration"; } }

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
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts { get { return GetLocalizedKindTexts("MenuConfigurationItem"); } }

		/// <summary>
		/// Returns a human-readable kind text for this item.
		/// </summary>
		/// <returns>A human-readable kind text for this item.</returns>
		public override string GetKindText() { return Properties.Resources.MenuConfigurationItem; }
		#endregion

		#region Implementation of IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword() { return null; }

		public String GetOnlineHelpUrl() { return "ELREVIA_Package_Designer.chm::/PD_MenuConfiguration.htm"; }

		#endregion

		protected override string GetTargetPath()
		{
			Debug.Assert(FrameConfiguration2 != null);
			// A null user argument selects the profile-level menu file rather than a per-user
			// file.
			return FrameConfiguration2.GetMenuConfigurationFilePath(Profile, null);
		}
	}
}
