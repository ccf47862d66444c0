using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Script view of an open project. Later numbered interfaces (IScriptProject2 onward) extend
    /// this one, so its members must keep their signatures for existing scripts.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptProject : IScriptTreeObject, IBaseObject<IScriptProject>, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// close open project
        /// </summary>
        void close();
        /// <summary>
        /// save project by overwriting it
        /// </summary>
        void save();
        /// <summary>
        /// save project under a different path
        /// </summary>
        /// <param name="path">new path</param>
        /// <param name="password">password?</param>
        void save_as(string path, [Optional]string password);
        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path);
        /// <summary>
        /// whether the project has unsaved changes
        /// </summary>
        bool dirty { get; }
        /// <summary>
        /// whether this is the primary project
        /// </summary>
        bool primary { get; }
        /// <summary>
        /// whether this project is a library
        /// </summary>
        bool library { get; }
        /// <summary>
        /// the path of the project file
        /// </summary>
        string path { get; }
        /// <summary>
        /// the active application of the project
        /// </summary>
        IExtendedObject<IScriptObject> active_application { get; set; }
        /// <summary>
        /// document the given objects
        /// </summary>
        /// <param name="objects">the objects to document</param>
        void document(IEnumerable<IExtendedObject<IScriptObject>> objects);
        /// <summary>
        /// document the given objects
        /// </summary>
        /// <param name="objects">the objects to document</param>
        void document(params IExtendedObject<IScriptObject>[] objects);
        /// <summary>
        /// export a subtree of project as IEC XML
        /// </summary>
        /// <param name="reporter">reporter for export logging (or null, if not required)</param>
        /// <param name="objects">the objects to export which should be in the same project</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recursively export subobjects as well</param>
        /// <returns>the complete xml</returns>
        string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, [Optional] string path, [Optional] bool recursive);
        /// <summary>
        /// import IEC XML
        /// </summary>
        /// <param name="reporter">reporter for import logging (or null, if not required)</param>
        /// <param name="dataOrPath">xml to import or path to a file containing it</param>
        void import_xml(IImportReporter reporter, string dataOrPath);
    }
}
