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

  /// <summary>
  /// Whether a component is installed per user, per machine or both.
  /// </summary>
  public enum ComponentInstallationMode
  {
  }

  /// <summary>
  /// For which mode of the IDE (user or machine) a component is installable.
  /// </summary>
  public enum ComponentElreViaIDEMode
  {
  }
}
