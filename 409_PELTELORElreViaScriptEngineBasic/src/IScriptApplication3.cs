namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface is supported by all objects of type Application and adds
    /// some features available since ElreVia V3.5 SP10 or newer (e.g. use PLCopen
    /// element 'configurations' to import/export information about bus cycle tasks).
    /// </summary>    
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptApplication3 : IScriptApplication2
    {
        /// <summary>
        /// Creates a task configuration to the application. If there doesn't already
        /// exist a configuration, a new one will be added.
        /// </summary>
        [return: TypeHint(typeof(IScriptTaskConfigObject))]
        IExtendedObject<IScriptObject> create_task_configuration();


    }
}
