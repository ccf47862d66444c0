// The contracts that the repository's interface (VisualElementRepository.cs) and its sources name and no part declares, written from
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

namespace PELTELOR.ElreVia.VisualElemRepository
{
    using System.Collections;

    /// <summary>A repository source with the visualization profiles installed in it (RepositorySource implements it).</summary>
    public interface IRepositorySource2 : IRepositorySource
    {
        IRepositoryProfile[] AvailableProfiles { get; }
    }

    /// <summary>A repository source with the visualization extensions installed in it.</summary>
    public interface IRepositorySource3 : IRepositorySource2
    {
        IRepositoryProfile[] AvailableExtensions { get; }
    }

    /// <summary>A repository source with the HTML5 controls installed in it.</summary>
    public interface IRepositorySource4 : IRepositorySource3
    {
        IRepositoryContent2 AvailableHtml5Controls { get; }
    }

    /// <summary>The repository's sources in their order (RepositorySourceCollection implements it).</summary>
    public interface IRepositorySourceCollection : ICollection
    {
        IRepositorySource this[int nIndex] { get; }

        IRepositorySource AddRepositorySource(string stName, string stRootfolder, bool bInternal);

        void RemoveRepositorySource(IRepositorySource src, bool bDestroy);

        void MoveRepositorySource(IRepositorySource src, int iNewIndex);
    }

    /// <summary>An element or input that needs libraries besides its own installation library.</summary>
    public interface INeedsAdditionalLibraries
    {
        string[] AdditionalLibrariesToLoad { get; }
    }

    /// <summary>An input event of the repository that has a localized category (665's AvailableInputEvent; read by the
    /// element model's input event helper).</summary>
    public interface IAvailableInputEvent2 : PELTELOR.ElreVia.VisualElem.IAvailableInputEvent
    {
        string LocalizedCategory { get; }
    }

    /// <summary>An input event of the repository that has a localized description.</summary>
    public interface IAvailableInputEvent3 : IAvailableInputEvent2
    {
        string LocalizedDescription { get; }
    }
}
