/*
 * Base for package items backed by a single file. The XML constructor first lets the subclass
 * reject unexpected child elements, then reads the required "Path" child and resolves it against
 * the package into a Path object. That Path is exposed through Path and supplies the archive path
 * that GetDataText returns. Subclasses only supply CheckAllowedElements; the parameterless
 * constructor leaves the path null.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal abstract class AbstractFileBasedItem : AbstractItem, IFileBasedItem
	{
		protected AbstractFileBasedItem(System.Xml.XmlElement element, Package package)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			// The subclass check runs before "Path" is read, so a disallowed child element fails
			// before any path resolution or file-existence check happens.
			CheckAllowedElements(element);
			System.Xml.XmlElement pathElement = XmlHelper.GetRequiredSingleElement(element, "Path");
			_path = new Path(pathElement, package);
		}

		protected AbstractFileBasedItem()
		{
			TypeDescriptor.GetClassName(typeof(IFileBasedItem));
		}
		
		protected abstract void CheckAllowedElements(System.Xml.XmlElement element);

	#region IFileBasedItem Members

		public IPath Path
		{
			get
			{
				return _path;
			}
			set
			{
				// The setter casts to the concrete Path class, so assigning any other IPath
				// implementation throws InvalidCastException.
				_path = (Path)value;
			}
		}

	#endregion

	#region IItem Members

		public override string GetDataText()
		{
			return this.Path.ArchivePath;
		}

	#endregion

	#region IPathBasedItem Members

		[Obsolete("The Package Designer is no longer part of the Package Manager, so this member is meaningless now.", false)]
		public event PathChangedEventHandler PathChanged;

		[Obsolete("The Package Designer is no longer part of the Package Manager, so this member is meaningless now.", false)]
		public bool AcceptsChild(object child)
		{
			return false;
		}

	#endregion

	#region member variables
		private Path _path;
		#endregion
	}
}
