/*
 * Represents a dependency on external code by passing its whole External element to ExternalCode.
 * The element therefore follows ExternalCode's rules: only AssemblyPath and AssemblyType children,
 * and no attributes.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
	class ExternalDependency : IExternalDependency2, IHasAssociatedOnlineHelpTopic
	{
		#region private fields

		private ExternalCode _externalCode;

		#endregion

		#region constructors

		internal ExternalDependency(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			_externalCode = new ExternalCode(element, package);
		}

		#endregion

		#region IExternalDependency2 Members

		public IExternalCode ExternalCode
		{
			get
			{
				return _externalCode;
			}
			set
			{
				// The value must be an ExternalCode instance or null; any other IExternalCode
				// causes an InvalidCastException.
				_externalCode = (ExternalCode)value;
			}
		}

		#endregion

		#region IPackageDesignEntity Members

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
			return @"ELREVIA_Package_Designer.chm::/PD_ExternalDependency.htm";
		}

		#endregion
	}
}
