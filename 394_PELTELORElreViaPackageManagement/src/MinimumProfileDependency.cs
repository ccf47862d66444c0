/*
 * Reads a minimum-profile dependency whose only data is a required Path child, resolved through
 * Path with the owning package. Annotation may appear next to it but is not read, and no
 * attributes are allowed.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
	class MinimumProfileDependency : IMinimumProfileDependency2, IHasAssociatedOnlineHelpTopic
	{
		#region private fields

		private Path _path;

		#endregion

		#region constructors

		internal MinimumProfileDependency(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");

			XmlElement elePath = XmlHelper.GetRequiredSingleElement(element, "Path");
			_path = new Path(elePath, package);
		}

		#endregion

		#region IMinimumProfileDependency Members

		public IPath Path
		{
			get
			{
				return _path;
			}
			set
			{
				// The value must be a Path instance or null; another IPath implementation causes
				// an InvalidCastException.
				_path = (Path)value;
			}
		}

		[Obsolete("The Package Designer is no longer part of the Package Manager, so this member is meaningless now.")]
		public event PathChangedEventHandler PathChanged;

		#endregion

		#region IPackageDesignEntity Members

		public bool AcceptsChild(object child)
		{
			// A dependency accepts no child entities.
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
			return @"ELREVIA_Package_Designer.chm::/PD_MinimumProfileDependency.htm";
		}

		#endregion
	}
}
