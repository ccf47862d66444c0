/*
 * Holds the assembly path and type name that identify a piece of external code. Both are read from
 * an element that may contain only AssemblyPath and AssemblyType and no attributes, and both are
 * required. The path is wrapped in a Path built with the owning package, and the Path property is
 * just another name for AssemblyPath.
 */
using System;
using System.Xml;
using System.Xml.Schema;

namespace PELTELOR.ElreVia.PackageManagement
{
	class ExternalCode : IExternalCode3
	{
		#region private fields

		private Path _assemblyPath;
		private string _stAssemblyType;

        #endregion

		#region constructors

		internal ExternalCode(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			XmlHelper.CheckAllowedElementsNoAttributes(element, "AssemblyPath", "AssemblyType");

			XmlElement elePath = XmlHelper.GetRequiredSingleElement(element, "AssemblyPath");
			_assemblyPath = new Path(elePath, package);
			// The type name is taken from the element text exactly as written, without trimming.
			_stAssemblyType = XmlHelper.GetRequiredSingleElement(element, "AssemblyType").InnerText;
		}

		#endregion

		#region IExternalCode2 Members

		public IPath AssemblyPath
		{
			get
			{
				return _assemblyPath;
			}
			set
			{
				// The value must be a Path instance; another IPath implementation causes an
				// InvalidCastException, and the Path property setter goes through here too.
				_assemblyPath = (Path)value;
			}
		}

		public string AssemblyType
		{
			get
			{
				return _stAssemblyType;
			}
			set
			{
				_stAssemblyType = value;
			}
		}

		[Obsolete("The Package Designer is no longer part of the Package Manager, so this member is meaningless now.")]
		public event PathChangedEventHandler PathChanged;
		
		#endregion

        #region IExternalCode2, Members

        public IPath Path
        {
            get
            {
                return AssemblyPath;
            }
            set
            {
                AssemblyPath = value;
            }
        }

        #endregion

		#region IPackageDesignEntity Members

		/// <summary>
		/// External code entries accept no child entities.
		/// </summary>
		public bool AcceptsChild(object child)
		{
			return false;
		}
        #endregion
	}
}
