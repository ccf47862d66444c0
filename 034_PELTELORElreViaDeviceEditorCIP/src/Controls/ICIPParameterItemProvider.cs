using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    /// <summary>
    /// Enum EditorType
    /// </summary>
    internal enum EditorType
    {
        /// <summary>
        /// Selects which editor a parameter item opens: one for the value, one for the data type.
        /// </summary>
        ValueEditor,
        DataTypeEditor,
    }

    /// <summary>
    /// Interface ICIPParameterItemProvider
    /// </summary>
    internal interface ICIPParameterItemProvider
    {
        /// <summary>
        /// Gives a control access to the parameter it displays.
        /// </summary>
        CIPParameter Param { get; }
    }
}
