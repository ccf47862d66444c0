namespace Lanrovel.Implementations.LflManagement
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Class for the handling of the file ProjectExportList.xml.
    /// </summary>
    internal class ProjectExportList
    {
        #region Fields

        #region Xml file

        /// <summary>
        /// Attribute of the root element.
        /// </summary>
        private const string FileVersionAttribute = "FileVersion";

        /// <summary>
        /// FileVersion attribute value of the xml file.
        /// </summary>
        private const string FileVersion = "3.1";

        /// <summary>
        /// Attached substring for the root element  <code>ProjectExportList</code>.
        /// </summary>
        private const string ProjectExportListElement = "ProjectExportList";

        /// <summary>
        /// Attached substring for the element  <code>Version</code>.
        /// </summary>
        private const string VersionElement = "Version";

        /// <summary>
        /// Attached substring for the element  <code>Ident</code>.
        /// </summary>
        private const string IdentElement = "Ident";

        /// <summary>
        /// Attached substring for the element  <code>Safety</code>.
        /// </summary>
        private const string SafetyElement = "Safety";

        /// <summary>
        /// Attribute for firmware version and device type.
        /// </summary>
        private const string FirmwareAttribute = "Firmware";

        /// <summary>
        /// Attribute for controller module version and type.
        /// </summary>
        private const string ModuleSlot1Attribute = "ModuleSlot1";

        /// <summary>
        /// Attribute for safety module version and type.
        /// </summary>
        private const string SafetyModuleAttribute = "SafetyModule";

        /// <summary>
        /// Attribute for name of safety file in device.
        /// </summary>
        private const string TransferNameAttribute = "TransferName";

        /// <summary>
        /// Attribute for name of safety file in project file system.
        /// </summary>
        private const string NameAttribute = "Name";

        /// <summary>
        /// Attached substring for the element  <code>ParamSet</code>.
        /// </summary>
        private const string ParamSetElement = "ParamSet";

        /// <summary>
        /// Attribute for the download of the communication settings.
        /// </summary>
        private const string CommunicationAttribute = "Communication";

        /// <summary>
        /// Attribute for the download of the motor parameter.
        /// </summary>
        private const string MotorAttribute = "Motor";

        /// <summary>
        /// Attached substring for the element  <code>File</code>.
        /// </summary>
        private const string FileElement = "File";

        /// <summary>
        /// Attribute for parameter set file.
        /// </summary>
        private const string CommentAttribute = "Comment";

        /// <summary>
        /// Attached substring for the element <code>FileListInfo</code>.
        /// </summary>
        private const string FileListInfoElement = "FileListInfo";

        /// <summary>
        /// Attribute for name of an application file in the project file system.
        /// </summary>
        private const string ApplNameAttribute = "ApplName";

        /// <summary>
        /// Attribute for count of files in export.
        /// </summary>
        private const string NumberOfFilesAttribute = "NumberOfFiles";

        /// <summary>
        /// Attached substring for the element  <code>EditPwd</code>.
        /// </summary>
        private const string EditPwdElement = "EditPwd";

        /// <summary>
        /// Attribute for value.
        /// </summary>
        private const string ValueAttribute = "Value";

        #endregion

        /// <summary>
        /// List of all safety files.
        /// </summary>
        private readonly List<SafetyInfo> safetyInfos = new List<SafetyInfo>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the device type code.
        /// </summary>
        /// <value>The device type code.</value>
        public string DeviceTypeCode { get; internal set; }

        /// <summary>
        /// Gets the device version.
        /// </summary>
        /// <value>The device version.</value>
        public string DeviceVersion { get; internal set; }

        /// <summary>
        /// Gets the module type code.
        /// </summary>
        /// <value>The module type code.</value>
        public string ModuleTypeCode { get; internal set; }

        /// <summary>
        /// Gets the module version.
        /// </summary>
        /// <value>The module version.</value>
        public string ModuleVersion { get; internal set; }

        /// <summary>
        /// Gets the safety module type code.
        /// </summary>
        /// <value>The safety module type code.</value>
        public string SafetyModuleTypeCode { get; internal set; }

        /// <summary>
        /// Gets the safety module version.
        /// </summary>
        /// <value>The safety module version.</value>
        public string SafetyModuleVersion { get; internal set; }

        /// <summary>
        /// Gets the name of the safety parameter file.
        /// </summary>
        /// <value>The name of the safety parameter file.</value>
        public string SafetyParametersetFileName { get; internal set; }

        /// <summary>
        /// Gets the name of the safety download password file.
        /// </summary>
        /// <value>The name of the safety download password file.</value>
        public string SafetyDownloadPasswordFileName { get; internal set; }

        /// <summary>
        /// Gets the name of the application file.
        /// </summary>
        /// <value>The name of the application file.</value>
        public string ApplicationName { get; internal set; }

        /// <summary>
        /// Gets the name of the parameter file.
        /// </summary>
        /// <value>The name of the parameter file.</value>
        public string ParametersetFileName { get; internal set; }

        /// <summary>
        /// Gets the edit password.
        /// </summary>
        /// <value>The edit password.</value>
        public string EditPassword { get; internal set; }

        #endregion

        #region Public Interface

        /// <summary>
        /// Loads the ProjectExportList.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void Load(Stream stream)
        {
            // Load only overwrites the properties whose elements it finds, so values from an
            // earlier load or assignment can survive. The safety list used by Save is never filled
            // from the file.
            var doc = new XmlDocument();
            // With no resolver set, Load does not fetch external DTDs or entities named in the
            // document. Parsing then relies only on the stream's own content.
            doc.XmlResolver = null;

            doc.Load(stream);

            // The XPath is relative to the document node, so it only matches if the root element
            // is named ProjectExportList. For example, Combine gives "ProjectExportList/Version".
            var version = doc.SelectSingleNode(this.Combine(ProjectExportListElement, VersionElement)) as XmlElement;
            var ident = doc.SelectSingleNode(this.Combine(ProjectExportListElement, IdentElement)) as XmlElement;

            // Both elements must be present. If either is missing, all six type and version
            // properties stay unchanged rather than being half filled.
            if (version != null && ident != null)
            {
                // Ident and Version use the same three attribute names. Ident holds the type codes
                // and Version the versions, so swapping the elements swaps the meaning.
                // GetAttribute returns an empty string, not null, when an attribute is absent.
                this.DeviceTypeCode = ident.GetAttribute(FirmwareAttribute);
                this.DeviceVersion = version.GetAttribute(FirmwareAttribute);
                this.ModuleTypeCode = ident.GetAttribute(ModuleSlot1Attribute);
                this.ModuleVersion = version.GetAttribute(ModuleSlot1Attribute);
                this.SafetyModuleTypeCode = ident.GetAttribute(SafetyModuleAttribute);
                this.SafetyModuleVersion = version.GetAttribute(SafetyModuleAttribute);
            }

            // Every Safety child of the root is visited, not just the first, because each one
            // describes a separate safety transfer file.
            var safetyElements = doc.SelectNodes(this.Combine(ProjectExportListElement, SafetyElement));

            if (safetyElements != null)
            {
                foreach (XmlElement safetyElement in safetyElements)
                {
                    // Element steht für eine Sicherheitstechniktransferdatei
                    // (z.B. SafePar.ssf oder SafePWD.pwd)
                    var transferName = safetyElement.GetAttribute(TransferNameAttribute);

                    if (!string.IsNullOrEmpty(transferName))
                    {
                        // Only these two transfer names are recognised; any other Safety element
                        // is skipped. If several elements share a transfer name, the last one in
                        // document order wins.
                        if (transferName == "SafePar.ssf")
                        {
                            // Datei in LFM und Zielname
                            this.SafetyParametersetFileName = safetyElement.GetAttribute(NameAttribute);
                        }
                        else if (transferName == "SafePWD.pwd")
                        {
                            // Datei in LFM und Zielname
                            this.SafetyDownloadPasswordFileName = safetyElement.GetAttribute(NameAttribute);
                        }
                    }
                }
            }

            // If the EditPwd element is missing, EditPassword keeps its previous value rather than
            // being cleared.
            var editPwdElement = doc.SelectSingleNode(this.Combine(ProjectExportListElement, EditPwdElement)) as XmlElement;

            if (editPwdElement != null)
            {
                this.EditPassword = editPwdElement.GetAttribute(ValueAttribute);
            }
        }

        /// <summary>
        /// Adds a safety.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="transferName">Name of the transfer.</param>
        /// <param name="comment">The comment.</param>
        public void AddSafety(string name, string transferName, string comment)
        {
            var safety = new SafetyInfo(name, transferName, comment);

            // Entries only accumulate here. Nothing removes them, and Load does not add to this
            // list.
            this.safetyInfos.Add(safety);
        }

        /// <summary>
        /// Saves the ProjectExportList.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void Save(Stream stream)
        {
            // Save writes only the in-memory state: the properties plus every entry added through
            // AddSafety. It does not round-trip Safety elements read by Load.
            var doc = new XmlDocument();
            var root = doc.CreateElement(ProjectExportListElement);

            doc.AppendChild(root);

            // Root attribute
            root.SetAttribute(FileVersionAttribute, FileVersion);

            // Ident element
            var ident = doc.CreateElement(IdentElement);

            root.AppendChild(ident);
            ident.SetAttribute(FirmwareAttribute, this.DeviceTypeCode);
            ident.SetAttribute(ModuleSlot1Attribute, this.ModuleTypeCode);
            ident.SetAttribute(SafetyModuleAttribute, this.SafetyModuleTypeCode);

            // Version element
            var version = doc.CreateElement(VersionElement);

            root.AppendChild(version);
            version.SetAttribute(FirmwareAttribute, this.DeviceVersion);
            version.SetAttribute(ModuleSlot1Attribute, this.ModuleVersion);
            version.SetAttribute(SafetyModuleAttribute, this.SafetyModuleVersion);

            // ParamSet element
            var paramSet = doc.CreateElement(ParamSetElement);

            root.AppendChild(paramSet);
            // Both download flags are always written as "1", whatever the loaded state.
            paramSet.SetAttribute(CommunicationAttribute, "1");
            paramSet.SetAttribute(MotorAttribute, "1");

            // File element
            var file = doc.CreateElement(FileElement);

            // The parameter-set file name is written as both Name and Comment.
            root.AppendChild(file);
            file.SetAttribute(NameAttribute, this.ParametersetFileName);
            file.SetAttribute(CommentAttribute, this.ParametersetFileName);

            // FileList element
            var fileListInfo = doc.CreateElement(FileListInfoElement);

            root.AppendChild(fileListInfo);
            fileListInfo.SetAttribute(ApplNameAttribute, this.ApplicationName);
            // NumberOfFiles is always "1", matching the single application name written in
            // ApplName.
            fileListInfo.SetAttribute(NumberOfFilesAttribute, "1");

            // Safety file download flag element
            foreach (var safetyInfo in this.safetyInfos)
            {
                var safety = doc.CreateElement(SafetyElement);
                root.AppendChild(safety);

                safety.SetAttribute(NameAttribute, safetyInfo.Name);
                safety.SetAttribute(TransferNameAttribute, safetyInfo.TransferName);
                safety.SetAttribute(CommentAttribute, safetyInfo.Comment);
            }

            // EditPwd element
            var editPwd = doc.CreateElement(EditPwdElement);

            root.AppendChild(editPwd);
            // If EditPassword is null, SetAttribute is called with a null value. The same applies
            // to every other property written by Save.
            editPwd.SetAttribute(ValueAttribute, this.EditPassword);

            // The whole document is built in memory before anything is written, so the stream
            // receives only the finished XML.
            doc.Save(stream);
        }

        #endregion

        #region Local methods

        /// <summary>
        /// Combines the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>The combined path.</returns>
        private string Combine(params string[] args)
        {
            // Joins element names into a child path. For example, ("ProjectExportList", "Safety")
            // gives "ProjectExportList/Safety". An empty argument list gives an empty string.
            return string.Join("/", args);
        }

        #endregion

        /// <summary>
        /// Record that describes safety data.
        /// </summary>
        private class SafetyInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SafetyInfo"/> class.
            /// </summary>
            /// <param name="name">The name.</param>
            /// <param name="transferName">Name of the transfer.</param>
            /// <param name="comment">The comment.</param>
            public SafetyInfo(string name, string transferName, string comment)
            {
                // Values are stored exactly as passed; null or empty names are not rejected here.
                this.Name = name;
                this.TransferName = transferName;
                this.Comment = comment;
            }

            #region Properties

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; private set; }

            /// <summary>
            /// Gets or sets the name used for transfer.
            /// </summary>
            /// <value>Name of the transfer.</value>
            public string TransferName { get; private set; }

            /// <summary>
            /// Gets or sets the comment.
            /// </summary>
            /// <value>The comment.</value>
            public string Comment { get; private set; }

            #endregion
        }
    }
}
