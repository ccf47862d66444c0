using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// A library installed in a repository; dependencies come back as a list of strings, categories
    /// as a tuple of ILibCategory.
    /// </summary>
    [ReleasedInterface]
    public interface IManagedLib
    {
        /// <summary>
        /// displayname
        /// </summary>
        string displayname { get; }

        /// <summary>
        /// company
        /// </summary>
        string company { get; }

        /// <summary>
        /// title
        /// </summary>
        string title { get; }

        /// <summary>
        /// version
        /// </summary>
        Version version { get; }

        /// <summary>
        /// default_namespace
        /// </summary>
        string default_namespace { get; }

        /// <summary>
        /// dependencies
        /// </summary>
        [TypeHint("List[str]", TypingImports = "List")]
        IList<object> dependencies { get; }

        /// <summary>
        /// categories
        /// </summary>
        [TypeHint("tuple[ILibCategory]")]
        IList<object> categories { get; }

    }
}
