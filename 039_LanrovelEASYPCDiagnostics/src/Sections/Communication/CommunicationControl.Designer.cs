using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Lanrovel.EASYPCDiagnostics.Sections.Communication
{
    public class CommunicationControl : UserControl
    {
        #region Designer generated Code

        private IContainer components = null;

        private System.Windows.Forms.TabControl tabControlOpcServer;
        private TabPage tabPage7;
        private Lanrovel.EASYPCDiagnostics.Sections.SectionListView listViewOPCServer;
        private ColumnHeader columnServerName;
        private ColumnHeader columnServerVer;
        private TabPage tabPage8;
        private Lanrovel.EASYPCDiagnostics.Sections.SectionListView listViewTCIServer;
        private ColumnHeader columnTCIName;
        private ColumnHeader columnTCIValue;
        private TabPage SoltanoServiceControl;
        private Lanrovel.EASYPCDiagnostics.Sections.SectionListView listViewSoltanoService;
        private ColumnHeader columnValueName;
        private ColumnHeader columnValue;
        private TabPage Ld2DriverControl;
        private Lanrovel.EASYPCDiagnostics.Sections.SectionListView listViewLd2Driver;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        #endregion

        #region Constructor
        public CommunicationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor of CommunicationControl
        /// </summary>
        /// <param name="communicationSection">communication section object</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public CommunicationControl(CommunicationSection communicationSection) : this()
        {
            try
            {
                listViewOPCServer.Items.Clear();
                listViewOPCServer.Groups.Clear();
                listViewTCIServer.Items.Clear();
                listViewTCIServer.Groups.Clear();
                listViewSoltanoService.Groups.Clear();
                listViewSoltanoService.Items.Clear();
                listViewLd2Driver.Groups.Clear();
                listViewLd2Driver.Items.Clear();

                var groupTciTools = new ListViewGroup(Resources.TCITools, HorizontalAlignment.Left);
                var groupTCIServer = new ListViewGroup(Resources.TCIServers, HorizontalAlignment.Left);

                if (communicationSection != null)
                {
                    listViewOPCServer.Items.Clear();
                    listViewOPCServer.FullRowSelect = true;
                    
                    IList<OpcServerInfo> opcServerInfoList = communicationSection.OpcServerList;

                    if (opcServerInfoList != null)
                    {
                        foreach (OpcServerInfo opcOrResult in opcServerInfoList)
                        {
                            ListViewItem item;
                            if (opcOrResult.Name == Resources.RegistryAccessError
                                || opcOrResult.Version == Resources.RegistryAccessError)
                            {
                                item = new ListViewItem("-");
                                item.SubItems.Add(Resources.RegistryAccessError);
                                item.ForeColor = Color.Red;
                            }
                            else
                            {
                                item = new ListViewItem(opcOrResult.Name);
                                item.SubItems.Add(opcOrResult.Version);
                            }

                            listViewOPCServer.Items.Add(item);
                        }
                    }

                    if (listViewTCIServer == null)
                    {
                        listViewTCIServer = new SectionListView();
                    }

                    listViewOPCServer.FullRowSelect = true;
                    groupTciTools.Header = Resources.TCITools;
                    groupTciTools.Name = Resources.TCITools;
                    groupTCIServer.Header = Resources.TCIServers;
                    groupTCIServer.Name = Resources.TCIServers;
                    listViewTCIServer.Groups.AddRange(new[] { groupTciTools, groupTCIServer });

                    listViewTCIServer.HeaderStyle = ColumnHeaderStyle.Nonclickable;

                    if (communicationSection.TciBusServer != null)
                    {
                        if (communicationSection.TciBusServer.TciTools != null)
                        {
                            FillTciServerData(communicationSection.TciBusServer.TciTools, Resources.TCITools);
                        }

                        if (communicationSection.TciBusServer.TciServerList != null)
                        {
                            FillTciServerData(communicationSection.TciBusServer.TciServerList, Resources.TCIServers);
                        }
                    }

                    listViewSoltanoService.Items.Add(new ListViewItem(new[] {
                        Resources.SOLTANOServiceCompanyField,
                        communicationSection.SoltanoCompanyValue
                    }));
                    listViewSoltanoService.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServiceExePathField,
                        communicationSection.SoltanoExePathValue
                    }));
                    listViewSoltanoService.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServiceInstallDateField,
                        communicationSection.SoltanoInstallDateValue
                    }));
                    listViewSoltanoService.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServicePathField,
                        communicationSection.SoltanoPathValue
                    }));
                    listViewSoltanoService.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServiceProductCodeField,
                        communicationSection.SoltanoProductCodeValue
                    }));
                    listViewSoltanoService.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServiceVersionField,
                        communicationSection.SoltanoVersionValue
                    }));

                    listViewLd2Driver.Items.Add(new ListViewItem(new[] {
                        Resources.SOLTANOServiceCompanyField,
                        communicationSection.Ld2CompanyValue
                    }));
                    listViewLd2Driver.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServiceExePathField,
                        communicationSection.Ld2ExePathValue
                    }));
                    listViewLd2Driver.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServiceInstallDateField,
                        communicationSection.Ld2InstallDateValue
                    }));
                    listViewLd2Driver.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServicePathField,
                        communicationSection.Ld2PathValue
                    }));
                    listViewLd2Driver.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServiceProductCodeField,
                        communicationSection.Ld2ProductCodeValue
                    }));

                    listViewLd2Driver.Items.Add(new ListViewItem(new[]
                    {
                        Resources.SOLTANOServiceVersionField,
                        communicationSection.Ld2VersionValue
                    }));
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        private void FillTciServerData(IEnumerable<TciTools> tciDataList, string groupName)
        {
            foreach (TciTools tci in tciDataList)
            {
                try
                {
                    var lvi = new ListViewItem(tci.RegistryKey);
                    lvi.SubItems.Add(string.IsNullOrEmpty(tci.RegistryValue) ? "-" : tci.RegistryValue);
                    lvi.Group = listViewTCIServer.Groups[groupName];
                    listViewTCIServer.Items.Add(lvi);
                }
                catch (Exception ex)
                {
                    EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                }
            }
        }

        #endregion

        /// <summary>
        /// Clean up all used ressources
        /// </summary>
        /// <param name="disposing">Value true when all ressources are managed and must be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(CommunicationControl));
            this.tabControlOpcServer = new System.Windows.Forms.TabControl();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.listViewOPCServer = new Lanrovel.EASYPCDiagnostics.Sections.SectionListView();
            this.columnServerName = new System.Windows.Forms.ColumnHeader();
            this.columnServerVer = new System.Windows.Forms.ColumnHeader();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.listViewTCIServer = new Lanrovel.EASYPCDiagnostics.Sections.SectionListView();
            this.columnTCIName = new System.Windows.Forms.ColumnHeader();
            this.columnTCIValue = new System.Windows.Forms.ColumnHeader();
            this.SoltanoServiceControl = new System.Windows.Forms.TabPage();
            this.listViewSoltanoService = new Lanrovel.EASYPCDiagnostics.Sections.SectionListView();
            this.columnValueName = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.Ld2DriverControl = new System.Windows.Forms.TabPage();
            this.listViewLd2Driver = new Lanrovel.EASYPCDiagnostics.Sections.SectionListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.tabControlOpcServer.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.tabPage8.SuspendLayout();
            this.SoltanoServiceControl.SuspendLayout();
            this.Ld2DriverControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlOpcServer
            // 
            this.tabControlOpcServer.Controls.Add(this.tabPage7);
            this.tabControlOpcServer.Controls.Add(this.tabPage8);
            this.tabControlOpcServer.Controls.Add(this.SoltanoServiceControl);
            this.tabControlOpcServer.Controls.Add(this.Ld2DriverControl);
            resources.ApplyResources(this.tabControlOpcServer, "tabControlOpcServer");
            this.tabControlOpcServer.Name = "tabControlOpcServer";
            this.tabControlOpcServer.SelectedIndex = 0;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.listViewOPCServer);
            resources.ApplyResources(this.tabPage7, "tabPage7");
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // listViewOPCServer
            // 
            this.listViewOPCServer.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnServerName,
            this.columnServerVer});
            resources.ApplyResources(this.listViewOPCServer, "listViewOPCServer");
            this.listViewOPCServer.FullRowSelect = true;
            this.listViewOPCServer.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewOPCServer.HideSelection = false;
            this.listViewOPCServer.Name = "listViewOPCServer";
            this.listViewOPCServer.UseCompatibleStateImageBehavior = false;
            this.listViewOPCServer.View = System.Windows.Forms.View.Details;
            // 
            // columnServerName
            // 
            resources.ApplyResources(this.columnServerName, "columnServerName");
            // 
            // columnServerVer
            // 
            resources.ApplyResources(this.columnServerVer, "columnServerVer");
            // 
            // tabPage8
            // 
            this.tabPage8.Controls.Add(this.listViewTCIServer);
            resources.ApplyResources(this.tabPage8, "tabPage8");
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.UseVisualStyleBackColor = true;
            // 
            // listViewTCIServer
            // 
            this.listViewTCIServer.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnTCIName,
            this.columnTCIValue});
            resources.ApplyResources(this.listViewTCIServer, "listViewTCIServer");
            this.listViewTCIServer.FullRowSelect = true;
            this.listViewTCIServer.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewTCIServer.HideSelection = false;
            this.listViewTCIServer.Name = "listViewTCIServer";
            this.listViewTCIServer.UseCompatibleStateImageBehavior = false;
            this.listViewTCIServer.View = System.Windows.Forms.View.Details;
            // 
            // columnTCIName
            // 
            resources.ApplyResources(this.columnTCIName, "columnTCIName");
            // 
            // columnTCIValue
            // 
            resources.ApplyResources(this.columnTCIValue, "columnTCIValue");
            // 
            // SoltanoServiceControl
            // 
            this.SoltanoServiceControl.Controls.Add(this.listViewSoltanoService);
            resources.ApplyResources(this.SoltanoServiceControl, "SoltanoServiceControl");
            this.SoltanoServiceControl.Name = "SoltanoServiceControl";
            this.SoltanoServiceControl.UseVisualStyleBackColor = true;
            // 
            // listViewSoltanoService
            // 
            this.listViewSoltanoService.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnValueName,
            this.columnValue});
            resources.ApplyResources(this.listViewSoltanoService, "listViewSoltanoService");
            this.listViewSoltanoService.FullRowSelect = true;
            this.listViewSoltanoService.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewSoltanoService.HideSelection = false;
            this.listViewSoltanoService.Name = "listViewSoltanoService";
            this.listViewSoltanoService.UseCompatibleStateImageBehavior = false;
            this.listViewSoltanoService.View = System.Windows.Forms.View.Details;
            // 
            // columnValueName
            // 
            resources.ApplyResources(this.columnValueName, "columnValueName");
            // 
            // columnValue
            // 
            resources.ApplyResources(this.columnValue, "columnValue");
            // 
            // Ld2DriverControl
            // 
            this.Ld2DriverControl.Controls.Add(this.listViewLd2Driver);
            resources.ApplyResources(this.Ld2DriverControl, "Ld2DriverControl");
            this.Ld2DriverControl.Name = "Ld2DriverControl";
            this.Ld2DriverControl.UseVisualStyleBackColor = true;
            // 
            // listViewLd2Driver
            // 
            this.listViewLd2Driver.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            resources.ApplyResources(this.listViewLd2Driver, "listViewLd2Driver");
            this.listViewLd2Driver.FullRowSelect = true;
            this.listViewLd2Driver.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewLd2Driver.HideSelection = false;
            this.listViewLd2Driver.Name = "listViewLd2Driver";
            this.listViewLd2Driver.UseCompatibleStateImageBehavior = false;
            this.listViewLd2Driver.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // OpcServerControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tabControlOpcServer);
            this.Name = "OpcServerControl";
            resources.ApplyResources(this, "$this");
            this.tabControlOpcServer.ResumeLayout(false);
            this.tabPage7.ResumeLayout(false);
            this.tabPage8.ResumeLayout(false);
            this.SoltanoServiceControl.ResumeLayout(false);
            this.Ld2DriverControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
