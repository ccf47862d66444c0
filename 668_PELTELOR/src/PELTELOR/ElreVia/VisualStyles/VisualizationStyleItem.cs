using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;
using _3S.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Extension item for a visualization style
    /// </summary>
    class VisualizationStyleItem : IItem3
    {
        #region instance members

        /// <summary>
        /// path object
        /// </summary>
        private IPath _path;

        /// <summary>
        /// helper object
        /// </summary>
        private IPackageManagerExtensionHelper _helper;
        
        /// <summary>
        /// display name of the contained style
        /// </summary>
        private string _stDisplayName;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a VisualizationStyleItem
        /// </summary>
        public VisualizationStyleItem(XmlElement element, IPackage4 package, IPackageManagerExtensionHelper helper)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // check allowed elements
            XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");

            // load path element
            XmlElement pathElement = XmlHelper.GetRequiredSingleElement(element, "Path");
            // The helper is used here before the field is assigned, so a null helper throws here.
            _path = helper.CreatePath(pathElement, package);
            _helper = helper;
        }

        #endregion

        #region IItem2 Members

        /// <summary>
        /// ItemKind.VisualizationStyle
        /// </summary>
        public ItemKind Kind
        {
            get
            {
                return ItemKind.VisualizationStyle;
            }
        }

        /// <summary>
        /// native text of kind
        /// </summary>
        public string NativeKindText
        {
            get
            {
                return "Visualization syle";
            }
        }

        /// <summary>
        /// localized texts of kind
        /// </summary>
        public IEnumerable<string> LocalizedKindTexts
        {
            get
            {
                // get supported cultures, and select the resource manager string for each corresponding culture.
                return from culture in _helper.EnumerateSupportedCultures()
                       select Resources.Strings.ResourceManager.GetString("VisualizationStyle", culture);
            }
        }

        #endregion

        #region IItem Members

        /// <summary>
        /// gets the kind text according to the current UI culture
        /// </summary>
        /// <returns></returns>
        public string GetKindText()
        {
            return PELTELOR.ElreVia.VisualStyles.Resources.Strings.VisualizationStyle;
        }
        
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Returns the online help keyword; null because this item does not provide one
        /// </summary>
        /// <returns>null</returns>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns the online help URL
        /// </summary>
        /// <returns>the URL</returns>
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_VisualizationStyle.htm";
        }

        #endregion

        #region IItem2 generic functions

        /// <summary>
        /// The ID of the content
        /// </summary>
        public string GetDataId(IPackageInstallationContext context)
        {
            // The style's display name serves as the identity, to match installed items against
            // package content.
            return DisplayName;
        }

        /// <summary>
        /// Gets the checksum
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>checksum</returns>
        public string GetSourceChecksum(IPackageInstallationContext context)
        {
            // we cannot do that for styles: to do a checksum calculation our regular style API needs a repository source
            // (e.g. to determine the extended path)
            // so we create a temp repository to overcome this restriction
            using (TempRepository temp = new TempRepository())
            {
                // Installs into a throwaway source, because checksum paths are only defined
                // relative to a repository source. Dispose removes the source and its files even
                // when the checksum throws.
                IVisualizationStyle vStyle = Repository.Singleton.InstallVisualizationStyle(temp.Repos, _path.ExtractedLocalPath);
                return GetStyleChecksum(temp.Repos, vStyle);
            }
        }

        private string GetStyleChecksum(IRepositorySource repos, IVisualizationStyle style)
        {
            // The checksum covers the whole directory containing the style file, not only the
            // file.
            string stDirectory = Path.GetDirectoryName(repos.GetFilePath(style.Identification));
            return _helper.CalculateDirectoryChecksum(stDirectory);
        }

        /// <summary>
        /// Gets the checksum
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>checksum</returns>
        public string GetTargetChecksum(IPackageInstallationContext context)
        {
            // calculate checksum for the folder of the installed item 
            IRepositorySource repos = Repository.Singleton.Sources[0];
            // The unchecked lookup is used so that an installed but invalid style still yields a
            // checksum. null means the style is not installed.
            IVisualizationStyle2 vStyle = Repository.Singleton.FindStyleUnchecked(DisplayName, repos);
            if (vStyle == null)
            {
                return null;
            }
            return GetStyleChecksum(repos, vStyle);
        }

        /// <summary>
        /// Creates the target for this item
        /// </summary>
        public void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Always installs into the first repository source.
            IRepositorySource repos = Repository.Singleton.Sources[0];
            Repository.Singleton.InstallVisualizationStyle(repos, _path.ExtractedLocalPath);
            bNeedRestart = false;
        }

        /// <summary>
        /// Overwrites the target for this item
        /// </summary>
        public void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Overwriting is a plain reinstall; no prior uninstall is done here.
            this.CreateTarget(context, out bNeedRestart);
        }

        /// <summary>
        /// Deletes the target for this item
        /// </summary>
        public void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            IRepositorySource repos = Repository.Singleton.Sources[0];
            IVisualizationStyle style = Repository.Singleton.FindStyle(DisplayName, repos);
            // Deleting an absent style is a no-op.
            if (style != null)
            {
                Repository.Singleton.UninstallVisualizationStyle(repos, style);
            }
            bNeedRestart = false;
        }

        /// <summary>
        /// The display name of the style
        /// </summary>
        private string DisplayName
        {
            get
            {
                // Loads the style from the extracted package path on first use and caches the
                // name. This needs the package already extracted.
                if (_stDisplayName == null)
                {
                    IVisualizationStyle style = Repository.Singleton.CreateVisualizationStyle(_path.ExtractedLocalPath);
                    _stDisplayName = style.Identification.DisplayName;
                }
                return _stDisplayName;
            }

        }

        #endregion

        #region IPackageManagerExtensionItem Members

        /// <summary>
        /// check whether elevated privileges are needed
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>true if elevated privileges are needed</returns>
        public bool RequiresElevation(IPackageInstallationContext context)
        {
            return false;
        }

        /// <summary>
        /// Creates the target for this item, including OptionProtection if needed
        /// </summary>
        public void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            CreateTarget(context, out bNeedRestart);
            bNeedOptionProtection = false;
        }

        /// <summary>
        /// Overwrites the target for this item, including OptionProtection if needed
        /// </summary>
        public void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            OverwriteTarget(context, out bNeedRestart);
            bNeedOptionProtection = false;
        }

        /// <summary>
        /// Deletes the target for this item, including OptionProtection if needed
        /// </summary>
        public void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart, out bool bNeedOptionProtection)
        {
            DeleteTarget(context, out bNeedRestart);
            bNeedOptionProtection = false;
        }

        #endregion

        /// <summary>
        /// Return the text for the data to be shown on the UI
        /// </summary>
        public string GetDataText()
        {
            return _path.ArchivePath;
        }

        #region inner class TempRepository

        /// <summary>
        /// temporary repository, mainly for the purpose of creating checksums of styles
        /// </summary>
        private class TempRepository : IDisposable
        {
            /// <summary>
            /// ctor
            /// </summary>
            public TempRepository()
            {
                // A fresh GUID folder under the temp path keeps concurrent temporary repositories
                // apart.
                string stTempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                // create repository source
                _repos = Repository.Singleton.Sources.AddRepositorySource("TemporaryStylesRepositorySource", stTempFolder, false);
            }

            /// <summary>
            /// the repository
            /// </summary>
            public IRepositorySource Repos
            {
                get
                {
                    return _repos;
                }
            }

            #region IDisposable Members

            /// <summary>
            /// remove temporary folder
            /// </summary>
            public void Dispose()
            {
                // delete repository source, and remove files
                Repository.Singleton.Sources.RemoveRepositorySource(_repos, true);
            }

            #endregion

            private IRepositorySource _repos;
        }

        #endregion

        #region inner class XmlHelper

        /// <summary>
        /// helper class for handling specific issues of XML processing
        /// </summary>
        private static class XmlHelper
        {

            #region internal methods
            /// <summary>
            /// check allowed elements
            /// </summary>
            /// <param name="element">element</param>
            /// <param name="names">allowed element names</param>
            internal static void CheckAllowedElementsNoAttributes(XmlElement element, params string[] names)
            {
                // check elements in general first
                CheckAllowedElements(element, names);
                // no attributes allowed
                if (element.HasAttributes)
                {
                    // Elements are checked before attributes, so an unknown child is reported
                    // ahead of an attribute.
                    throw new System.Xml.Schema.XmlSchemaException(
                        string.Format(Resources.Strings.UnknownAttribute, element.Attributes[0].Name, element.Name));
                }
            }

            /// <summary>
            /// gets exactly one element
            /// </summary>
            /// <param name="element">parent element</param>
            /// <param name="stName">name of child to return</param>
            /// <returns>child element</returns>
            internal static XmlElement GetRequiredSingleElement(XmlElement element, string stName)
            {
                XmlElement childElement = GetOptionalSingleElement(element, stName);
                if (childElement == null)
                {
                    throw new System.Xml.Schema.XmlSchemaException(
                        string.Format(Resources.Strings.MissingElement, stName, element.Name));
                }
                return childElement;
            }

            /// <summary>
            /// check allowed elements
            /// </summary>
            /// <param name="element">element</param>
            /// <param name="names">allowed element names</param>
            internal static void CheckAllowedElements(XmlElement element, params string[] names)
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }
                // names are present: compare them
                if (names.Length > 0)
                {
                    foreach (XmlNode node in element.ChildNodes)
                    {
                        // Text nodes, whitespace included, count as unknown content.
                        if (node.NodeType == XmlNodeType.Text)
                        {
                            throw new System.Xml.Schema.XmlSchemaException(string.Format(Resources.Strings.UnknownElement, node.InnerText, element.Name));
                        }
                        else if (node.NodeType == XmlNodeType.Element)
                        {
                            if (Array.IndexOf(names, node.Name) < 0)
                            {
                                throw new System.Xml.Schema.XmlSchemaException(
                                    string.Format(Resources.Strings.UnknownElement, node.Name, element.Name));
                            }
                        }
                    }
                }
                // no names given: check for any child-element
                else
                {
                    // With no allowed names, text is tolerated and only child elements are
                    // rejected.
                    foreach (XmlNode node in element.ChildNodes)
                    {
                        if (node.NodeType == XmlNodeType.Element)
                        {
                            throw new System.Xml.Schema.XmlSchemaException(
                                string.Format(Resources.Strings.UnknownElement, node.Name, element.Name));
                        }
                    }
                }
            }

            /// <summary>
            /// Find a child element
            /// </summary>
            /// <param name="element">parent element</param>
            /// <param name="stName">name of child to return</param>
            /// <returns>child element</returns>
            internal static XmlElement GetOptionalSingleElement(XmlElement element, string stName)
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }
                XmlElement childElement = null;
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element && node.Name == stName)
                    {
                        if (childElement == null)
                        {
                            childElement = (XmlElement)node;
                        }
                        else
                        {
                            // A second match throws rather than picking one, so a duplicate
                            // element is an error even when optional.
                            throw new System.Xml.Schema.XmlSchemaException(
                                string.Format(Resources.Strings.DuplicateElement, element.Name, stName));
                        }
                    }
                }
                return childElement;
            }
            #endregion
        }

        #endregion

    }
}
