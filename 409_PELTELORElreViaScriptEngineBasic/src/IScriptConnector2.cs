namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// v3.5.6.0 If a device supports several interface, it is necessary to
    /// know the interface to obtain the correct connector collection.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.6.0")]
    public interface IScriptConnector2 : IScriptConnector
    {
        System.Collections.Generic.IList<object> additional_interfaces { get; }

    }
}
