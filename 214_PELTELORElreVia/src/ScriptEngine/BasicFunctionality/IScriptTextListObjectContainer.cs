/*
 * Declares the script entry points on projects and application objects for creating a textlist and
 * for reaching the global textlist, whose existence can be checked first.
 */
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [Extends("All IScriptProject instances.", "3.5.11.0", new[] { typeof(IScriptProject), typeof(IScriptObject) })]
    [Extends("All IScriptObject instances representing an Application object.", "3.5.11.0", new[] { typeof(IScriptProject), typeof(IScriptObject) })]
    [ReleasedInterface]
    public interface IScriptTextListObjectContainer
    {
        // The return type is the generic extended script object, and TypeHint records that it
        // carries IScriptTextListObject; name is marked Optional, so scripts may leave it out.
        [return: TypeHint(typeof(IScriptTextListObject))]
        IExtendedObject<IScriptObject> create_textlist([Optional] string name);
        [return: TypeHint(typeof(IScriptTextListObject))]
        IExtendedObject<IScriptObject> get_global_textlist();
        bool has_global_textlist { get; }
    }
}
