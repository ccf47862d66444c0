namespace Lanrovel.AddIn.Devicec500.MotionSettings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Configuration.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.DeviceC5x0.Strategies;
    using Lanrovel.Engineering.DeviceIPC.Contracts;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
    using Lanrovel.Engineering.Ldp;
    using Lanrovel.Gui.MotionControlBase;
    using Lanrovel.Gui.MotionControls;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;
    using System.Windows.Forms;
    using Lanrovel.Gui.ComboTreeBox;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;

    /// <summary>
    /// Reads the motion menu configuration and its string tables from the device's application
    /// package, and builds the axis menu trees. It also serves as a help provider: it maps an index
    /// parameter to the node type and help offset that were recorded while the tree was parsed.
    /// </summary>
    public class MotionParameterConfiguration : IHelpApplicationParameterProvider
    {
        /// <summary>
        ///   Intern LocalFactory.
        /// </summary>
        public class LocalFactory : IMotionControlFactory
        {
            /// <summary>
            ///   Gets or sets the settings types.
            /// </summary>
            /// <value>The settings types.</value>
            public Dictionary<string, IMotionControlInfo[]> MotionSettingsTypeTable { get; set; }

            /// <summary>
            ///   Gets or sets the diagnosis types.
            /// </summary>
            /// <value>The diagnosis types.</value>
            public Dictionary<string, IMotionControlInfo> MotionDiagnosisTypeTable { get; set; }
        }

        /// <summary>
        ///   Search's the used Node-/Blocktypes in these xml.
        /// </summary>
        internal class NodeNames
        {
            /// <summary>
            ///   The name of the node menu.
            /// </summary>
            public const string Menu = "Menu";

            /// <summary>
            ///   The name of the node name.
            /// </summary>
            public const string Name = "Name";

            /// <summary>
            ///   The name of the node submenu.
            /// </summary>
            public const string SubMenu = "SubMenu";

            /// <summary>
            ///   The name of the node index.
            /// </summary>
            public const string Index = "Index";

            /// <summary>
            ///   The name of the node nodetype.
            /// </summary>
            public const string NodeType = "NodeType";

            /// <summary>
            ///   The name of the node motionlib.
            /// </summary>
            public const string MotionLib = "MotionLib";

            /// <summary>
            ///   The name of the node HelpOffset.
            /// </summary>
            public const string HelpOffset = "HelpOffset";
        }

        /// <summary>
        ///   Intern Menu Description.
        /// </summary>
        public class MotionMenuDescription : IMotionMenuDescription
        {
            /// <summary>
            ///   Gets or sets the name of the node.
            /// </summary>
            /// <value>The name of the node.</value>
            public string NodeName { get; set; }

            /// <summary>
            ///   Gets or sets the id of the node.
            /// </summary>
            /// <value>The id of the node.</value>
            public string NodeId { get; set; }

            /// <summary>
            ///   Gets or sets the index.
            /// </summary>
            /// <value>The index.</value>
            public List<string> Index { get; set; }

            /// <summary>
            ///   Gets or sets the type of the node.
            /// </summary>
            /// <value>The type of the node.</value>
            public string NodeType { get; set; }

            /// <summary>
            ///   Gets or sets the model settings.
            /// </summary>
            /// <value>The model settings.</value>
            public IMotionControlInfo ControlInfoSettings { get; set; }

            /// <summary>
            ///   Gets or sets the model diagnosis.
            /// </summary>
            /// <value>The model diagnosis.</value>
            public IMotionControlInfo ControlInfoDiagnose { get; set; }

            /// <summary>
            ///   Gets or sets the name of the library.
            /// </summary>
            /// <value>The name of the library.</value>
            public string LibraryName { get; set; }

            /// <summary>
            ///   Gets or sets the library version.
            /// </summary>
            /// <value>The library version.</value>
            public string LibraryVersion { get; set; }

            /// <summary>
            ///   Gets or sets the HelpOffset.
            /// </summary>
            /// <value>The help offset.</value>
            public string HelpOffset { get; set; }

            /// <summary>
            ///   Gets the type of the parameter list.
            /// </summary>
            /// <value>The type of the parameter list.</value>
            public string ParameterListType
            {
                // This value is fixed, so every menu description reports the same parameter list
                // type.
                get { return "2A8EE9B3-2031-4B9D-BDDA-73EF68D67049"; }
            }

            /// <summary>
            ///   Gets or sets a value indicating whether this instance has diagnose dialog.
            /// </summary>
            /// <value>
            ///   <c>true</c> if this instance has diagnose dialog; otherwise, <c>false</c>.
            /// </value>
            public bool HasDiagnoseDialog { get; set; }

            /// <summary>
            ///   Gets or sets a value indicating whether this instance has settings dialog.
            /// </summary>
            /// <value>
            ///   <c>true</c> if this instance has settings dialog; otherwise, <c>false</c>.
            /// </value>
            public bool HasSettingsDialog { get; set; }

            /// <summary>
            ///   Gets or sets the parent node.
            /// </summary>
            /// <value>The parent node.</value>
            public Lanrovel.Gui.ComboTreeBox.ComboTreeBox.ComboTreeNode ParentNode { get; set; }

            /// <summary>
            ///   Gets the sub menu description.
            /// </summary>
            /// <value>The sub menu.</value>
            public IEnumerable<IMotionMenuDescription> SubMenus
            {
                get
                {
                    // This is null until SetSubMenu has been called, so callers that walk the tree
                    // check for null before they enumerate.
                    return this.subMenus;
                }
            }

            /// <summary>
            ///   Gets the sub menu count.
            /// </summary>
            /// <value>The sub menu count.</value>
            public int SubMenuCount
            {
                get
                {
                    // This throws if SetSubMenu was never called on this node.
                    return this.subMenus.Count;
                }
            }

            /// <summary>
            ///   Sets the sub menu description.
            /// </summary>
            public void SetSubMenu(List<MotionMenuDescription> submenu)
            {
                this.subMenus = submenu;
            }

            /// <summary>
            ///   Adds the sub menu description.
            /// </summary>
            public void AddSubMenu(MotionMenuDescription submenu)
            {
                // This needs SetSubMenu to have run first, or the list is null.
                this.subMenus.Add(submenu);
            }

            /// <summary>
            ///   Gets the control description.
            /// </summary>
            /// <value>The control list.</value>
            public IEnumerable<IMotionMenuDescription> ControlList
            {
                get
                {
                    return this.controlList;
                }
            }

            /// <summary>
            ///   Gets the control list count.
            /// </summary>
            /// <value>The control list count.</value>
            public int ControlListCount
            {
                get
                {
                    // This throws if SetControlList was never called. Only AddDialogsForNodeType
                    // creates the list, so it exists only on nodes that have a node type.
                    return this.controlList.Count;
                }
            }

            /// <summary>
            ///   Sets the control description.
            /// </summary>
            /// <param name="controlListValue">The control list value.</param>
            public void SetControlList(List<MotionMenuDescription> controlListValue)
            {
                this.controlList = controlListValue;
            }

            /// <summary>
            ///   Adds the control description.
            /// </summary>
            /// <param name="controlListValue">The control list value.</param>
            public void AddControlList(MotionMenuDescription controlListValue)
            {
                // This needs SetControlList to have run first, or the list is null.
                this.controlList.Add(controlListValue);
            }

            /// <summary>
            ///   Gets the childs.
            /// </summary>
            /// <value>The childs.</value>
            public List<IMotionMenuDescription> Childs
            {
                get
                {
                    // This always returns null. Children are exposed through SubMenus and
                    // ControlList instead.
                    return null;
                }
            }

            #region private fields

            private List<MotionMenuDescription> subMenus;
            private List<MotionMenuDescription> controlList;

            #endregion private fields
        }

        /// <summary>
        /// This constant is not used in the topic id calculation. GetTopicId adds only the sub
        /// index and the parsed help offset.
        /// </summary>
        private const int TopicIdMotionOffset = 1000;

        private IMotionControlFactory factory;

        private readonly Lanrovel.Model.Device.IDevice device;
        private readonly XmlDocument xmlDocument = new XmlDocument();

        /// <summary>
        /// The key is the axis index read from an Index element. The first sub menu that claims an
        /// index owns the entry, and later ones with the same index are not added.
        /// </summary>
        private readonly Dictionary<int, ParameterInfo> parameterInfos = new Dictionary<int, ParameterInfo>();

        /// <summary>
        /// The key is the document language followed by the RID, for example "de" + "12" gives
        /// "de12". Lookups build the key from the current culture's IETF tag, so the file's Lang
        /// attribute has to match that tag for a text to be found.
        /// </summary>
        private readonly Dictionary<string, string> languageEntries = new Dictionary<string, string>();

        /// <summary>
        /// Set by LoadMotionAxisTree and LoadMotionDiagnosisTree before parsing. In diagnosis mode,
        /// parsing does not touch parameterInfos or the settings dialogs.
        /// </summary>
        private bool diagnosisMode;

        private CultureInfo currentLanguage;

        /// <summary>
        ///   Initializes a new instance of the <see cref="MotionParameterConfiguration" /> class.
        /// </summary>
        /// <param name="softPlcDevice">The SoftPLC device.</param>
        public MotionParameterConfiguration(Lanrovel.Model.Device.IDevice softPlcDevice)
        {
            this.device = softPlcDevice;
        }

        [Dependency]
        public Lanrovel.Engineering.Configuration.Contracts.Services.IConfiguration Configuration { get; set; }

        [Dependency]
        public Lanrovel.Engineering.Device.Contracts.Services.IDescriptionManager DescriptionManager
        {
            get
            {
                if (this.descriptionManager == null)
                {
                    // Lazy injection fills all of the Dependency properties when the object was
                    // not created by the container.
                    Lanrovel.Engineering.SystemManager.InjectServices(this);
                }

                return this.descriptionManager;
            }

            set
            {
                this.descriptionManager = value;
            }
        }

        [Dependency]
        public Lanrovel.Engineering.Device.Contracts.Services.ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (this.lxdDescriptionManager == null)
                {
                    Lanrovel.Engineering.SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }

            set
            {
                this.lxdDescriptionManager = value;
            }
        }

        [Dependency]
        public Lanrovel.Engineering.Device.Contracts.Services.IApplicationManager ApplicationManager
        {
            get
            {
                if (this.applicationManager == null)
                {
                    Lanrovel.Engineering.SystemManager.InjectServices(this);
                }

                return this.applicationManager;
            }

            set
            {
                this.applicationManager = value;
            }
        }

        /// <summary>
        ///   Methode Initialize Configuration.
        /// </summary>
        public void Initialize()
        {
            // get ldp and ldp-file
            var application = this.ApplicationManager.GetApplication(this.device);
            // When the device has no application, nothing is loaded. The XML document then stays
            // empty, and ReadConfigurationFile returns null.
            if (application == null)
            {
                return;
            }

            var applicationDescription = this.DescriptionManager.GetDescription(application);
            var ldp = this.LxdDescriptionManager.GetLdp(applicationDescription);

            var mainDocuments = ldp.GetMainDocumentNames();
            if (mainDocuments.Count > 0)
            {
                // Each call exports into a new folder under a fresh GUID. That way repeated
                // initializations never collide, but nothing here removes the folder again.
                string exportDirectory = Path.Combine(
                    Lanrovel.Engineering.SystemManager.TemporaryDirectory.FullName,
                    Guid.NewGuid().ToString());

                // export document in lxm
                ldp.ExportDataFiles(mainDocuments[0], null, exportDirectory);

                var resourceFiles = ldp.GetDataFileNames(mainDocuments[0]);
                if (resourceFiles.Count > 0)
                {
                    foreach (var resourceFile in resourceFiles)
                    {
                        // The file name is split on dots. "SoftPlcEasyStarterConfig.xml" is the
                        // menu configuration. "SoftPlcEasyStarterConfig.en.xml" is a string table,
                        // and its second part is the language.
                        var splittedName = resourceFile.Split('.');

                        // search file SoftPlcEasyStarterConfig.<lang>.xml
                        if (splittedName.Count() > 1 && splittedName[0] == "SoftPlcEasyStarterConfig")
                        {
                            // search file SoftPlcEasyStarterConfig.xml
                            var fullConfigPath = Path.Combine(exportDirectory, resourceFile);
                            if (splittedName[1].ToLower() == "xml")
                            {
                                // Loading the configuration also creates the factory and registers
                                // this instance for help. A package without the configuration file
                                // therefore has no factory and no help registration.
                                this.LoadConfigurationDocument(fullConfigPath);
                            }
                            else if (splittedName.Count() > 2 && splittedName[2].ToLower() == "xml")
                            {
                                // Files can arrive in any order, because the string tables and the
                                // configuration are independent. Entries from several language
                                // files accumulate in one dictionary.
                                this.ReadConfigurationStringTable(fullConfigPath);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///   Loads the configuration document.
        /// </summary>
        /// <param name="path">The path to configuration xml file.</param>
        private void LoadConfigurationDocument(string path)
        {
            // read configuration xml
            try
            {
                if (path == null)
                {
                    return;
                }

                // If Load throws, the stream is not closed here. Any failure is only shown to the
                // user in a message box.
                var stream = File.OpenRead(path);
                this.xmlDocument.Load(stream);
                stream.Close();

                // create factory
                this.factory = new MotionControlFactory();

                // register to help system
                IHelpProviderFactory helpProviderFactory = Lanrovel.Engineering.SystemManager.GetService<IHelpProviderFactory>();
                if (helpProviderFactory != null)
                {
                    // Help registration happens every time a configuration is loaded.
                    // UnregisterHelpApplicationParameterProvider is the counterpart.
                    helpProviderFactory.Register(this);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        ///   unregister help Application.
        /// </summary>
        public void UnregisterHelpApplicationParameterProvider()
        {
            IHelpProviderFactory helpProviderFactory = Lanrovel.Engineering.SystemManager.GetService<IHelpProviderFactory>();
            if (helpProviderFactory != null)
            {
                helpProviderFactory.UnRegister(this);
            }
        }

        /// <summary>
        ///   Reads the configuration string table.
        /// </summary>
        /// <param name="path">The path to the language file.</param>
        private void ReadConfigurationStringTable(string path)
        {
            // read configuration xml
            XmlDocument languageDocument = new XmlDocument();
            try
            {
                if (path == null)
                {
                    return;
                }

                var stream = File.OpenRead(path);
                languageDocument.Load(stream);
                stream.Close();
                string docLang = null;
                foreach (XmlNode rootNode in languageDocument.ChildNodes)
                {
                    if (rootNode.Name == "DorsaVo")
                    {
                        var attribute = rootNode.Attributes;
                        if (attribute != null)
                        {
                            XmlAttribute xmlLangAttribute = attribute["Lang"];
                            if (xmlLangAttribute != null)
                            {
                                docLang = xmlLangAttribute.Value;
                            }
                        }

                        foreach (XmlNode rootChildNode in rootNode.ChildNodes)
                        {
                            if (rootChildNode.Name == "StringTable")
                            {
                                foreach (XmlNode childNode in rootChildNode.ChildNodes)
                                {
                                    // Text is taken only from a CDATA first child. An Entry with
                                    // plain text gets no value and is skipped.
                                    XmlCDataSection text = childNode.FirstChild as XmlCDataSection;
                                    if (childNode.Name == "Entry")
                                    {
                                        string strValue = null;
                                        if (text != null)
                                        {
                                            strValue = text.Data;
                                        }

                                        attribute = childNode.Attributes;
                                        if (attribute != null)
                                        {
                                            XmlAttribute xmlRIDAttribute = attribute["RID"];
                                            // An entry is stored only when the root has a Lang
                                            // attribute and the entry has both a RID and a CDATA
                                            // text.
                                            if ((xmlRIDAttribute != null) && docLang != null && strValue != null)
                                            {
                                                string key = docLang + xmlRIDAttribute.Value;
                                                // When a key appears twice, the first one wins.
                                                // Later duplicates, even from another file, are
                                                // ignored.
                                                if (!languageEntries.ContainsKey(key))
                                                {
                                                    languageEntries.Add(key, strValue);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        ///   Determines whether [has configuration files].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [has configuration files]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasConfigurationFiles()
        {
            // get ldp and ldp-file
            var application = this.ApplicationManager.GetApplication(this.device);
            if (application == null)
            {
                return false;
            }

            var applicationDescription = this.DescriptionManager.GetDescription(application);
            var ldp = this.LxdDescriptionManager.GetLdp(applicationDescription);

            var mainDocuments = ldp.GetMainDocumentNames();

            // This only checks that the package has a main document. It does not check that the
            // configuration file itself is present.
            if (mainDocuments != null && mainDocuments.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///   Load Tree for the Motion Axis.
        /// </summary>
        /// <returns>Menu Tree</returns>
        public IMotionMenuDescription LoadMotionAxisTree()
        {
            // diagnosis mode
            this.diagnosisMode = false;

            // read from configuration xml
            var menuDescription = this.ReadConfigurationFile();

            if (menuDescription != null)
            {
                // Dialog nodes are added only for the settings tree. The diagnosis tree returns
                // its menu nodes without control lists.
                this.AddDialogs(menuDescription);
            }

            return menuDescription;
        }

        /// <summary>
        ///   Test the get motion control information.
        /// </summary>
        /// <param name="nodeType">Type of the node.</param>
        /// <returns>
        ///   IMotionControlInfo or null if not exists
        /// </returns>
        public IMotionControlInfo[] TestGetMotionControlInfo(string nodeType)
        {
            // Returns the settings dialog array for a node type, which is stored upper case by
            // AddSubMenu, or null when there is no factory or the type is unknown.
            if (this.factory != null && !string.IsNullOrEmpty(nodeType) && this.factory.MotionSettingsTypeTable.ContainsKey(nodeType))
            {
                return this.factory.MotionSettingsTypeTable[nodeType];
            }

            return null;
        }

        /// <summary>
        ///   Load Tree for the diagnosis.
        /// </summary>
        /// <returns>Menu Tree</returns>
        public IMotionMenuDescription LoadMotionDiagnosisTree()
        {
            // diagnosis mode
            this.diagnosisMode = true;

            return this.ReadConfigurationFile();
        }

        /// <summary>
        ///   Reads the configuration file.
        /// </summary>
        /// <returns>Menu Description</returns>
        private MotionMenuDescription ReadConfigurationFile()
        {
            // The culture is read again on each tree load, so menu names follow the current UI
            // language.
            this.currentLanguage = CultureSettings.Language;

            MotionMenuDescription menuDescription = null;
            var xmlMenuNodes = this.xmlDocument.GetElementsByTagName(NodeNames.Menu);

            // A configuration must contain exactly one Menu element. If it has none, or more than
            // one, the result is null.
            if (xmlMenuNodes.Count == 1)
            {
                // root node
                menuDescription = new MotionMenuDescription(); 
                menuDescription.SetSubMenu(new List<MotionMenuDescription>());
                var xmlNode = xmlMenuNodes[0].FirstChild;

                // iterate sub menus
                if (xmlNode != null)
                {
                    // Only direct SubMenu children of Menu become top level entries. Other
                    // siblings are ignored.
                    do
                    {
                        if (xmlNode.Name == NodeNames.SubMenu)
                        {
                            this.AddSubMenu(xmlNode, menuDescription); // append sub menu to menu node
                        }

                        xmlNode = xmlNode.NextSibling;
                    }
                    while (xmlNode != null);
                }
            }

            return menuDescription;
        }

        /// <summary>
        ///   Gets the tree description.
        /// </summary>
        /// <param name="indexList"> Gets the selected index list.</param>
        /// <param name="motionControlInfo"> Gets the selected motionControl.</param>
        /// <returns>HelpApplication-Description</returns>
        public static IMotionMenuDescription GetTreeDescription(List<int> indexList, IMotionControlInfo[] motionControlInfo)
        {
            // Builds a fresh tree with the shape root → Overview → one node per control. Every
            // node gets a new GUID as its NodeId, so ids are not stable across calls.
            var rootNode = new MotionMenuDescription()
            {
                NodeName = "root",
                NodeId = Guid.NewGuid().ToString()
            };
            rootNode.SetSubMenu(new List<MotionMenuDescription>());

            var applicationNode = new MotionMenuDescription()
            {
                NodeName = Strings.Overview,
                NodeId = Guid.NewGuid().ToString()
            };
            applicationNode.SetSubMenu(new List<MotionMenuDescription>());
            rootNode.AddSubMenu(applicationNode); // append topic node to menu node

            // iterate UI-Controls - create control list if null
            if (motionControlInfo != null)
            {
                applicationNode.SetSubMenu(new List<MotionMenuDescription>());
                int motionControlInfoLength = motionControlInfo.Count();
                // This starts at 1, which skips element 0. The same convention appears in
                // AddDialogsForNodeType, where element 0 is the node's own settings dialog.
                for (int i = 1; i < motionControlInfoLength; i++)
                {
                    var childNode = new MotionMenuDescription()
                    {
                        NodeName = motionControlInfo[i].DisplayName,
                        NodeId = Guid.NewGuid().ToString()
                    };

                    var indexListString = new List<string>();
                    // This throws if indexList is null while motionControlInfo is not null.
                    foreach (var index in indexList)
                    {
                        indexListString.Add(index.ToString(CultureInfo.InvariantCulture));
                    }

                    childNode.Index = indexListString;

                    childNode.ControlInfoSettings = motionControlInfo[i];
                    childNode.ControlInfoDiagnose = motionControlInfo[i];
                    applicationNode.AddSubMenu(childNode); // append UI-Control to topic node
                }
            }
            return rootNode;
        }

        /// <summary>
        ///   Adds the sub menus.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="menuDescription">The menu description.</param>
        private void AddSubMenu(XmlNode xmlNode, MotionMenuDescription menuDescription)
        {
            // iterate all children
            var subNodes = xmlNode.ChildNodes;
            // Child elements are handled in document order. Index has to come before NodeType and
            // HelpOffset, or those two attach to index 0.
            var subMenuDescription = new MotionMenuDescription();
            subMenuDescription.HasDiagnoseDialog = false;
            subMenuDescription.HasSettingsDialog = false;
            var index = 0;
            ParameterInfo parameterInfo = null;
            foreach (XmlNode subNode in subNodes)
            {
                XmlCDataSection text = subNode.FirstChild as XmlCDataSection;
                switch (subNode.Name)
                {
                    // name
                    case NodeNames.Name:
                        if (text != null)
                        {
                            subMenuDescription.NodeName = text.Data;
                        }

                        var attribute = subNode.Attributes;
                        string rIdValue = null;

                        // language Rids vorhanden?
                        if (attribute != null)
                        {
                            XmlAttribute xmlRIDAttribute = attribute["RID"];
                            if (xmlRIDAttribute != null)
                            {
                                rIdValue = xmlRIDAttribute.Value;
                            }
                        }

                        if (rIdValue != null)
                        {
                            // The lookup key is built the same way as in
                            // ReadConfigurationStringTable. For example, tag "en-US" with RID "5"
                            // gives "en-US5". If there is no translation, the CDATA name is kept.
                            string backSlash = currentLanguage.IetfLanguageTag + rIdValue;
                            string value;
                            if (languageEntries.TryGetValue(backSlash, out value))
                            {
                                subMenuDescription.NodeName = value;
                            }
                        }

                        subMenuDescription.NodeId = Guid.NewGuid().ToString();
                        break;

                    // submenu
                    case NodeNames.SubMenu:
                        // SubMenus is never null on a new node until this point, so nested SubMenu
                        // elements create the list on first use.
                        if (subMenuDescription.SubMenus == null)
                        {
                            subMenuDescription.SetSubMenu(new List<MotionMenuDescription>());
                        }

                        this.AddSubMenu(subNode, subMenuDescription);
                        break;

                    // index
                    case NodeNames.Index:
                        if (subNode.Attributes == null)
                        {
                            // Inside a switch, continue moves on to the next child node, just as
                            // break does.
                            continue;
                        }

                        var attr = subNode.Attributes["Value"];
                        if (attr == null)
                        {
                            continue;
                        }

                        if (subMenuDescription.Index == null)
                        {
                            subMenuDescription.Index = new List<string>();
                        }

                        subMenuDescription.Index.Add(attr.Value);

                        // This throws FormatException on a non-integer Value, and the exception is
                        // not caught in this method. Only the last Index element sets the index
                        // used by NodeType and HelpOffset.
                        index = int.Parse(attr.Value, NumberStyles.Integer);
                        if (!this.parameterInfos.ContainsKey(index))
                        {
                            // A single ParameterInfo object is shared by every index of this sub
                            // menu. A later NodeType or HelpOffset element therefore updates them
                            // all.
                            if (parameterInfo == null)
                            {
                                parameterInfo = new ParameterInfo
                                {
                                    NodeType = null,
                                    HelpOffset = 0
                                };
                            }

                            this.parameterInfos.Add(index, parameterInfo);
                        }

                        break;

                    // node type
                    case NodeNames.NodeType:
                        if (text == null)
                        {
                            continue;
                        }

                        // Stored upper case because the factory tables are looked up with this
                        // exact string.
                        subMenuDescription.NodeType = text.Data.ToUpper();

                        // nur aktiv im Settings-Mode
                        if (!this.diagnosisMode)
                        {
                            // When no Index element came first, the info for index 0 is used if
                            // one exists. Otherwise the new object is not stored in parameterInfos
                            // and only reaches the help lookup if it is already shared.
                            if ((parameterInfo == null) && !this.parameterInfos.TryGetValue(index, out parameterInfo))
                            {
                                parameterInfo = new ParameterInfo
                                {
                                    NodeType = null,
                                    HelpOffset = 0
                                };
                            }

                            parameterInfo.NodeType = subMenuDescription.NodeType;
                            if (this.factory != null && !string.IsNullOrEmpty(subMenuDescription.NodeType) && this.factory.MotionSettingsTypeTable.ContainsKey(subMenuDescription.NodeType))
                            {
                                IMotionControlInfo[] motionControlInfo = this.factory.MotionSettingsTypeTable[subMenuDescription.NodeType];

                                // specifies only one dialog per node
                                if (motionControlInfo.Length > 0)
                                {
                                    subMenuDescription.ControlInfoSettings = motionControlInfo[0];
                                    subMenuDescription.HasSettingsDialog = true;
                                }
                            }

                            if (this.factory != null && !string.IsNullOrEmpty(subMenuDescription.NodeType) && this.factory.MotionDiagnosisTypeTable.ContainsKey(subMenuDescription.NodeType))
                            {
                                subMenuDescription.ControlInfoDiagnose = this.factory.MotionDiagnosisTypeTable[subMenuDescription.NodeType];
                                subMenuDescription.HasDiagnoseDialog = true;
                            }
                        }
                        else
                        {
                            if (this.factory != null && !string.IsNullOrEmpty(subMenuDescription.NodeType) && this.factory.MotionDiagnosisTypeTable.ContainsKey(subMenuDescription.NodeType))
                            {
                                subMenuDescription.ControlInfoDiagnose = this.factory.MotionDiagnosisTypeTable[subMenuDescription.NodeType];
                            }
                        }

                        break;

                    // libname
                    case NodeNames.MotionLib:
                        if (subNode.Attributes == null)
                        {
                            continue;
                        }

                        var libAttribute = subNode.Attributes["Name"];
                        if (libAttribute != null)
                        {
                            subMenuDescription.LibraryName = libAttribute.Value;
                        }

                        libAttribute = subNode.Attributes["Version"];
                        if (libAttribute == null)
                        {
                            continue;
                        }

                        subMenuDescription.LibraryVersion = libAttribute.Value;
                        break;

                    // help offset
                    case NodeNames.HelpOffset:
                        if (subNode.Attributes != null)
                        {
                            var offsetAttribute = subNode.Attributes["Value"];
                            if (offsetAttribute != null)
                            {
                                subMenuDescription.HelpOffset = offsetAttribute.Value;
                                if ((parameterInfo == null) && !this.parameterInfos.TryGetValue(index, out parameterInfo))
                                {
                                    parameterInfo = new ParameterInfo
                                    {
                                        NodeType = null,
                                        HelpOffset = 0
                                    };
                                }

                                // Convert throws on text that is not an integer. HelpOffset on the
                                // menu keeps the raw string.
                                parameterInfo.HelpOffset = Convert.ToInt32(subMenuDescription.HelpOffset, CultureInfo.InvariantCulture);
                            }
                        }

                        break;
                }
            }

            menuDescription.AddSubMenu(subMenuDescription);
        }

        /// <summary>
        ///   Adds the dialogs.
        /// </summary>
        /// <param name="menuDescription">The menu description.</param>
        private void AddDialogs(MotionMenuDescription menuDescription)
        {
            // setup dialogs
            if (!string.IsNullOrEmpty(menuDescription.NodeType))
            {
                // Only nodes that have a node type get a control list. This matches
                // ControlListCount, which throws on nodes without one.
                this.AddDialogsForNodeType(menuDescription);
            }

            // iterate tree
            if (menuDescription.SubMenus == null)
            {
                return;
            }

            foreach (var submenu in menuDescription.SubMenus)
            {
                var menu = submenu as MotionMenuDescription;
                if (menu != null)
                {
                    this.AddDialogs(menu);
                }
            }
        }

        /// <summary>
        ///   Adds the dialogs for node type.
        /// </summary>
        /// <param name="menuDescription">The menu description.</param>
        private void AddDialogsForNodeType(MotionMenuDescription menuDescription)
        {
            menuDescription.SetControlList(new List<MotionMenuDescription>());

            // create Axes/AxesGroup dialog manual jog
            this.AppendDescriptionNode(menuDescription, null);

            int index = 0;
            if (menuDescription.Index != null)
            {
                // Only the first Index value is used, and it is parsed with the current culture.
                // An axis with index 0 skips the manual jog and homing checks below.
                index = int.Parse(menuDescription.Index[0]);
            }

            // iterate UI-Controls - create control list if null
            if (this.factory != null && this.factory.MotionSettingsTypeTable.ContainsKey(menuDescription.NodeType))
            {
                IMotionControlInfo[] motionControlInfo = this.factory.MotionSettingsTypeTable[menuDescription.NodeType];

                // check Manual Jog Availability and Homing Node
                if (index != 0)
                {
                    // This may return a shorter copy of the array. The factory's table itself is
                    // never modified.
                    motionControlInfo = this.ValidateManualJogControlAndHomingOrder(this.device, index, motionControlInfo);
                }

                bool firstNode = true;
                foreach (var control in motionControlInfo)
                {
                    // The first element is skipped. It is the node's own settings dialog, already
                    // set as ControlInfoSettings.
                    if (firstNode)
                    {
                        firstNode = false;
                        continue;
                    }

                    // check library
                    if (!control.CheckDialog(menuDescription.LibraryName, menuDescription.LibraryVersion))
                    {
                        continue;
                    }

                    this.AppendDescriptionNode(menuDescription, control);
                }
            }
        }

        /// <summary>
        ///   Manual Jog is available for this Axis only when PLC_USER_STOP (1500 , 1) is writable
        /// </summary>
        /// <param name="device">device</param>
        /// <param name="index"> Axis index</param>
        /// <param name="motionControlInfo"> all available diagnosis and settings dialogs for the axis</param>
        /// <returns>IMotionControlInfo.To be used for creating UI</returns>
        private IMotionControlInfo[] ValidateManualJogControlAndHomingOrder(Lanrovel.Model.Device.IDevice device, int index, IMotionControlInfo[] motionControlInfo)
        {
            if (motionControlInfo == null)
            {
                return null;
            }

            for (int i = 0; i < motionControlInfo.Length; i++)
            {
                // Disables the manual rotation if PLC_USER_STOP (1500 , 1) is not available. 
                if (motionControlInfo[i] != null)
                {
                    // Types are matched by full type name, so renaming or moving those classes
                    // silently stops this filtering. Sub index 181 of the axis index decides
                    // whether manual jog is offered.
                    if (motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxisRef.Axis_ManualJogInfo" ||
                        motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxesGroup.AxesGroupManualJogInfo")
                    {
                        var dObject = this.IndexParameterManager.GetIndexParameter(device, index, 181);
                        if (dObject == null)
                        {
                            var list = motionControlInfo.ToList();
                            list.RemoveAt(i);
                            motionControlInfo = list.ToArray();
                        }

                        // Only the first manual jog entry is checked, so removing it by index
                        // cannot shift the loop.
                        break;
                    }
                }
            }

            // The homing check runs on the array that may already have been shortened.
            return this.ValidateHomingOrder(device, index, motionControlInfo);
        }

        /// <summary>
        ///   Homing Order is available for this Axis only when PLC_HOMING_SEQUENCE (70 , 1) is writable
        /// </summary>
        /// <param name="device">device</param>
        /// <param name="index"> Axis index</param>
        /// <param name="motionControlInfo"> all available diagnosis and settings dialogs for the axis</param>
        /// <returns>IMotionControlInfo.To be used for creating UI</returns>
        private IMotionControlInfo[] ValidateHomingOrder(Lanrovel.Model.Device.IDevice device, int index, IMotionControlInfo[] motionControlInfo)
        {
            if (motionControlInfo == null)
            {
                return null;
            }

            for (var i = 0; i < motionControlInfo.Length; i++)
            {
                // Disables the homing order if PLC_HOMING_SEQUENCE (70 , 1) is not available. 
                if (motionControlInfo[i] != null && motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxesGroup.AxesGroupHomingOrderInfo")
                {
                    // Sub index 70 of the axis index decides whether the homing order dialog is
                    // kept.
                    var dobject = this.IndexParameterManager.GetIndexParameter(device, index, 70);
                    if (dobject == null)
                    {
                        var list = motionControlInfo.ToList();
                        list.RemoveAt(i);
                        motionControlInfo = list.ToArray();
                    }

                    break;
                }
            }

            return motionControlInfo;
        }

        /// <summary>
        ///   Appends the description node.
        /// </summary>
        /// <param name="menuDescription">The menu description.</param>
        /// <param name="controlInfo">The control info.<see cref="IMotionControlInfo" /></param>
        private void AppendDescriptionNode(MotionMenuDescription menuDescription, IMotionControlInfo controlInfo)
        {
            var childNode = new MotionMenuDescription();
            // A null control adds nothing, so the call with null in AddDialogsForNodeType has no
            // effect.
            if (controlInfo == null)
            {
                return;
            }

            childNode.NodeName = controlInfo.DisplayName;
            childNode.NodeId = Guid.NewGuid().ToString();

            // TABLE.IDX
            childNode.Index = menuDescription.Index;

            // dialogs
            childNode.ControlInfoSettings = controlInfo;
            childNode.ControlInfoDiagnose = controlInfo;
            menuDescription.AddControlList(childNode);
        }

        #region IHelpApplicationParameterProvider Members

        /// <summary>
        ///   The Helpdevice.
        /// </summary>
        public Lanrovel.Model.Device.IDevice Device
        {
            get
            {
                return this.device;
            }
        }

        /// <summary>
        /// Gets the technology application id.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Techology Application Value</returns>
        public string GetTechApplicationId(IParameter parameter)
        {
            var indexParameter = parameter as IIndexParameter;
            ParameterInfo parameterInfo;
            if (indexParameter != null && this.parameterInfos.TryGetValue(indexParameter.Index, out parameterInfo))
            {
                // Null when the index was never seen in a settings parse, or when it had no
                // NodeType element.
                return parameterInfo.NodeType;
            }
             
            return null;
        }

        /// <summary>
        /// Gets the topic id.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>valid HelpOffset</returns>
        public int GetTopicId(IParameter parameter)
        {
            var indexParameter = parameter as IIndexParameter;
            ParameterInfo parameterInfo;
            if (indexParameter != null && this.parameterInfos.TryGetValue(indexParameter.Index, out parameterInfo))
            {
                // For example, sub index 3 with a help offset of 500 gives topic 503. Unknown
                // parameters give 0.
                return indexParameter.SubIndex + parameterInfo.HelpOffset;
            }
            
            return 0;
        }

        [Dependency]
        public IIndexParameterManager IndexParameterManager
        {
            get
            {
                if (this.indexParameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.indexParameterManager;
            }

            set
            {
                this.indexParameterManager = value;
            }
        }
        #endregion IHelpApplicationParameterProvider Members
        private class ParameterInfo
        {
            /// <summary>
            ///   The topic specific Lanrovel IEC type of the application text.
            /// </summary>
            public string NodeType;

            /// <summary>
            ///   The topics specific offset.
            /// </summary>
            public int HelpOffset;
        }
        private IDescriptionManager descriptionManager;
        private ILxdDescriptionManager lxdDescriptionManager;
        private IApplicationManager applicationManager;
        private IIndexParameterManager indexParameterManager;
    }
}
