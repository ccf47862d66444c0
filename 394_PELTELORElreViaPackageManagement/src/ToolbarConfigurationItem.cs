using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.IO;
using System.Xml;
using Path = PELTELOR.ElreVia.PackageManagement.Path;
using System.Diagnostics;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Defines an item that customizes a toolbar.
	/// </summary>
	/// <seealso cref="IToolbarConfigurationItem"/>
	/// <seealso cref="Schemas.PackageInfoSchema.PackageInfo.xsd"/>
	internal class ToolbarConfigurationItem : AbstractCommandConfigurationItem, IToolbarConfigurationItem, IHasAssociatedOnlineHelpTopic
	{
		internal ToolbarConfigurationItem(XmlElement element, Package package) : base(element, package) { }

		#region IToolbarConfigurationItem Members
		#endregion

		#region Members of IItem

		/// <summary>
		/// Returns the item kind.
		/// </summary>
		/// <value>Always returns <b>ItemKind.ToolbarConfiguration</b>.</value>
		public override ItemKind Kind { get { return ItemKind.ToolbarConfiguration; } }

		/// <summary>
		/// Returns the native (not localized) name of the item kind.
		/// </summary>
		/// <value>Returns the String "Toolbar configuration".</value>
		public override string NativeKindText { get { return "Toolbar configuration"; } }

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
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts { get { return GetLocalizedKindTexts("ToolbarConfigurationItem"); } }

		/// <summary>
		/// Returns a human-readable kind text for this item.
		/// </summary>
		/// <returns>A human-readable kind text for this item.</returns>
		public override string GetKindText() { return Properties.Resources.ToolbarConfigurationItem; }
		#endregion

		#region Implementation of IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword() { return null; }

		public String GetOnlineHelpUrl() { return "ELREVIA_Package_Designer.chm::/PD_ToolConfiguration.htm"; }

		#endregion
		
		protected override string GetTargetPath()
		{
			Debug.Assert(FrameConfiguration2 != null);
			// A null user argument selects the profile-level toolbar file, so it is shared by all
			// users of the profile.
			return FrameConfiguration2.GetToolbarConfigurationFilePath(Profile, null);
		}
	}
}
