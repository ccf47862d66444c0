/*
 * Provides one shared marker that tells scripts an object is not a text list.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    internal class NoTextListObject : IScriptTextListMarker
    {
        private NoTextListObject() { }

        public bool is_textlist => false;

        /// <summary>
        /// The private constructor makes this field the only instance.
        /// </summary>
        internal static readonly NoTextListObject Singleton = new NoTextListObject();
    }
}
