using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

// The alarm configuration contracts that the other contracts of this part name and that no part declares;
// bases as the sibling object contracts (IAlarmGroupObject, IAlarmClassObject) have them. Called members only.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// implemented by an AlarmConfiguration.
    /// </summary>
    [ReleasedInterface]
    public interface IAlarmConfigurationObject : IObject, IGenericObject, IArchivable, ICloneable, IComparable, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider
    {
    }

    /// <summary>
    /// implemented by the runtime storage object an alarm group stores its alarms in.
    /// </summary>
    [ReleasedInterface]
    public interface IAlarmStorageObject : IObject, IGenericObject, IArchivable, ICloneable, IComparable
    {
    }

    /// <summary>
    /// implemented by an alarm storage kept in a database file.
    /// </summary>
    [ReleasedInterface]
    public interface IDatabaseFileAlarmStorageObject : IAlarmStorageObject
    {
        /// <summary>The storage's folder below the runtime's alarm folder (019's event listener sets it).</summary>
        string SubDirectory { get; set; }

        /// <summary>The limit the storage file keeps to (019's event listener sets it from the target settings).</summary>
        IFileLimit FileLimit { get; set; }
    }
}

// The part's resources namespace, which its contracts open with a using line and no type of it used.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Resources
{
    internal static class NamespaceDoc { }
}
