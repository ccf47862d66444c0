/*
 * Base class for package items that take a directory of visualization content out of a package and
 * install it into a repository. The constructor reads the required Repository, Name and Path child
 * elements from the item's XML. It rejects attributes and children not in the allowed list, and
 * resolves Path against the package's base directory. Subclasses supply the kind texts and the
 * create, overwrite and delete operations. The overloads with three out parameters call those
 * operations and then add the answer from NeedOptionProtection. The source checksum and the Path
 * property both go through ExtractedLocalPath, which throws if the extracted directory is absent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.PackageManagement;
using _3S.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	internal abstract class AbstractVisualizationItem : PELTELOR.ElreVia.PackageManagement.IItem3
	{
		/// <summary>
		/// Set by the constructor. It is used for path creation and directory checksums, and in
		/// subclasses for the list of supported cultures.
		/// </summary>
		protected IPackageManagerExtensionHelper _helper;

		#region IItem

		public abstract string NativeKindText { get; }

		public abstract IEnumerable<string> LocalizedKindTexts { get; }

		public abstract ItemKind Kind { get; }

		public abstract string GetKindText();

		public abstract string GetTargetChecksum(IPackageInstallationContext context);

		public abstract void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart);

		public abstract void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart);

		public abstract void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart);

		#endregion

		#region IPathBasedItem

		[Obsolete("Interface has been deprecated.")]
		public event _3S.ElreVia.PackageManagement.PathChangedEventHandler PathChanged;

		#endregion

		/// <summary>
		/// names lists the child element names allowed in element. Repository, Name and Path must
		/// each occur exactly once, because GetRequiredSingleElement throws when one is missing or
		/// repeated. package must be non-null, since its BaseDirectory is read.
		/// </summary>
		protected AbstractVisualizationItem(System.Xml.XmlElement element, _3S.ElreVia.PackageManagement.IPackage4 package, _3S.ElreVia.PackageManagement.IPackageManagerExtensionHelper helper, string[] names)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			XmlHelper.CheckAllowedElementsNoAttributes(element, names);

			XmlElement elementRepository = XmlHelper.GetRequiredSingleElement(element, "Repository");
			_stRepository = elementRepository.InnerText;

			XmlElement elementName = XmlHelper.GetRequiredSingleElement(element, "Name");
			_stName = elementName.InnerText;

			XmlElement elementPath = XmlHelper.GetRequiredSingleElement(element, "Path");
			_stArchivePath = elementPath.InnerText;
			// Example: BaseDirectory C:\pkg and Path text visu\elems give C:\pkg\visu\elems. A
			// rooted Path text replaces the base directory entirely, as Path.Combine does.
			_stExtractedLocalPath = System.IO.Path.Combine(package.BaseDirectory, _stArchivePath);

			_helper = helper;
		}

		/// <summary>
		/// Existence is checked on each read rather than in the constructor. If the directory does
		/// not exist, this throws DirectoryNotFoundException naming the archive-relative path, not
		/// the local one.
		/// </summary>
		protected string ExtractedLocalPath
		{
			get
			{
				if (!Directory.Exists(_stExtractedLocalPath))
				{
					throw new DirectoryNotFoundException(string.Format(Strings.DirectoryReferenceNotFound, _stArchivePath));
				}

				return _stExtractedLocalPath;
			}
		}

		public string Repository
		{
			get
			{
				return _stRepository;
			}
			set
			{
				_stRepository = value;
			}
		}

		public string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				_stName = value;
			}
		}

		/// <summary>
		/// Both getter and setter go through ExtractedLocalPath, so both throw while the current
		/// directory is missing. The setter captures the old path first, then copies the extracted
		/// and archive paths from the new value together, and raises PathChanged with old and new.
		/// </summary>
		public IPath Path
		{
			get
			{
				return _helper.CreatePath(ExtractedLocalPath, true);
			}
			set
			{
				IPath oldvalue = _helper.CreatePath(ExtractedLocalPath, true);

				_stExtractedLocalPath = value.ExtractedLocalPath;
				_stArchivePath = value.ArchivePath;

				if (this.PathChanged != null)
					this.PathChanged(this, new PathChangedEventArgs(this, oldvalue, value));
			}
		}

		public bool AcceptsChild(object child)
		{
			return false;
		}

		/// <summary>
		/// GetDataId uses this class's name(repository) form even in subclasses, because
		/// DisplayName here is private and not virtual. Example: Name Lamp and Repository Std give
		/// Lamp(Std).
		/// </summary>
		public virtual string GetDataId(_3S.ElreVia.PackageManagement.IPackageInstallationContext context)
		{
			return DisplayName;
		}

		/// <summary>
		/// Hashes the extracted package directory, while each subclass's GetTargetChecksum hashes
		/// the installed directory, so the two can be compared.
		/// </summary>
		public virtual string GetSourceChecksum(_3S.ElreVia.PackageManagement.IPackageInstallationContext context)
		{
			return _helper.CalculateDirectoryChecksum(ExtractedLocalPath);
		}

		private string DisplayName
		{
			get { return _stName + "(" + _stRepository + ")"; }
		}

		public virtual string GetDataText()
		{
			return DisplayName;
		}

		public virtual bool RequiresElevation(_3S.ElreVia.PackageManagement.IPackageInstallationContext context)
		{
			return false;
		}

		protected virtual bool NeedOptionProtection(_3S.ElreVia.PackageManagement.IPackageInstallationContext context)
		{
			return false;
		}

		/// <summary>
		/// Each of these overloads first runs the subclass's two-argument operation and only then
		/// asks NeedOptionProtection. An exception from the operation therefore propagates before
		/// the protection flag is computed.
		/// </summary>
		public virtual void CreateTarget(_3S.ElreVia.PackageManagement.IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			CreateTarget(context, out bNeedRestart);
			bNeedOptionProtection = NeedOptionProtection(context);
		}

		public void OverwriteTarget(_3S.ElreVia.PackageManagement.IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			OverwriteTarget(context, out bNeedRestart);
			bNeedOptionProtection = NeedOptionProtection(context);
		}

		public void DeleteTarget(_3S.ElreVia.PackageManagement.IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
		{
			DeleteTarget(context, out bNeedRestart);
			bNeedOptionProtection = NeedOptionProtection(context);
		}

		#region internal Member

		/// <summary>
		/// Protected so subclasses build their repository install, uninstall and directory calls
		/// from them. The two path fields are changed together by the Path setter.
		/// </summary>
		protected string _stRepository = string.Empty;
		protected string _stName = string.Empty;
		protected string _stArchivePath = string.Empty;
		protected string _stExtractedLocalPath = string.Empty;

		#endregion
	}
}
