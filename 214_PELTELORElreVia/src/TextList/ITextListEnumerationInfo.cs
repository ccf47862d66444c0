using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Information used when a new ITextListEnumerationObject is created.
    /// </summary>
    [ReleasedInterface]
    public interface ITextListEnumerationInfo
    {
        /// <summary>
        /// Sets name and type in one call before the new enumeration object is created.
        /// </summary>
        void Initialize(string name, IType type);

        string Name { get; set; }

        IType Type { get; set; }

        /// <summary>
        /// When true, the result is used as a normal enumeration rather than a text list
        /// enumeration.
        /// </summary>
        bool UseAsNormalEnum { get; set; }
    }

    /// <summary>
    /// like \ref ITextListEnumerationInfo but with IsForTableElement and TextlistName property
    /// </summary>
    [ReleasedInterface]
    public interface ITextListEnumerationInfo2 : ITextListEnumerationInfo
    {
        /// <summary>
        /// bForTable sets IsForTableElement, which has no setter of its own.
        /// </summary>
        void Initialize(string name, IType type, bool bForTable);

        bool IsForTableElement { get; }

        string TextlistName { get; }
    }
}
