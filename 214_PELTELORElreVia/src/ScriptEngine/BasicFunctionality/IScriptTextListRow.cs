/*
 * Declares one textlist row for scripts: a read-only id and default text, setters that report
 * success as bool, and language texts read by index.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [VersionHint("3.5.11.0")]
    [ReleasedInterface]
    public interface IScriptTextListRow
    {
        string id { get; }
        string defaulttext { get; }

        bool setlanguagetext(string language, string text);
        bool setdefaulttext(string defaulttext);

        int languagetextcount();
        string languagetext(int index);
    }
}
