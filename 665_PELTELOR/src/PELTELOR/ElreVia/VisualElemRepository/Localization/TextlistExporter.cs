/*
 * Exports the texts of a visualization profile's textlists through language exporters and reports
 * the outcome to a message consumer. FullyQualifiedTextlistRow carries one text entry: its ID,
 * default text and optional localized text. TextlistExporter keeps its last path, default language
 * and localization flag as option values under one sub key. Export first writes the default texts
 * of each textlist. When localization is requested, it also gathers each textlist's per-language
 * exporters into one accumulating exporter per language and writes those afterwards. The first
 * exporter that fails ends the run and is kept in LanguageExporterWithErrors.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.VisualElemRepository.Localization;
    using PELTELOR.ElreVia.VisualElemRepository.Profiles;

    using static PELTELOR.ElreVia.VisualElemRepository.APEnvironment;

    /// <summary>
    /// Represents a raw export item
    /// </summary>
    [DebuggerDisplay("FullyQualifiedTextlistRow {_stTextlistName}.{_stTextID}")]
    internal sealed class FullyQualifiedTextlistRow
    {
        /// <summary>
        /// Neither constructor sets the textlist name; it stays null until the TextlistName setter
        /// assigns it.
        /// </summary>
        private string _stTextlistName;
        private string _stTextID;
        private string _stDefaultText;
        private string _stLocalizedText;

        /// <summary>
        /// Initializes a new instance of the <see cref="FullyQualifiedTextlistRow"/> class.
        /// </summary>
        /// <param name="stTextID">The text ID.</param>
        /// <param name="stDefaultText">The default text.</param>
        internal FullyQualifiedTextlistRow(string stTextID, string stDefaultText)
            : this(stTextID, stDefaultText, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FullyQualifiedTextlistRow"/> class.
        /// </summary>
        /// <param name="stTextID">The text ID.</param>
        /// <param name="stDefaultText">The default text.</param>
        /// <param name="stLocalizedText">The language specific text.</param>
        internal FullyQualifiedTextlistRow(string stTextID, string stDefaultText, string stLocalizedText)
        {
            // The two-argument constructor passes null here, so LocalizedText is null for rows
            // that only carry a default text.
            _stTextID = stTextID;
            _stDefaultText = stDefaultText;
            _stLocalizedText = stLocalizedText;
        }

        /// <summary>
        /// The textlist name
        /// </summary>
        internal string TextlistName
        {
            get
            {
                return _stTextlistName;
            }

            set
            {
                _stTextlistName = value;
            }
        }

        /// <summary>
        /// The text ID
        /// </summary>
        internal string TextID
        {
            get
            {
                return _stTextID;
            }
        }

        /// <summary>
        /// The default text
        /// </summary>
        internal string DefaultText
        {
            get
            {
                return _stDefaultText;
            }
        }

        /// <summary>
        /// The language specific text
        /// </summary>
        internal string LocalizedText
        {
            get
            {
                return _stLocalizedText;
            }
        }

        /// <summary>
        /// The fully qualified name of text ID
        /// </summary>
        internal string FullyQualifiedName
        {
            // Joins the textlist name and text ID with a tab, for example "ControlTexts" and "Id1"
            // give "ControlTexts\tId1". While TextlistName is null, the interpolation yields just
            // "\tId1".
            get { return $"{TextlistName}\t{TextID}"; }
        }
    }

    /// <summary>
    /// Generates a textlist csv file including all text
    /// </summary>
    [TypeGuid("{60D653EB-4AA4-42C6-9BCC-36D9CB315F0C}")]
    public sealed class TextlistExporter : ITextlistExporter
    {
        /// <summary>
        /// Names of the option values kept under the sub key that OptionKey opens.
        /// </summary>
        private static readonly string EXPORT_PATH = "LastTextlistExportPath";

        private static readonly string DEFAULT_LANGUAGE = "DefaultLanguage";

        private static readonly string EXPORT_LOCALIZATION = "ExportLocalization";

        private static readonly string SUB_KEY = "{F9E83F32-693B-4E38-9B40-08CDB63192DF}";

        /// <summary>
        /// Gets the language exporter whose export failed, if any.
        /// </summary>
        internal ILanguageExporter LanguageExporterWithErrors { get; private set; }

        /// <summary>
        /// Gets or sets the last export path.
        /// </summary>
        internal static string LastExportPath
        {
            get
            {
                // Only a stored value of type string counts; otherwise the getter returns an empty
                // string.
                if (OptionKey.HasValue(EXPORT_PATH, typeof(string)))
                {
                    return (string)OptionKey[EXPORT_PATH];
                }

                return string.Empty;
            }
            set
            {
                OptionKey[EXPORT_PATH] = value;
            }
        }

        /// <summary>
        /// Gets or sets the default language.
        /// </summary>
        internal static string DefaultLanguage
        {
            get
            {
                if (OptionKey.HasValue(DEFAULT_LANGUAGE, typeof(string)))
                {
                    return (string)OptionKey[DEFAULT_LANGUAGE];
                }

                // Falls back to "en-US" when no string value is stored.
                return "en-US";
            }
            set
            {
                OptionKey[DEFAULT_LANGUAGE] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether localization will be exported.
        /// </summary>
        internal static bool ExportLocalization
        {
            get
            {
                // With no stored bool the getter returns true, so localization export is on by
                // default.
                bool hasValue = OptionKey.HasValue(EXPORT_LOCALIZATION, typeof(bool));
                return !hasValue || (bool)OptionKey[EXPORT_LOCALIZATION];
            }
            set
            {
                OptionKey[EXPORT_LOCALIZATION] = value;
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                // Each access fetches the root key and calls CreateSubKey again; nothing is
                // cached, so every getter and setter above goes through this lookup.
                return VisualElemRepository.APEnvironment.OptionStorage.GetRootKey(OptionRoot.DOCUMENTS_AND_SETTINGS)
                                                          .CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Start the export
        /// </summary>
        /// <param name="messageConsumer">The message consumer</param>
        /// <param name="profile">The profile</param>
        /// <param name="stPath">The directory path to export to</param>
        /// <param name="bExportLocalization">If <c>true</c> export language texts else don't</param>
        /// <param name="stDefaultLanguage">The default language</param>
        /// <returns><c>true</c> if export successfully; otherwise, <c>false</c>.</returns>
        public bool Export(
            IMessageConsumer messageConsumer,
            IVisualizationProfile profile,
            string stPath,
            bool bExportLocalization,
            string stDefaultLanguage)
        {
            // Becomes false only when an exporter's Export returns false. Paths that export
            // nothing, such as a missing repository or no library IDs, leave it true.
            bool bRetVal = true;

            if (messageConsumer == null)
            {
                throw new ArgumentNullException(
                    $"{nameof(ITextlistExporter)}.Export needs a valid {nameof(IMessageConsumer)} instance");
            }

            // Only the concrete VisualizationProfile type gives access to the repository content;
            // any other implementation ends in a fatal error message and nothing is exported.
            VisualizationProfile visuProfile = profile as VisualizationProfile;

            if (visuProfile == null)
            {
                messageConsumer.ProcessMessage(
                    $"profile is no instance of {nameof(VisualizationProfile)}",
                    Severity.FatalError);
            }
            else
            {
                // If the repository content is not a RepositoryContent, nothing is exported.
                RepositoryContent visuRepository = visuProfile.RepositoryProfileInternal.Content as RepositoryContent;
                if (visuRepository != null)
                {
                    PersistantTextsTable persistantTexts = visuRepository.PersistantTexts;

                    ICollection allLibIDs = persistantTexts.GetLibraryIDs();
                    if (allLibIDs != null)
                    {
                        // Maps each language name to one accumulating exporter shared by all
                        // textlists, so each language is exported once for all textlists together.
                        Dictionary<string, AccumulatingTextlistExporter> allLanguages =
                            new Dictionary<string, AccumulatingTextlistExporter>();

                        foreach (object textlistIDAsObj in allLibIDs)
                        {
                            // Library IDs that are not strings are skipped without a message.
                            string textlistID = textlistIDAsObj as string;

                            if (textlistID != null)
                            {
                                PersistantTextListObjects persistantTextlist = null;

                                if (persistantTexts.TryGetValue(textlistID, out persistantTextlist))
                                {
                                    // Passing null as the language fetches the default texts. The
                                    // matching exporter is created with a null language.
                                    ICollection<FullyQualifiedTextlistRow> allTexts
                                        = persistantTextlist.GetAllTexts(null);

                                    ILanguageExporter textExporter =
                                        LanguageExporterFactory.CreateInstance(
                                            textlistID,
                                            null,
                                            stDefaultLanguage,
                                            allTexts);

                                    // Default texts are written at once, one export per textlist.
                                    // On failure, the exporter is recorded and the loop ends,
                                    // which skips the remaining textlists and all language
                                    // exports.
                                    bRetVal = textExporter.Export(stPath);
                                    if (!bRetVal)
                                    {
                                        LanguageExporterWithErrors = textExporter;
                                        break;
                                    }

                                    // Language texts are not written here. Each per-language
                                    // exporter is only collected into the accumulator for its
                                    // language.
                                    if (bExportLocalization)
                                    {
                                        foreach (string language in persistantTextlist.GetLanguages())
                                        {
                                            allTexts = persistantTextlist.GetAllTexts(language);

                                            textExporter =
                                                LanguageExporterFactory.CreateInstance(
                                                    textlistID,
                                                    language,
                                                    stDefaultLanguage,
                                                    allTexts);

                                            AccumulatingTextlistExporter accumulatedExporter = null;

                                            // The first textlist that has a language creates its
                                            // accumulator, and later textlists add to it. For
                                            // example, if textlists A and B both contain "de", one
                                            // "de" accumulator ends up holding two exporters.
                                            if (!allLanguages.TryGetValue(language, out accumulatedExporter))
                                            {
                                                accumulatedExporter = new AccumulatingTextlistExporter(
                                                    language,
                                                    stDefaultLanguage);
                                                allLanguages.Add(language, accumulatedExporter);
                                            }

                                            accumulatedExporter.AddLanguageExporter(textExporter);
                                        }
                                    }
                                }
                            }
                        }

                        // The accumulated language exports run only when every default export
                        // succeeded.
                        if (bRetVal)
                        {
                            // Accumulators come out in dictionary order. The first one that fails
                            // stops the rest and is recorded like a failed default export.
                            foreach (AccumulatingTextlistExporter textExporter in allLanguages.Values)
                            {
                                // An accumulator whose language is the literal "<Default>" is
                                // never exported.
                                if (!"<Default>".Equals(textExporter.Language))
                                {
                                    bRetVal = textExporter.Export(stPath);
                                    if (!bRetVal)
                                    {
                                        LanguageExporterWithErrors = textExporter;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The consumer gets one summary message, information on success and error otherwise,
            // matching the returned value.
            if (bRetVal)
            {
                messageConsumer.ProcessMessage(Strings.LocalizationExportOk_Message, Severity.Information);
            }
            else
            {
                messageConsumer.ProcessMessage(Strings.LocalizationExportError_Message, Severity.Error);
            }

            return bRetVal;
        }
    }
}
