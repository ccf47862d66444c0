using PELTELOR.ElreVia.Core.Components;
using System;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for project with access to the project info object, and offering application-specific functionality
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.2.0")]
    public interface IScriptProject5 : IScriptProject4, IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// whether this project has a project info object
        /// </summary>
        bool has_project_info { get; }
        /// <summary>
        /// return the project info object
        /// </summary>
        /// <returns>the project info object</returns>
        [return: TypeHint(typeof(IScriptProjectInfoObject))]
        IExtendedObject<IScriptObject> get_project_info();

        /// <summary>
        /// check all pool objects for compile errors, note that for errors being detected it is important to call this function while an application exists in the project
        /// </summary>
        void check_all_pool_objects();

        /// <summary>
        /// generate (and save) runtime system files (e.g. SysLibs etc.)
        /// </summary>
        /// <param name="destination_directory">directory to save files to</param>
        /// <param name="generate_m4">whether an m4 file should be generated</param>
        /// <param name="generate_c">whether a c file should be generated. This will not work if the device version is too new for the shipped c file</param>
        void generate_runtime_system_files(string destination_directory, bool generate_m4 = true, bool generate_c = false);

        /// <summary>
        /// clean all applications in the project
        /// </summary>
        /// <remarks>currently, it is possible that the shown result messages are exactly the opposite of what actually happens</remarks>
        void clean_all();

        /// <summary>
        /// save project as library using the path from the project info object
        /// </summary>
        /// <param name="destination_name">custom destination filename</param>
        void save_as_compiled_library([Optional]string destination_name);
    }
}
