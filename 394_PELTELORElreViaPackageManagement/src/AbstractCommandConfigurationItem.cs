using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Xml;
using System.IO;
using System.Security;
using PELTELOR.ElreVia.Utilities;
using Path = PELTELOR.ElreVia.PackageManagement.Path;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Defines the base of items that install a command configuration file
	/// for menus, toolbars or keyboard shortcuts.
	/// </summary>
	/// <seealso cref="IMenuConfigurationItem"/>
	/// <seealso cref="Schemas.PackageInfoSchema.PackageInfo.xsd"/>
	abstract class AbstractCommandConfigurationItem : AbstractItem, ICommandConfigurationItem, IItemRequiresEnvironmentPrerequisites, IPathBasedItem, IPackageDesignEntity
	{
		IPath _path;
		string _stProfile;

		protected abstract string GetTargetPath();

		#region Construction

		/// <summary>
		/// Path and Profile are both required. Profile must be plain text without child elements or
		/// attributes.
		/// </summary>
		protected AbstractCommandConfigurationItem(XmlElement element, Package package)
		{
			if (element == null) throw new ArgumentNullException("element");
			if (package == null) throw new ArgumentNullException("package");
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Profile", "Annotation");
			XmlElement pathElement = XmlHelper.GetRequiredSingleElement(element, "Path");
			_path = new Path(pathElement, package);
			XmlElement profileElement = XmlHelper.GetRequiredSingleElement(element, "Profile");
			XmlHelper.CheckAllowedElementsNoAttributes(profileElement);
			_stProfile = profileElement.InnerText;
		}
		protected AbstractCommandConfigurationItem()
		{
		}
		#endregion

		#region ICommandConfigurationItem implementation

		/// <summary>
		/// Gets or sets the path of the command configuration file that is used to define
		/// the item.
		/// </summary>
		/// <value>The path of the command configuration file.</value>
		/// <remarks>
		/// <para>
		/// Pay attention to set this property correctly when creating a command
		/// configuration item by yourself since it is important to provide a path that
		/// places the command configuration file in the right place in the folder
		/// structure of the package.
		/// </para>
		/// </remarks>
		public IPath Path
		{
			get { return _path; }
			// The cast throws InvalidCastException for an IPath that is not a Path.
			set { _path = (Path)value; }
		}

		/// <summary>
		/// Gets or sets the name of the profile that the command configuration file is for.
		/// </summary>
		/// <value>The profile name.</value>
		public string Profile
		{
			get { return _stProfile; }
			set { _stProfile = value; }
		}

		#endregion

		/// <summary>
		/// Retrieves the data of the item.
		/// </summary>
		/// <returns>The data of the item.</returns>
		public override string GetDataText()
		{
			return _stProfile;
		}

		/// <summary>
		/// This event is no longer raised.
		/// </summary>
		/// <seealso cref="PathChangedEventHandler"/>
		[Obsolete("The Package Designer is no longer part of the Package Manager, so this member is" +
			" meaningless now.", false)]
		public event PathChangedEventHandler PathChanged;
		/// <summary>
		/// This method does nothing since the command configuration file cannot
		/// have children.
		/// </summary>
		/// <param name="child">
		/// A child item.  This parameter is ignored.
		/// </param>
		/// <returns><b>false</b>.</returns>
		public virtual bool AcceptsChild(object child) { return false; }

		#region Overwrites of AbstractItem

		/// <summary>
		/// Returns a if of the data this item is acting on.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>A string that represents an id for the acted on data.</returns>
		public override string GetDataId(IPackageInstallationContext context)
		{
			// The id holds only the profile, so two items of the same kind for one profile share
			// an id.
			return String.Format("Profile={0}", _stProfile);
		}

		/// <summary>
		/// Retrieves the checksum of the source of this item.
		/// </summary>
		/// <param name="context">The context of installation.</param>
		/// <returns>
		/// A non-empty checksum string. This method must not return <b>null</b>.
		/// The <see cref="GetSourceChecksum"/> method must always return the same
		/// string for the same data.
		/// </returns>
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// The checksum is taken from the extracted package file. The target checksum is
			// compared against it.
			return Common.CalculateFileChecksum(_path.ExtractedLocalPath);
		}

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
			return Common.CalculateFileChecksum(GetTargetPath());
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
			// Missing parent folders are created before the copy, and an existing target file is
			// overwritten.
			string stTargetPath = GetTargetPath();
			string stTargetDirectory = LongPath.GetDirectoryName(stTargetPath);
			if (!LongPathDirectory.Exists(stTargetDirectory))
				LongPathDirectory.CreateDirectory(stTargetDirectory, true, false);
			LongPathFile.Copy(Path.ExtractedLocalPath, stTargetPath, true);
			// No restart is requested, unlike the cache-based items that save through
			// FinalizeFrameConfiguration.
			bNeedRestart = false;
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
			string stTargetPath = GetTargetPath();
			DirectoryOperation.DeleteFileSync(stTargetPath);
			string stTargetDirectory = LongPath.GetDirectoryName(stTargetPath);
			// Empty parent folders are removed upwards until a folder that still has entries is
			// reached.
			while (LongPathDirectory.GetFileSystemEntries(stTargetDirectory, "*", SearchOption.TopDirectoryOnly).Length == 0)
			{
				DirectoryOperation.DeleteDirectorySync(stTargetDirectory);
				stTargetDirectory = LongPath.GetDirectoryName(stTargetDirectory);
			}
			bNeedRestart = false;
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
			return false;
		}
		#endregion

		#region IItemRequiresEnvironmentPrerequisites Members

		public Exception AssertEnvironmentPrerequisites()
		{
			// The error is returned rather than thrown, so the caller decides how to report it.
			if (FrameConfiguration2 == null) return new NotImplementedException(Properties.Resources.MissingFrameConfiguration2);
			return null;
		}

		#endregion

		/// <summary>
		/// The result is null when the engine frame is not an IFrame7 or its configuration is not
		/// an IFrameConfiguration2. GetTargetPath only asserts against this.
		/// </summary>
		protected IFrameConfiguration2 FrameConfiguration2
		{
			get
			{
				IFrame7 frame = APEnvironment.Engine.Frame as IFrame7;
				if (frame == null) return null;
				return frame.Configuration as IFrameConfiguration2;
			}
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
			// Write access is checked on the target file path itself.
			return !Common.WriteAccess(GetTargetPath());
		}

		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return true;
		}
	}
}
