using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// Groups of the controller user management, addressable by position or by name.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceGroupList : IEnumerable<IScriptDeviceGroup>
    {
        /// <summary>
        /// Flags for the device group list
        /// </summary>
        DeviceUserManagementFlags flags { get; }

        /// <summary>
        /// Gets the number of elements in the device group list.
        /// </summary>
        [Obsolete("The signature for this member is wrong, it should have been a method instead of a property. The implementationactually contains a correct method which will be found by the python binder.")]
        int __len__ { get; }

        /// <summary>
        /// Gets the device group at the index
        /// </summary>
        IScriptDeviceGroup this[int index] { get; }

        /// <summary>
        /// Gets the device group with the given name
        /// </summary>
        IScriptDeviceGroup this[string name] { get; }


        /// <summary>
        /// Adds a device group with the given name
        /// </summary>
        IScriptDeviceGroup add(string name);

        /// <summary>
        /// Removes a device group with the given name
        /// </summary>
        bool remove(string name);


        /// <summary>
        /// Removes all device groups
        /// </summary>
        void clear();

    }
}
