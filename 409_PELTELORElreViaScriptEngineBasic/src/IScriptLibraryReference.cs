using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Wraps a script-library reference - provides also access to ids, loca and parameters.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptLibraryReference
    {
        /// <summary>
        /// Id of entry.
        /// </summary>
        long id
        {
            // Key of the long indexer in the references collection.
            get;
        }

        /// <summary>
        /// Is set if this library is a placeholder.
        /// </summary>
        bool is_placeholder
        {
            // Placeholder names carry no '##' prefix here, but the string indexer expects the
            // prefix.
            get;
        }

        /// <summary>
        /// Is set if this library is a managed library.
        /// </summary>
        bool is_managed
        {
            // True when this entry can be cast to the managed library reference.
            get;
        }

        /// <summary>
        /// Name of the library: for placeholder name without '##' for managed libraries name with '#'
        /// </summary>
        string name
        {
            // The prefix is left off, so add '#' or '##' when looking the entry up by name.
            get;
        }

        /// <summary>
        /// Namespace of the library.
        /// </summary>
        string @namespace
        {
            // Qualifier used for qualified access to the library content.
            get;

            // Changing it also changes how code must refer to the library's symbols.
            set;
        }

        /// <summary>
        /// <c>True</c> if this library is a system library, otherwise <c>False</c>
        /// </summary>
        bool system_library
        {
            // System libraries are read-only as far as this interface shows.
            get;
        }

        /// <summary>
        /// Returns the dependencies for this library.
        /// </summary>
        /// <returns>
        /// List of libraries, which are contained in the dependency list of this library reference
        /// </returns>
        IList<IScriptLibraryReference> get_dependencies();

        /// <summary>
        /// Parameter values of the library manager entry.
        /// </summary>
        /// <returns>
        /// The list of parameter values
        /// </returns>
        IScriptLibraryParameters parameters
        {
            // String view of the library's parameter values.
            get;
        }

        /// <summary>
        /// Should the library being hidden referenced as dependency?
        /// </summary>
        bool hide_when_referenced_as_depencency
        {
            get;
            // Hides the library when it is pulled in only as a dependency.
            set;
        }

        /// <summary>
        /// Should the symbols should be published in the container?
        /// </summary>
        bool publish_symbols_in_container
        {
            get;
            // Makes the library's symbols visible in the container.
            set;
        }

        /// <summary>
        /// Should the content only be accessiable with a qualified identifier?
        /// </summary>
        bool qualified_only
        {
            get;
            // When true, content is reachable only through the namespace.
            set;
        }

        /// <summary>
        /// Indicates that the reference is optional.
        /// </summary>
        bool optional
        {
            get;
            // An optional reference need not resolve.
            set;
        }
    }
}
