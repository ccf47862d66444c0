using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

namespace PELTELOR.ElreVia.VisualStyles
{
    // The visual styles contracts, declared by no part: written from the classes of this part that
    // implement them and from their callers (669, 661, 666).

    /// <summary>The type of a style entry as the style file names it.</summary>
    public enum VisualizationStyleEntryType
    {
        Unknown,
        Color,
        Font,
        Image,
        DWord,
        Integer,
        String,
        CssString,
        Hash,
        ImagePath,
        Special,
        Other,
        Float,
        FontColor,
        Undefined = Unknown,
        // The names the type strings of a style file ("dint", "udint", ...) and other versions use.
        DINT = Integer,
        UDINT = DWord,
        TypeDint = Integer,
        TypeUDint = DWord,
        TypeString = String,
        TypeImage = Image,
        TypeFont = Font,
        TypeColor = Color,
        TypeFontColor = FontColor,
        ColoredFont = FontColor,
        // The style editor's and the element attribute evaluator's names.
        HexString = Hash,
        AREA = Unknown,
        FillColor = FontColor,
        UInt = DWord,
        Int = Integer,
        // An entry whose value is one of an enumeration's values (the element model, 663, reads it).
        Enumeration = Float + 2,
        // A gradient entry, which the visual object's older style code generation (666) skips; no style of this version holds one.
        Gradient = 13101,
        // A reference to a module of the style (no readable value; the visual editor, 661, skips it).
        ModuleReference = Float + 3
    }

    /// <summary>How far the base styles of a partial style were resolved.</summary>
    public enum BaseStyleResolutionInfo
    {
        Unknown,
        NoBase,
        Complete,
        CyclicDependency,
        DirectBaseMissing,
        SubBaseMissing,
        Success = Complete,
        StylesResolved = Complete,
        CyclicBaseStyles = CyclicDependency
    }

    /// <summary>The page of the style editor that gets the focus first.</summary>
    public enum StyleContentPageFocus
    {
        Style,
        General,
        Localization
    }

    public interface IVisualizationStyleIdentification
    {
        string Name { get; }
        string Company { get; }
        Version Version { get; }
        string DisplayName { get; }
        string LocalizedName { get; }
        string LocalizedCompany { get; }
        string LocalizedDisplayName { get; }
    }

    public interface IVisualizationStyleMetaInformation
    {
        IVisualizationStyleIdentification Identification { get; }
        string BaseStyleDisplayName { get; }
        bool IsPartialStyle { get; }
    }

    public interface ILocalizationTable : ILocalizationTableGAC
    {
    }

    public interface IVisualizationStyleEntry
    {
        string Key { get; }
        string LocalizedKey { get; }
        VisualizationStyleEntryType Type { get; }
        object Value { get; }
        bool HasAttribute(string stAttribute);
    }

    public interface IVisualizationStyleFont
    {
        string Name { get; }
        int Size { get; }
        FontStyle Style { get; }
        Font CreateFont();
    }

    public interface IVisualizationStyleImage
    {
        string ImageFilePath { get; }
        Image CreateImage();
    }

    public interface IBaseStyleResolutionInfo
    {
        BaseStyleResolutionInfo State { get; }
        IVisualizationStyle2 Base { get; }
    }

    public interface IVisualizationStyle
    {
        IVisualizationStyleIdentification Identification { get; }
        ICollection<IVisualizationStyleEntry> StyleEntries { get; }
        bool TryGetEntry(string stKey, out IVisualizationStyleEntry entry);
        ILocalizationTable Localization { get; }
    }

    public interface IVisualizationStyle2 : IVisualizationStyle
    {
        bool IsPartialStyle { get; }
        string BaseStyleDisplayName { get; }
        IBaseStyleResolutionInfo BaseStyleInfo { get; }
        ICollection<IVisualizationStyleEntry> StyleEntriesWithoutBase { get; }
        bool TryGetEntryWithoutBase(string stKey, out IVisualizationStyleEntry entry);
        ILocalizationTable LocalizationWithoutBase { get; }
        Version OptionalRequiredVisuLibraryVersion { get; }
    }

    public interface IRepositorySource
    {
        string Name { get; set; }
        string RootFolder { get; set; }
        bool Internal { get; }
        string GetFilePath(IVisualizationStyleIdentification ident);
    }

    /// <summary>The model of a style file that the style editor shows.</summary>
    public interface IStyleContentModel : PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.IHostContentModel
    {
        void Initialize(bool bReadOnly);
        void Load(string stPath);
        void CreateNew(string stPath, string optVisuProfile);
        bool Save(string stPath);
        string Validate();
        bool Modified { get; }
        bool ReadOnly { get; }
        event EventHandler ModifiedChanged;
    }

    public interface IStyleContentModel2 : IStyleContentModel
    {
        void CreateNew(string stPath, string optVisuProfile, string optBaseStyle);
    }

    /// <summary>The control of the style editor that shows a style content model.</summary>
    public interface IStyleContentControl
    {
        Control Control { get; }
        void SetModel(IStyleContentModel model);
        bool CanExecuteStandardCommand(Guid gdCommand);
        void ExecuteStandardCommand(Guid gdCommand);
    }

    public interface IStyleContentControl2 : IStyleContentControl
    {
        void SetInitiallyFocusedPage(StyleContentPageFocus page);
    }
    /// <summary>Style-dependent values for the image and colour properties of visual elements.</summary>
    public interface IStyleElementImageUtilities
    {
        bool AdditionalTypeInfosExist(string stStyleTypesPath, int nProjectHandle, Guid VisuGuid);
        string GetAdditionalLocalizedEnumValue(string stCurrentValue);
        string GetDefaultInitValue(string stStandardDefaultValue);
    }

    public interface IStyleElementImageUtilities2 : IStyleElementImageUtilities
    {
        bool ElementColorExistsInStyle(string stStandardDefaultValue, int nProjectHandle, Guid VisuGuid);
    }

    /// <summary>A style entry that a visual element refers to, with the type it expects.</summary>
    public interface IReferencedStyleEntry
    {
        string StyleEntryName { get; }
        VisualizationStyleEntryType Type { get; }
    }

    public interface IReferencedStyleEntryWithValue : IReferencedStyleEntry
    {
        object DefaultValue { get; }
        string DefaultValueAsString { get; }
    }

    /// <summary>A member of a visual element that is initialized from a style entry.</summary>
    public interface IInitializationFromStyle : IReferencedStyleEntryWithValue
    {
        string MemberPath { get; }
    }

    /// <summary>The style entries a visual element type takes its initial values from and the entries it needs.
    /// Written from its callers (the element model 663, the visual object's constraint checkers 666).</summary>
    public interface IStyleEntriesVisualElementAttributesEvaluator
    {
        void Intialize(string stElementTypeName);
        IEnumerable<IInitializationFromStyle> GetStyleInitializations();
        IEnumerable<IReferencedStyleEntry> AllRequiredStyleEntries();
    }

    /// <summary>Finds the style a visualization uses and the entries of a style; written from StyleUtilities and its
    /// callers.</summary>
    public interface IStyleUtilities
    {
        IVisualizationStyle DeriveStyle(int nProjectHandle, Guid gdObject, out string stStyleNotInstalled);
        ICollection<IVisualizationStyleEntry> FilterStyleEntries(IVisualizationStyle style, VisualizationStyleEntryType typeToFilterFor);
    }

    public interface IStyleUtilities2 : IStyleUtilities
    {
        string GetDefaultStyleDisplayName();
        IVisualizationStyle FindNewestInstalledStyle(string stName, string stCompany);
    }

    public interface IStyleUtilities3 : IStyleUtilities2
    {
        IVisualizationStyle DeriveStyle(int nProjectHandleContext, Guid gdObjectContext, bool cached, out string stStyleNotInstalled);
        string GetDefaultStyleDisplayNameDeviceDependent(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject);
        string GetDefaultStyleDisplayNameDeviceDependent(bool bGradientSupported);
    }

    /// <summary>Brings the images a visualization's style names into the project's style image pool; written from its
    /// implementer (the visual object's StylesImagePoolUtils) and its callers (665's element image renderer).</summary>
    public interface IStyleImagePoolUtils
    {
        void UpdateStylesImagePool(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObjectToVisuManager);
        void UpdatePoolStylesImagePool(int projectHandle);
    }

    /// <summary>An entry of a style selection list; its text is the displayed name.</summary>
    public interface IStyleListItem
    {
        string DisplayNameToStore { get; }
    }

    public interface IStyleListHelper
    {
        IEnumerable<IStyleListItem> GetAllAvailableStyles(string stStyleWithExactVersion, bool bRespectSimplifiedHandling);
    }

    public interface IStyleListHelper2 : IStyleListHelper
    {
        IEnumerable<IStyleListItem> GetAllAvailableStyles(string stStyleWithExactVersion, bool bRespectSimplifiedHandling, bool includeIndirectlyUsables);
    }

    public interface IStyleListHelper3 : IStyleListHelper2
    {
        IEnumerable<IStyleListItem> GetAllAvailableStyles(string stStyleWithExactVersion, bool bRespectSimplifiedHandling, bool includeIndirectlyUsables, bool recentOnly);
    }

    public class VisualStylesException : Exception
    {
        public VisualStylesException(string stMsg) : base(stMsg) { }
        public VisualStylesException(string stMsg, Exception exInner) : base(stMsg, exInner) { }
    }

    public class VisualStylesRepositoryException : VisualStylesException
    {
        public VisualStylesRepositoryException(string stMsg) : base(stMsg) { }
        public VisualStylesRepositoryException(string stMsg, Exception exInner) : base(stMsg, exInner) { }
    }

    /// <summary>A style file that is no valid style definition.</summary>
    public class VisualStylesInvalidStyleDefinitionRepositoryException : VisualStylesRepositoryException
    {
        public VisualStylesInvalidStyleDefinitionRepositoryException(string stMsg) : base(stMsg) { }
        public VisualStylesInvalidStyleDefinitionRepositoryException(string stMsg, Exception exInner) : base(stMsg, exInner) { }
    }

    /// <summary>The ordered sources (folders) of the styles repository.</summary>
    public interface IRepositorySourceCollection : IEnumerable<IRepositorySource>
    {
        int Count { get; }
        IRepositorySource this[int nIndex] { get; }
        IRepositorySource AddRepositorySource(string stName, string stRootfolder, bool bInternal);
        void RemoveRepositorySource(IRepositorySource src, bool bDestroy);
        void MoveRepositorySource(IRepositorySource src, int iNewIndex);
    }

    /// <summary>Event arguments whose handler may veto the change by setting an exception that is then thrown.</summary>
    public class RepositorySourceCancelEventArgs : EventArgs
    {
        public Exception CancelException { get; set; }
    }

    public class RepositorySourceAddingEventArgs : RepositorySourceCancelEventArgs
    {
        public RepositorySourceAddingEventArgs(string stName) { Name = stName; }
        public string Name { get; }
    }

    public class RepositorySourceEventArgs : EventArgs
    {
        public RepositorySourceEventArgs(IRepositorySource src) { RepositorySource = src; }
        public IRepositorySource RepositorySource { get; }
    }

    public class RepositorySourceRemovingEventArgs : RepositorySourceCancelEventArgs
    {
        public RepositorySourceRemovingEventArgs(IRepositorySource src) { RepositorySource = src; }
        public IRepositorySource RepositorySource { get; }
    }

    public class RepositorySourceMovingEventArgs : RepositorySourceCancelEventArgs
    {
        public RepositorySourceMovingEventArgs(IRepositorySource src, int iOldIndex, int iNewIndex)
        {
            RepositorySource = src;
            OldIndex = iOldIndex;
            NewIndex = iNewIndex;
        }
        public IRepositorySource RepositorySource { get; }
        public int OldIndex { get; }
        public int NewIndex { get; }
    }

    public class RepositorySourceMovedEventArgs : RepositorySourceEventArgs
    {
        public RepositorySourceMovedEventArgs(IRepositorySource src, int iNewIndex) : base(src) { NewIndex = iNewIndex; }
        public int NewIndex { get; }
    }

    public class RepositorySourceStyleEventArgs : EventArgs
    {
        public RepositorySourceStyleEventArgs(IRepositorySource src, IVisualizationStyle style)
        {
            RepositorySource = src;
            VisualizationStyle = style;
        }
        public IRepositorySource RepositorySource { get; }
        public IVisualizationStyle VisualizationStyle { get; }
    }

    public class RepositorySourceStyleInstallationChangingEventArgs : RepositorySourceStyleEventArgs
    {
        public RepositorySourceStyleInstallationChangingEventArgs(IRepositorySource src, IVisualizationStyle style) : base(src, style) { }
        public Exception CancelException { get; set; }
    }

    /// <summary>Renders the preview pictures of styles.</summary>
    public interface IVisualizationStylesPreviewRendererCallback
    {
        void StartRendering(int nCount);
        void Progress(int nIndex);
        void EndRendering();
    }

    public interface IVisualizationStylesPreviewRenderer : IDisposable
    {
        void RenderPreviewImage(string displayName);
        void RenderAllPreviewImages(IVisualizationStylesPreviewRendererCallback optCallback);
    }

    /// <summary>The preview pictures of the installed styles.</summary>
    /// <remarks>
    /// Only the members of the built code: LoadOrCreatePreviewImage and CreatePreviewCreator render through
    /// the visual editor and come with StylesPreview.Renderer.cs.
    /// </remarks>
    public interface IVisualizationStylesPreview
    {
        Image TryLoadPreviewImage(string displayName);
        Image LoadOrCreatePreviewImage(string displayName);
        IVisualizationStylesPreviewRenderer CreatePreviewCreator();
    }

    /// <summary>The installed visualization styles: their sources, lookup, installation and events.</summary>
    public interface IVisualizationStylesRepository
    {
        IRepositorySourceCollection Sources { get; }
        IVisualizationStyle CreateVisualizationStyle(string stFile);
        IVisualizationStyle CreateVisualizationStyle(System.IO.Stream stream, string stLocation);
        IVisualizationStyleIdentification ParseDisplayName(string stDisplayName);
        IVisualizationStyle InstallVisualizationStyle(IRepositorySource repository, string stFile);
        IVisualizationStyle InstallVisualizationStyle(IRepositorySource repository, System.IO.Stream stream, string stLocation);
        void UninstallVisualizationStyle(IRepositorySource repository, IVisualizationStyle style);
        void UninstallVisualizationStyle(IRepositorySource repository, string stDisplayName);
        void UninstallVisualizationStyle(IRepositorySource repository, IVisualizationStyleIdentification ident);
        bool CheckConsistency(string stRootfolder, string stReposName, out IEnumerable<string> messages);
        IEnumerable<IVisualizationStyleIdentification> GetAllStyles(IRepositorySource repository);
        IEnumerable<IVisualizationStyleIdentification> GetAllStyles();
        IEnumerable<IVisualizationStyleIdentification> GetAllStyles(string stVendor, string stName, Version version);
        IVisualizationStyle FindStyle(string stDisplayName, out IRepositorySource repository);
        IVisualizationStyle FindStyle(IVisualizationStyleIdentification ident, out IRepositorySource repository);
        IVisualizationStyle FindStyle(string stDisplayName, IRepositorySource repository);
        IVisualizationStyle FindStyle(IVisualizationStyleIdentification ident, IRepositorySource repository);
        IVisualizationStyle FindStyle(string stDisplayName);
        IVisualizationStyle FindStyle(IVisualizationStyleIdentification ident);
        event EventHandler<RepositorySourceAddingEventArgs> RepositorySourceAdding;
        event EventHandler<RepositorySourceEventArgs> RepositorySourceAdded;
        event EventHandler<RepositorySourceRemovingEventArgs> RepositorySourceRemoving;
        event EventHandler<RepositorySourceEventArgs> RepositorySourceRemoved;
        event EventHandler<RepositorySourceMovingEventArgs> RepositorySourceMoving;
        event EventHandler<RepositorySourceMovedEventArgs> RepositorySourceMoved;
        event EventHandler<RepositorySourceStyleInstallationChangingEventArgs> StyleInstalling;
        event EventHandler<RepositorySourceStyleEventArgs> StyleInstalled;
        event EventHandler<RepositorySourceStyleInstallationChangingEventArgs> StyleUninstalling;
        event EventHandler<RepositorySourceStyleEventArgs> StyleUninstalled;
        event EventHandler InstallationChanged;
        IVisualizationStylesPreview Preview { get; }
    }

    public interface IVisualizationStylesRepository2 : IVisualizationStylesRepository
    {
        IVisualizationStyle2 FindStyleUnchecked(string stDisplayName, out IRepositorySource repository);
        IVisualizationStyle2 FindStyleUnchecked(IVisualizationStyleIdentification styleIdent, out IRepositorySource repository);
        IVisualizationStyle2 FindStyleUnchecked(string stDisplayName, IRepositorySource repository);
        IVisualizationStyle2 FindStyleUnchecked(IVisualizationStyleIdentification styleIdent, IRepositorySource repository);
        IVisualizationStyle2 FindStyleUnchecked(IVisualizationStyleIdentification styleIdent);
        IEnumerable<IVisualizationStyleMetaInformation> GetAllStylesUnchecked(IRepositorySource repository);
        IEnumerable<IVisualizationStyleMetaInformation> GetAllStylesUnchecked();
        IEnumerable<IVisualizationStyleMetaInformation> GetAllStylesUnchecked(string stVendor, string stName, Version version);
    }
}
