using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Script view of one project tree object. parent yields either an IScriptObject or an
    /// IScriptProject, so callers must test the runtime type before using it.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptObject : IScriptTreeObject, IBaseObject<IScriptObject>, IEquatable<IScriptObject>, IEquatable<IExtendedObject<IScriptObject>>
    {
        /// <summary>
        /// type is the object's type GUID, distinct from guid, which identifies this single
        /// instance.
        /// </summary>
        Guid type { get; }
        Guid guid { get; }
        /// <summary>
        /// GUIDs of the object types embedded in this object; may be empty.
        /// </summary>
        IList<Guid> embedded_object_types { get; }

        /// <summary>
        /// resolve_localized_display_name is optional, so scripts may call get_name() with no
        /// argument and get the unresolved name.
        /// </summary>
        string get_name([Optional] bool resolve_localized_display_name);

        void rename(string stNewName);
        /// <summary>
        /// Index of object
        /// </summary>
        int index { get; }
        bool is_folder { get; }
        object parent { get; }      // either IScriptObject or IScriptProject
        void remove();
        /// <summary>
        /// new_index defaults to -1, which is also the value passed when no position is given; a
        /// valid position is otherwise a zero-based index under the new parent.
        /// </summary>
        void move(IExtendedObject<IScriptObject> new_parent, int new_index = -1);
        /// <summary>
        /// Overload for moving an object directly below a project rather than below another object;
        /// the same -1 default applies.
        /// </summary>
        void move(IExtendedObject<IScriptProject> new_parent, int new_index = -1);

        /// <summary>
        /// export a subtree of project as IEC XML
        /// </summary>
        /// <param name="reporter">reporter for export logging (or null, if not required)</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recursively export subobjects as well</param>
        /// <returns>the complete xml</returns>
        string export_xml(IExportReporter reporter, [Optional] string path, [Optional] bool recursive);

        /// <summary>
        /// import IEC XML
        /// </summary>
        /// <param name="reporter">reporter for import logging (or null, if not required)</param>
        /// <param name="dataOrPath">xml to import or path to a file containing it</param>
        void import_xml(IImportReporter reporter, string dataOrPath);
    }
}
