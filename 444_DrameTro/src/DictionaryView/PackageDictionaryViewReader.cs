/*
 * Builds a PackageDictionaryView from an XML view file. Read loads the document and collects the
 * cultures that have translated strings. It then resolves the packages label and turns each typed
 * Content element under Packages into a top-level view node, reading its nested Node elements
 * recursively. GetText resolves localized labels from the document's Strings section and falls
 * back to the key itself when no translation exists. Each Include element's Module pattern is
 * registered both on its view node and on the view. The loaded document and the culture list are
 * passed down the recursion rather than kept in fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace DrameTro.DictionaryView
{
    public static class PackageDictionaryViewReader
    {
        private const string PackageDirectoryViewNode = "PackageDictionaryView";
        private const string PackagesNode = "Packages";
        private const string ContentNode = "Content";
        private const string NodeNode = "Node";
        private const string IncludeNode = "Include";
        private const string TextAttribute = "Text";
        private const string TypeAttribute = "Type";
        private const string ModuleAttribute = "Module";

        public static PackageDictionaryView Read(FileInfo viewFile, string rootNodeName, CultureInfo uiCulture)
        {
            PackageDictionaryView packageDictionaryView = new PackageDictionaryView(rootNodeName, uiCulture);

            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities referenced by
            // the file.
            doc.XmlResolver = null;
            doc.Load(viewFile.FullName);
            // A missing or differently named root gives an empty view that holds only the root
            // name and UI culture; Load itself still throws on a missing file or malformed XML.
            if (doc.DocumentElement == null || doc.DocumentElement.Name != PackageDirectoryViewNode)
                return packageDictionaryView;

            // Cultures must be known before any node is built, because CreateViewNode stores one
            // text per culture.
            packageDictionaryView.Cultures = SearchCultures(doc);

            // The indexer returns the first child element named Packages; any further Packages
            // elements are ignored.
            XmlElement packagesElement = doc.DocumentElement[PackagesNode];
            if (packagesElement == null)
                return packageDictionaryView;

            // An empty or absent Text attribute leaves PackagesNodeText as the constructor set it.
            string packagesText = packagesElement.GetAttribute(TextAttribute);
            if (!string.IsNullOrEmpty(packagesText))
            {
                packageDictionaryView.PackagesNodeText = GetText(doc, packagesText, uiCulture);
            }

            XmlNodeList contentNodes = packagesElement.SelectNodes(ContentNode);
            if (contentNodes == null || contentNodes.Count == 0)
                return packageDictionaryView;

            foreach (XmlNode node in contentNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null)
                {
                    string contentType = element.GetAttribute(TypeAttribute);
                    // A Content element without a Type is skipped together with every Node nested
                    // inside it.
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        // The cultures are materialized into a list because CreateViewNode and
                        // ReadNodes take an IList.
                        var cultures = packageDictionaryView.Cultures.ToList();
                        var viewNode = CreateViewNode(doc, element, contentType, uiCulture, cultures);
                        // The content node is added to the view before its children are read, so
                        // the tree is built top-down.
                        packageDictionaryView.AddContentViewNode(viewNode);
                        ReadNodes(packageDictionaryView, doc, element, viewNode, uiCulture, cultures);
                    }
                }
            }

            return packageDictionaryView;
        }

        private static IEnumerable<CultureInfo> SearchCultures(XmlDocument doc)
        {
            List<CultureInfo> cultures = new List<CultureInfo>();
            if (doc.DocumentElement == null)
                return cultures;
            // Only lang attributes on Text children of String elements count as cultures.
            XmlNodeList stringNodes = doc.DocumentElement.SelectNodes("Strings/String/Text");
            if (stringNodes != null && stringNodes.Count > 0)
            {
                foreach (object o in stringNodes)
                {
                    XmlElement stringElement = o as XmlElement;
                    if (stringElement != null)
                    {
                        string lang = stringElement.GetAttribute("lang");
                        if (!string.IsNullOrEmpty(lang))
                        {
                            // Invalid culture names make the CultureInfo constructor throw and are
                            // skipped silently; Contains uses CultureInfo equality, so a lang such
                            // as de-DE that appears on many strings is added once.
                            try
                            {
                                CultureInfo culture = new CultureInfo(lang);
                                if (!cultures.Contains(culture))
                                    cultures.Add(culture);
                            }
                            catch { }
                        }
                    }
                }
            }
            // The invariant culture is always appended last, so every view node also stores an
            // invariant text, which ViewNode.GetText uses as its fallback.
            cultures.Add(CultureInfo.InvariantCulture);
            return cultures;
        }

        /// <summary>
        /// Looks up a label by key: for key "Tools" and a String element with Text="Tools"
        /// containing a Text child with lang="de-DE", asking for de-DE returns that child's inner
        /// text, while fr-FR returns "Tools" unchanged. Invariant culture has an empty Name and
        /// GetAttribute returns an empty string for a missing attribute, so the invariant lookup
        /// matches a Text child with no lang.
        /// </summary>
        private static string GetText(XmlDocument doc, string text, CultureInfo culture)
        {
            if (doc.DocumentElement == null)
                return text;
            if (string.IsNullOrEmpty(text))
                return text;
            XmlNodeList stringNodes = doc.DocumentElement.SelectNodes("Strings/String");
            if (stringNodes == null)
                return text;
            List<XmlElement> foundNodes = new List<XmlElement>();
            foreach (XmlNode stringNode in stringNodes)
            {
                XmlElement stringElement = stringNode as XmlElement;
                // Every String element carrying the key contributes its Text children in document
                // order, so when two define the same lang the first one wins.
                if (stringElement != null && stringElement.GetAttribute("Text") == text)
                    foundNodes.AddRange(stringElement.SelectNodes("Text").OfType<XmlElement>());
            }
            if (foundNodes.Count == 0)
                return text;

            foreach (XmlElement xmlElement in foundNodes)
            {
                // Culture names are compared ignoring case, so lang="DE-de" still matches de-DE.
                if (string.Compare(xmlElement.GetAttribute("lang"), culture.Name, StringComparison.OrdinalIgnoreCase) == 0)
                    return xmlElement.InnerText;
            }
            return text;
        }

        /// <summary>
        /// Name uses the UI-culture text, while SetText stores a separate text for each known
        /// culture, including invariant.
        /// </summary>
        private static ViewNode CreateViewNode(XmlDocument doc, XmlElement node, string contentType, CultureInfo uiCulture, IList<CultureInfo> cultures)
        {
            string text = node.GetAttribute(TextAttribute);
            ViewNode viewNode = new ViewNode
            {
                Name = GetText(doc, text, uiCulture),
                ContentType = contentType
            };
            foreach (CultureInfo culture in cultures)
            {
                string currentText = GetText(doc, text, culture);
                viewNode.SetText(culture, currentText);
            }
            return viewNode;
        }

        /// <summary>
        /// Walks Node children depth-first, so the view tree mirrors the XML nesting, and each
        /// created node is attached to parentNode before its own descendants are read.
        /// </summary>
        private static void ReadNodes(PackageDictionaryView packageDictionaryView, XmlDocument doc, XmlElement element, ViewNode parentNode, CultureInfo uiCulture, IList<CultureInfo> cultures)
        {
            XmlNodeList nodeNodes = element.SelectNodes(NodeNode);
            if (nodeNodes == null || nodeNodes.Count == 0)
                return;

            foreach (XmlElement nodeElement in nodeNodes)
            {
                // Nested nodes get a null ContentType; only top-level Content nodes carry a type.
                ViewNode viewNode = CreateViewNode(doc, nodeElement, null, uiCulture, cultures);
                parentNode.AddViewNode(viewNode);

                XmlNodeList includeNodes = nodeElement.SelectNodes(IncludeNode);
                if (includeNodes != null && includeNodes.Count > 0)
                {
                    foreach (object o in includeNodes)
                    {
                        // Selecting by element name returns only elements, so this cast holds; an
                        // Include without a Module attribute is ignored.
                        string includePattern = ((XmlElement)o).GetAttribute(ModuleAttribute);
                        if (!string.IsNullOrEmpty(includePattern))
                        {
                            viewNode.AddIncludePattern(includePattern);
                            // The pattern is registered on the view as well as on the node,
                            // letting the view map a module pattern back to its node.
                            packageDictionaryView.AddIncludePattern(includePattern, viewNode);
                        }
                    }
                }

                ReadNodes(packageDictionaryView, doc, nodeElement, viewNode, uiCulture, cultures);
            }
        }
    }
}
