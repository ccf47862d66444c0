/*
 * Declares the script-facing collection of textlist rows, which can be enumerated, indexed by
 * position or by id, and grown or shrunk by id.
 */
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [VersionHint("3.5.11.0")]
    [ReleasedInterface]
    public interface IScriptTextListItemsCollection: IEnumerable<IScriptTextListRow>, IEnumerable
    {
        /// <summary>
        /// Returns the row count through a method named after the length protocol.
        /// </summary>
        int __len__();
        IScriptTextListRow this[int index]
        {
            get;
        }
        IScriptTextListRow this[string id]
        {
            get;
        }

        IScriptTextListRow add(string id, string defaulttext);
        void remove(string id);
    }
}
