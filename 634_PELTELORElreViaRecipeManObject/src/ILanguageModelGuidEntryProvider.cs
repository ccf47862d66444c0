using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Interface for providing Guid entry names because of special signature creation methods. 
    /// (Must be implemented by all LanguageModelProvidingObjects but RecipeDefinitionObject that
    /// implements its specific signature creation methods in signature helper)).
    /// </summary>
    public interface ILanguageModelGuidEntryProvider
    {
        /// <summary>
        /// Returns an array of entries names for additional Guids etc.
        /// </summary>
        string[] EntryNames { get; }
    }
}
