/*
 * Describes, read-only, what a hand-over file holds. The invocation root carries the document
 * info, the conformance class, the general settings, the subsystems and the selected item.
 * Subsystems hold devices, devices hold modules and modules hold submodules, and each of those
 * three levels carries its own parameters. Children point back to their parents, so a consumer can
 * walk the tree in either direction.
 */
using System;

namespace Lanrovel.Engineering.TCI.Contracts.Model.TPF
{
    /// <summary>The conformance classes a hand-over file names (TCI primitives C1 to C3).</summary>
    public enum ConformanceClass
    {
        C1,
        C2,
        C3,
    }

    /// <summary>The level of an element of the hand-over file's device tree.</summary>
    public enum Level
    {
        Device,
        Module,
        SubModule,
    }

    public interface ITpfInvocationInterface
    {
        ITpfDocumentInfo DocumentInfo { get; }

        ITpfConformanceClass ConformanceClass { get; }

        ITpfGeneral General { get; }

        ReadOnlyCollection<ITpfSubsystemItem> Subsystems { get; }

        /// <summary>
        /// Typed as the shared selectable base, so a caller checks its Level to tell a device from
        /// a module or submodule before casting it.
        /// </summary>
        ITpfSelectableItem SelectedItem { get; }

        DateTime Timestamp { get; }
    }

    public interface ITpfDocumentInfo
    {
        Version Version { get; }

        bool IsVersion1Dot1 { get; }
    }

    public interface ITpfConformanceClass
    {
        ConformanceClass ConformanceClass { get; }

        ReadOnlyCollection<string> OptionalFeatures { get; }
    }

    public interface ITpfGeneral
    {
        string CurrentLanguage { get; }

        string SelectedEntryPoint { get; }

        string BusCategory { get; }

        string DisplayNameEngineeringSystem { get; }

        string CommServerProgId { get; }

        string ProjectRelatedPath { get; }

        string PlcId { get; }

        string PlcName { get; }

        string SchemaPath { get; }
    }

    public interface ITpfSubsystemItem
    {
        string Id { get; }

        string Name { get; }

        string BusCategory { get; }

        ReadOnlyCollection<ITpfDeviceItem> Devices { get; }
    }

    /// <summary>A device, module or submodule that the file may mark as selected.</summary>
    public interface ITpfSelectableItem
    {
        bool IsSelected { get; }

        Level Level { get; }

        string Name { get; }
    }

    /// <summary>
    /// Sits below a subsystem and above modules; SubsystemItem and the subsystem's Devices give the
    /// same link from both ends.
    /// </summary>
    public interface ITpfDeviceItem : ITpfSelectableItem
    {
        ITpfSubsystemItem SubsystemItem { get; }

        ReadOnlyCollection<ITpfModuleItem> Modules { get; }

        ReadOnlyCollection<ITpfParameterItem> Parameters { get; }

        string DeviceReference { get; }

        string DeviceCommReference { get; }
    }

    public interface ITpfModuleItem : ITpfSelectableItem
    {
        string ModuleReference { get; }

        ReadOnlyCollection<ITpfSubmoduleItem> SubModules { get; }

        ITpfDeviceItem Device { get; }

        ReadOnlyCollection<ITpfParameterItem> Parameters { get; }
    }

    public interface ITpfSubmoduleItem : ITpfSelectableItem
    {
        string SubModuleReference { get; }

        ITpfModuleItem Module { get; }

        ReadOnlyCollection<ITpfParameterItem> Parameters { get; }
    }

    public interface ITpfParameterItem
    {
        string Name { get; }

        string Value { get; }

        /// <summary>
        /// Typed as object because devices, modules and submodules all hold parameter lists, so the
        /// owner may be any of them.
        /// </summary>
        object Owner { get; }
    }
}
