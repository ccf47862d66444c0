using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.IO;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
  #region ExecutionMode
  
  /// <summary>
  /// There are two ways to interprete a <see cref="IExternalCallItem"/>.
  /// </summary>
  public enum ExecutionMode
  {
    /// <summary>
    /// Used during installation of an external package
    /// </summary>
    [ReleasedEnumMember]
    All, 
		
    /// <summary>
    /// Used during installation of scripting packages from within ElreVia
    /// </summary>
    [ReleasedEnumMember]
    InternalOnly,

    /// <summary>
    /// A post-install action run at the end of a regular installation
    /// </summary>
    RegularExecution,

    /// <summary>
    /// A post-install action run also when packages are installed while the program loads
    /// </summary>
    ExecuteDuringLoad,

    /// <summary>
    /// A post-install action run after the devices have been checked
    /// </summary>
    AfterCheckdevice,
  }

  #endregion

  #region IDelayedInstallationContext

  /// <summary>
  /// Parameter for delayed package installation. 
  /// </summary>
  /// <remarks>
  /// <b>NOTE:</b> Floating point precision issues can make it impossible to use 
  /// <see cref="OverwriteOption.UncheckedLatestVersion"/> for delayed installation.
  /// </remarks>
	[ReleasedInterface]
	public interface IDelayedInstallationContext {

		/// <summary>
    /// Get GUID of package.
		/// </summary>
		Guid Id { get; }

    /// <summary>
    /// Get Version of package.
    /// </summary>
    Version Version { get; }

    /// <summary>
    /// Get path to the package.
    /// </summary>
    string PackagePath { get; } 
    
    /// <summary>
    /// True to install the package, false to uninstall it.
    /// </summary>
		bool Installation { get; }
    
    /// <summary>
    /// Get selected components.
    /// </summary>
		int[] GetSelectedComponents();
    
    /// <summary>
    /// Get target profile.
    /// </summary>
		string[] GetTargetProfiles();
    
    /// <summary>
    /// Get target directories.
    /// </summary>
		string[] GetTargetDirectories();

    /// <summary>
    /// Get accepted package signatures.
    /// </summary>
    IAcceptedPackageSignature[] GetAcceptedPackageSignatures();
	}

  #endregion

  #region IDelayedInstallationContexts

  /// <summary>
  /// Stores installation context of delayed installation
  /// </summary>
  [ReleasedInterface]
  public interface IDelayedInstallationContexts
  {
    /// <summary>
    /// Return contexts in order they should be executed
    /// </summary>
    IEnumerable<IDelayedInstallationContext> Contexts { get; }

    /// <summary>
    /// Get Location of the assembly where <see cref="IDelayedPackageInstallationManager.LoadContextsForDelayedInstallation()"/> has been called.
    /// </summary>
    string EntryAssemblyPath { get; }
  }    

  #endregion

  #region IDelayedPackageInstallationManager

  /// <summary>
  /// Service to delay package installation and uninstallation to the next start of ElreVia or PlugIns
  /// </summary>
  /// <remarks>
  /// This service can be used in plugins that need a setup package but are started already during the setup.
  /// In these cases the Package Manager can neither be started normally (only one instance at a time), nor invoked via command line, because at installation time the plugin will never be loaded, at startup time the Package Manager will already have been started, but it is too late.
  /// </remarks>
  [ReleasedInterface]
  public interface IDelayedPackageInstallationManager
  {

    /// <summary>
    /// Save a package installation context that shall be processed the next time this application or ElreVia or a ElreVia PlugIn is started
    /// </summary>
    /// <param name="packagePath">The full path of the package file</param>
    /// <param name="context">Package installation (or uninstallation) context</param>
    /// <param name="installation">true if package shall be installed, false if it shall be uninstalled</param>
    void SaveContextForDelayedInstallation(string packagePath, IPackageInstallationContext context, bool installation);

    /// <summary>
    /// Save a package installation context that shall be processed the next time this application or ElreVia or a ElreVia PlugIn is started
    /// </summary>
    /// <param name="packagePath">The full path of the package file</param>
    /// <param name="context">Package installation (or uninstallation) context</param>
    /// <param name="installation">true if package shall be installed, false if it shall be uninstalled</param>
    /// <param name="acceptedPackageSignatures">the accepted package signatures</param>
    void SaveContextForDelayedInstallation(string packagePath, IPackageInstallationContext context, bool installation, IEnumerable<IAcceptedPackageSignature> acceptedPackageSignatures);

    /// <summary>
    /// Get the number of delayed installations pending
    /// </summary>
    int PendingDelayedInstallations { get; }

    /// <summary>
    /// Check whether a delayed installation or an uninstallation is pending for the package and version
    /// </summary>
    /// <param name="id">package id</param>
    /// <param name="version">package version</param>
    /// <param name="installation">true to check for delayed installation, false to check for delayed uninstallation</param>
    /// <returns>true if an (un)installation of that package and version is pending</returns>
    bool IsPendingDelayedInstallation(Guid id, Version version, bool installation);

    /// <summary>
    /// Remove a package installation or uninstallation context previously saved from being installed or uninstalled later on
    /// </summary>
    /// <param name="id">package id</param>
    /// <param name="version">package version</param>
    /// <param name="installation">true to delete the context for package installation, false to delete the context for package uninstallation</param>
    void RemoveContextFromDelayedInstallation(Guid id, Version version, bool installation);

    /// <summary>
    /// Save and remove pending delayed package installation contexts (for example because of process restart)
    /// </summary>
    IDelayedInstallationContexts LoadContextsForDelayedInstallation();

  }

  #endregion
  
  #region IDelayedPackageInstallationManager2

  /// <summary>
  /// Service to delay package installation and uninstallation to the next start of ElreVia or PlugIns
  /// </summary>
  /// <remarks>
  /// This interface extends the <see cref="IDelayedPackageInstallationManager"/> interface only by the <see cref="CleanUp"/> method.
  /// </remarks> 
  [ReleasedInterface]
  public interface IDelayedPackageInstallationManager2 : IDelayedPackageInstallationManager
  {

    /// <summary>
    /// Removes old entries for delayed package installations which can not be loaded anymore.
    /// </summary>
    /// <remarks>Call this method e.g. after installation of new version of PackageManager.</remarks>
    void CleanUp();
  
  }

	#endregion

  #region IDatabaseUpdater

  /// <summary>
  /// Updates a database.
  /// </summary>
  [ReleasedInterface]
  public interface IDatabaseUpdater
  {
    /// <summary>
    /// Update the database.
    /// </summary>
    /// <returns>result of the update</returns>
    bool Update();
  }

  #endregion

  #region IOnlineHelpStructureItem

  /// <summary>
  /// Customize online help structure
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineHelpStructureItem : IItem, IItemRequiresTargetProfile
  {
    /// <summary>
    /// Path to .cha file in which the structure is described.
    /// </summary>
    IPath Path { get; }
  }

  #endregion

  #region IOnlineHelpMergeItem

  /// <summary>
  /// Customize online help structure
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineHelpMergeItem : IItem, IItemRequiresTargetProfile
  {
    /// <summary>
    /// Path to file in which the structure is described.
    /// </summary>
    IPath Path { get; }
  }

  #endregion

  #region ILibraryInfo
  /// <summary>
  /// Specifies library infos from Library Manager that are part of a package
  /// </summary>
  /// <remarks>see ICommandConfigurationItem</remarks>
  [ReleasedInterface]
  public interface ILibraryInfo {
    /// <summary>
    /// Get Library display name.
    /// </summary>
    string DisplayName { get; }
  }
  #endregion

  #region ILinkItem

  /// <summary>
  /// Specifies a link to an executable.
  /// </summary>
  [ReleasedInterface]
  public interface ILinkItem
  {
    /// <summary>
    /// Get the executable the link points to
    /// </summary>
    string TargetExecutable { get; }

    /// <summary>
    /// Get the arguments passed to the executable
    /// </summary>
    string Arguments { get; }

    /// <summary>
    /// Get the icon of the link
    /// </summary>
    string Icon { get; }

    /// <summary>
    /// Get the display name of the link
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// Get whether a start menu link is created
    /// </summary>
    bool CreateStartMenuLink { get; }

    /// <summary>
    /// Get whether a desktop link is created
    /// </summary>
    bool CreateDesktopLink { get; }
  }

  #endregion

  #region IOnlineHelpFileItem
  /// <summary>
  /// Adds files to the online help.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineHelpFileItem  : IItem  
  {
    /// <summary>
    /// Get Culture of the file
    /// </summary>
    CultureInfo Culture { get; }
    
    /// <summary>
    /// Get Path of the file to be added to the online help
    /// </summary>
    IPath Path { get; }
  }
  #endregion

  #region IExternalCallItem

  /// <summary>
  /// Calls an external executable to instruct it to execute extended actions.
  /// </summary>
  [ReleasedInterface]
  public interface IExternalCallItem : IItem, IItemShouldBeExecutedUnconditionally
  {
    /// <summary>
    /// Get Process Info for Installation use
    /// </summary>
    IProcessInfo Installation { get; }

    /// <summary>
    /// Get Process Info for Uninstallation use
    /// </summary>
    IProcessInfo Uninstallation { get; }
  }

  #endregion

  #region IExternalCode

  /// <summary>
  /// Indicates a assembly as external Code.
  /// </summary>
  [ReleasedInterface]
  public interface IExternalCode
  {
    /// <summary>
    /// Get path of the assembly
    /// </summary>
    IPath AssemblyPath { get; }

    /// <summary>
    /// Get type of object to look for in Assembly
    /// </summary>
    string AssemblyType { get; }
  }
  #endregion

  #region IExternalCode2
  /// <summary>
  /// Indicates a assembly as external Code.
  /// </summary>
  [ReleasedInterface]
  public interface IExternalCode2 : IExternalCode
  {
    /// <summary>
    /// Is raised when path to assembly has changed.
    /// </summary>
    [Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
    event PathChangedEventHandler PathChanged;

  }

  #endregion

  #region IExternalDependency
  /// <summary>
  /// General dependendencies like checksums.
  /// </summary>
  [ReleasedInterface]
  public interface IExternalDependency : IDependency
  {
    /// <summary>
    /// Get Reference to the external code of the dependency
    /// </summary>
    IExternalCode ExternalCode { get; }
  }

  #endregion

  #region IElementFactory

  /// <summary>
  /// Specifies a blueprint of a object which is used by the Factory Selection Dialog to insert objects in the 'design-tree' of a package.
  /// </summary>
  [ReleasedInterface, Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
  public interface IElementFactory
  {
    /// <summary>
    /// Check if context is able to accept parent.
    /// </summary>
    /// <param name="parent">package design object</param>
    /// <returns>true if object is acceptable</returns>
    bool AcceptsParent(object parent);

    /// <summary>
    /// Creates the specified object for a given parent
    /// </summary>
    /// <param name="parent">package design object (usually <see cref="IPackageDesignEntity"/> or <see cref="IPackageDocument"/></param>
    /// <returns>package design object (usually <see cref="IPackageDesignEntity"/>  created by this instance</returns>
    object Create(object parent);

    /// <summary>
    /// Get name to be displayed in Factory Selection Dialog
    /// </summary>
    string Name { get; }
 
    /// <summary>
    /// Get short (one to two lines) description to be displayed in Factory Selection Dialog when object is focused
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Get icon to be displayed in Factory Selection Dialog
    /// </summary>
    Icon Icon { get; }
    
    /// <summary>
    /// Get inserion position
    /// </summary>
    FactoryCategory Category { get; }
  }

  #endregion

  #region IElementFactory2

  /// <summary>
  /// Specifies a blueprint of a object which is used by the Factory Selection Dialog to insert objects in the 'design-tree' of a package.
  /// </summary>
  [ReleasedInterface, Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
  public interface IElementFactory2 : IElementFactory
  {
    /// <summary>
    /// Determine whether the IElementFactory is enabled or not
    /// </summary>
    bool Enabled { get; }
  }

  #endregion

  #region IHasAnnotation

  /// <summary>
  /// Specifies a item with an annotation.
  /// </summary>
  [ReleasedInterface, Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
  public interface IHasAnnotation
  {
    /// <summary>
    /// Get or set annotation
    /// </summary>
    string Annotation
    {
      get;
      set;
    }
  }

  #endregion

  #region IContainerObject

  /// <summary>
  /// Specifies an object that contains other objects.
  /// </summary>
  [ReleasedInterface, Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
  public interface IContainerObject
  {
    /// <summary>
    /// Add an object
    /// </summary>
    /// <param name="obj">object to add</param>
    void AddObject(object obj);

    /// <summary>
    /// Remove an object
    /// </summary>
    /// <param name="obj">object to remove</param>
    void RemoveObject(object obj);
  }

  #endregion

  #region IOptionItem2

  /// <summary>
  /// Specifies a option item with customizable parameters.
  /// <seealso cref="Contracts.IOptionItem2"/>
  /// </summary>
  [ReleasedInterface]
  public interface IOptionItem2 : IOptionItem, IItem, IPackageDesignEntity
  {
    /// <summary>
    /// Get or set Key of option
    /// </summary>
    string Key
    {
      get;
      set;
    }

    /// <summary>
    /// Get or set Value of option
    /// </summary>
    object Value
    {
      get;
      set;
    }
  }

  #endregion

  #region IFileItem

  /// <summary>
  /// Base vessel to insert file to be installed.
  /// <seealso cref="Contracts.IFileItem"/>
  /// </summary>
  [ReleasedInterface]
  public interface IFileItem : IItem, IItemRequiresTargetDirectory
  {
    /// <summary>
    /// Get target path relativ to target directory
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bExpand">true to expand path</param>
    /// <returns>path of installation target file</returns>
    string GetTargetDirectory(IPackageInstallationContext context, bool bExpand);

    /// <summary>
    /// Get path in which file is placed in package.
    /// </summary>
    IPath Path { get; }
  }

  #endregion

  #region IFileItem2

  /// <summary>
  /// Base vessel to insert file to be installed.
  /// <seealso cref="Contracts.IFileItem"/>
  /// </summary>
  [ReleasedInterface]
  public interface IFileItem2 : IFileItem, IItem, IItemRequiresTargetDirectory
  {
    /// <summary>
    /// Get indicator if Archive folder structure shall be overwritten during export.
    /// </summary>
    bool IgnoreArchiveFolder { get; }
  }

  #endregion

  #region IFileItem3

  /// <summary>
  /// Base vessel to insert file to be installed.
  /// <seealso cref="Contracts.IFileItem"/>
  /// </summary>
  [ReleasedInterface]
  public interface IFileItem3 : IFileItem2, IFileItem, IItem, IItemRequiresTargetDirectory
  {
    /// <summary>
    /// Defines how the source is compared to the target
    /// </summary>
    IOverwrite Overwrite { get; }
  }

  #endregion

  #region IFileItem4
  /// <summary>
  /// Base vessel to insert file to be installed.
  /// <seealso cref="Contracts.IFileItem"/>
  /// </summary>
  [ReleasedInterface]
  public interface IFileItem4 : IFileItem3, IFileItem2, IFileItem, IItem, IItemRequiresTargetDirectory, IPackageDesignEntity
  {
    /// <summary>
    /// Get or set a subfolder of the specified <see cref="IItemRequiresTargetDirectory.TargetDirectoryId"/>.
    /// </summary>
    string TargetFolder
    {
      get;
      set;
    }
  }

  #endregion

  #region IFileItem5

  /// <summary>
  /// Base vessel to insert file to be installed.
  /// <seealso cref="Contracts.IFileItem"/>
  /// </summary>
  [ReleasedInterface]
  public interface IFileItem5 : IFileItem4, IFileItem3, IFileItem2, IFileItem, IItem, IItemRequiresTargetDirectory, IPackageDesignEntity
  {
    /// <summary>
    /// Get ID if node is derived from <see cref="IPackageDesignEntity"/> or null.
    /// </summary>
    int? Id { get; }

    /// <summary>
    /// Gets the target path of this item within the passed context
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    string GetTargetPath(IPackageInstallationContext context);
  }

  #endregion

  #region IFolderItem

  /// <summary>
  /// Base vessel to insert folder to be installed.
  /// <seealso cref="Contracts.IFolderItem"/>
  /// </summary>
  [ReleasedInterface]
  public interface IFolderItem : IItem, IItemRequiresTargetDirectory
  {
    /// <summary>
    /// Get target path relativ to target directory
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bExpand">true to expand path</param>
    /// <returns>path of installation target file</returns>
    string GetTargetDirectory(IPackageInstallationContext context, bool bExpand);

    /// <summary>
    /// Get path in which file is placed in package.
    /// </summary>
    IPath Path { get; }

    /// <summary>
    /// Get indicator if Archive folder structure shall be overwritten during export.
    /// </summary>
    bool IgnoreArchiveFolder { get; }
  }

  #endregion

  #region IFolderItem2

  /// <summary>
  /// Base vessel to insert folder to be installed.
  /// <seealso cref="Contracts.IFolderItem"/>
  /// </summary>
  [ReleasedInterface]
  public interface IFolderItem2 : IFolderItem, IItem, IItemRequiresTargetDirectory
  {
    /// <summary>
    /// Get or set a subfolder of the specified <see cref="IItemRequiresTargetDirectory.TargetDirectoryId"/>.
    /// </summary>
    string TargetFolder
    {
      get;
      set;
    }
  }

  #endregion

  #region Interface IComponent

  /// <summary>
  /// Specifies an Component that can be selected or deselected for installation in the Components Dialog.
  /// </summary>
  [ReleasedInterface]
  public interface IComponent
	{
    /// <summary>
    /// Get id of this interface.
    /// </summary>
    int Id { get; }

    /// <summary>
    /// Get name of component which is displayed in Component Selection Dialog
    /// </summary>
    ILocalizedString Name { get; }

    /// <summary>
    /// Get description of component which is displayed in Component Selection Dialog
    /// </summary>
    ILocalizedString Description { get; }

    /// <summary>
    /// Get icon of component which is displayed in Component Selection Dialog
    /// </summary>
    Icon Icon { get; }

    /// <summary>
    /// Get if user can select or deselect the component in Components Dialog.
    /// </summary>
    bool Selectable { get; }

    /// <summary>
    /// Get if items contained in this component will be selected by default.
    /// </summary>
    bool SelectedByDefault { get; }

    /// <summary>
    /// Get the parent component.
    /// </summary>
    IComponent ParentComponent { get; }

    /// <summary>
    /// Get the child components.
    /// </summary>
    IComponent[] ChildComponents { get; }

    /// <summary>
    /// Get all components that are required to be installed for this component.
    /// </summary>
    IComponent[] RequiredComponents { get; }

    /// <summary>
    /// Get all dependencies that need to be in order for this component to be installed.
    /// </summary>
    IDependency[] Dependencies { get; }

    /// <summary>
    /// Get all items contained in this component.
    /// </summary>
    IItem[] Items { get; }
  }

  #endregion

  #region IComponent2

  /// <summary>
  /// Specifies an Component that can be selected or deselected for installation in the Components Dialog.
  /// </summary>
  [ReleasedInterface]
  public interface IComponent2 : IComponent
  {
    /// <summary>
    /// Get reference to profile selection
    /// </summary>
    IProfileSelectionList ProfileSelectionList { get;}
  }

  #endregion

  #region Interface IComponent3

  /// <summary>
  /// Specifies an Component that can be selected or deselected for installation in the Components Dialog.
  /// </summary>
  [ReleasedInterface]
  public interface IComponent3 : IComponent2
  {
    #region Properties

    /// <summary>
    /// Get reference to package
    /// </summary>
    IPackage3 Package { get; }

    #endregion
  }

  #endregion

  #region IComponent5

  /// <summary>
  /// Specifies an Component that can be selected or deselected for installation in the Components Dialog.
  /// </summary>
  [ReleasedInterface]
  public interface IComponent5 : IComponent4, IPackageDesignEntity
  {
    /// <summary>
    /// Get all postinstallactions contained in this component.
    /// </summary>
    IPostInstallAction[] PostInstallActions { get; }
  }
  #endregion

  #region IComponent6

  /// <summary>
  /// Specifies an Component that can be selected or deselected for installation in the Components Dialog.
  /// </summary>
  [ReleasedInterface]
  public interface IComponent6 : IComponent5
  {
    /// <summary>
    /// Gets the required project compiler version to accept the installation of the component; is null if the component can be installed for any compiler version
    /// </summary>
    Version RequiredCompilerVersion { get; }
  }
  #endregion

  #region IOpenProjectPostInstallAction

  /// <summary>
  /// Post install action that opens a project.
  /// </summary>
  [ReleasedInterface]
  public interface IOpenProjectPostInstallAction : IPostInstallAction
  {
    /// <summary>
    /// Get id of the file item containing the project or null.
    /// </summary>
    int? FileItemId { get; }
  }

  #endregion

  #region IItem

  /// <summary>
  /// A installation item is a vessel to contain installation steps which can be added to a component of a package
  /// </summary>
  [ReleasedInterface]
  public interface IItem
	{
		#region Properties

    /// <summary>
    /// Get the Kind the item
    /// </summary>
    ItemKind Kind { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Get type of object. This is used as column text in Components Dialog.
    /// </summary>
    /// <returns>text to represent this instance in the user interface</returns>
    string GetKindText();

    /// <summary>
    /// Returns text that describes what the installation step will do and whether it needs elevation
    /// </summary>
    /// <returns>text to represent this instance in the user interface</returns>
    string GetDataText();

    /// <summary>
    /// Returns an id to identify this item. This id does not have to be unique across components and items. The Package Manager ensures that only one item with a certain id will be installed.
    /// For example, return a filename or application Guid.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <returns>Get id of the instance and its source state</returns>
    string GetDataId(IPackageInstallationContext context);

    /// <summary>
    /// Get source (the package) checksum 
    /// </summary>
    /// <param name="context">installation context</param>
    /// <returns>Get checksum of source upon certain conditions</returns>
    string GetSourceChecksum(IPackageInstallationContext context);

    /// <summary>
    /// Get target (the environment) checksum.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <returns>Get checksum of target environment upon certain conditions</returns>
    string GetTargetChecksum(IPackageInstallationContext context);

    /// <summary>
    /// Create a new target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted/returns true if installation requested restart</param>
    [Obsolete("Use IItem2.CreateTarget(IPackageInstallationContexst, out bool, out bool) instead.")]
    void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart);

    /// <summary>
    /// Overwrite an existing target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted/returns true if installation requested restart</param>
    [Obsolete("Use IItem2.OverwriteTarget(IPackageInstallationContexst, out bool, out bool) instead.")]
    void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart);
    
    /// <summary>
    /// Try to revert all changes or delete target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted/returns true if installation requested restart</param>
    [Obsolete("Use IItem2.DeleteTarget(IPackageInstallationContexst, out bool, out bool) instead.")]
    void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart);

    #endregion
  }

  #endregion

  #region IItem2

  /// <summary>
  /// A installation item is a vessel to contain installation steps which can be added to a component of a package
  /// </summary>
  [ReleasedInterface]
  public interface IItem2 : IItem
  {
    #region Methods

    /// <summary>
    /// Returns whether a given context would require options that are protected
    /// </summary>
    /// <param name="context">installation context</param>
    /// <returns> true, if context would require option protection</returns>
    bool RequiresElevation(IPackageInstallationContext context);

    /// <summary>
    /// Create a new target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted/returns true if installation requested restart</param>
    /// <param name="bNeedOptionProtection">must be set to true if this item requires option protection (regardless of the state of the IPackageInstallationContext)</param>
    void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

    /// <summary>
    /// Overwrite an existing target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted/returns true if installation requested restart</param>
    /// <param name="bNeedOptionProtection">must be set to true if this item requires option protection (regardless of the state of the IPackageInstallationContext)</param>
    void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

    /// <summary>
    /// Try to revert all changes or delete target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted/returns true if installation requested restart</param>
    /// <param name="bNeedOptionProtection">must be set to true if this item requires option protection (regardless of the state of the IPackageInstallationContext)</param>
    void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

    #endregion
  }

  #endregion
  
  #region IItem3

  /// <summary>
  /// A installation item is a vessel to contain installation steps which can be added to a component of a package.
	/// Use this interface instead of <see cref="IItem"/> or <see cref="IItem2"/> because it is more flexible.
  /// </summary>
  [ReleasedInterface]
  public interface IItem3 : IItem2, IItem
  {
    #region Properties

		/// <summary>
		/// Get the <i>language-neutral</i> version of Kind text
		/// </summary>
		/// <remarks>
		/// Used where the kind text is needed as a constant value that does not depend on the language version of the package(!) and may not be translated - but is not the index value
		/// used by the install handler.
		/// </remarks>
		string NativeKindText { get; }

		/// <summary>
		/// Get possibly localized representations of the Kind
		/// </summary>
		/// <remarks>
		/// Used for filtering purposes in the Item property grid descriptor. The strings should be localized to the PrintInfo.CultureName version
		/// of the package and also contain the <see cref="NativeKindText">natively supported invariant kind text</see>. They do not need to be kept
		/// constant over the lifetime of the package.
		/// </remarks>
		IEnumerable<string> LocalizedKindTexts { get; }

    #endregion
  }

  #endregion

  #region IItem4

  /// <summary>
  /// A installation item is a vessel to contain installation steps which can be added to a component of a package.
	/// Use this interface instead of <see cref="IItem"/>, <see cref="IItem2"/>, <see cref="IItem3"/>.
  /// </summary>
  [ReleasedInterface]
  public interface IItem4 : IItem3
  {
    /// <summary>
    /// Returns whether ElreVia will require a restart after processing this item.
    /// </summary>
    /// <param name="context">IPackageInstallationContext instance.</param>
    /// <returns>Returns true if a restart is required; otherwise false is returned.</returns>
    bool RequiresRestart(IPackageInstallationContext context);
  }

  #endregion
  
  #region IItemRequiresEnvironmentPrerequisites

  /// <summary>
  /// An item which depends on the availability of system resources (like directories or COM components).  
	/// If an item which supports this interface cannot assert that its requirements are met, then the user will not be allowed to select it for installation.
  /// Implementing this interface allows a package to fail early in the process in a controlled way.
	/// <see cref="Contracts.IItemRequiresEnvironmentPrerequisites"/>
  /// </summary>
  [ReleasedInterface]
  public interface IItemRequiresEnvironmentPrerequisites
  {
    /// <summary>
    /// Assert that all system conditions are met
    /// </summary>
    Exception AssertEnvironmentPrerequisites();
  }

	#endregion
  
  #region IItemRequiresEnvironmentPrerequisites2

  /// <summary>
  /// An item which depends on the availability of system resources (like directories or COM components).  
	/// If an item which supports this interface cannot assert that its requirements are met in the given context, then the user will not be allowed to select it for installation.
  /// Implementing this interface allows a package to fail early in the process in a controlled way.
	/// <see cref="Contracts.IItemRequiresEnvironmentPrerequisites2"/>
  /// </summary>
  [ReleasedInterface]
  public interface IItemRequiresEnvironmentPrerequisites2 : IItemRequiresEnvironmentPrerequisites
  {
    /// <summary>
    /// Assert that all system conditions are met for the given context
    /// </summary>
		/// <param name="context">The context in which to check the prerequisites.</param>
    Exception AssertEnvironmentPrerequisites(IPackageInstallationContext context);
  }

	#endregion
  
  #region IInsertionPath

  /// <summary>
  /// Specifies the path of a command inside a menu popup. 
  /// </summary>
  [ReleasedInterface]
  public interface IInsertionPath
  {
    /// <summary>
    /// Get collection of popups. The last is a parent of the command, the first a child of the main menu
    /// </summary>
    IPopup[] Popups { get; }
  }

  #endregion

  #region ICommandInsertionPosition

  /// <summary>
  /// Specifies the position of a command relative to another command.
  /// </summary>
  [ReleasedInterface]
  public interface ICommandInsertionPosition
  {
    /// <summary>
    /// Get where the command is inserted relative to the reference command
    /// </summary>
    Where Where { get; }

    /// <summary>
    /// Get Guid of the reference command
    /// </summary>
    Guid CommandGuid { get; }
  }

  #endregion

  #region IAddCommandItem

  /// <summary>
  /// Adds a command to the user interface.
  /// </summary>
  [ReleasedInterface]
  public interface IAddCommandItem : IItem
  {
    /// <summary>
    /// Get Guid of the command
    /// </summary>
    Guid CommandGuid { get; }

    /// <summary>
    /// Get the insertion path of the command
    /// </summary>
    ILocalizedString InsertionPath { get; }

    /// <summary>
    /// Get the insertion position of the command
    /// </summary>
    ICommandInsertionPosition InsertionPosition { get; }

    /// <summary>
    /// Get whether the command begins a new group
    /// </summary>
    bool BeginGroup { get; }
  }

  #endregion

  #region IAddMenuCommandItem2

  /// <summary>
  /// Adds a menu command to the user interface.
  /// </summary>
  [ReleasedInterface]
  public interface IAddMenuCommandItem2 : IAddMenuCommandItem, IAddCommandItem, IItem, IItemRequiresTargetProfile, IItemRequiresMultipleCalls
  {
    /// <summary>
    /// Get the insertion path of the menu command
    /// </summary>
    IInsertionPath InsertionPath2 { get; }
  }

  #endregion

  #region IAddViewItem

  /// <summary>
  /// Adds a view to the user interface.
  /// </summary>
  [ReleasedInterface]
  public interface IAddViewItem : IItem
  {
    /// <summary>
    /// Get Guid of the view factory
    /// </summary>
    Guid ViewFactoryGuid { get; }
  }

  #endregion

  #region IAssignShortcutItem

  /// <summary>
  /// Assigns a shortcut to a command.
  /// </summary>
  [ReleasedInterface]
  public interface IAssignShortcutItem : IItem, IItemRequiresTargetProfile, IItemRequiresMultipleCalls
  {
    /// <summary>
    /// Get Guid of the command
    /// </summary>
    Guid CommandGuid { get; }

    /// <summary>
    /// Get the shortcut
    /// </summary>
    Shortcut Shortcut { get; }
  }

  #endregion

  #region ICommandConfigurationItem

  /// <summary>
  /// Adds a command configuration.
  /// </summary>
  [ReleasedInterface]
  public interface ICommandConfigurationItem : IItem
  {
    /// <summary>
    /// Get path of the configuration file
    /// </summary>
    IPath Path { get; }

    /// <summary>
    /// Get the profile
    /// </summary>
    string Profile { get; }
  }

  #endregion

  #region IItemRequiresTargetDirectory

  /// <summary>
  /// An item that installs content into the file system can be a member of a TargetDirectoryDefinition
  /// </summary>
  [ReleasedInterface]
  public interface IItemRequiresTargetDirectory
  {
    /// <summary>
    /// Get id of TargetDirectoryDefinition
    /// </summary>
    int TargetDirectoryId { get; }
  }

  #endregion
 
  #region IItemRequiresMultipleCalls

  /// <summary>
  /// When vessel is not added to user interface another calling mechanism can be specified.
  /// Using this the Item can be called multiple times through different configuration items.
  /// </summary>
  [ReleasedInterface]
  public interface IItemRequiresMultipleCalls 
  {
    /// <summary>
    /// Get unique strings which identify configuration item
    /// </summary>
    string[] GetCallDataValues();
  }
  
  #endregion

  #region IItemRequiresMultipleCalls2

  /// <summary>
  /// When vessel is not added to user interface another calling mechanism can be specified.
  /// Using this the Item can be called multiple times through different configuration items.
  /// </summary>
  [ReleasedInterface]
  public interface IItemRequiresMultipleCalls2 : IItemRequiresMultipleCalls 
  {
    /// <summary>
    /// Get unique strings which identify configuration item depending on context
    /// </summary>
		/// <param name="context">The context in which to initialize the item.</param>
    string[] GetCallDataValues(IPackageInstallationContext context);
  }

  #endregion
 
  #region interface IPackage

  /// <summary>
  /// A package is used add multiple simple installation steps in a logic manner.
  /// </summary>
  [ReleasedInterface]
  public interface IPackage
	{
    /// <summary>
    /// Get Id of package
    /// </summary>
    Guid Id { get; }

    /// <summary>
    /// Get Version of package 
    /// </summary>
    Version Version { get; }
    
    /// <summary>
    /// Get the name of the package. This name will be displayed in the Components Dialog.
    /// </summary>
    ILocalizedString Name { get; }

    /// <summary>
    /// Get the name of the vendor publishing the package. This name will be displayed in the Components Dialog.
    /// </summary>
    ILocalizedString Vendor { get; }

    /// <summary>
    /// Get the copyright of the package. This string will be displayed in the Components Dialog.
    /// </summary>
    ILocalizedString Copyright { get; }

    /// <summary>
    /// Get the description of the package. This string will be displayed in the Components Dialog.
    /// </summary>
    ILocalizedString Description { get; }

    /// <summary>
    /// Get the icon of the package. This icon will be displayed in the Components Dialog.
    /// </summary>
    Icon Icon { get; }

    /// <summary>
    /// Get the path to the HTML file that introduces this package. The frame will be displayed in the Components Dialog.
    /// </summary>
    ILocalizedPath Html { get; }

    /// <summary>
    /// Get the License Agreement contained in this package relative to its execution path.
    /// </summary>
    ILocalizedPath LicenseAgreement { get; }

    /// <summary>
    /// Get the minimum version of ElreVia setup program which is needed for installation
    /// </summary>
    Version RequiredInstallerVersion { get; }

    /// <summary>
    /// Get the redefinitions of available common target directories
    /// </summary>
    ITargetDirectoryDefinition[] GetTargetDirectoryDefinitions();
    
    /// <summary>
    /// Get directory definition with certain id
    /// </summary>
    /// <param name="nId">directory definition id</param>
    /// <returns>directory definition with the specified id</returns>
    ITargetDirectoryDefinition FindTargetDirectoryDefinition(int nId);

    /// <summary>
    /// Get all components installed by this package.
    /// </summary>
    IComponent[] Components { get; }

    /// <summary>
    /// Get all components installed by the this package (including all sub components of a component)
    /// </summary>
    IComponent[] GetComponentsRecursively();

    /// <summary>
    /// Get component with certain Id including any child components down to the specified id
    /// </summary>
    /// <param name="nId">component id</param>
    /// <returns>IComponent with specified id or null if it doesn't exist</returns>
    IComponent FindComponent(int nId);

    /// <summary>
    /// Check whether IComponent ids referenced by other components exist in their package.
    /// </summary>
    void AssertValidComponentReferences();
  }

  #endregion 

  #region interface IPackage2

  /// <summary>
  /// A package is used add multiple simple installation steps in a logic manner.
  /// </summary>
  [ReleasedInterface]
  public interface IPackage2 : IPackage
  {
    /// <summary>
    /// Get path to readme file.
    /// </summary>
    ILocalizedPath ReadMe { get; }
  }

  #endregion

  #region interface IPackage3

  /// <summary>
  /// A package is used add multiple simple installation steps in a logic manner.
  /// </summary>
  [ReleasedInterface]
  public interface IPackage3 : IPackage2
  {
    /// <summary>
    /// Get URL where package can be downloaded.
    /// </summary>
    string OriginURL { get; }

    /// <summary>
    /// Get information about the store the package was downloaded from (e.g., online store pages).
    /// </summary>
    IStoreInfo StoreInfo { get; }
  }

  #endregion

  #region interface ILocalizedPath

  [ReleasedInterface]
  public interface ILocalizedPath
  {
    /// <summary>
    /// Get the path for the UI's current language
    /// </summary>
    IPath LocalizedPath { get; }

    /// <summary>
    /// Get the cultures for which the localized path is defined
    /// </summary>
    CultureInfo[] DefinedCultures { get; }

    /// <summary>
    /// Get the path for a given culture
    /// </summary>
    /// <param name="culture">culture</param>
    /// <returns>path or null if no path for the culture is defined</returns>
    IPath GetLocalizedPath(CultureInfo culture);

    /// <summary>
    /// Get the neutral path which will be taken if a localized path for the UI's current language resp. for
    /// the package's extended print info's culture is not be available
    /// </summary>
    IPath NeutralPath { get; }
  }

  #endregion

  #region interface ILocalizedPath2

  [ReleasedInterface]
  public interface ILocalizedPath2 : ILocalizedPath
  {
    string Id { get; set; }
  }

  #endregion

  #region interface ILocalizedString

  [ReleasedInterface]
  public interface ILocalizedString
  {
    /// <summary>
    /// Get the string for the UI's current language
    /// </summary>
    string LocalizedString { get; }

    /// <summary>
    /// Get the cultures for which the localized string is defined
    /// </summary>
    CultureInfo[] DefinedCultures { get; }

    /// <summary>
    /// Get the string for a given culture
    /// </summary>
    /// <param name="culture">culture</param>
    /// <returns>string or null if no string for the culture is defined</returns>
    string GetLocalizedString(CultureInfo culture);

    /// <summary>
    /// Get the neutral string which will be taken if a localized string for the UI's current language resp. for
    /// the package's extended print info's culture is not be available
    /// </summary>
    string NeutralString { get; }
  }

  #endregion

  #region interface IPackage10

  /// <summary>
  /// Specifies tags and the required language model version.
  /// </summary>
  [ReleasedInterface]
  public interface IPackage10 : IPackage9, IPackageDesignEntity
  {
    #region Properties

    /// <summary>
    /// Get the list of tags.
    /// </summary>
    string[] Tags {get;}

    /// <summary>
    /// Returns the Language Model version required by this package.
    /// </summary>
    string LanguageModelVersion { get; }
    #endregion
  }

  #endregion
  #region interface ILocalizedString2

  [ReleasedInterface]
  public interface ILocalizedString2 : ILocalizedString
  {
    string Id { get; }
  }

  #endregion

  #region IMinimumProfileDependency
  /// <summary>
  /// This dependencies tests for minimum profile
  /// </summary>
  [ReleasedInterface]
  public interface IMinimumProfileDependency : IDependency
  {
    /// <summary>
    /// Get path of profile
    /// </summary>
    IPath Path { get; }
  }
  #endregion

  #region IMinimumPlugInVersionDependency
  /// <summary>
  /// This dependency tests the version of a ELREVIA PlugIn. It tests that the PlugIn exists and 
  /// is a version newer than the specified version or the same as the specified version.
  /// </summary>
	[ReleasedInterface]
  public interface IMinimumPlugInVersionDependency : IDependency
	{
    /// <summary>
    /// Get the PlugIn's GUID.
    /// </summary>
    Guid PlugInGuid { get; }

    /// <summary>
    /// Get the mimimum version which the PlugIn must have.
    /// </summary>
    Version MinimumVersion { get; }
	}
  #endregion

  #region IMaximumPlugInVersionDependency

  /// <summary>
  /// This dependency tests the version of a ELREVIA PlugIn. It tests that the PlugIn exists and 
  /// is an older version than the specified version or the same as the specified version.
  /// </summary>
  [ReleasedInterface]
  public interface IMaximumPlugInVersionDependency : IDependency
  {
    /// <summary>
    /// Get the PlugIn's GUID.
    /// </summary>
    Guid PlugInGuid { get; }

    /// <summary>
    /// Get the maximum version which the PlugIn must have.
    /// </summary>
    Version MaximumVersion { get; }
  }

  #endregion

  #region IOverwrite

  /// <summary>
  /// Specifies the semantics of an overwrite operation when installing a IFileItem5, IFileReferenceItem2.
  /// </summary>
  [ReleasedInterface]
  public interface IOverwrite 
  {
    /// <summary>
    /// Specify how an "overwrite" operation is executed
    /// </summary>
    OverwriteOption Option { get; }

    /// <summary>
    /// Specifies the version for comparison. This property is only valid if Option has the value 
    /// OverwriteOption.UncheckedPackageVersion or OverwriteOption.CheckedPackageVersion. 
    /// It is ignored in all other cases.
    /// </summary>
    Version Version { get; }
  }
  #endregion
 
  #region IItemShouldBeExecutedUnconditionally
  /// <summary>
  /// Allows to forcibly execute an IItem.
  /// </summary>
  [ReleasedInterface]
  public interface IItemShouldBeExecutedUnconditionally
  {
    /// <summary>
    /// Indicates whether the item should always be executed, even if there is nothing to install
    /// or uninstall.
    /// </summary>
    /// <returns>true if the item should always be executed</returns>
    bool ShouldBeExecutedUnconditionally();
  }

	#endregion

  #region IFileBasedItem
  /// <summary>
  /// Indicates that an item is file based.
  /// </summary>
  [ReleasedInterface]
  public interface IFileBasedItem : IItem
  {
    /// <summary>
    /// Get whether the file base item is actually file-based, and from what package file, or whether it is just "virtual", or from a file that 
    /// might or might not be the software component package file, or from a different file.
    /// </summary>
    IPath Path { get; }
  }
	#endregion

  #region ICheckDuringSimulationItem
  /// <summary>
  /// This interface is obsolete and not supported anymore. Please use ICheckDuringSimulationItem2 instead.
  /// </summary>
  [ReleasedInterface]
  public interface ICheckDuringSimulationItem : IItem
  {
    #region Methods

    /// <summary>
    /// Simulate creation of new target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted during targetcreation/returns true if installation requested restart</param>
    [Obsolete("Use ICheckDuringSimulationItem2.SimulateCreateTarget(IPackageInstallationContext, out bool, out bool) instead.")]
    void SimulateCreateTarget(IPackageInstallationContext context, out bool bNeedRestart);

    /// <summary>
    /// Simulate overwriting an existing target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted during targetcreation/returns true if installation requested restart</param>
    [Obsolete("Use ICheckDuringSimulationItem2.SimulateOverwriteTarget(IPackageInstallationContext, out bool, out bool) instead.")]
    void SimulateOverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart);
    
    /// <summary>
    /// Simulate trying to revert changes or delete target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted during targetcreation/returns true if installation requested restart</param>
    [Obsolete("Use ICheckDuringSimulationItem2.SimulateDeleteTarget(IPackageInstallationContext, out bool, out bool) instead.")]
    void SimulateDeleteTarget(IPackageInstallationContext context, out bool bNeedRestart);

    #endregion
  }
  #endregion

  #region ICheckDuringSimulationItem2
  /// <summary>
  /// Indicates that an item can Create, Overwrite or Delete Target during the simulation of the install process
  /// </summary>
  [ReleasedInterface]
  public interface ICheckDuringSimulationItem2 : ICheckDuringSimulationItem, IItem
  {
    #region Methods

    /// <summary>
    /// Simulate creation of new target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted during targetcreation/returns true if installation requested restart</param>
    /// <param name="bNeedOptionProtection">must be set to true if this item requires option protection (regardless of the state of the IPackageInstallationContext)</param>
    void SimulateCreateTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

    /// <summary>
    /// Simulate overwriting an existing target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted during targetcreation/returns true if installation requested restart</param>
    /// <param name="bNeedOptionProtection">must be set to true if this item requires option protection (regardless of the state of the IPackageInstallationContext)</param>
    void SimulateOverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

    /// <summary>
    /// Simulate trying to revert changes or delete target.
    /// </summary>
    /// <param name="context">installation context</param>
    /// <param name="bNeedRestart">must be set to true if the Library Package Manager must be restarted during targetcreation/returns true if installation requested restart</param>
    /// <param name="bNeedOptionProtection">must be set to true if this item requires option protection (regardless of the state of the IPackageInstallationContext)</param>
    void SimulateDeleteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection);

    #endregion
  }
  #endregion

  #region FinalizationCallback

  /// <summary>
  /// Called after all items of a package were installed or uninstalled to allow last package-specific operations
  /// </summary>
  [ReleasedDelegate]
  public delegate void FinalizationDelegate (
    object finalizationData,								//!< [in] @copydoc IPackageInstallationContext3::FinalizationData
    out bool bNeedRestart										//!< [out] @copydoc IPackageInstallationContext::NeedRestart 
    );

  #endregion
}
