using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable wrapper interface for an application module's inner definition of an IEC
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleIECDecl : IEquatable<IScriptModuleIECDecl>
    {
        /// <summary>
        /// Get scriptable interface to the name of the IEC declaration.
        /// </summary>
        string name
        {
            // Name of the declaration.
            get;
        }

        /// <summary>
        /// Scriptable property to see if the IEC declaration is a function block.
        /// </summary>
        bool is_fb
        {
            // True for a function block.
            get;
        }

        /// <summary>
        /// Scriptable property to see if the IEC declaration is an interface.
        /// </summary>
        bool is_interface
        {
            // True for an interface.
            get;
        }

        /// <summary>
        /// Scriptable property to see if the IEC declaration is a struct.
        /// </summary>
        bool is_struct
        {
            // True for a struct.
            get;
        }

        /// <summary>
        /// Scriptable property to see if the IEC declaration is a method.
        /// </summary>
        bool is_method
        {
            // True for a method.
            get;
        }

        /// <summary>
        /// Scriptable property to see if the IEC declaration is a union.
        /// </summary>
        bool is_union
        {
            // True for a union.
            get;
        }

        /// <summary>
        /// Scriptable property to see if the IEC declaration is of other unspecified type.
        /// </summary>
        bool is_other
        {
            // True for any other kind.
            get;
        }
    }
}
