namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface is a collection of connector objects which were defined
    /// in the device description xml file.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceConnectorSet : IList<IScriptDeviceConnector>
    {
        /// <summary>
        /// Gets the device object for which this connector object is defined
        /// </summary>
        [return: TypeHint(typeof(IScriptDeviceObject))]
        IExtendedObject<IScriptObject> get_device_object();

        /// <summary>
        /// Find connector by type identifier
        /// </summary>
        IScriptDeviceConnector by_id(int id);

        /// <summary>
        /// Checks if a connector with the given type identifier exists
        /// </summary>
        bool contains(int id);

        /// <summary>
        /// Checks if a connector with the given visible name exists
        /// </summary>
        bool contains(string visible_name);

        /// <summary>
        /// Checks if the connector object is contained in this collection
        /// </summary>
        bool contains(IScriptDeviceConnector element);

        /// <summary>
        /// Find connector by visible name
        /// </summary>
        IScriptDeviceConnector this[string visible_name] { get; }
    }
}
