using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable wrapper interface of an application module's instance reference definition.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleInstRef : IEquatable<IScriptModuleInstRef>
    {
        /// <summary>
        /// Description of the instance reference.
        /// </summary>
        string description
        {
            // Description of the instance reference.
            get;
        }

        /// <summary>
        /// Id of the instance reference.
        /// </summary>
        string id
        {
            // Id of the instance reference.
            get;
        }

        /// <summary>
        /// Does the instance reference take a single connection?
        /// </summary>
        bool is_single
        {
            // True when it takes a single connection.
            get;
        }

        /// <summary>
        /// Does the instance reference take multiple connections?
        /// </summary>
        bool is_multi
        {
            // True when it takes several connections.
            get;
        }

        /// <summary>
        /// Maximum count of connections.
        /// </summary>
        int max_connections
        {
            // Upper bound on the number of connections.
            get;
        }

        /// <summary>
        /// Minimum count of connections.
        /// </summary>
        int min_connections
        {
            // Lower bound on the number of connections.
            get;
        }

        /// <summary>
        /// Type of the instance reference.
        /// </summary>
        string type
        {
            // Type of the instance reference.
            get;
        }

        /// <summary>
        /// Is the type of the instance reference an interface?
        /// </summary>
        bool is_interface_type
        {
            // True when the type is an interface.
            get;
        }

        /// <summary>
        /// Variable path of the instance reference.
        /// </summary>
        string var_path
        {
            // Variable path of the reference.
            get;
        }

        /// <summary>
        /// Variable path of the array size.
        /// </summary>
        string array_size_var_path
        {
            // Variable path holding the array size.
            get;
        }

        /// <summary>
        /// Returns the instances connected to this instance reference.
        /// </summary>
        IList<string> get_connected_instances();
    }
}
