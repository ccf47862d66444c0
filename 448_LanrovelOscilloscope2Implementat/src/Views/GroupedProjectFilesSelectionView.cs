/*
 * Shows an open dialog page that lists the files of the oscillogram group stored in the current
 * project so one can be picked, deleted or bypassed by loading an external file. RefreshView
 * builds one row per file, reading each file's XML for a recording or upload time and otherwise
 * showing an "unknown" text. The hosting ParentDialog may only commit while a row is selected: its
 * setter and the selection-changed handler both keep IsCommitAllowed in step, and only the
 * external-load button overrides that. After commit the caller reads SelectedFileInfo or
 * IsExternalFileLoadSelected, and CreateMemento and SetMemento carry the size and column layout
 * between instances.
 */
#region ***** using *****

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

#endregion ***** using *****

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    public class GroupedProjectFilesSelectionView : UserControl, IGroupedProjectFilesSelectionView
    {
        #region Constructor

        public GroupedProjectFilesSelectionView(IToolBase toolBase)
        {
            if (toolBase == null)
                throw new ArgumentNullException("toolBase");

            _toolBase = toolBase;
            // The "as" cast yields null when the frame adapter does not support grouped project
            // storage, and RefreshView then shows an empty list.
            _projectFrame = _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;
            IsExternalFileLoadSelected = false;

            InitializeComponent();
            RefreshView();
            // No row is selected after the list is filled, so deletion starts disabled.
            DeleteFileButton.Enabled = FilesListView.SelectedItems.Count > 0;
        }

        #endregion Constructor

        #region IGroupedProjectFileSelectionView-Implementierung

        /// <summary>
        /// Referenz zum ToolBase-Objekt
        /// </summary>
        public IToolBase ToolBase
        {
            get { return _toolBase; }
        }

        /// <summary>
        /// Referenz zum Presenter-Objekt
        /// </summary>
        public IPresenter Presenter { get; set;}

        /// <summary>
        /// Gibt an, ob die Ansicht schreibgeschützt ist
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Zeigt die Daten neu an.
        /// </summary>
        public void RefreshView()
        {
            // Clearing first keeps repeated refreshes from adding duplicate rows and leaves the
            // list empty on the early returns.
            FilesListView.Items.Clear();

            // in Design-Time gibt es kein ToolBase-Objekt
            if (_toolBase == null)
                return;

            if (_projectFrame == null)
                return;

            // Regional culture of the frame environment, used to format every parsed date.
            CultureInfo cultureInfo = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

            foreach (IGroupedFileInfo groupedFileInfo in
                _projectFrame.GetFileInfoFromProject(_toolBase, _toolBase.DeviceFacade.OscillogramGroupName))
            {
                // The last-settings file shares the group but is hidden, so it can neither be
                // loaded nor deleted from this list.
                if (groupedFileInfo.FileName == _toolBase.DeviceFacade.OscilloscopeLastSettingsFileName)
                    continue;

                ListViewItem item = new ListViewItem(groupedFileInfo.FileName);
                // Unlike the save view, this default is a fixed resource text rather than the
                // storage time stamp, so files without a readable date show it.
                string timeStamp = ViewResources.Unknown;

                // This read sits outside the try block, so an exception from the storage adapter
                // here is not caught by the handler below.
                byte[] oscillogramArray = _projectFrame.GetFileFromProject(_toolBase, groupedFileInfo);
                
                // Same lookup as in the save view: the first non-empty text of
                // /Oscillogram/UploadDateTime, /GDO/RecordingDateTime or /Trend/RecordingDateTime
                // is taken, parsed with the invariant culture and formatted with the regional one.
                try
                    {
                        var xmlDocument = new XmlDocument();
                        MemoryStream inputStream;
                        inputStream = new MemoryStream(oscillogramArray);
                        xmlDocument.Load(inputStream);

                        // Upload-Time aus der Datei holen
                        string uploadDateTime = string.Empty;
                        // Vom Upoad, alt Sirius? Endung .gco
                        XmlNode selectNode = xmlDocument.SelectSingleNode("/Oscillogram/UploadDateTime");
                        if (selectNode != null)
                            uploadDateTime = selectNode.InnerText;

                        if (string.IsNullOrEmpty(uploadDateTime))
                        {
                            // Vom Download, neu GDC 2: Endung .gdo
                            selectNode = xmlDocument.SelectSingleNode("/GDO/RecordingDateTime");
                            if (selectNode != null)
                                uploadDateTime = selectNode.InnerText;
                        }

                        if (string.IsNullOrEmpty(uploadDateTime))
                        {
                            // Vom Download, neu GDC 2: Endung .gdt
                            selectNode = xmlDocument.SelectSingleNode("/Trend/RecordingDateTime");
                            if (selectNode != null)
                                uploadDateTime = selectNode.InnerText;
                        }

                        // Nach < GDC 2 kein Zeitstempel vorhanden und somit nicht geparst.
                            
                        // Invariant codierter String nach CultureInfo parsen
                        if (!string.IsNullOrEmpty(uploadDateTime))
                                timeStamp = DateTime.Parse(uploadDateTime, CultureInfo.InvariantCulture).ToString(cultureInfo);
                        // The stream is disposed only when loading and parsing succeed.
                        inputStream.Dispose();
                }
                catch (Exception exception)
                {
                    // XML or date parsing errors are reported quietly, and the row is still added
                    // with the "unknown" text.
                    ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(exception.Message, exception);
                }
                item.SubItems.Add(timeStamp);
                // The file info in Tag is what SelectedFileInfo hands back to the caller.
                item.Tag = groupedFileInfo;

                FilesListView.Items.Add(item);
            }
        }
        #endregion ExtendedConfigurationSelectionView-Implementierung

        #region IViewContainerPopupDialogView-Implementierung

        private IViewContainerPopupDialog _parentDialog;

        /// <summary>
        /// Bezug zum Schalter-Container-Objekt
        /// </summary>
        public IViewContainerPopupDialog ParentDialog
        {
            get { return _parentDialog; }
            set
            {
                _parentDialog = value;
                // Setting the host immediately syncs its commit permission with the current
                // selection, so a freshly shown dialog without a selection cannot commit.
                ParentDialog.IsCommitAllowed = FilesListView.SelectedItems.Count > 0;
            }
        }

        /// <summary>
        /// Gibt <c>True</c> zurück, wenn die View neu geladen werden kann.
        /// </summary>
        public bool IsReloadable
        {
            get { return (false); }
        }

        /// <summary>
        /// View neu laden.
        /// </summary>
        public void Reload()
        {
        }

        /// <summary>
        /// Setzt den Standard-Eingabefokus
        /// </summary>
        public void SetDefaultFocus()
        {
        }

        /// <summary>
        /// wird aufgerufen beim Schließen des Dialogboxcontainers
        /// </summary>
        public void Close()
        {

        }

        public IGroupedFileInfo SelectedFileInfo
        {
            get
            {
                // MultiSelect is off, so the first selected row is the only one; with no selection
                // the result is null.
                return (FilesListView.SelectedItems.Count > 0) ? (FilesListView.SelectedItems[0].Tag as IGroupedFileInfo) : null;
            }
        }

        /// <summary>
        /// True only after the external-load button was used; the caller checks it to decide
        /// between the project file and an external one.
        /// </summary>
        public bool IsExternalFileLoadSelected { get; private set; }

        #endregion IViewContainerPopupDialogView-Implementierung 

        #region Event handling

        private void LoadFromFileButton_Click(object sender, EventArgs e)
        {
            IsExternalFileLoadSelected = true;
            // Commit is forced to be allowed because this path needs no selected row.
            ParentDialog.IsCommitAllowed = true;
            ParentDialog.Commit();
        }

        private void FilesListView_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Double-clicking commits only when a row is selected, matching the rule that commit
            // requires a selection.
            if (FilesListView.SelectedItems.Count > 0)
                ParentDialog.Commit();
        }

        private void DeleteFileButton_Click(object sender, EventArgs e)
        {
            IGroupedFileInfo fileInfo = SelectedFileInfo;
            if (fileInfo == null)
                return;

            // Deletion needs confirmation from a separate popup dialog built from the view
            // factory; any result other than commit leaves the file in place.
            IViewContainerPopupDialog requestDialog = _toolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(_toolBase);
            ISimpleRequestView simpleRequestView = _toolBase.ViewFactory.CreateView<ISimpleRequestView>(_toolBase);
            simpleRequestView.RequestText = ViewResources.RequestDeleteProjectFile;

            requestDialog.View = simpleRequestView;
            requestDialog.ShowPopupDialog();
            if (!requestDialog.IsCommitted)
                return;

            // Removes the file from project storage and drops only the selected row instead of
            // reloading the list.
            _projectFrame.DeleteFileFromProject(_toolBase, fileInfo);
            ListViewItem lvi = FilesListView.SelectedItems[0];
            FilesListView.Items.Remove(lvi);
        }

        private void FilesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool enable = FilesListView.SelectedItems.Count > 0;
            DeleteFileButton.Enabled = enable;
            // Delete and commit are both enabled exactly while a row is selected, and this handler
            // dereferences ParentDialog without a null check.
            ParentDialog.IsCommitAllowed = enable;
        }

        #endregion Event handling

        #region Implementierung der IMementoView-Schnittstelle

        /// <summary>
        /// Memento with the control size and the display order and width of both columns.
        /// </summary>
        private sealed class GroupedProjectFilesSelectionViewMemento
        {
            internal int ViewHeight;
            internal int ViewWidth;

            internal int NameColumnDisplayIndex;
            internal int NameColumnWidth;

            internal int TimeStampColumnDisplayIndex;
            internal int TimeStampColumnWidth;
        }

        /// <summary>
        /// Speichert den Zustand der View und deren Daten im Memento.
        /// </summary>
        /// <returns>Das zur View gehörende Memento-Objekt</returns>
        public object CreateMemento()
        {
            GroupedProjectFilesSelectionViewMemento memento = null;
            try
            {
                // Copies the current size and column layout into a new memento.
                memento = new GroupedProjectFilesSelectionViewMemento
                {
                    ViewWidth = Width,
                    ViewHeight = Height,

                    NameColumnWidth = NameColumnHeader.Width,
                    NameColumnDisplayIndex = NameColumnHeader.DisplayIndex,

                    TimeStampColumnWidth = TimeStampColumnHeader.Width,
                    TimeStampColumnDisplayIndex = TimeStampColumnHeader.DisplayIndex
                };
            }
            catch (Exception exception)
            {
                // A failure is only traced to debug output and null is returned instead.
                Debug.WriteLine(exception.Message);
                memento = null;
                // ignore Exception
            }
            return memento;
        }

        /// <summary>
        /// Stellt den Zustand der View und deren Daten anhand des Memento-Objekts wieder her.
        /// </summary>
        /// <param name="memento">Das Memento-Objekt, das den Zustand der View repräsentiert.</param>
        public void SetMemento(object memento)
        {
            GroupedProjectFilesSelectionViewMemento projectMemento = memento as GroupedProjectFilesSelectionViewMemento;
            // A null memento or one of another type leaves the layout unchanged.
            if (projectMemento == null)
                return;

            Width = projectMemento.ViewWidth;
            Height = projectMemento.ViewHeight;

            // Each column gets its display index back before its width.
            NameColumnHeader.DisplayIndex = projectMemento.NameColumnDisplayIndex;
            NameColumnHeader.Width = projectMemento.NameColumnWidth;

            TimeStampColumnHeader.DisplayIndex = projectMemento.TimeStampColumnDisplayIndex;
            TimeStampColumnHeader.Width = projectMemento.TimeStampColumnWidth;

        }

        #endregion Implementierung der IMementoView-Schnittstelle

        #region Implementierung der IDisposable-Schnittstelle

        /// <summary>
        /// Sämtliche von der View belegten Ressourcen freigeben.
        /// </summary>
        public void CleanUp()
        {
        }

        #endregion Implementierung der IDisposable-Schnittstelle

        #region Windows-Forms-Generated

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer component container is disposed here; the injected tool base and
            // adapter are not.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupedProjectFilesSelectionView));
            this.MainPanel = new System.Windows.Forms.Panel();
            this.LoadFromFileButton = new System.Windows.Forms.Button();
            this.DeleteFileButton = new System.Windows.Forms.Button();
            this.FilesListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.TimeStampColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.MainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.Controls.Add(this.LoadFromFileButton);
            this.MainPanel.Controls.Add(this.DeleteFileButton);
            this.MainPanel.Controls.Add(this.FilesListView);
            this.MainPanel.Name = "MainPanel";
            // 
            // LoadFromFileButton
            // 
            resources.ApplyResources(this.LoadFromFileButton, "LoadFromFileButton");
            this.LoadFromFileButton.Name = "LoadFromFileButton";
            this.LoadFromFileButton.UseVisualStyleBackColor = true;
            this.LoadFromFileButton.Click += new System.EventHandler(this.LoadFromFileButton_Click);
            // 
            // DeleteFileButton
            // 
            resources.ApplyResources(this.DeleteFileButton, "DeleteFileButton");
            this.DeleteFileButton.Name = "DeleteFileButton";
            this.DeleteFileButton.UseVisualStyleBackColor = true;
            this.DeleteFileButton.Click += new System.EventHandler(this.DeleteFileButton_Click);
            // 
            // FilesListView
            // 
            resources.ApplyResources(this.FilesListView, "FilesListView");
            this.FilesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumnHeader,
            this.TimeStampColumnHeader});
            this.FilesListView.FullRowSelect = true;
            this.FilesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.FilesListView.MultiSelect = false;
            this.FilesListView.Name = "FilesListView";
            this.FilesListView.UseCompatibleStateImageBehavior = false;
            this.FilesListView.View = System.Windows.Forms.View.Details;
            this.FilesListView.SelectedIndexChanged += new System.EventHandler(this.FilesListView_SelectedIndexChanged);
            this.FilesListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.FilesListView_MouseDoubleClick);
            // 
            // NameColumnHeader
            // 
            resources.ApplyResources(this.NameColumnHeader, "NameColumnHeader");
            // 
            // TimeStampColumnHeader
            // 
            resources.ApplyResources(this.TimeStampColumnHeader, "TimeStampColumnHeader");
            // 
            // GroupedProjectFilesSelectionView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.MainPanel);
            this.Name = "GroupedProjectFilesSelectionView";
            resources.ApplyResources(this, "$this");
            this.MainPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel MainPanel;
        private readonly IToolBase _toolBase;
        private readonly IGroupedProjectFileStorageFrameAdapter _projectFrame;

        #endregion Windows-Forms-Generated

        #region IView
        /// <summary>
        /// Explicit implementation that reports the control's current size to the popup host.
        /// </summary>
        int IPopupDialogView.Width { get { return Width; } }
        int IPopupDialogView.Height { get { return Height; } }

        private System.Windows.Forms.Button DeleteFileButton;
        private System.Windows.Forms.ListView FilesListView;
        private System.Windows.Forms.ColumnHeader NameColumnHeader;
        private System.Windows.Forms.ColumnHeader TimeStampColumnHeader;
        private System.Windows.Forms.Button LoadFromFileButton;
        #endregion IView
    }
}
