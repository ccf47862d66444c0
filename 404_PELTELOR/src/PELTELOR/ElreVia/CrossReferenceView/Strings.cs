/*
 * Exposes the cross-reference view's texts as static properties, each reading one key from the
 * embedded Strings resources at the moment it is read. All of them share one lazily created
 * ResourceManager and the Culture override, so setting Culture changes the language of every text
 * read afterwards, while texts already fetched keep their old language.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// The view's texts (Strings.resx, written from the names its callers read; no part holds the designer or its
    /// resources).
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Stays null until the first ResourceManager read, then keeps that one instance for the
        /// rest of the process.
        /// </summary>
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the namespace-qualified name of the embedded resource
                // file; a mismatch surfaces as a MissingManifestResourceException when a text is
                // first read, not here.
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.CrossReferenceView.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null unless set; a null culture makes GetString use the current thread's UI culture, and
        /// lookup falls back from a specific culture to its parent and then to the neutral
        /// resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string Access
        {
            // Keys are case-sensitive by default and written as literals, so renaming a property
            // leaves its key unchanged, while editing a literal needs a matching resource entry.
            get { return ResourceManager.GetString("Access", Culture); }
        }

        internal static string Address
        {
            // A key absent from otherwise loaded resources yields null rather than an exception,
            // so callers receive null text.
            get { return ResourceManager.GetString("Address", Culture); }
        }

        internal static string BrowseCallTreeCommandDescription
        {
            // Command names and descriptions are separate keys, each fetched by its own lookup.
            get { return ResourceManager.GetString("BrowseCallTreeCommandDescription", Culture); }
        }

        internal static string BrowseCallTreeCommandName
        {
            get { return ResourceManager.GetString("BrowseCallTreeCommandName", Culture); }
        }

        internal static string BrowseCrossReferencesCommandDescription
        {
            get { return ResourceManager.GetString("BrowseCrossReferencesCommandDescription", Culture); }
        }

        internal static string BrowseCrossReferencesCommandName
        {
            get { return ResourceManager.GetString("BrowseCrossReferencesCommandName", Culture); }
        }

        /// <summary>
        /// Template texts are returned exactly as stored, with no formatting applied here.
        /// </summary>
        internal static string BrowseCrossReferencesCommandTemplate
        {
            get { return ResourceManager.GetString("BrowseCrossReferencesCommandTemplate", Culture); }
        }

        internal static string BrowseDeclarationCrossReferencesCommandDescription
        {
            get { return ResourceManager.GetString("BrowseDeclarationCrossReferencesCommandDescription", Culture); }
        }

        internal static string BrowseDeclarationCrossReferencesCommandName
        {
            get { return ResourceManager.GetString("BrowseDeclarationCrossReferencesCommandName", Culture); }
        }

        /// <summary>
        /// No description property accompanies this global command name, unlike the other browse
        /// commands.
        /// </summary>
        internal static string BrowseGlobalCrossReferencesCommandName
        {
            get { return ResourceManager.GetString("BrowseGlobalCrossReferencesCommandName", Culture); }
        }

        internal static string BrowseGlobalCrossReferencesCommandTemplate
        {
            get { return ResourceManager.GetString("BrowseGlobalCrossReferencesCommandTemplate", Culture); }
        }

        /// <summary>
        /// CallTree, Callees and Callers are separate keys, so each can be translated
        /// independently.
        /// </summary>
        internal static string CallTree
        {
            get { return ResourceManager.GetString("CallTree", Culture); }
        }

        /// <summary>
        /// The factory texts come as a name and a description for the call tree and for the cross
        /// references.
        /// </summary>
        internal static string CallTreeViewFactoryDescription
        {
            get { return ResourceManager.GetString("CallTreeViewFactoryDescription", Culture); }
        }

        internal static string CallTreeViewFactoryName
        {
            get { return ResourceManager.GetString("CallTreeViewFactoryName", Culture); }
        }

        /// <summary>
        /// Nothing is cached in this class beyond the ResourceManager itself, which keeps its own
        /// resource sets per culture.
        /// </summary>
        internal static string Callees
        {
            get { return ResourceManager.GetString("Callees", Culture); }
        }

        internal static string Callers
        {
            get { return ResourceManager.GetString("Callers", Culture); }
        }

        internal static string Comment
        {
            get { return ResourceManager.GetString("Comment", Culture); }
        }

        internal static string Context
        {
            get { return ResourceManager.GetString("Context", Culture); }
        }

        internal static string CrossRefPrintCaptionString
        {
            get { return ResourceManager.GetString("CrossRefPrintCaptionString", Culture); }
        }

        internal static string CrossRefPrintCaptionVar
        {
            get { return ResourceManager.GetString("CrossRefPrintCaptionVar", Culture); }
        }

        internal static string CrossRefViewFactoryDescription
        {
            get { return ResourceManager.GetString("CrossRefViewFactoryDescription", Culture); }
        }

        internal static string CrossRefViewFactoryName
        {
            get { return ResourceManager.GetString("CrossRefViewFactoryName", Culture); }
        }

        internal static string CrossReferences
        {
            get { return ResourceManager.GetString("CrossReferences", Culture); }
        }

        /// <summary>
        /// The Filter and MenuCommand groups share the suffixes Access, Address, Context, Object,
        /// POU, Symbol, Type and Variable, yet each reads its own key.
        /// </summary>
        internal static string FilterAccess
        {
            get { return ResourceManager.GetString("FilterAccess", Culture); }
        }

        internal static string FilterAddress
        {
            get { return ResourceManager.GetString("FilterAddress", Culture); }
        }

        internal static string FilterContext
        {
            get { return ResourceManager.GetString("FilterContext", Culture); }
        }

        /// <summary>
        /// FilterDisabled has no MenuCommand counterpart, just as MenuCommandAll and
        /// MenuCommandNone have no Filter one.
        /// </summary>
        internal static string FilterDisabled
        {
            get { return ResourceManager.GetString("FilterDisabled", Culture); }
        }

        internal static string FilterObject
        {
            get { return ResourceManager.GetString("FilterObject", Culture); }
        }

        internal static string FilterPOU
        {
            get { return ResourceManager.GetString("FilterPOU", Culture); }
        }

        internal static string FilterSymbol
        {
            get { return ResourceManager.GetString("FilterSymbol", Culture); }
        }

        internal static string FilterTextBoxHint
        {
            get { return ResourceManager.GetString("FilterTextBoxHint", Culture); }
        }

        internal static string FilterType
        {
            get { return ResourceManager.GetString("FilterType", Culture); }
        }

        internal static string FilterVariable
        {
            get { return ResourceManager.GetString("FilterVariable", Culture); }
        }

        /// <summary>
        /// The three internal error keys differ only in suffix, and
        /// InternalErrorInCallTree_TypeNotFound keeps its underscore in the key.
        /// </summary>
        internal static string InternalError
        {
            get { return ResourceManager.GetString("InternalError", Culture); }
        }

        internal static string InternalErrorInCallTree
        {
            get { return ResourceManager.GetString("InternalErrorInCallTree", Culture); }
        }

        internal static string InternalErrorInCallTree_TypeNotFound
        {
            get { return ResourceManager.GetString("InternalErrorInCallTree_TypeNotFound", Culture); }
        }

        internal static string Location
        {
            get { return ResourceManager.GetString("Location", Culture); }
        }

        /// <summary>
        /// Property name and key share this exact spelling; a renamed property must still pass this
        /// literal to find the text.
        /// </summary>
        internal static string MenuCommadShowSourcePosition
        {
            get { return ResourceManager.GetString("MenuCommadShowSourcePosition", Culture); }
        }

        internal static string MenuCommandAccess
        {
            get { return ResourceManager.GetString("MenuCommandAccess", Culture); }
        }

        internal static string MenuCommandAddress
        {
            get { return ResourceManager.GetString("MenuCommandAddress", Culture); }
        }

        internal static string MenuCommandAll
        {
            get { return ResourceManager.GetString("MenuCommandAll", Culture); }
        }

        internal static string MenuCommandCollapseAll
        {
            get { return ResourceManager.GetString("MenuCommandCollapseAll", Culture); }
        }

        internal static string MenuCommandContext
        {
            get { return ResourceManager.GetString("MenuCommandContext", Culture); }
        }

        internal static string MenuCommandExpandAll
        {
            get { return ResourceManager.GetString("MenuCommandExpandAll", Culture); }
        }

        internal static string MenuCommandFilterCurrentSymbol
        {
            get { return ResourceManager.GetString("MenuCommandFilterCurrentSymbol", Culture); }
        }

        internal static string MenuCommandNone
        {
            get { return ResourceManager.GetString("MenuCommandNone", Culture); }
        }

        internal static string MenuCommandObject
        {
            get { return ResourceManager.GetString("MenuCommandObject", Culture); }
        }

        internal static string MenuCommandPOU
        {
            get { return ResourceManager.GetString("MenuCommandPOU", Culture); }
        }

        internal static string MenuCommandSetAsNewRoot
        {
            get { return ResourceManager.GetString("MenuCommandSetAsNewRoot", Culture); }
        }

        internal static string MenuCommandSymbol
        {
            get { return ResourceManager.GetString("MenuCommandSymbol", Culture); }
        }

        internal static string MenuCommandType
        {
            get { return ResourceManager.GetString("MenuCommandType", Culture); }
        }

        internal static string MenuCommandVariable
        {
            get { return ResourceManager.GetString("MenuCommandVariable", Culture); }
        }

        /// <summary>
        /// Inside Strings the simple names Name, Object and Type resolve to these properties, so
        /// System types of the same names need qualifying in code added here.
        /// </summary>
        internal static string Name
        {
            get { return ResourceManager.GetString("Name", Culture); }
        }

        internal static string Object
        {
            get { return ResourceManager.GetString("Object", Culture); }
        }

        internal static string POU
        {
            get { return ResourceManager.GetString("POU", Culture); }
        }

        /// <summary>
        /// Print caption texts follow, each read per access with the current Culture.
        /// </summary>
        internal static string PrintCaptionInteractivePOU
        {
            get { return ResourceManager.GetString("PrintCaptionInteractivePOU", Culture); }
        }

        internal static string PrintCaptionInteractiveVarInPOU
        {
            get { return ResourceManager.GetString("PrintCaptionInteractiveVarInPOU", Culture); }
        }

        internal static string PrintPOUCaptionString
        {
            get { return ResourceManager.GetString("PrintPOUCaptionString", Culture); }
        }

        /// <summary>
        /// Read each time it is shown, so a Culture change during a long operation applies from the
        /// next read.
        /// </summary>
        internal static string ProgressCollectingCrossReferences
        {
            get { return ResourceManager.GetString("ProgressCollectingCrossReferences", Culture); }
        }

        internal static string Type
        {
            get { return ResourceManager.GetString("Type", Culture); }
        }

        internal static string Variable
        {
            // Last entry; a new text is added as another property reading its own key in the same
            // way.
            get { return ResourceManager.GetString("Variable", Culture); }
        }
    }
}
