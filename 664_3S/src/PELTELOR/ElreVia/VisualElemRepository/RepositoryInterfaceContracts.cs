// The contracts that the repository's interface (VisualElementRepository.cs) names and no part declares, written from
// their implementers in 665 (CodegenerationTypesMap, PredefinedPropertiesCategoriesMap, VisualElementInterfaceUtilities)
// and their callers (the visual object, the element model, the visual editor).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>A constraint on the version of an element or input looked up in the repository.</summary>
    public interface IVersionConstraint
    {
    }

    /// <summary>The dynamic array information that a repository profile holds for its elements.</summary>
    public interface IDynamicArrayInformation
    {
    }

    /// <summary>The namespace prefixes of the types that the generated visualization code names.</summary>
    public interface ICodegenerationTypesMap
    {
        /// <summary>The namespace prefix of the type, empty for a type the map does not know.</summary>
        string GetNamespacePrefix(string stType);
    }

    /// <summary>The names of the property categories that the repository predefines.</summary>
    public interface IPredefinedPropertyCategories
    {
        string DefaultCategory { get; }

        string HotkeyRootCategory { get; }

        string ColumnsCategory { get; }

        string ConfiguredInputActionsCategory { get; }
    }

    /// <summary>The outcome of comparing an element library's public interface with its previous version.</summary>
    public enum CheckPublicElementInterfaceResult
    {
        OK,
        NecessaryVersionUp,
        VersionDowngraded,
        VersionNotUpdated
    }
}
