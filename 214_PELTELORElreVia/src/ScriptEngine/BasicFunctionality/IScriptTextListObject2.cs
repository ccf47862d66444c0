/*
 * Adds overloads of import, export and difference export that take a qualifiedPath flag, alongside
 * the inherited forms without it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [VersionHint("4.2.0.0")]
    [ReleasedInterface]
    public interface IScriptTextListObject2: IScriptTextListObject, IScriptTextListMarker
    {

        void importfile(string importfile, bool qualifiedPath);
        void export(string exportfile, bool qualifiedPath);
        void exportonlydifference(string importfile, string exportfile, bool qualifiedPath);
    }
}
