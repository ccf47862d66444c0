using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;

    [ReleasedInterface]
    public interface IScriptDeviceUserList : IEnumerable<IScriptDeviceUser>
    {
        /// <summary>
        /// Flags for the device user list
        /// </summary>
        DeviceUserManagementFlags flags { get; }

        /// <summary>
        /// Gets the number of elements in the device user list.
        /// </summary>
        [Obsolete("The signature for this member is wrong, it should have been a method instead of a property. The implementationactually contains a correct method which will be found by the python binder.")]
        int __len__ { get; }

        /// <summary>
        /// Gets the device user at the index
        /// </summary>
        IScriptDeviceUser this[int index] { get; }

        /// <summary>
        /// Gets the device user with the given name
        /// </summary>
        IScriptDeviceUser this[string name] { get; }


        /// <summary>
        /// Adds a device user with the given name
        /// </summary>
        IScriptDeviceUser add(string name);

        /// <summary>
        /// Removes a device user with the given name
        /// </summary>
        bool remove(string name);


        /// <summary>
        /// Removes all device users
        /// </summary>
        void clear();

    }
}
