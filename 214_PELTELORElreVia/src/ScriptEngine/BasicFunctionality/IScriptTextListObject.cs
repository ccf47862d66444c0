/*
 * Declares what scripts can do with a textlist object: add, remove and list its languages; reach
 * its rows through the rows collection; maintain its text ids; and move its content through files
 * with import, replacement import, export, and export of differences only.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [Extends("All textlist objects", "3.5.11.0", new[] { typeof(IScriptObject) })]
    [ReleasedInterface]
    public interface IScriptTextListObject: IScriptTextListMarker
    {
        void addlanguage(string language);
        void removelanguage(string language);
        IScriptTextListItemsCollection rows
        {
            get;
        }
        int languagecount();
        string getlanguage(int index);
        void updatetextids();
        void checkids();
        void removeunusedids();
        void importfile(string importfile);
        void importreplacementfile(string importfile);
        void export(string exportfile);
        void exportonlydifference(string importfile, string exportfile);
    }
}
