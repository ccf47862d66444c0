namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// A collection of device parameter references.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceParameterSet : IList<IScriptDeviceParameter>
    {
        /// <summary>
        /// Gets the parent object for this collection.
        /// </summary>
        [TypeHint(typeof(IScriptDeviceObject), typeof(IScriptExplicitConnectorObject), typeof(IScriptConnector))]
        object parent { get; }

        /// <summary>
        /// Gets the device object for which this parameter is defined
        /// </summary>
        [return: TypeHint(typeof(IScriptDeviceObject))]
        IExtendedObject<IScriptObject> get_device_object();

        /// <summary>
        /// Looks a parameter up by name; contains(name) tests for it first.
        /// </summary>
        IScriptDeviceParameter this[string name] { get; }


        /// <summary>
        /// Tests whether a parameter with that numeric id is present; by_id returns None for an id
        /// that is absent.
        /// </summary>
        bool contains(long id);

        /// <summary>
        /// Checks if the collection containst the an item
        /// with the name as specified.
        /// </summary>
        bool contains(string name);

        /// <summary>
        /// Checks if the collection contains the parameter
        /// that has been passed as a parameter and
        /// returns True, if the item exists.
        /// </summary>
        bool contains(IScriptDeviceParameter parameter);


        /// <summary>
        /// Returns the device parameter from the collection with the specified ID.
        /// Returns None if the ID's not in the collection
        /// </summary>
        IScriptDeviceParameter by_id(long id);

    }
}
