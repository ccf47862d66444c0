/*
 * Defines how scripts manage library repositories, the libraries installed in them and the
 * categories those libraries belong to. Repositories are ordered: insert_repository takes an index
 * that defaults to -1, and move_repository takes a new index. The returned ILibRepository is the
 * handle that install, uninstall, lookup and update calls take. Collections come back as
 * IList<object>, and TypeHint attributes give the script binding their element types, such as
 * tuple(ILibRepository) or tuple(IManagedLib). Parameters marked [Optional] let a script leave out
 * the repository or the new name and location.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Boolean options default to the cautious side: delete_on_disk, copy_libraries and overwrite
    /// are false, and exclude_shadowed_libs is true. get_all_libraries has two forms, one taking a
    /// repository and one taking that flag.
    /// </summary>
    [ReleasedInterface]
    public interface ILibManager
    {
        /// <summary>
        /// repositories
        /// </summary>
        [TypeHint("tuple(ILibRepository)")]
        IList<object> repositories { get; }

        /// <summary>
        /// insert_repository
        /// </summary>
        ILibRepository insert_repository(string rootfolder, string name, int index = -1);

        /// <summary>
        /// move_repository
        /// </summary>
        void move_repository(ILibRepository repository, int new_index);

        /// <summary>
        /// remove_repository
        /// </summary>
        void remove_repository(ILibRepository repository, bool delete_on_disk = false);

        /// <summary>
        /// update_repository
        /// </summary>
        void update_repository(ILibRepository repository, [Optional] string new_name, [Optional] string new_location, bool copy_libraries = false);

        /// <summary>
        /// get_file_path
        /// </summary>
        string get_file_path(IManagedLib library);

        /// <summary>
        /// categories
        /// </summary>
        IList<object> categories { get; }

        /// <summary>
        /// top_level_categories
        /// </summary>
        IList<object> top_level_categories { get; }

        /// <summary>
        /// get_category
        /// </summary>
        ILibCategory get_category(Guid guid);

        /// <summary>
        /// install_library
        /// </summary>
        IManagedLib install_library(string filepath, [Optional]ILibRepository repository, bool overwrite = false);

        /// <summary>
        /// uninstall_library
        /// </summary>
        void uninstall_library(ILibRepository repository, IManagedLib library);

        /// <summary>
        /// get_library
        /// </summary>
        IManagedLib get_library(string name, [Optional] ILibRepository repository);

        /// <summary>
        /// get_all_libraries
        /// </summary>
        [return: TypeHint("tuple(IManagedLib)")]
        IList<object> get_all_libraries(ILibRepository repository);

        /// <summary>
        /// get_all_libraries
        /// </summary>
        [return: TypeHint("tuple(IManagedLib)")]
        IList<object> get_all_libraries(bool exclude_shadowed_libs = true);

        /// <summary>
        /// find_library
        /// </summary>
        [return: TypeHint("Optional(tuple(IManagedLib, ILibRepository))", TypingImports = "Optional")]
        IList<object> find_library(string display_name);


    }
}
