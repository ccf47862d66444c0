using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Lanrovel.Engineering.PackageDictionaries.DictionaryView
{
    /// <summary>
    ///     Reads a package dictionary view.
    /// </summary>
    public static class PackageDictionaryViewReader
    {
        #region Public Methods

        /// <summary>
        ///     Reads the specified view file.
        /// </summary>
        /// <param name="viewFile">The view file.</param>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <param name="uiCulture">The ui culture, used in the package editor ui.</param>
        /// <returns>
        ///     The package dictionary view read from the file.
        /// </returns>
        public static PackageDictionaryView Read(FileInfo viewFile, string rootNodeName, CultureInfo uiCulture)
        {
            var view = new PackageDictionaryView(rootNodeName, uiCulture);

            var doc = new XmlDocument();
            // A null resolver stops the document from loading external DTDs or entities while
            // parsing the view file.
            doc.XmlResolver = null;
            doc.Load(viewFile.FullName);
            // A file with another root element gives a view with no content nodes and not an
            // error. An unreadable or malformed file throws from Load.
            if (doc.DocumentElement == null || doc.DocumentElement.Name != PackageDirectoryViewNode)
            {
                return view;
            }

            // Cultures are read before any node is created, because every node gets a text for
            // each of these cultures.
            view.Cultures = SearchCultures(doc);

            XmlElement packagesNode = doc.DocumentElement[PackagesNode];
            if (packagesNode == null)
            {
                return view;
            }

            string packagesNodeText = packagesNode.GetAttribute(TextAttribute);
            if (!string.IsNullOrEmpty(packagesNodeText))
            {
                // The Text attribute is a string key that is looked up in the Strings table. It
                // only replaces the root name given by the caller when the attribute is present.
                view.PackagesNodeText = GetText(doc, packagesNodeText, uiCulture);
            }

            XmlNodeList contentNodes = packagesNode.SelectNodes(ContentNode);
            if (contentNodes == null || contentNodes.Count == 0)
            {
                return view;
            }

            foreach (var n in contentNodes)
            {
                var contentNode = n as XmlElement;
                if (contentNode != null)
                {
                    string contentType = contentNode.GetAttribute(TypeAttribute);
                    // Content elements without a Type are skipped together with their child nodes.
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        // One list copy is shared by all nodes created under this content element.
                        List<CultureInfo> allCultures = view.Cultures.ToList();
                        ViewNode viewNode = CreateViewNode(
                            doc,
                            contentNode,
                            contentType,
                            uiCulture,
                            allCultures);
                        view.AddContentViewNode(viewNode);
                        ReadNodes(view, doc, contentNode, viewNode, uiCulture, allCultures);
                    }
                }
            }

            return view;
        }
        #endregion

        #region Methodes

        /// <summary>
        ///     Searches the cultures in the xml document.
        /// </summary>
        /// <param name="doc">The xml document.</param>
        /// <returns>
        ///     The cultures found in the File.
        /// </returns>
        private static IEnumerable<CultureInfo> SearchCultures(XmlDocument doc)
        {
            var cultures = new List<CultureInfo>();
            if (doc.DocumentElement == null)
            {
                return cultures;
            }

            XmlNodeList textNodes = doc.DocumentElement.SelectNodes("Strings/String/Text");
            if (textNodes != null && textNodes.Count > 0)
            {
                foreach (var n in textNodes)
                {
                    var textNode = n as XmlElement;
                    if (textNode != null)
                    {
                        string langAttribute = textNode.GetAttribute("lang");
                        if (!string.IsNullOrEmpty(langAttribute))
                        {
                            // Unknown lang values throw in the CultureInfo constructor and are
                            // ignored, so one bad entry does not stop the file from loading.
                            try
                            {
                                var culture = new CultureInfo(langAttribute);
                                // CultureInfo equality removes duplicates when the same language
                                // appears in several strings.
                                if (!cultures.Contains(culture))
                                {
                                    cultures.Add(culture);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            // The invariant culture is always added last, even when the file has no strings, so
            // every node gets an invariant text used as fallback by ViewNode.GetText.
            cultures.Add(CultureInfo.InvariantCulture);
            return cultures;
        }

        /// <summary>
        ///     Gets the text.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="text">The text.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     The culture-specific text.
        /// </returns>
        private static string GetText(XmlDocument doc, string text, CultureInfo culture)
        {
            if (doc.DocumentElement == null)
            {
                return text;
            }

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            XmlNodeList nodes = doc.DocumentElement.SelectNodes("Strings/String/Text");
            if (nodes == null || nodes.Count == 0)
            {
                return text;
            }

            // Only Text elements whose parent String has a matching Text key count. The first one
            // whose lang matches the culture name, ignoring case, wins.
            foreach (XmlElement node in nodes)
            {
                var stringNode = node.ParentNode as XmlElement;
                if (stringNode == null || stringNode.GetAttribute(TextAttribute) != text)
                {
                    continue;
                }

                // Only exact culture names match. A lookup for "de-DE" does not fall back to a
                // "de" entry, and returns the key itself.
                if (string.Compare(node.GetAttribute("lang"), culture.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return node.InnerText;
                }
            }

            // When no translation exists, the key is returned unchanged and becomes the shown
            // text.
            return text;
        }

        /// <summary>
        /// Creates the view node.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="node">The node.</param>
        /// <param name="contentType">Type of the content.</param>
        /// <param name="uiCulture">The ui culture.</param>
        /// <param name="cultures">The cultures.</param>
        /// <returns>The view node.</returns>
        private static ViewNode CreateViewNode(
            XmlDocument doc,
            XmlElement node,
            string contentType,
            CultureInfo uiCulture,
            IList<CultureInfo> cultures)
        {
            string textId = node.GetAttribute(TextAttribute);

            // Name holds the UI culture text. For the invariant culture, GetText compares lang
            // with an empty name, so an invariant Text needs an empty lang to match.
            var viewNode = new ViewNode { Name = GetText(doc, textId, uiCulture), ContentType = contentType };
            foreach (CultureInfo culture in cultures)
            {
                string cultureText = GetText(doc, textId, culture);
                viewNode.SetText(culture, cultureText);
            }

            return viewNode;
        }

        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1314:TypeParameterNamesMustBeginWithT", Justification
            = "Reviewed. Suppression is OK here.")]
        private static void ReadNodes(
            PackageDictionaryView packageDictionaryView,
            XmlDocument doc,
            XmlElement element,
            ViewNode parentNode,
            CultureInfo uiCulture,
            IList<CultureInfo> cultures)
        {
            // Only direct Node children are selected. The recursion below builds deeper levels, so
            // the tree matches the XML nesting.
            XmlNodeList nodes = element.SelectNodes(NodeNode);
            if (nodes == null || nodes.Count == 0)
            {
                return;
            }

            foreach (XmlElement node in nodes)
            {
                // Nodes from the file get no content type, so GetViewNodesPath climbs through them
                // to their Content ancestor.
                ViewNode viewNode = CreateViewNode(doc, node, null, uiCulture, cultures);
                parentNode.AddViewNode(viewNode);
                XmlNodeList includeNodes = node.SelectNodes(IncludeNode);
                if (includeNodes != null && includeNodes.Count > 0)
                {
                    foreach (var n in includeNodes)
                    {
                        // The cast needs the selected Include nodes to be elements, which the
                        // element name selection gives.
                        string includePattern = ((XmlElement)n).GetAttribute(ModuleAttribute);
                        if (!string.IsNullOrEmpty(includePattern))
                        {
                            // The pattern is stored twice: on the node for display and in the
                            // view's lookup table, which keeps only the first node per pattern.
                            viewNode.AddIncludePattern(includePattern);
                            packageDictionaryView.AddIncludePattern(includePattern, viewNode);
                        }
                    }
                }

                ReadNodes(packageDictionaryView, doc, node, viewNode, uiCulture, cultures);
            }
        }
        #endregion

        #region Constants

        /// <summary>
        /// The name of the document element.
        /// </summary>
        private const string PackageDirectoryViewNode = "PackageDictionaryView";

        /// <summary>
        /// The name of the packages node.
        /// </summary>
        private const string PackagesNode = "Packages";

        /// <summary>
        /// The name of the conztent type node.
        /// </summary>
        private const string ContentNode = "Content";

        /// <summary>
        /// The name of a view node.
        /// </summary>
        private const string NodeNode = "Node";

        /// <summary>
        /// The name of the include node definition in a view node.
        /// </summary>
        private const string IncludeNode = "Include";

        /// <summary>
        /// The name of the Text attribute.
        /// </summary>
        private const string TextAttribute = "Text";

        /// <summary>
        /// The name of the Type attrivute.
        /// </summary>
        private const string TypeAttribute = "Type";

        /// <summary>
        /// The name of the Module attribute.
        /// </summary>
        private const string ModuleAttribute = "Module";
        #endregion
    }
}
