/*
 * Reads a lower version limit for a plug-in from a dependency element that allows PlugIn, Version
 * and Annotation children and no attributes. PlugIn must be a GUID and Version a version, and both
 * are required. Annotation is allowed but ignored. The values are kept in fields behind read/write
 * properties.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
	class MinimumPlugInVersionDependency : IMinimumPlugInVersionDependency2, IHasAssociatedOnlineHelpTopic
	{
		#region private fields

		private Guid _plugInGuid;
		private Version _minimumVersion;

		#endregion

		#region constructors

		internal MinimumPlugInVersionDependency(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			XmlHelper.CheckAllowedElementsNoAttributes(element, "PlugIn", "Version", "Annotation");
			// Both lookups are required, so a missing PlugIn or Version element stops construction
			// before any field is set.
			_plugInGuid = XmlHelper.GetRequiredGuidElement(element, "PlugIn");
			_minimumVersion = XmlHelper.GetRequiredVersionElement(element, "Version");
		}

		#endregion

		#region IMinimumPlugInVersionDependency Members

		public Guid PlugInGuid
		{
			get
			{
				return _plugInGuid;
			}
			set
			{
				_plugInGuid = value;
			}
		}

		public Version MinimumVersion
		{
			get
			{
				return _minimumVersion;
			}
			set
			{
				_minimumVersion = value;
			}
		}

		#endregion

		#region IPackageDesignEntity Members

		/// <summary>
		/// Dependencies accept no child entities.
		/// </summary>
		public bool AcceptsChild(object child)
		{
			return false;
		}

		#endregion

		#region IHasAssociatedOnlineHelpTopic Members

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return @"ELREVIA_Package_Designer.chm::/PD_MinimumPlugInVersionDependency.htm";
		}

		#endregion
	}
}
