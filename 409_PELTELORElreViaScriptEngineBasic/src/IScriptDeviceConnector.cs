namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface obtains the connector objects which were defined in the
    /// device description xml file.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceConnector : IScriptConnector
    {
        /// <summary>
        /// Gets the connector object collection to which this connector belongs
        /// </summary>
        IScriptDeviceConnectorSet parent { get; }


    }
}
