/*
 * Declares delegates that hand the engine's default behaviour to the customization hooks: building
 * an import error, mapping a type to a Python type, and creating an extended object.
 */
#region Using

using System;

#endregion

namespace PELTELOR.ElreVia.ScriptEngine.OEMCustomization {
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;

    [PELTELOR.ElreVia.Core.Components.ReleasedDelegate]
    public delegate Exception CreateImportError(string formatMessage, params object[] args); 
    
    [ReleasedDelegate]
    public delegate object GetPythonTypeFromType(Type classOrEnum);

    /// <summary>
    /// The constraint T : IBaseObject&lt;T&gt; matches the one on CustomizeCreateExtendedObject, so
    /// that hook can pass its base object to this creator.
    /// </summary>
    [ReleasedDelegate]
    public delegate IExtendedObject<T> ExtendedObjectCreator<T>(T baseObject) where T : IBaseObject<T>;

}
