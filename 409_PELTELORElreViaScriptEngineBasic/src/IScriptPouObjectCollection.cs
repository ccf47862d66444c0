/*
 * Ordered, editable list of POU names with optional comments, changed by index or by name;
 * enumerating it yields the names as strings.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface]
	[VersionHint("3.5.10.0")]
    public interface IScriptPouObjectCollection : IEnumerable<string>, System.Collections.IEnumerable
    {
        void add(string pou_name, string comment = null);

        void insert(int index, string pou_name, string comment = null);

        void replace(int index, string pou_name, string comment = null);

        void remove(int index);

        void remove(string pou_name);

        int __len__();

        /// <summary>
        /// Each index yields a list of objects, not just the name string.
        /// </summary>
        IList<object> this[int index] { get; }
    }
}
