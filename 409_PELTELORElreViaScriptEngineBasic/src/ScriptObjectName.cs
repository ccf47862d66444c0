using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// The name of a script object, which the machine-module tool's script objects (572) read as name; declared by
    /// no part: the name of the project object that the script object stands for.
    /// </summary>
    public static class ScriptObjectNameExtensions
    {
        extension(IScriptObject scriptObject)
        {
            public string name => ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(scriptObject.handle, scriptObject.guid).Name;
        }
    }
}
