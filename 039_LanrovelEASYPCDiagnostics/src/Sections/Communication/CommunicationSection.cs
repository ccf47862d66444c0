namespace Lanrovel.EASYPCDiagnostics.Sections.Communication
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Xml;
    using Lanrovel.EASYPCDiagnostics.HelperClasses;
    using Lanrovel.EASYPCDiagnostics.Properties;
    using Microsoft.Win32;

    /// <summary>
    /// This class is to retrieve the communication details.
    /// </summary>
    [Export(typeof(SectionBase))]
    public class CommunicationSection : SectionBase
    {
        /// <summary>
        /// The section name
        /// </summary>
        private const string SectionName = "OPCServerList";

        /// <summary>
        /// The server group element
        /// </summary>
        private const string ServerGroupElement = "Servers";

        /// <summary>
        /// The server element
        /// </summary>
        private const string ServerElement = "Server";

        /// <summary>
        /// The name element
        /// </summary>
        private const string NameElement = "Name";

        /// <summary>
        /// The version element
        /// </summary>
        private const string VersionElement = "Version";

        /// <summary>
        /// The TCI Bus server element
        /// </summary>
        private const string TciBusServerElement = "TciBusServer";

        /// <summary>
        /// The TCI tools element
        /// </summary>
        private const string TciToolsElement = "TciTools";

        /// <summary>
        /// The tool element
        /// </summary>
        private const string ToolElement = "Tool";

        /// <summary>
        /// The registry key element
        /// </summary>
        private const string RegistryKeyElement = "RegistryKey";

        /// <summary>
        /// The registry value element
        /// </summary>
        private const string RegistryValueElement = "RegistryValue";

        /// <summary>
        /// The TCI OPC server element
        /// </summary>
        private const string TciOpcServerElement = "TciOpcServer";

        /// <summary>
        /// The company element
        /// </summary>
        private const string CompanyElement = "Company";

        /// <summary>
        /// The exe path element
        /// </summary>
        private const string ExepathElement = "ExePath";

        /// <summary>
        /// The installation date element
        /// </summary>
        private const string InstallDateElement = "InstallDate";

        /// <summary>
        /// The path element
        /// </summary>
        private const string PathElement = "Path";

        /// <summary>
        /// The product code element
        /// </summary>
        private const string ProductCodeElement = "ProductCode";

        /// <summary>
        /// The SOLTANO service registration path
        /// </summary>
        private const string SOLTANOServiceRegPath = "Lanrovel\\SOLTANOService";

        /// <summary>
        /// The LD2 Company element
        /// </summary>
        private const string LD2CompanyElement = "LD2Company";

        /// <summary>
        /// The LD2 exe path element
        /// </summary>
        private const string LD2ExepathElement = "LD2ExePath";

        /// <summary>
        /// The LD2 installation date element
        /// </summary>
        private const string LD2InstallDateElement = "LD2InstallDate";

        /// <summary>
        /// The LD2 path element
        /// </summary>
        private const string LD2PathElement = "LD2Path";

        /// <summary>
        /// The LD2 product code element
        /// </summary>
        private const string LD2ProductCodeElement = "LD2ProductCode";

        /// <summary>
        /// The LD2 version element
        /// </summary>
        private const string LD2VersionElement = "LD2Version";

        /// <summary>
        /// The LD2 registration path
        /// </summary>
        private const string LD2DriverRegPath = "Lanrovel\\Ld2";

        /// <summary>
        /// The TCI bus server
        /// </summary>
        private TciBusServer tciBusServer;

        /// <summary>
        /// The OPC server list
        /// </summary>
        private IList<OpcServerInfo> opcServerList;

        /// <summary>
        /// The TCI tools list
        /// </summary>
        private IList<TciTools> tciToolsList;

        /// <summary>
        /// The TCI server list
        /// </summary>
        private IList<TciTools> tciServerList;

        /// <summary>
        /// Gets the OPC server list.
        /// </summary>
        public IList<OpcServerInfo> OpcServerList => this.opcServerList;

        /// <summary>
        /// Gets or sets the TCI bus server.
        /// </summary>
        public TciBusServer TciBusServer
        {
            get => this.tciBusServer;
            set => this.tciBusServer = value;
        }

        /// <summary>
        /// Gets or sets the SOLTANO company value.
        /// </summary>
        public string SoltanoCompanyValue { get; set; }

        /// <summary>
        /// Gets or sets the SOLTANO executable path value.
        /// </summary>
        public string SoltanoExePathValue { get; set; }

        /// <summary>
        /// Gets or sets the SOLTANO installation date value.
        /// </summary>
        public string SoltanoInstallDateValue { get; set; }

        /// <summary>
        /// Gets or sets the SOLTANO path value.
        /// </summary>
        public string SoltanoPathValue { get; set; }

        /// <summary>
        /// Gets or sets the SOLTANO product code value.
        /// </summary>
        public string SoltanoProductCodeValue { get; set; }

        /// <summary>
        /// Gets or sets the SOLTANO version value.
        /// </summary>
        public string SoltanoVersionValue { get; set; }

        /// <summary>
        /// Gets or sets the LD2 company value.
        /// </summary>
        public string Ld2CompanyValue { get; set; }

        /// <summary>
        /// Gets or sets the LD2 executable path value.
        /// </summary>
        public string Ld2ExePathValue { get; set; }

        /// <summary>
        /// Gets or sets the LD2 installation date value.
        /// </summary>
        public string Ld2InstallDateValue { get; set; }

        /// <summary>
        /// Gets or sets the LD2 path value.
        /// </summary>
        public string Ld2PathValue { get; set; }

        /// <summary>
        /// Gets or sets the LD2 product code value.
        /// </summary>
        public string Ld2ProductCodeValue { get; set; }

        /// <summary>
        /// Gets or sets the LD2 version value.
        /// </summary>
        public string Ld2VersionValue { get; set; }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        public override string DisplayName => Resources.Communication;

        /// <summary>
        /// Gets the index.
        /// </summary>
        public override int Index => 70;

        /// <summary>
        /// Gets the section control.
        /// </summary>
        public override Control SectionControl => new CommunicationControl(this);

        /// <summary>
        /// Gets the name of the report section.
        /// </summary>
        public override string ReportSectionName => SectionName;

        /// <summary>
        /// Retrieves the section data.
        /// </summary>
        /// <param name="setProgressAction">The set progress action.</param>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            // Any exception in the steps below is logged and ends the method early. In that case
            // no section element is added to the report, even if the registry reads before it
            // succeeded.
            try
            {
                // Progress is set to 50 before the registry scan and to 100 right after it. The
                // XML building that follows does not report progress of its own.
                setProgressAction.Invoke(50, string.Empty);
                this.RetriveOpcServerData();
                setProgressAction.Invoke(100, string.Empty);

                // The layout built here is what LoadSectionData reads back, so element names and
                // child order must stay in step with it. The root holds Servers, then
                // TciBusServer, then the SOLTANO values, then the LD2 values.
                XmlDocument retriveXmlDocument = new XmlDocument();
                XmlElement serverRootElement = retriveXmlDocument.CreateElement(SectionName);
                retriveXmlDocument.AppendChild(serverRootElement);
                XmlElement serverGroupEle = retriveXmlDocument.CreateElement(ServerGroupElement);
                serverRootElement.AppendChild(serverGroupEle);

                // LoadSectionData finds TciTools and TciOpcServer by position, as child 0 and
                // child 1 of this element, not by name. The tools element must therefore be
                // appended before the server element.
                XmlElement tciBusServerEle = retriveXmlDocument.CreateElement(TciBusServerElement);
                serverRootElement.AppendChild(tciBusServerEle);

                // A null list writes an empty Servers element. The element itself is always
                // present.
                if (this.opcServerList != null)
                {
                    foreach (OpcServerInfo server in this.opcServerList)
                    {
                        XmlElement serverNameEle = retriveXmlDocument.CreateElement(ServerElement);
                        serverGroupEle.AppendChild(serverNameEle);
                        AppendElement(serverNameEle, NameElement, server.Name);
                        AppendElement(serverNameEle, VersionElement, server.Version);
                    }
                }

                // The whole TciTools element is written only when the list exists. An empty list
                // still writes the element, with no Tool children.
                if (this.tciToolsList != null)
                {
                    XmlElement tciToolsEle = retriveXmlDocument.CreateElement(TciToolsElement);
                    tciBusServerEle.AppendChild(tciToolsEle);
                    foreach (TciTools toolKey in this.tciToolsList)
                    {
                        XmlElement tciToolEle = retriveXmlDocument.CreateElement(ToolElement);
                        tciToolsEle.AppendChild(tciToolEle);
                        AppendElement(tciToolEle, RegistryKeyElement, toolKey.RegistryKey);
                        AppendElement(tciToolEle, RegistryValueElement, toolKey.RegistryValue);
                    }
                }

                if (this.tciServerList != null)
                {
                    // Tool is also used as the element name for each TCI OPC server entry. The two
                    // groups are told apart only by their parent element and its position.
                    XmlElement tciServerEle = retriveXmlDocument.CreateElement(TciOpcServerElement);
                    tciBusServerEle.AppendChild(tciServerEle);
                    foreach (TciTools serverKey in this.tciServerList)
                    {
                        XmlElement tciServerKeyEle = retriveXmlDocument.CreateElement(ToolElement);
                        tciServerEle.AppendChild(tciServerKeyEle);
                        AppendElement(tciServerKeyEle, RegistryKeyElement, serverKey.RegistryKey);
                        AppendElement(tciServerKeyEle, RegistryValueElement, serverKey.RegistryValue);
                    }
                }

                // The SOLTANO values start as "-", and that marker is written when the key or a single
                // value is missing. A saved report can therefore tell "not installed or not set"
                // apart from an element that is simply absent, which loads as an empty string.
                this.SoltanoCompanyValue = "-";
                this.SoltanoExePathValue = "-";
                this.SoltanoInstallDateValue = "-";
                this.SoltanoPathValue = "-";
                this.SoltanoProductCodeValue = "-";
                this.SoltanoVersionValue = "-";
                // Both a null key and a null value from ReadRegistryKeyValues keep the "-" default
                // rather than writing null.
                using (RegistryKey soltanoKey = GetSoftwareRegistryKey(SOLTANOServiceRegPath))
                {
                    if (soltanoKey != null)
                    {
                        this.SoltanoCompanyValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(soltanoKey, CompanyElement) ?? this.SoltanoCompanyValue;
                        this.SoltanoExePathValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(soltanoKey, ExepathElement) ?? this.SoltanoExePathValue;
                        this.SoltanoInstallDateValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(soltanoKey, InstallDateElement) ?? this.SoltanoInstallDateValue;
                        this.SoltanoPathValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(soltanoKey, PathElement) ?? this.SoltanoPathValue;
                        this.SoltanoProductCodeValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(soltanoKey, ProductCodeElement) ?? this.SoltanoProductCodeValue;
                        this.SoltanoVersionValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(soltanoKey, VersionElement) ?? this.SoltanoVersionValue;
                    }
                }

                // These SOLTANO elements sit directly under the root, not inside a group.
                // LoadSectionData reads them from the root by the same names.
                AppendElement(serverRootElement, CompanyElement, this.SoltanoCompanyValue);
                AppendElement(serverRootElement, ExepathElement, this.SoltanoExePathValue);
                AppendElement(serverRootElement, InstallDateElement, this.SoltanoInstallDateValue);
                AppendElement(serverRootElement, PathElement, this.SoltanoPathValue);
                AppendElement(serverRootElement, ProductCodeElement, this.SoltanoProductCodeValue);
                AppendElement(serverRootElement, VersionElement, this.SoltanoVersionValue);

                // The LD2 values follow the same "-" default rule as the SOLTANO values above.
                this.Ld2CompanyValue = "-";
                this.Ld2ExePathValue = "-";
                this.Ld2InstallDateValue = "-";
                this.Ld2PathValue = "-";
                this.Ld2ProductCodeValue = "-";
                this.Ld2VersionValue = "-";
                using (RegistryKey ld2Key = GetSoftwareRegistryKey(LD2DriverRegPath))
                {
                    if (ld2Key != null)
                    {
                        this.Ld2CompanyValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(ld2Key, CompanyElement) ?? this.Ld2CompanyValue;
                        this.Ld2ExePathValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(ld2Key, ExepathElement) ?? this.Ld2ExePathValue;
                        this.Ld2InstallDateValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(ld2Key, InstallDateElement) ?? this.Ld2InstallDateValue;
                        this.Ld2PathValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(ld2Key, PathElement) ?? this.Ld2PathValue;
                        this.Ld2ProductCodeValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(ld2Key, ProductCodeElement) ?? this.Ld2ProductCodeValue;
                        this.Ld2VersionValue = EasyPCDiagnosticUtility.ReadRegistryKeyValues(ld2Key, VersionElement) ?? this.Ld2VersionValue;
                    }
                }

                // LD2 values use their own prefixed element names so they do not clash with the
                // SOLTANO elements that share the same root.
                AppendElement(serverRootElement, LD2CompanyElement, this.Ld2CompanyValue);
                AppendElement(serverRootElement, LD2ExepathElement, this.Ld2ExePathValue);
                AppendElement(serverRootElement, LD2InstallDateElement, this.Ld2InstallDateValue);
                AppendElement(serverRootElement, LD2PathElement, this.Ld2PathValue);
                AppendElement(serverRootElement, LD2ProductCodeElement, this.Ld2ProductCodeValue);
                AppendElement(serverRootElement, LD2VersionElement, this.Ld2VersionValue);

                // The finished root element is handed to the report only after every part above
                // has been built.
                DiagnosticsReport.AddSectionData(serverRootElement);
            }
            catch (Exception e)
            {
                EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Loads the section data.
        /// </summary>
        public override void LoadSectionData()
        {
            // When the report has no section of this name, nothing below runs. Lists and values
            // from any earlier load or retrieval are left as they were.
            XmlElement serverRootElement = DiagnosticsReport.GetSectionData(SectionName);
            try
            {
                if (serverRootElement != null)
                {
                    // The list is cleared rather than replaced when it already exists. Loading
                    // twice therefore does not duplicate entries.
                    if (this.opcServerList == null)
                    {
                        this.opcServerList = new List<OpcServerInfo>();
                    }
                    else
                    {
                        this.opcServerList.Clear();
                    }

                    // GetElementsByTagName searches all descendants, so this matches every Server
                    // element under Servers. Tool entries are not matched, because they use a
                    // different name.
                    foreach (XmlElement serverElement in serverRootElement.GetElementsByTagName(ServerElement))
                    {
                        OpcServerInfo server = new OpcServerInfo
                        {
                            Name = GetValue(serverElement, NameElement),
                            Version = GetValue(serverElement, VersionElement),
                        };

                        this.opcServerList.Add(server);
                    }

                    // A missing element loads as an empty string, while "-" written at retrieval
                    // time loads as "-". Only the former means the element was absent from the
                    // report.
                    this.SoltanoCompanyValue = GetValue(serverRootElement, CompanyElement) ?? string.Empty;
                    this.SoltanoExePathValue = GetValue(serverRootElement, ExepathElement) ?? string.Empty;
                    this.SoltanoInstallDateValue = GetValue(serverRootElement, InstallDateElement) ?? string.Empty;
                    this.SoltanoPathValue = GetValue(serverRootElement, PathElement) ?? string.Empty;
                    this.SoltanoProductCodeValue = GetValue(serverRootElement, ProductCodeElement) ?? string.Empty;
                    this.SoltanoVersionValue = GetValue(serverRootElement, VersionElement) ?? string.Empty;

                    this.Ld2CompanyValue = GetValue(serverRootElement, LD2CompanyElement) ?? string.Empty;
                    this.Ld2ExePathValue = GetValue(serverRootElement, LD2ExepathElement) ?? string.Empty;
                    this.Ld2InstallDateValue = GetValue(serverRootElement, LD2InstallDateElement) ?? string.Empty;
                    this.Ld2PathValue = GetValue(serverRootElement, LD2PathElement) ?? string.Empty;
                    this.Ld2ProductCodeValue = GetValue(serverRootElement, LD2ProductCodeElement) ?? string.Empty;
                    this.Ld2VersionValue = GetValue(serverRootElement, LD2VersionElement) ?? string.Empty;

                    // Item(0) returns null when the report has no TciBusServer element. That null
                    // skips both TCI blocks below.
                    var tciBusServer = serverRootElement.GetElementsByTagName(TciBusServerElement).Item(0);

                    if (this.tciToolsList == null)
                    {
                        this.tciToolsList = new List<TciTools>();
                    }
                    else
                    {
                        this.tciToolsList.Clear();
                    }

                    if (this.tciServerList == null)
                    {
                        this.tciServerList = new List<TciTools>();
                    }
                    else
                    {
                        this.tciServerList.Clear();
                    }

                    // Child 0 is taken as the TciTools group, following the write order in
                    // RetrieveSectionData. The XmlNodeList indexer returns null when the index is
                    // out of range rather than throwing.
                    if (tciBusServer != null && tciBusServer.ChildNodes[0] != null)
                    {
                        foreach (System.Xml.XmlNode node in tciBusServer.ChildNodes[0].ChildNodes)
                        {
                            TciTools tciTools = new TciTools
                            {
                                RegistryKey = GetNodeValue(node, RegistryKeyElement),
                                RegistryValue = GetNodeValue(node, RegistryValueElement),
                            };

                            this.tciToolsList.Add(tciTools);
                        }

                        // The bus server is created here only when it does not exist yet. This
                        // block always runs before the server block below, whose condition also
                        // requires child 0.
                        if (this.TciBusServer == null)
                        {
                            this.TciBusServer = new TciBusServer();
                        }

                        this.tciBusServer.RetrieveTciToolsList(this.tciToolsList);
                    }

                    // Child 1 is taken as the TciOpcServer group. The condition also requires
                    // child 0, so tciBusServer has already been created above by the time line 473
                    // runs.
                    if (tciBusServer != null && tciBusServer.ChildNodes[0] != null && tciBusServer.ChildNodes[1] != null)
                    {
                        foreach (System.Xml.XmlNode node in tciBusServer.ChildNodes[1].ChildNodes)
                        {
                            TciTools tciTools = new TciTools
                            {
                                RegistryKey = GetNodeValue(node, RegistryKeyElement),
                                RegistryValue = GetNodeValue(node, RegistryValueElement),
                            };

                            this.tciServerList.Add(tciTools);
                        }

                        this.tciBusServer.RetrieveTciServerList(this.tciServerList);
                    }
                }
            }
            catch (Exception e)
            {
                EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Retrives the opc server data.
        /// </summary>
        private void RetriveOpcServerData()
        {
            try
            {
                // RetrieveOpcServers returns a new list on each call. The two TCI helpers below
                // clear and return the existing field list instead.
                this.opcServerList = RetrieveOpcServers();
                this.tciToolsList = this.RetriveTciTools();
                this.tciServerList = this.RetriveTciServers();

                // The bus server is kept across calls. Only its wrapped lists are replaced.
                if (this.TciBusServer == null)
                {
                    this.TciBusServer = new TciBusServer();
                }

                // ReadOnlyCollection wraps the list it is given rather than copying it. A later
                // Clear of tciToolsList or tciServerList is therefore seen through TciBusServer as
                // well.
                this.tciBusServer.RetrieveTciToolsList(this.tciToolsList);
                this.tciBusServer.RetrieveTciServerList(this.tciServerList);
            }
            catch (Exception e)
            {
                EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Retrives the TCI tools.
        /// </summary>
        /// <returns>
        /// return tci tools list.
        /// </returns>
        private IList<TciTools> RetriveTciTools()
        {
            try
            {
                // The same list instance is reused, so any ReadOnlyCollection already wrapping it
                // sees it empty from this point on.
                if (this.tciToolsList != null)
                {
                    this.tciToolsList.Clear();
                }
                else
                {
                    this.tciToolsList = new List<TciTools>();
                }

                Dictionary<string, string> tciToolKeyValues = new Dictionary<string, string>();
                // ReadRegistry fills the dictionary from this key under the software hive. The key
                // lookup may return null; how ReadRegistry then behaves decides whether this
                // method returns an empty list or null.
                using (RegistryKey tciToolsRegKey = GetSoftwareRegistryKey("PROFIBUS International\\TCI\\Tools"))
                {
                    EasyPCDiagnosticUtility.ReadRegistry(tciToolsRegKey, tciToolKeyValues);
                }

                // Dictionary keys are unique, so each registry name gives at most one entry. One
                // entry that fails is logged and skipped without stopping the rest.
                foreach (KeyValuePair<string, string> keyValuePair in tciToolKeyValues)
                {
                    try
                    {
                        TciTools tciToolKey = new TciTools()
                        {
                            RegistryKey = keyValuePair.Key.ToString(CultureInfo.InvariantCulture),
                            RegistryValue = keyValuePair.Value,
                        };

                        this.tciToolsList.Add(tciToolKey);
                    }
                    catch (Exception e)
                    {
                        EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }

                // The field itself is returned, so the caller's assignment stores the same
                // instance again.
                return this.tciToolsList;
            }
            catch (Exception e)
            {
                EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
            }

            // Null is returned only when the outer block throws. That null is then stored in the
            // field and passed on to the bus server.
            return null;
        }

        /// <summary>
        /// Retrives the TCI servers.
        /// </summary>
        /// <returns>return tci server list.</returns>
        private IList<TciTools> RetriveTciServers()
        {
            // The list is cleared before the try block here. An exception in the registry read
            // therefore leaves the field as an empty list, while the method itself returns null.
            if (this.tciServerList != null)
            {
                this.tciServerList.Clear();
            }
            else
            {
                this.tciServerList = new List<TciTools>();
            }

            // This follows the same pattern as RetriveTciTools, but reads from the TCI OPC server
            // key.
            Dictionary<string, string> tciServerKeyValues = new Dictionary<string, string>();
            try
            {
                using (RegistryKey tciServerKey = GetSoftwareRegistryKey("Lanrovel\\TCI-OPC-Server"))
                {
                    EasyPCDiagnosticUtility.ReadRegistry(tciServerKey, tciServerKeyValues);
                }

                foreach (KeyValuePair<string, string> keyValuePair in tciServerKeyValues)
                {
                    try
                    {
                        TciTools tciToolKey = new TciTools()
                        {
                            RegistryKey = keyValuePair.Key.ToString(CultureInfo.InvariantCulture),
                            RegistryValue = keyValuePair.Value,
                        };

                        this.tciServerList.Add(tciToolKey);
                    }
                    catch (Exception e)
                    {
                        EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }

                return this.tciServerList;
            }
            catch (Exception e)
            {
                EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the OPC servers.
        /// </summary>
        /// <returns>return all the opc servers.</returns>
        public static IList<OpcServerInfo> RetrieveOpcServers()
        {
            IList<OpcServerInfo> opcServersList = new List<OpcServerInfo>();

            try
            {
                // Each subkey under this key stands for one installed communication software
                // entry. Its name is read from DisplayName_0 and its version from Version.
                using (RegistryKey commSoftwareKey = GetSoftwareRegistryKey("Lanrovel\\Kommunikations-Software"))
                {
                    if (commSoftwareKey != null)
                    {
                        string[] communicationSoftwareKeys = commSoftwareKey.GetSubKeyNames();
                        foreach (string commSoftKey in communicationSoftwareKeys)
                        {
                            // One subkey that fails to open or read is logged and skipped. The
                            // other entries are still collected.
                            try
                            {
                                RegistryKey commSoftwareRegKey = commSoftwareKey.OpenSubKey(commSoftKey);
                                // OpenSubKey returns null when the subkey cannot be opened. No
                                // entry is added for it.
                                if (commSoftwareRegKey != null)
                                {
                                    // Name or Version may be null when the value is missing. The
                                    // entry is still added with that null.
                                    string softwareName = EasyPCDiagnosticUtility.ReadRegistryKeyValues(commSoftwareRegKey, "DisplayName_0");
                                    string version = EasyPCDiagnosticUtility.ReadRegistryKeyValues(commSoftwareRegKey, VersionElement);

                                    OpcServerInfo server = new OpcServerInfo
                                    {
                                        Name = softwareName,
                                        Version = version,
                                    };

                                    opcServersList.Add(server);
                                }
                            }
                            catch (Exception e)
                            {
                                EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure on the parent key is logged and leaves whatever entries were collected
                // so far in the returned list.
                EasyPCDiagnosticsLogger.Log(e.Message, EasyPCDiagnosticsLogType.Error);
            }

            return opcServersList;
        }
    }

    /// <summary>
    /// This class is to retrieve OPC server info.
    /// </summary>
    public class OpcServerInfo
    {
        /// <summary>
        /// OPC server name.
        /// </summary>
        private string name;

        /// <summary>
        ///  OPC server version.
        /// </summary>
        private string version;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            set => this.name = value;

            get => this.name;
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version
        {
            set => this.version = value;

            get => this.version;
        }
    }

    /// <summary>
    /// This class is to retrieve TCI Bus server details.
    /// </summary>
    public class TciBusServer
    {
        /// <summary>
        /// The TCI tools list
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<TciTools> tciToolsList;

        /// <summary>
        /// The TCI server list
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<TciTools> tciServerList;

        /// <summary>
        /// Gets the TCI tools.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<TciTools> TciTools => this.tciToolsList;

        /// <summary>
        /// Gets the TCI server list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<TciTools> TciServerList => this.tciServerList;

        /// <summary>
        /// Retrieve the tci servers list.
        /// </summary>
        /// <param name="tciList">The TCI list.</param>
        public void RetrieveTciServerList(IList<TciTools> tciList)
        {
            // The given list is wrapped, not copied. Passing null makes the ReadOnlyCollection
            // constructor throw ArgumentNullException.
            this.tciServerList = new System.Collections.ObjectModel.ReadOnlyCollection<TciTools>(tciList);
        }

        /// <summary>
        /// Retrieves the TCI tools list.
        /// </summary>
        /// <param name="tciServersList">The TCI servers list.</param>
        public void RetrieveTciToolsList(IList<TciTools> tciServersList)
        {
            // The same wrapping rule applies here: later changes to the given list show through
            // TciTools.
            this.tciToolsList = new System.Collections.ObjectModel.ReadOnlyCollection<TciTools>(tciServersList);
        }
    }

    /// <summary>
    /// This class is obtain tci tools.
    /// </summary>
    public class TciTools
    {
        /// <summary>
        /// The registry key name.
        /// </summary>
        private string registryKey;

        /// <summary>
        /// The registry key value.
        /// </summary>
        private string registryValue;

        /// <summary>
        /// Gets or sets the registry key.
        /// </summary>
        public string RegistryKey
        {
            get => this.registryKey;
            set => this.registryKey = value;
        }

        /// <summary>
        /// Gets or sets the registry value.
        /// </summary>
        public string RegistryValue
        {
            get => this.registryValue;
            set => this.registryValue = value;
        }
    }
}
