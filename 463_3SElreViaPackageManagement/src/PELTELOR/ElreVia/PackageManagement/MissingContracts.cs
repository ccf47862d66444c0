using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
  // Contracts that the interfaces of this assembly derive from or name, declared in no part. Only what
  // their users call: the package management (394) tests items and dependencies for these types.

  /// <summary>
  /// An item that is installed into (or removed from) each target profile of the installation.
  /// </summary>
  [ReleasedInterface]
  public interface IItemRequiresTargetProfile
  {
  }

  /// <summary>
  /// A condition that must hold for a component to be installed.
  /// </summary>
  [ReleasedInterface]
  public interface IDependency
  {
  }

  /// <summary>
  /// An option item of a package.
  /// </summary>
  [ReleasedInterface]
  public interface IOptionItem
  {
  }

  /// <summary>
  /// A profile file that a package installs.
  /// </summary>
  [ReleasedInterface]
  public interface IProfileItem
  {
  }

  /// <summary>
  /// A command that a package adds to a menu.
  /// </summary>
  [ReleasedInterface]
  public interface IAddMenuCommandItem
  {
  }

  /// <summary>
  /// An AddOn for the visualization.
  /// </summary>
  [ReleasedInterface]
  [Obsolete("Due to the modularization of the PackageManager, visualization items have been moved to the corresponding AddOn. See IExtensionItemFactory.")]
  public interface IVisualizationExtensionItem
  {
  }

  // Later versions of the item, dependency and definition contracts that the package management (394) implements;
  // its engine tests items for these types.

  /// <summary>
  /// A plug-in assembly that a package installs.
  /// </summary>
  [ReleasedInterface]
  public interface IPlugInItem : IFileBasedItem
  {
  }

  /// <summary>
  /// A library that a package installs into the library repository.
  /// </summary>
  [ReleasedInterface]
  public interface ILibraryItem : IFileBasedItem
  {
  }

  /// <summary>
  /// A library profile file that a package installs.
  /// </summary>
  [ReleasedInterface]
  public interface ILibraryProfileItem : IFileBasedItem
  {
  }

  /// <summary>
  /// A device description that a package installs into the device repository.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceDescriptionItem : IFileBasedItem
  {
  }

  /// <summary>
  /// A vendor description that a package installs into the device repository.
  /// </summary>
  [ReleasedInterface]
  public interface IVendorDescriptionItem : IFileBasedItem
  {
  }

  /// <summary>
  /// An informational profile file that a package installs.
  /// </summary>
  [ReleasedInterface]
  public interface IInformationalProfileItem : IFileBasedItem
  {
  }

  /// <summary>
  /// An interface assembly that plug-ins built against another version name.
  /// </summary>
  [ReleasedInterface]
  public interface ICompatibilityInterfaceFileItem : IFileBasedItem
  {
  }

  /// <summary>
  /// An interface assembly that a package installs.
  /// </summary>
  [ReleasedInterface]
  public interface IInterfaceFileItem : IFileBasedItem
  {
  }

  /// <summary>
  /// A resource file of an assembly in the global assembly cache.
  /// </summary>
  [ReleasedInterface]
  public interface IGACResourceFileItem : IFileBasedItem
  {
  }

  /// <summary>
  /// A resource file of an interface assembly.
  /// </summary>
  [ReleasedInterface]
  public interface IInterfaceResourceFileItem : IResourceFileItem
  {
  }

  /// <summary>
  /// A command that a package adds to a toolbar.
  /// </summary>
  [ReleasedInterface]
  public interface IAddToolbarCommandItem : IAddCommandItem
  {
  }

  /// <summary>
  /// A view that a package adds to the frame.
  /// </summary>
  [ReleasedInterface]
  public interface IAddViewItem2 : IAddViewItem
  {
  }

  /// <summary>
  /// A menu configuration file that a package installs.
  /// </summary>
  [ReleasedInterface]
  public interface IMenuConfigurationItem : ICommandConfigurationItem
  {
  }

  /// <summary>
  /// A toolbar configuration file that a package installs.
  /// </summary>
  [ReleasedInterface]
  public interface IToolbarConfigurationItem : ICommandConfigurationItem
  {
  }

  /// <summary>
  /// A keyboard configuration file that a package installs.
  /// </summary>
  [ReleasedInterface]
  public interface IKeyboardConfigurationItem : ICommandConfigurationItem
  {
  }

  /// <summary>
  /// A change of a target profile that a package makes.
  /// </summary>
  [ReleasedInterface]
  public interface IProfileChangeItem2 : IProfileChangeItem
  {
  }

  /// <summary>
  /// An external program or code that a package calls.
  /// </summary>
  [ReleasedInterface]
  public interface IExternalCallItem2 : IExternalCallItem
  {
  }

  /// <summary>
  /// Code outside the package that an external call or dependency runs.
  /// </summary>
  [ReleasedInterface]
  public interface IExternalCode3 : IExternalCode2
  {
  }

  /// <summary>
  /// A dependency that external code decides.
  /// </summary>
  [ReleasedInterface]
  public interface IExternalDependency2 : IExternalDependency
  {
  }

  /// <summary>
  /// A dependency on a minimum version of the target profile.
  /// </summary>
  [ReleasedInterface]
  public interface IMinimumProfileDependency2 : IMinimumProfileDependency
  {
  }

  /// <summary>
  /// A dependency on a minimum version of a plug-in.
  /// </summary>
  [ReleasedInterface]
  public interface IMinimumPlugInVersionDependency2 : IMinimumPlugInVersionDependency
  {
  }

  /// <summary>
  /// A process that an external call starts.
  /// </summary>
  [ReleasedInterface]
  public interface IProcessInfo2 : IProcessInfo
  {
  }

  /// <summary>
  /// A target directory that a package defines.
  /// </summary>
  [ReleasedInterface]
  public interface ITargetDirectoryDefinition2 : ITargetDirectoryDefinition
  {
  }
}
