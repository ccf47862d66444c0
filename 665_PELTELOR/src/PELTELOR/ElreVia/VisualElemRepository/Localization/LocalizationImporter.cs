/*
 * Imports translated texts from the TMX files in a folder into a visualization repository's
 * persistent texts table, and also holds the dialogs, message categories and exporters used for
 * the matching export. The public Import checks its inputs and builds a map from "title.company"
 * to full library IDs. It then hands each .tmx file to the private Import, which turns every
 * translation unit's tuid into a library, text list and text ID and stores one text per language.
 * Only when every file succeeds does it save the table and push the texts into the element, input
 * and category data. On the export side, the factory picks a .resx writer or a TMX writer, and
 * both build tuids in the dotted form the importer splits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository.Localization;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    #region class ImportMessageCategory
    /// <summary>
    /// Message category for import messages; the private constructor means the static Singleton is
    /// the only instance.
    /// </summary>
    [TypeGuid("{069D49C3-6F5C-424F-8EB6-A6DB5B57CF1E}")]
    internal sealed class ImportMessageCategory : IMessageCategory
    {
        private ImportMessageCategory() { }

        internal static readonly IMessageCategory Singleton = new ImportMessageCategory();

        public System.Drawing.Icon Icon
        {
            // The icon is fetched from the resource manager by its embedded resource name on every
            // access, and the export category uses the same icon.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemSmall.ico"); }
        }

        public string Text
        {
            get { return Strings.LocalizationImportMessageCategory; }
        }
    }
    #endregion class ImportMessageCategory
    #region class ExportMessageCategory
    /// <summary>
    /// Message category for export messages, built the same way as the import category, with only
    /// its text differing.
    /// </summary>
    [TypeGuid("{1BB0C78D-F92D-4E45-8AF6-F33AE512931B}")]
    internal sealed class ExportMessageCategory : IMessageCategory
    {
        private ExportMessageCategory() { }

        internal static readonly IMessageCategory Singleton = new ExportMessageCategory();

        public System.Drawing.Icon Icon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemSmall.ico"); }
        }

        public string Text
        {
            get { return Strings.LocalizationExportMessageCategory; }
        }
    }
    #endregion class ExportMessageCategory

    #region class LocalizationImporter
    [TypeGuid("{5DEB3601-0B1C-4873-8AAA-18F78B6AE3D8}")]
    public sealed class LocalizationImporter : ILocalizationImporter
    {
        /// <summary>
        /// Name of the option value under which the last chosen import folder is kept;
        /// LastImportPath reads and writes it.
        /// </summary>
        static readonly string IMPORT_PATH = "LastLocalizationImportPath";
        /// <summary>
        /// Subkey name under the current-user option root where LastImportPath stores its value;
        /// OptionKey opens it.
        /// </summary>
        static readonly string SUB_KEY = "{6D705300-81D3-42CB-8AE8-60F96C824C8C}";

        /// <summary>
        /// Parses one TMX file and writes every readable translation into persistantTexts,
        /// returning false if any unit fails. A header's creationtoolversion picks how the tuid
        /// prefix is stripped. The remaining tuid is split into title, company, text list and text
        /// ID, and each tuv's language and seg text then go to SetText under the library ID found
        /// in htLibraryIDs.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Code gets rarely changed in the future and so far it is readable very well. Reducing complexity would make it worse.")]
        private bool Import(IMessageConsumer messageConsumer, Dictionary<string, string> htLibraryIDs, PersistantTextsTable persistantTexts, string stFilePath)
        {
            bool bOK = true;

            XmlDocument doc = new XmlDocument();
            // Clearing the resolver stops Load from fetching external DTDs or entities named in
            // the file.
            doc.XmlResolver = null;
            using (AuthFileStream fs = AuthFile.OpenRead(stFilePath))
            {
                doc.Load(fs);
            }
            bool bIsCreationToolVersion11 = false;
            bool bIsCreationToolVersion12 = false;
            // Children are visited in document order, so the version flags only affect body units
            // if the header element comes before the body.
            foreach (XmlNode node in doc.DocumentElement)
            {
                if (node is XmlElement && "header".Equals(node.Name))
                {
                    XmlAttribute attr = node.Attributes["creationtoolversion"];
                    if (attr != null && attr.Value != null)
                    {
                        double dVersion;
                        // If parsing fails, dVersion stays 0, so neither flag is set and the tuid
                        // is used unchanged; for example "11.5" sets the version 11 flag and "12"
                        // sets the version 12 flag.
                        Double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVersion);
                        if (dVersion >= 11 && dVersion < 12)
                        {
                            bIsCreationToolVersion11 = true;
                        }
                        else if (dVersion >= 12)
                        {
                            bIsCreationToolVersion12 = true;
                        }
                    }
                }
                else if (node is XmlElement && "body".Equals(node.Name))
                {
                    foreach (XmlNode childNode in node)
                    {
                        if ("tu".Equals(childNode.Name))
                        {
                            XmlAttribute tuidAttr = childNode.Attributes["tuid"];
                            if (tuidAttr == null)
                            {
                                messageConsumer.ProcessMessage(Strings.LocalizationImportTuidAttrMissing_Error, Severity.Error);
                                // bOK is shared by the whole file and is never reset, so after the
                                // first error no later unit writes texts, though later tuid format
                                // errors are still reported.
                                bOK = false;
                            }
                            else
                            {
                                string st = tuidAttr.Value;
                                if (bIsCreationToolVersion11)
                                {
                                    // Version 11 strips everything up to the first dot plus a
                                    // following "RESX_". Example: "Lib.RESX_T.C.L.I" has its dot
                                    // at 3, so the start is 4 + 5 = 9, and "T.C.L.I" remains. With
                                    // no dot, IndexOf gives -1, the start is 0, and nothing is
                                    // stripped.
                                    int startPosition = st.IndexOf('.') + 1;
                                    if (startPosition > 0)
                                    {
                                        startPosition += ("RESX_").Length;
                                        // Using >= lets a tuid that ends right after the prefix
                                        // become an empty string, which then fails the four-part
                                        // check below.
                                        if (st.Length >= startPosition)
                                        {
                                            st = st.Substring(startPosition);
                                        }
                                    }
                                }

                                if (bIsCreationToolVersion12)
                                {
                                    // Version 12 keeps only what follows "*Item:". Example:
                                    // "X*Item:T.C.L.I" finds the marker at 1, so the start is 1 +
                                    // 6 = 7, giving "T.C.L.I". A marker at position 0 gives 0,
                                    // which fails the > 0 test, so the tuid is left as it is.
                                    int startPosition = st.IndexOf("*Item:");
                                    if (startPosition > 0)
                                    {
                                        startPosition += ("*Item:").Length;
                                        if (st.Length >= startPosition)
                                        {
                                            st = st.Substring(startPosition);
                                        }
                                    }
                                }

                                // The expected form is Title.Company.TextList.TextID; tokens after
                                // the fourth are ignored, so a text ID containing a dot is cut at
                                // its first dot.
                                string[] tokens = st.Split('.');
                                string stTitle = string.Empty;
                                string stCompany = string.Empty;
                                string stTextListName = string.Empty;
                                string stTextID = string.Empty;
                                if (0 < tokens.Length)
                                {
                                    stTitle = tokens[0];
                                }
                                if (1 < tokens.Length)
                                {
                                    stCompany = tokens[1];
                                }
                                if (2 < tokens.Length)
                                {
                                    stTextListName = tokens[2];
                                }
                                if (3 < tokens.Length)
                                {
                                    stTextID = tokens[3];
                                }
                                // All four parts must be non-empty, so a tuid like "T.C.L" or
                                // "T..L.I" is reported as a format error.
                                if (string.IsNullOrEmpty(stTitle) || string.IsNullOrEmpty(stCompany) || string.IsNullOrEmpty(stTextListName) || string.IsNullOrEmpty(stTextID))
                                {
                                    messageConsumer.ProcessMessage(string.Format(Strings.LocalizationImportTuidAttrValueFormat_Error, st), Severity.Error);
                                    bOK = false;
                                }

                                if (bOK)
                                {
                                    // Each child of the unit is treated as a tuv carrying an
                                    // xml:lang attribute, so one unit can set several languages
                                    // for the same text ID.
                                    foreach (XmlNode tuvNode in childNode)
                                    {
                                        tuidAttr = tuvNode.Attributes["xml:lang"];
                                        if (tuidAttr == null)
                                        {
                                            messageConsumer.ProcessMessage(Strings.LocalizationImportLangAttrMissing_Error, Severity.Error);
                                            bOK = false;
                                        }
                                        else
                                        {
                                            string stLanguage = tuidAttr.Value;
                                            // The text is taken from the first child's first
                                            // child, i.e. the text inside seg; a tuv with an empty
                                            // seg has no text node and is skipped without an
                                            // error.
                                            XmlNode segNode = tuvNode.FirstChild;
                                            if (segNode != null)
                                            {
                                                XmlNode textNode = segNode.FirstChild;
                                                if (textNode != null)
                                                {
                                                    string stText = textNode.Value;

                                                    // Lookup ignores version, so texts exported from one
                                                    // version of a library land in whichever version's
                                                    // ID the map holds for the same title and company.
                                                    string stLibWithoutVer = GetLibraryIDWithoutVersion(stTitle, stCompany);
                                                    string stLibID = null;
                                                    if (htLibraryIDs.TryGetValue(stLibWithoutVer, out stLibID))
                                                    {
                                                        persistantTexts.SetText(stLibID, stTextListName, stTextID, stLanguage, stText);
                                                    }
                                                    else
                                                    {
                                                        messageConsumer.ProcessMessage(string.Format(Strings.LocalizationImportTuidValueUnknown_Error, st), Severity.Error);
                                                        bOK = false;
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
            }
            return bOK;
        }


        /// <summary>
        /// Entry point of the import. It returns false, after posting a warning, when the toolkit
        /// dongle check fails. Otherwise it imports every .tmx file in stPath, saves and
        /// redistributes the texts only if all of them succeed, and finally posts one overall
        /// success or error message. A null messageConsumer throws before anything else is done.
        /// </summary>
        public bool Import(IMessageConsumer messageConsumer, IRepositorySource src, IVisualizationProfile profile, string stPath)
        {
            bool bRet = false;
            if (messageConsumer == null)
            {
                throw new ArgumentNullException("ILocalizationImporter.Import needs a valid IMessageConsumer instance");
            }
            if (RepositoryDialog.CheckVisuElementToolkitDongleMissing())
            {
                messageConsumer.ProcessMessage(Strings.VisualElementToolkitNotAvailable_Error, Severity.Warning);
                bRet = false;
            }
            else
            {
                // Only the concrete VisualizationProfile exposes the repository profile; any other
                // implementation leaves bRet false and ends in the overall error message.
                VisualizationProfile prof = profile as VisualizationProfile;
                if (prof == null)
                {
                    messageConsumer.ProcessMessage("profile is no instance of VisualizationProfile", Severity.Warning);
                }
                else
                {
                    RepositoryProfile repositoryProfile = prof.RepositoryProfileInternal;
                    RepositoryContent repositoryContent = repositoryProfile.Content as RepositoryContent;
                    // If the content is not a RepositoryContent, bRet stays false, so nothing is
                    // imported or saved and the error message is posted.
                    if (repositoryContent != null)
                    {
                        PersistantTextsTable persistantTexts = repositoryContent.PersistantTexts;

                        // Keys are "title.company" compared case-insensitively. When two IDs parse
                        // to the same key, the first one enumerated wins, and IDs that do not
                        // parse are left out, so their texts are reported as unknown.
                        Dictionary<string, string> htLibraryIDs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        System.Collections.ICollection ic = persistantTexts.GetLibraryIDs();
                        if (ic != null)
                        {
                            foreach (Object obj in ic)
                            {
                                string stLibID = obj as string;
                                string stTitle = null;
                                string stVersion = null;
                                string stCompany = null;
                                if (APEnvironment.LibraryLoader.ParseDisplayName(stLibID, out stTitle, out stVersion, out stCompany))
                                {
                                    string stLibWithoutVer = GetLibraryIDWithoutVersion(stTitle, stCompany);
                                    if (!htLibraryIDs.ContainsKey(stLibWithoutVer))
                                    {
                                        htLibraryIDs.Add(stLibWithoutVer, stLibID);
                                    }
                                }
                            }
                        }

                        bool tmxFilesFound = false;
                        // GetFiles lists only the folder's top level; subfolders are not searched.
                        string[] astFile = Directory.GetFiles(stPath);
                        if (astFile != null)
                        {
                            bRet = true;
                            // bRet starts true so that &= can combine results; because the call is
                            // on the right-hand side, every file is still parsed after one fails,
                            // and all errors get reported.
                            for (int i = 0; i < astFile.Length; i++)
                            {
                                // The extension test ignores case, so "Texts.TMX" is imported too.
                                if (astFile[i].ToLowerInvariant().EndsWith(".tmx"))
                                {
                                    tmxFilesFound = true;
                                    bRet &= Import(messageConsumer, htLibraryIDs, persistantTexts, astFile[i]);
                                }
                            }
                        }

                        // A folder with no .tmx files counts as a failure even though no file
                        // failed to parse.
                        if (!tmxFilesFound)
                        {
                            messageConsumer.ProcessMessage(Strings.LocalizationImportNoFiles_Error, Severity.Error);
                            bRet = false;
                        }

                        // Saving and redistribution happen only when every file succeeded and at
                        // least one was found.
                        if (bRet)
                        {
                            FileSystemRepositorySourceProfileWrapper reposWrapper = FileSystemRepositorySourceProfileWrapper.ForReading(src, prof);
                            reposWrapper.SaveTextsTable(persistantTexts);
                            UpdateTextsStoredInOtherLocations(reposWrapper, repositoryProfile, persistantTexts);
                        }
                    }
                }
                if (bRet)
                {
                    messageConsumer.ProcessMessage(Strings.LocalizationImportOk_Message, Severity.Info);
                }
                else
                {
                    messageConsumer.ProcessMessage(Strings.LocalizationImportError_Message, Severity.Error);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Pushes the imported texts into the data kept beside the texts table, in this order:
        /// element descriptions, then inputs, then predefined property categories. Each step writes
        /// its own repository files.
        /// </summary>
        private void UpdateTextsStoredInOtherLocations(FileSystemRepositorySourceProfileWrapper reposWrapper, RepositoryProfile repositoryProfile, PersistantTextsTable persistantTexts)
        {
            System.Diagnostics.Debug.Assert(reposWrapper != null, "reposWrapper != null");
            System.Diagnostics.Debug.Assert(repositoryProfile != null, "repositoryProfile != null");
            System.Diagnostics.Debug.Assert(persistantTexts != null, "persistantTexts != null");

            // update texts stored in repository directory xml files
            UpdateVisuElements(reposWrapper, repositoryProfile, persistantTexts);
            UpdateInputs(reposWrapper, repositoryProfile, persistantTexts);
            UpdatePredefinedPropertyCategories(reposWrapper, repositoryProfile, persistantTexts);
        }

        /// <summary>
        /// Updates the category map's texts and then writes the repository info; the save must
        /// follow the update, or the file keeps the old texts.
        /// </summary>
        private void UpdatePredefinedPropertyCategories(FileSystemRepositorySourceProfileWrapper reposWrapper, RepositoryProfile repositoryProfile, PersistantTextsTable persistantTexts)
        {
            repositoryProfile._Content.CategoriesMap.UpdateStoredTexts(persistantTexts);

            reposWrapper.SaveRepositoryInfo(repositoryProfile._Content);
        }

        /// <summary>
        /// Updates the texts of each input of the concrete input type, skipping other
        /// implementations, then saves the inputs info once after the loop.
        /// </summary>
        private void UpdateInputs(FileSystemRepositorySourceProfileWrapper reposWrapper, RepositoryProfile repositoryProfile, PersistantTextsTable persistantTexts)
        {
            System.Diagnostics.Debug.Assert(reposWrapper != null, "reposWrapper != null");
            System.Diagnostics.Debug.Assert(repositoryProfile != null, "repositoryProfile != null");
            System.Diagnostics.Debug.Assert(persistantTexts != null, "persistantTexts != null");

            foreach (IVisualElementInputInformation _input in repositoryProfile._Content.Inputs)
            {
                VisualElementInputInformation input = _input as VisualElementInputInformation;
                if (input != null)
                {
                    input.UpdateStoredTexts(persistantTexts);
                }
            }

            reposWrapper.SaveInputsInfo(repositoryProfile._Content);
        }

        /// <summary>
        /// For each element of the concrete identification type, the profile is attached and the
        /// texts updated before a WriteElementDescriptionAction is built and run with Redo, which
        /// writes that element's description. Elements of other types are skipped.
        /// </summary>
        private void UpdateVisuElements(FileSystemRepositorySourceProfileWrapper reposWrapper, RepositoryProfile repositoryProfile, PersistantTextsTable persistantTexts)
        {
            System.Diagnostics.Debug.Assert(reposWrapper != null, "reposWrapper != null");
            System.Diagnostics.Debug.Assert(repositoryProfile != null, "repositoryProfile != null");
            System.Diagnostics.Debug.Assert(persistantTexts != null, "persistantTexts != null");

            foreach (IVisualElementIdentification _ident in repositoryProfile._Content.Elements)
            {
                VisualElementIdentification ident = _ident as VisualElementIdentification;
                if (ident != null)
                {
                    ident.InstallationProfile = repositoryProfile;
                    ident.UpdateStoredTexts(persistantTexts);

                    WriteElementDescriptionAction action = new WriteElementDescriptionAction(ident);
                    action.Redo();
                }
            }
        }

        /// <summary>
        /// Builds the version-free key used by both import methods; for example title "Lib" and
        /// company "Acme" give "Lib.Acme". Both sides must use this method, or the lookups stop
        /// matching.
        /// </summary>
        internal string GetLibraryIDWithoutVersion(string stTitle, string stCompany)
        {
            return string.Format("{0}.{1}", stTitle, stCompany);
        }

        /// <summary>
        /// Folder of the last import kept in the option storage; reading returns an empty string
        /// when no string value is stored.
        /// </summary>
        internal static string LastImportPath
        {
            get
            {
                if (OptionKey.HasValue(IMPORT_PATH, typeof(string)))
                {
                    return (string)OptionKey[IMPORT_PATH];
                }
                return string.Empty;
            }
            set
            {
                OptionKey[IMPORT_PATH] = value;
            }
        }

        /// <summary>
        /// Fetched anew on each access from the current-user root under SUB_KEY; nothing is cached
        /// in this class.
        /// </summary>
        static Core.Options.IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(Core.Options.OptionRoot.CU).CreateSubKey(SUB_KEY);
            }
        }
    }
    #endregion class LocalizationImporter

    #region class ImportDialog
    /// <summary>
    /// Modal dialog that asks for the folder to import from, filled in with a start path when it
    /// opens.
    /// </summary>
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
    internal sealed class ImportDialog : Form
    {
        private Button _btSelectImportPath;
        private TextBox _tbImportPath;
        private Label _lblImportPath;

        #region Designer-Code
        private System.ComponentModel.IContainer components;
        private Button m_btCancel;
        private Button m_btOK;
        private ToolTip m_tt;
        private ErrorProvider m_errorProvider;

        /// <summary>
        /// Bereinigung der verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportDialog));
            m_btCancel = new System.Windows.Forms.Button();
            m_btOK = new System.Windows.Forms.Button();
            m_tt = new System.Windows.Forms.ToolTip(components);
            m_errorProvider = new System.Windows.Forms.ErrorProvider(components);
            _lblImportPath = new System.Windows.Forms.Label();
            _tbImportPath = new System.Windows.Forms.TextBox();
            _btSelectImportPath = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(m_errorProvider)).BeginInit();
            SuspendLayout();
            // 
            // m_btCancel
            // 
            resources.ApplyResources(m_btCancel, "m_btCancel");
            m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btCancel.Name = "m_btCancel";
            // 
            // m_btOK
            // 
            resources.ApplyResources(m_btOK, "m_btOK");
            m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_btOK.Name = "m_btOK";
            // 
            // m_errorProvider
            // 
            m_errorProvider.ContainerControl = this;
            // 
            // _lblImportPath
            // 
            resources.ApplyResources(_lblImportPath, "_lblImportPath");
            _lblImportPath.Name = "_lblImportPath";
            // 
            // _tbImportPath
            // 
            resources.ApplyResources(_tbImportPath, "_tbImportPath");
            _tbImportPath.Name = "_tbImportPath";
            // 
            // _btSelectImportPath
            // 
            resources.ApplyResources(_btSelectImportPath, "_btSelectImportPath");
            _btSelectImportPath.Name = "_btSelectImportPath";
            _btSelectImportPath.UseVisualStyleBackColor = true;
            _btSelectImportPath.Click += new System.EventHandler(_btSelectImportPath_Click);
            // 
            // ImportDialog
            // 
            AcceptButton = m_btOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = m_btCancel;
            Controls.Add(_btSelectImportPath);
            Controls.Add(_tbImportPath);
            Controls.Add(_lblImportPath);
            Controls.Add(m_btCancel);
            Controls.Add(m_btOK);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ImportDialog";
            ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(m_errorProvider)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion Designer-Code
        /// <summary>
        /// The text box is filled after InitializeComponent has created it.
        /// </summary>
        public ImportDialog(string stImportPath)
        {
            this.InitializeComponent();
            _tbImportPath.Text = stImportPath;
        }

        /// <summary>
        /// Returns whatever is in the text box, exactly as typed or chosen; the folder is not
        /// checked here.
        /// </summary>
        internal string ImportPath
        {
            get
            {
                return _tbImportPath.Text;
            }
        }

        /// <summary>
        /// The browser opens at the user's personal folder when the box is empty, otherwise at the
        /// typed path; the box changes only when the browser is closed with OK.
        /// </summary>
        private void _btSelectImportPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            if (String.IsNullOrEmpty(_tbImportPath.Text))
            {
                dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                dlg.SelectedPath = _tbImportPath.Text;
            }
            if (DialogResult.OK == dlg.ShowDialog())
            {
                _tbImportPath.Text = dlg.SelectedPath;
            }
        }
    }
    #endregion class ImportDialog

    #region class ExportDialog
    /// <summary>
    /// Modal dialog that asks for the export folder, the default language name, and whether to
    /// export localized texts or default texts only.
    /// </summary>
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
    internal sealed class ExportDialog : Form
    {
        private Button _btSelectExportPath;
        private TextBox _tbExportPath;
        private Label _lblExportPath;
        private TextBox _tbDefaultLanguage;
        private Label _lblDefaultLanguage;
        private GroupBox gbExport;
        private RadioButton _rbLocalization;
        private RadioButton _rbDefaultLanguage;

        #region Designer-Code
        private System.ComponentModel.IContainer components;
        private Button m_btCancel;
        private Button m_btOK;
        private ToolTip m_tt;
        private ErrorProvider m_errorProvider;

        /// <summary>
        /// Bereinigung der verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportDialog));
            m_btCancel = new System.Windows.Forms.Button();
            m_btOK = new System.Windows.Forms.Button();
            m_tt = new System.Windows.Forms.ToolTip(components);
            m_errorProvider = new System.Windows.Forms.ErrorProvider(components);
            gbExport = new System.Windows.Forms.GroupBox();
            _rbLocalization = new System.Windows.Forms.RadioButton();
            _rbDefaultLanguage = new System.Windows.Forms.RadioButton();
            _lblDefaultLanguage = new System.Windows.Forms.Label();
            _tbDefaultLanguage = new System.Windows.Forms.TextBox();
            _lblExportPath = new System.Windows.Forms.Label();
            _tbExportPath = new System.Windows.Forms.TextBox();
            _btSelectExportPath = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(m_errorProvider)).BeginInit();
            gbExport.SuspendLayout();
            SuspendLayout();
            // 
            // m_btCancel
            // 
            resources.ApplyResources(m_btCancel, "m_btCancel");
            m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btCancel.Name = "m_btCancel";
            // 
            // m_btOK
            // 
            resources.ApplyResources(m_btOK, "m_btOK");
            m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_btOK.Name = "m_btOK";
            // 
            // m_errorProvider
            // 
            m_errorProvider.ContainerControl = this;
            // 
            // gbExport
            // 
            gbExport.Controls.Add(_rbLocalization);
            gbExport.Controls.Add(_rbDefaultLanguage);
            resources.ApplyResources(gbExport, "gbExport");
            gbExport.Name = "gbExport";
            gbExport.TabStop = false;
            // 
            // _rbLocalization
            // 
            resources.ApplyResources(_rbLocalization, "_rbLocalization");
            _rbLocalization.Name = "_rbLocalization";
            _rbLocalization.TabStop = true;
            _rbLocalization.UseVisualStyleBackColor = true;
            // 
            // _rbDefaultLanguage
            // 
            resources.ApplyResources(_rbDefaultLanguage, "_rbDefaultLanguage");
            _rbDefaultLanguage.Name = "_rbDefaultLanguage";
            _rbDefaultLanguage.TabStop = true;
            _rbDefaultLanguage.UseVisualStyleBackColor = true;
            // 
            // _lblDefaultLanguage
            // 
            resources.ApplyResources(_lblDefaultLanguage, "_lblDefaultLanguage");
            _lblDefaultLanguage.Name = "_lblDefaultLanguage";
            // 
            // _tbDefaultLanguage
            // 
            resources.ApplyResources(_tbDefaultLanguage, "_tbDefaultLanguage");
            _tbDefaultLanguage.Name = "_tbDefaultLanguage";
            // 
            // _lblExportPath
            // 
            resources.ApplyResources(_lblExportPath, "_lblExportPath");
            _lblExportPath.Name = "_lblExportPath";
            // 
            // _tbExportPath
            // 
            resources.ApplyResources(_tbExportPath, "_tbExportPath");
            _tbExportPath.Name = "_tbExportPath";
            // 
            // _btSelectExportPath
            // 
            resources.ApplyResources(_btSelectExportPath, "_btSelectExportPath");
            _btSelectExportPath.Name = "_btSelectExportPath";
            _btSelectExportPath.UseVisualStyleBackColor = true;
            _btSelectExportPath.Click += new System.EventHandler(_btSelectExportPath_Click);
            // 
            // ExportDialog
            // 
            AcceptButton = m_btOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = m_btCancel;
            Controls.Add(_btSelectExportPath);
            Controls.Add(_tbExportPath);
            Controls.Add(_lblExportPath);
            Controls.Add(_tbDefaultLanguage);
            Controls.Add(_lblDefaultLanguage);
            Controls.Add(gbExport);
            Controls.Add(m_btCancel);
            Controls.Add(m_btOK);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportDialog";
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(m_errorProvider)).EndInit();
            gbExport.ResumeLayout(false);
            gbExport.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion Designer-Code
        /// <summary>
        /// The two radio buttons are set to opposite values, so exactly one choice is checked when
        /// the dialog opens.
        /// </summary>
        public ExportDialog(string stExportPath, string stDefaultLanguage, bool bLocalization)
        {
            this.InitializeComponent();
            _tbExportPath.Text = stExportPath;
            _tbDefaultLanguage.Text = stDefaultLanguage;
            _rbLocalization.Checked = bLocalization;
            _rbDefaultLanguage.Checked = !bLocalization;
        }

        /// <summary>
        /// Returns the raw text box content; the folder is not checked here.
        /// </summary>
        internal string ExportPath
        {
            get
            {
                return _tbExportPath.Text;
            }
        }

        /// <summary>
        /// Returns the default language exactly as typed, with no check of its format.
        /// </summary>
        internal string DefaultLanguage
        {
            get
            {
                return _tbDefaultLanguage.Text;
            }
        }

        /// <summary>
        /// True when the localized texts option is chosen, false when the default-language option
        /// is chosen.
        /// </summary>
        internal bool ExportLocalization
        {
            get
            {
                return _rbLocalization.Checked;
            }
        }

        /// <summary>
        /// Same folder browsing as in the import dialog: it starts at the personal folder when the
        /// box is empty, and the path changes only on OK.
        /// </summary>
        private void _btSelectExportPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            if (String.IsNullOrEmpty(_tbExportPath.Text))
            {
                dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                dlg.SelectedPath = _tbExportPath.Text;
            }
            if (DialogResult.OK == dlg.ShowDialog())
            {
                _tbExportPath.Text = dlg.SelectedPath;
            }
        }

    }
    #endregion class ExportDialog

    #region class LocalizedLanguageExporter
    /// <summary>
    /// Writes TMX translation units that pair each default text with its localized text for one
    /// target language.
    /// </summary>
    internal sealed class LocalizedLanguageExporter : AbstractLanguageExporter, ILanguageExporter
    {
        #region fields
        /// <summary>
        /// Value written as xml:lang on the second tuv of each unit.
        /// </summary>
        private string _stLanguage;
        /// <summary>
        /// Value written as xml:lang on the first tuv of each unit.
        /// </summary>
        private string _stDefaultLanguage;

        #endregion fields

        internal LocalizedLanguageExporter(string stLibraryID, string stLanguage, string stDefaultLanguage, ICollection<FullyQualifiedTextlistRow> allTexts)
            : base(stLibraryID, allTexts)
        {
            _stLanguage = stLanguage;
            _stDefaultLanguage = stDefaultLanguage;
        }

        #region implementation of ILanguageExporter

        /// <summary>
        /// For each row with a default text, writes one tu whose tuid is the prefix plus text list
        /// and text ID, holding two tuvs: default language first, then the target language. Rows
        /// with an empty default text are skipped even if a localized text exists. The first
        /// invalid text ID records error details and returns false, with earlier units already
        /// written.
        /// </summary>
        public override bool AppendTextlistRows(XmlTextWriter xmlwriter)
        {
            string idPrefix = GetTextIDPrefix();

            foreach (FullyQualifiedTextlistRow textListRow in _allTexts)
            {
                if (!string.IsNullOrEmpty(textListRow.DefaultText))
                {
                    if (!IsValidTextId(textListRow.TextID))
                    {
                        SetErrorInformation(_stLibraryID, textListRow.TextlistName, textListRow.TextID);
                        return false;
                    }

                    xmlwriter.WriteStartElement("tu");
                    // For Import to read this back, the full tuid must split on dots into title,
                    // company, text list and text ID, so a dot inside the list name would shift
                    // the parts.
                    string tuid = idPrefix + textListRow.TextlistName + '.' + textListRow.TextID;
                    xmlwriter.WriteAttributeString("tuid", tuid);

                    xmlwriter.WriteStartElement("tuv");
                    xmlwriter.WriteAttributeString("xml:lang", _stDefaultLanguage);
                    xmlwriter.WriteElementString("seg", textListRow.DefaultText);
                    xmlwriter.WriteEndElement();
                    xmlwriter.WriteStartElement("tuv");
                    xmlwriter.WriteAttributeString("xml:lang", _stLanguage);
                    // An empty localized text gives a seg with no text node, which Import skips
                    // for that language.
                    xmlwriter.WriteElementString("seg", textListRow.LocalizedText);
                    xmlwriter.WriteEndElement();

                    xmlwriter.WriteEndElement();
                }
            }
            return true;
        }
        #endregion
    }
    #endregion class LocalizedLanguageExporter

    #region class DefaultLanguageExporter
    /// <summary>
    /// Writes the default texts of one library as a .resx resource file, one data entry per text.
    /// </summary>
    internal sealed class DefaultLanguageExporter : AbstractLanguageExporter, ILanguageExporter
    {
        internal DefaultLanguageExporter(string stLibraryID, ICollection<FullyQualifiedTextlistRow> allTexts)
            : base(stLibraryID, allTexts)
        {

        }

        #region implementation of ILanguageExporter
        /// <summary>
        /// The file name is the shared export prefix with ".resx" appended.
        /// </summary>
        public override string GetExportFileName()
        {
            return string.Format("{0}.resx", GetExportFileNamePrefix());
        }
        /// <summary>
        /// Builds the data entries for rows with a default text into a string, then wraps them
        /// between the embedded header resource and a closing "&lt;/root&gt;". Returns null at the
        /// first invalid text ID after recording the error details.
        /// </summary>
        protected override string GetFileContent(ICollection<FullyQualifiedTextlistRow> allTexts)
        {
            string idPrefix = GetTextIDPrefix();

            StringWriter sw = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);
            foreach (FullyQualifiedTextlistRow textListRow in allTexts)
            {
                if (!string.IsNullOrEmpty(textListRow.DefaultText))
                {
                    if (!IsValidTextId(textListRow.TextID))
                    {
                        SetErrorInformation(_stLibraryID, textListRow.TextlistName, textListRow.TextID);
                        return null;
                    }

                    writer.WriteStartElement("data");
                    string tuid = idPrefix + textListRow.TextlistName + '.' + textListRow.TextID;
                    writer.WriteAttributeString("name", tuid);
                    // xml:space="preserve" keeps leading and trailing spaces of the text when the
                    // resource is read back.
                    writer.WriteAttributeString("xml:space", "preserve");
                    writer.WriteElementString("value", textListRow.DefaultText);
                    writer.WriteEndElement();
                }
            }
            // The writer is closed before the StringWriter is read, so all written elements are in
            // the string.
            writer.Close();

            string content = sw.ToString();
            return GetStringFromResource("PELTELOR.ElreVia.VisualElemRepository.Resources.BeginOfresxFile.txt") + content + "</root>";
        }
        #endregion
    }
    #endregion class DefaultLanguageExporter

    #region class LanguageExporterFactory
    /// <summary>
    /// Chooses which exporter writes a library's texts, based on the requested language.
    /// </summary>
    static class LanguageExporterFactory
    {
        internal static ILanguageExporter CreateInstance(string stLibraryID, string stLanguage, string stDefaultLanguage, ICollection<FullyQualifiedTextlistRow> allTexts)
        {
            ILanguageExporter ile = null;
            // A null or empty language, or exactly "<Default>" (case-sensitive), gives the .resx
            // exporter; any other value gives the TMX exporter, with stDefaultLanguage used for
            // the first tuv.
            if (string.IsNullOrEmpty(stLanguage) || stLanguage.Equals("<Default>"))
            {
                ile = new DefaultLanguageExporter(stLibraryID, allTexts);
            }
            else
            {
                ile = new LocalizedLanguageExporter(stLibraryID, stLanguage, stDefaultLanguage, allTexts);
            }
            return ile;
        }
    }
    #endregion class LanguageExporterFactory

    #region class TextlistRowComparer
    /// <summary>
    /// Orders text rows by their FullyQualifiedName using that value's own CompareTo.
    /// </summary>
    sealed class TextlistRowComparer : IComparer<FullyQualifiedTextlistRow>
    {
        #region implementation of IComparer<FullyQualifiedTextlistRow>

        /// <summary>
        /// A negative result puts x before y; rows with equal names compare as 0, and their order
        /// is left to the sort that uses this comparer.
        /// </summary>
        public int Compare(FullyQualifiedTextlistRow x, FullyQualifiedTextlistRow y)
        {
            return x.FullyQualifiedName.CompareTo(y.FullyQualifiedName);
        }
        #endregion
    }
    #endregion class TextlistRowComparer
}
