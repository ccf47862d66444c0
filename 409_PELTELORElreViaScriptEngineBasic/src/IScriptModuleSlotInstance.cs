/*
 * Extends a slot description with two lists of module objects connected to it, one for submodules
 * and one for references.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface]
    public interface IScriptModuleSlotInstance : IScriptModuleSlot, IEquatable<IScriptModuleSlot>
    {
        IList<IExtendedObject<IScriptObject>> connected_sub_modules { get; }
        IList<IExtendedObject<IScriptObject>> connected_ref_modules { get; }
    }
}
