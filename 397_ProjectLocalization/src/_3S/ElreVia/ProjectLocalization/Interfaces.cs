using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    #region LocalizationContent enum

    /// <summary>
    /// Determines for every string that is required to be localized
    /// the type. The type may effect whether to localize or not depending
    /// on given options.
    /// All indentifiers should be none-localizable, but might be required when a
    /// project is compiled for english output.
    /// </summary>
    public enum LocalizationContent
    {
        /// <summary>
        /// Undefined is 0 and carries no bit. A mask test such as (content &amp; Undefined) != 0 is
        /// always false, so check it with == instead.
        /// </summary>
        [ReleasedEnumMember]
        Undefined = 0,
        /// <summary>
        /// Each content kind owns a distinct power of two so that kinds can be combined with | and
        /// tested with &amp;. A new member needs an unused bit; 32 is the next free one. The enum
        /// has no [Flags] attribute, so a combined value such as Names | Strings (5) prints as "5"
        /// in ToString.
        /// </summary>
        [ReleasedEnumMember]
        Names = 1,
        /// <summary>
        /// Identifiers is bit 2. The summary notes that identifiers are normally left unlocalized,
        /// so callers usually mask this bit out of the requested content.
        /// </summary>
        [ReleasedEnumMember]
        Identifiers = 2,
        /// <summary>
        /// Strings is bit 4 and is independent of Names and Identifiers.
        /// </summary>
        [ReleasedEnumMember]
        Strings = 4,
        /// <summary>
        /// Comments is bit 8, the highest of the four content bits that make up All.
        /// </summary>
        [ReleasedEnumMember]
        Comments = 8,
        /// <summary>
        /// None is its own bit (16) rather than 0. It therefore survives being OR-ed with other
        /// values, and (x &amp; None) != 0 detects it. Keep it outside the four content bits so
        /// that All does not pick it up.
        /// </summary>
        [ReleasedEnumMember]
        None = 16,
        /// <summary>
        /// All is Names | Identifiers | Strings | Comments, which is 1 + 2 + 4 + 8 = 15. It does
        /// not contain None (16) or Undefined (0), so a test like (All &amp; None) != 0 is false.
        /// </summary>
        [ReleasedEnumMember]
        All = Names | Identifiers | Strings | Comments
    }
    #endregion

    #region PositionInformation enum

    /// <summary>
    /// used to define, if all positions should be retrieved or only the first
    /// appereance of a text
    /// </summary>
    public enum PositionInformation
    {
        /// <summary>
        /// The values here are implicit (None = 0, FirstAppereance = 1, All = 2). Reordering or
        /// inserting members changes the numbers of these released members. Unlike
        /// LocalizationContent, these values are exclusive choices and are not meant to be
        /// combined.
        /// </summary>
        [ReleasedEnumMember]
        None,
        /// <summary>
        /// FirstAppereance keeps only the first position where a text occurs, as the summary of
        /// this enum describes. The spelling is part of the released member name.
        /// </summary>
        [ReleasedEnumMember]
        FirstAppereance,
        /// <summary>
        /// All keeps every position where a text occurs. It is a separate value and has no link to
        /// LocalizationContent.All.
        /// </summary>
        [ReleasedEnumMember]
        All
    }

    #endregion

    #region LocalizationEventArgs

    /// <summary>
    /// EventArgs that are used for the LocalizationFactory. The LocalizationHelper
    /// uses some of these properties.
    /// 
    /// The PositionInformation describes, if all positions where a specific text occurs,
    /// or only the first.
    /// The content describes what kind of string is requested.
    /// SourceProject should be the handle of the project (ToProjectHandle()). This might be required, 
    /// when sub-components reference their positions in the project tree.
    /// </summary>
    [ReleasedClass]
    public class LocalizationEventArgs : EventArgs
    {
        /// <summary>
        /// Determines if all positions or only the first should be retrieved
        /// </summary>
        public PositionInformation PositionInformation { get; private set; }
        /// <summary>
        /// Determines what content of the text interrests
        /// </summary>
        public LocalizationContent Content { get; private set; }
        /// <summary>
        /// Determines the project handle that was processed.
        /// Any text positions are relative to the project tree or a sub-tree.
        /// For sub-trees to be able to refer positions easily, this project handle parameter 
        /// is used.
        /// </summary>
        public int SourceProject { get; private set; }

        /// <summary>
        /// Create a new LocalizationEventArgs-object
        /// </summary>
        /// <param name="positionInformation">desired position information to localize</param>
        /// <param name="content">desired content to localize</param>
        /// <param name="project">project being processed</param>
        public LocalizationEventArgs(PositionInformation positionInformation, LocalizationContent content, int project)
        {
            // All three properties have private setters, so the arguments are fixed once the
            // object is built. Handlers that share one instance cannot change the request that
            // other handlers see.
            this.PositionInformation = positionInformation;
            // Content is stored exactly as given. No check stops Undefined or None from being
            // passed, so consumers must handle those values themselves.
            this.Content = content;
            // The project handle is stored without validation. Positions that sub-components
            // report are relative to this handle, so it must be the handle of the project actually
            // being processed.
            this.SourceProject = project;
        }
    }
    #endregion

    #region LocalizationDoneEventArgs

    /// <summary>
    /// EventArgs where the culture, that has been used to localize has been added.
    /// </summary>
    [ReleasedClass]
    public class LocalizationDoneEventArgs : EventArgs
    {
        /// <summary>
        /// The culture information of the localization that has been done just now
        /// </summary>
        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// Creates a new LocalizationDoneEventArgs-object
        /// </summary>
        public LocalizationDoneEventArgs(CultureInfo culture) { this.Culture = culture; }

    }
    #endregion

    #region IGettextParserRequestor

    /// <summary>
    /// Requestor interface that fills a dictionary with the content of a po-file
    /// </summary>
    [ReleasedInterface]
    public interface IGettextParserRequestor : IDictionary<string, string>
    {
        /// <summary>
        /// Handle receives a single key/value pair read from a po-file. The interface is also a
        /// dictionary of string to string, so the pairs are meant to be readable back through
        /// IDictionary. This contract does not fix what happens when a key arrives twice.
        /// </summary>
        void Handle(string key, string value);
    }
    #endregion

    #region ILocalizableText

    /// <summary>
    /// Simple interface that contains the text to localize and the positions
    /// of the text within the project tree
    /// </summary>
    [ReleasedInterface]
    public interface ILocalizableText
    {
        /// <summary>
        /// Text that occurs that might be localized
        /// </summary>
        string Text
        {
            // Text is both readable and writable, so whoever holds an ILocalizableText can replace
            // the text after it has been created.
            get;
            // The public setter lets a consumer swap in a translated text in place. The positions
            // in PositionTexts can only be read through the interface and stay with the object.
            set;
        }
        /// <summary>
        /// position of the text within the project tree
        /// </summary>
        IList<string> PositionTexts { get; }
    }
    #endregion

    #region ILocalizationManager

    /// <summary>
    /// LocalizationManager interface to provide a central place where a list
    /// of all occurences can be retrieved and where all localizable texts can
    /// be (re-)localized.
    /// </summary>
    [ReleasedInterface]
    public interface ILocalizationManager
    {
        /// <summary>
        /// Set the requestor (usually a mutli file parser), that contains the localized
        /// strings. (Currently called when a script is compiled).
        /// </summary>
        /// <param name="parserRequestor">localized string</param>
        void SetParserRequestor(IGettextParserRequestor parserRequestor);
        /// <summary>
        /// Localize an entire project
        /// </summary>
        /// <param name="stFilename">name of the project to localize</param>
        /// <param name="bOriginal">don't use. Only for backward compatabilty</param>
        void LocalizeProject(string stFilename, bool bOriginal = false);
        /// <summary>
        /// Get the localization for a specific text
        /// </summary>
        /// <param name="stKey">the text to localize</param>
        /// <returns>localized text if available otherwise original text</returns>
        string GetLocalization(string stKey);
        /// <summary>
        /// Get the localization for a specific text considering the LocalizationContent
        /// of the text
        /// </summary>
        /// <param name="stKey">the text to localize</param>
        /// <param name="requiredContent">requested content type</param>
        string GetLocalization(string stKey, LocalizationContent requiredContent);
        /// <summary>
        /// Create a localization template
        /// </summary>
        /// <param name="stFilename">filename of the created template (po-file)</param>
        /// <param name="content">the desired content type to localize</param>
        /// <param name="positionInformation">the desired position information</param>
        void CreateLocalizationTemplate(string stFilename, LocalizationContent content, PositionInformation positionInformation);
        /// <summary>
        /// The Culture that is used to localize
        /// </summary>
        CultureInfo Culture { get; }
        /// <summary>
        /// The requested LocalizationContent. Null if no localization active.
        /// </summary>
        LocalizationContent? LocalizedContent { get; }
        /// <summary>
        /// The localization Helper
        /// </summary>
        ILocalizationHelper Helper { get; }
        /// <summary>
        /// The dictionary (original text, localized text)
        /// </summary>
        IDictionary<string, string> Localization { get; }
        /// <summary>
        /// Try to get a localization form original text
        /// </summary>
        /// <param name="stTextToLocalize">original text</param>
        /// <param name="stLocalizedString">localized text</param>
        /// <returns>true if a localization is available, else false</returns>
        bool TryGetLocalization(string stTextToLocalize, out string stLocalizedString);

        /// <summary>
        /// Try to retrieve a combined posiotion and offset from the position Id and offset
        /// of an unlocalized project
        /// </summary>
        /// <param name="ObjectGuid">The guid of the object to localize</param>
        /// <param name="nPositionId">The position id from the uncompiled project</param>
        /// <param name="nPositionOffset">The offset of the position id of the uncompiled project</param>
        /// <param name="nLocalizedOffset">the offset relative to the start of the localized resultstring of the project</param>
        /// <param name="nLocalizedLength">the length of the localized text</param>
        /// <returns>true if there is no localization for the requested position</returns>
        bool TryGetLocalizedPosition(Guid ObjectGuid, long nPositionId, short nPositionOffset, out short nLocalizedOffset, out int nLocalizedLength);
        /// <summary>
        /// Initializes the manager with a location file path functionality
        /// </summary>
        /// <param name="locationProvider">provider that defines how po-files are localized</param>
        void Initialize(ILocalizationLocationProvider locationProvider);
        /// <summary>
        /// Get all existing localizations
        /// </summary>
        IEnumerable<string> AvailableLocalizationFiles { get; }
        /// <summary>
        /// Returns an expression replaced with the project-specific localized text
        /// </summary>
        /// <param name="stExpression">the expression. Use $ char in 'stExpression' as respective start or end '"' char.</param>
        /// <returns>returns a transformed expression like $ or an empty string if the expression was empty or consisted only of $ signs</returns>
        /// <exception cref="ArgumentNullException">If 'stExpression' is <c>null</c>.</exception>
        string GetLocalizedExpression(string stExpression);
        /// <summary>
        /// Returns an expression replaced with the project-specific localized text, using the specified 'requiredContent'.
        /// </summary>
        /// <param name="stExpression">the expression.</param>
        /// <param name="requiredContent">requested content type.</param>
        /// <returns>returns a transformed expression like $ or an empty string if the expression was empty or consisted only of $ signs.</returns>
        /// <exception cref="ArgumentNullException">If 'stExpression' is <c>null</c>.</exception>
        string GetLocalizedExpression(string stExpression, LocalizationContent requiredContent);
        /// <summary>
        /// Event is thrown when an localization has been done and specifies the current culture
        /// </summary>
        event EventHandler<LocalizationDoneEventArgs> LocalizationDone;
        /// <summary>
        /// True if a localization is still active.
        /// Every Calle of Localization has to chech this flag before requesting
        /// a localized text
        /// </summary>
        bool IsLocalizationActive { get; }
    }
    #endregion

    #region ILocalizationHelper

    /// <summary>
    /// Helper class that localizes old textdocuments or normal strings.
    /// Considers also the LocalizationContent
    /// </summary>
    [ReleasedInterface]
    public interface ILocalizationHelper
    {
        /// <summary>
        /// Localize an old textdocument
        /// </summary>
        /// <param name="args">LocalizationEventArgs</param>
        /// <param name="objectGuid">Guid of object the texts belong to</param>
        /// <param name="text">textdocument to retrieve the localized texts from</param>
        /// <returns>list of localized texts</returns>
        IList<ILocalizableText> GetLocalizableTextsFromTextDocument(LocalizationEventArgs args, Guid objectGuid, ITextDocument text);
        /// <summary>
        /// Localize all embedded objects of a specific object that implements
        /// the interface ILocalizableEmbeddsObjects
        /// </summary>
        /// <param name="args">the localization's eventargs</param>
        /// <param name="embeddedObjects">the embedded objects to localize</param>
        /// <returns>the list of localized texts</returns>
        IList<ILocalizableText> GetLocalizableTextsForEmbeddedObjects(LocalizationEventArgs args, params IEmbeddedObject[] embeddedObjects);
        /// <summary>
        /// Get the (localizeable) position string
        /// </summary>
        /// <param name="nProjectHandle">handle to the current project</param>
        /// <param name="objectGuid">objectguid to the object where the localization occurs</param>
        /// <param name="nLine">the line (+1) where the localization apears</param>
        /// <returns>the position string</returns>
        string CreatePositionString(int nProjectHandle, Guid objectGuid, int nLine);
        /// <summary>
        /// Create a text and consider the LocalizationContent of 'requiredContent' with the 'availableContent'
        /// </summary>
        /// <param name="availableContent">content that occurs</param>
        /// <param name="requiredContent">content that is required</param>
        /// <param name="stText">text of the localization</param>
        /// <returns>the created text</returns>
        ILocalizableText CreateText(LocalizationContent availableContent, LocalizationContent requiredContent, string stText);
        /// <summary>
        /// Create a text without any content checking
        /// </summary>
        /// <param name="stText">the text of the localization</param>
        /// <returns>the created text</returns>
        ILocalizableText CreateText(string stText);
        /// <summary>
        /// check if the position is already added to the result and add, if required
        /// </summary>
        /// <param name="args">the localization's eventargs</param>
        /// <param name="objectGuid">objectguid of the localized text belongs to</param>
        /// <param name="tt">the localizable text to check</param>
        /// <param name="nLine">the line of the desired localized text</param>
        /// <param name="result">the list of localized texts</param>
        void AddToResultWithPositionCheck(LocalizationEventArgs args, Guid objectGuid, ILocalizableText tt, int nLine, IList<ILocalizableText> result);
    }
    #endregion

    #region ILocalizationFactory

    /// <summary>
    /// LocalizationFactory that is used to create a localizable texts for desired
    /// objects.
    /// </summary>
    [ReleasedInterface]
    public interface ILocalizationFactory
    {
        /// <summary>
        /// The Name to use when polling is used on ISupportLocalization-Objects
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Check whether the assigned object-type is accepted by the factory
        /// </summary>
        /// <param name="objectType">the type of an object</param>
        /// <returns>true if the factory can create localizeable texts for the object</returns>
        bool AcceptsObjectType(Type objectType);
        /// <summary>
        /// Create a list of localizable texts for the desired object
        /// </summary>
        /// <param name="obj">object the localizeable texts belong to</param>
        /// <param name="args">the localizations eventargs</param>
        /// <returns>the list of localizable texts</returns>
        IList<ILocalizableText> GetLocalizableTexts(IObject obj, LocalizationEventArgs args);
    }
    #endregion

    #region ISupportLocalization

    /// <summary>
    /// Interface that identifies objects that may return localizable texts
    /// </summary>
    [ReleasedInterface]
    public interface ISupportLocalization : IEmbeddedObject
    {
        /// <summary>
        /// Retrieves the localizable texts form the object
        /// </summary>
        /// <param name="args">localizations eventargs</param>
        /// <returns>list of localizable texts</returns>
        IList<ILocalizableText> GetLocalizableTexts(LocalizationEventArgs args);
    }
    #endregion

    #region ILocalizableEditor

    /// <summary>
    /// An editor interface that specifies whether a
    /// component may be assigned to a localized object
    /// </summary>
    [ReleasedInterface]
    public interface ILocalizableEditor
    {
        /// <summary>
        /// Assigns the currently localized version
        /// of the assigned object. Called when the localization
        /// is turned on or off and becomes active again
        /// </summary>
        /// <param name="obj">object to localize</param>
        /// <param name="bLocalizationActive">specifies whether a localszation is active</param>
        void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive);
        /// <summary>
        /// Determines, whether the text at a specifc position
        /// is a comment within the localized content
        /// </summary>
        /// <param name="nPositionCombined">the combined position and offset</param>
        /// <param name="stText">the text at the specific position</param>
        /// <returns>true if the text is a comment in the localized content</returns>
        bool IsComment(long nPositionCombined, string stText);
    }
    #endregion

    #region ILocalizationLocationProvider

    /// <summary>
    /// By using the ILocalizationLocationProvider, custom locations of
    /// po-files may be used in the ILocalizationManager.
    /// The file location-component contains an implementation for the
    /// ILocalizationLocationProvider interface. If the react will no longer
    /// use the location-component, but the LocalizationManager directly, the 
    /// default-implementation from ProjectLocalization may be used.
    /// </summary>
    [ReleasedInterface]
    public interface ILocalizationLocationProvider
    {
        /// <summary>
        /// Return the localization file to read considering the project path
        /// and culture.
        /// </summary>
        /// <param name="stProjectPath">current project path</param>
        /// <param name="culture">the culture that is used</param>
        /// <returns>the full path of the file that will be read</returns>
        string GetLocalizationToRead(string stProjectPath, CultureInfo culture);
        /// <summary>
        /// Return the localization file to write considering the project path
        /// and culture.
        /// </summary>
        /// <param name="stProjectPath">current project path</param>
        /// <param name="culture">the culture that is used</param>
        /// <returns>the full path of the file that will be written</returns>
        /// <remarks>on write access all directories will be created if not available</remarks>
        string GetLocalizationToWrite(string stProjectPath, CultureInfo culture);
        /// <summary>
        /// Get the path of the template, independant from the culture
        /// </summary>
        /// <param name="stProjectPath">path of the project</param>
        /// <returns>the full path of the template</returns>
        /// <remarks>on write access all directories will be created if not available</remarks>
        string GetTemplateToWrite(string stProjectPath);
        /// <summary>
        /// Get all exisiting localizations that are stored in the project path
        /// </summary>
        /// <param name="stProjectPath">the project path</param>
        /// <returns>returns a list of filenames or paths, that contain the localization information.</returns>
        IEnumerable<string> GetAllLocalizations(string stProjectPath);
    }
    #endregion
}
