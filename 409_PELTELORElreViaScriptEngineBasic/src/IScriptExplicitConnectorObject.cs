/*
 * An explicit connector object that is also a connector; it can list the interfaces allowed at a
 * slot and can add or insert child devices.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface is supported by all explicit connector object instances
    /// </summary>
    [ReleasedInterface]
    [Extends("All explicit connector object instances", "3.5.4.0", new[] { typeof(IScriptObject) })]
    public interface IScriptExplicitConnectorObject : IScriptExplicitConnectorObjectMarker, IScriptConnector
    {
        IList<string> allowed_interfaces_at(int index);

        // insert places the child at index, while add takes no position. Each has two overloads,
        // one taking an IDeviceId and one taking its type, id and version separately, and both
        // forms accept an optional module.
        void insert(string name, int index, IDeviceId device, [Optional]string module);

        void insert(string name, int index, int type, string id, string version, [Optional]string module);

        void add(string name, IDeviceId device, [Optional]string module);

        void add(string name, int type, string id, string version, [Optional]string module);
    }
}
