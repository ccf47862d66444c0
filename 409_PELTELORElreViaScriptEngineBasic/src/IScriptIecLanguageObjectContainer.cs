/*
 * Declares calls that create POUs, GVLs, DUTs and interfaces under a script object or tree object,
 * each returning the new object wrapped as an extended script object.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary>
    /// Marker interface to check if the script object holders a container to IEC language objects.
    /// </summary>
    [ReleasedInterface]
    [Extends("Script objects and projects which can contain IEC language objects", "3.5.9.0", typeof(IScriptObject), typeof(IScriptTreeObject))]
    public interface IScriptIecLanguageObjectContainer {
        /// <summary>
        /// Only name is required; type defaults to FunctionBlock, and language, return type, base
        /// type and interfaces default to null.
        /// </summary>
        IExtendedObject<IScriptObject> create_pou(
                string name,
                PouType type = PouType.FunctionBlock,
                Guid? language = null,
                string return_type = null,
                string base_type = null,
                string interfaces = null);

        IExtendedObject<IScriptObject> create_gvl(
                string name);

        IExtendedObject<IScriptObject> create_dut(
                string name,
                DutType type = DutType.Structure,
                string baseType = null);

        /// <summary>
        /// New interfaces extend __System.IQueryInterface unless other base interfaces are given.
        /// </summary>
        IExtendedObject<IScriptObject> create_interface(
                string name,
                string baseInterfaces = "__System.IQueryInterface");
    }
}
