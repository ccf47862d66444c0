/*
 * A WinForms user control that lets the user pick an oscillogram from one of three sources: an
 * in-memory list, a file on disk, or a file stored in the project. Radio buttons enable the
 * matching panel. Assigning Oscillograms fills the list box and then reloads the project file
 * list, reading each project file as XML to show its recording time. Each selection, text or radio
 * change runs CheckIfCommitIsAllowed, which sets the parent dialog's IsCommitAllowed from
 * whichever panel is enabled, and a double-click commits at once. Set ParentDialog before any of
 * these events or the SelectedOscillogram setter run, since they use it without a null check.
 */
namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using Lanrovel.Engineering.Oscilloscope.Contracts;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
    using Lanrovel.Engineering.Oscilloscope.Contracts.View;

    internal partial class OscillogramSelectionView : UserControl, IOscillogramSelectionView
    {
        /// <summary>
        /// Both extensions appear together in the file-open filter built in
        /// SelectFilenameButton_Click.
        /// </summary>
        private const String fileExtensionLegacy = "los_xml";
        private const String fileExtension = "los";

        /// <summary>
        /// This is null when the environment adapter lacks grouped project storage. The constructor
        /// then hides the project option, and RefreshProjectFiles returns early.
        /// </summary>
        private readonly IGroupedProjectFileStorageFrameAdapter _projectFrame;
        private IEnumerable<IOscillogram> _oscillogramList;
        private IViewContainerPopupDialog _parentDialog;

        internal OscillogramSelectionView(IToolBase toolBase)
        {
            ToolBase = toolBase;

            // The as-cast gives null instead of throwing when the adapter does not implement the
            // grouped storage interface.
            _projectFrame = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;

            // InitializeComponent creates the panels and radio buttons, so it must run before the
            // lines below touch them.
            this.InitializeComponent();

            if (null == _projectFrame)
            {
                this.ProjectOscillogramSelectionPanel.Visible = false;
                this.SelectOscillogramFromProjectRadioButton.Visible = false;
                // Docking to Fill lets the in-memory list take the space left by the hidden
                // project panel.
                this.OscillogramSelectionPanel.Dock = DockStyle.Fill;
            }
        }

        #region Implementation of IUserControlView

        public IViewContainerPopupDialog ParentDialog
        {
            get => _parentDialog;
            set
            {
                _parentDialog = value;

                if (null != _parentDialog)
                {
                    // Attaching a dialog sets its commit state from the current list selection, so
                    // the dialog starts consistent with the view.
                    _parentDialog.IsCommitAllowed = null != SelectedOscillogram; 
                }
            }
        }

        public bool IsReloadable => false;

        public void Reload()
        {
        }

        public void SetDefaultFocus()
        {
        }

        #endregion

        #region Implementation of IOscillogramSelectionView

        public IEnumerable<IOscillogram> Oscillograms
        {
            get => _oscillogramList;
            set
            {
                _oscillogramList = value;
                // Rebuilding clears the list box, so any previous selection is lost and must be
                // set again through SelectedOscillogram.
                RefreshView();
            }
        }

        public IOscillogram SelectedOscillogram
        {
            get
            {
                // The as-cast yields null when nothing is selected, and the getter then returns
                // null.
                ComboBoxImageItem<IOscillogram> comboBoxImageItem = OscillogramsListBox.SelectedItem as ComboBoxImageItem<IOscillogram>;

                if (null != comboBoxImageItem )
                {  
                    return comboBoxImageItem.Value;
                }

                return null;
            }
            set
            {
                if (null == value)
                {
                    OscillogramsListBox.SelectedItem = null;
                    ParentDialog.IsCommitAllowed = false;
                }
                else 
                {
                    // The == comparison on the interface is a reference comparison. If no item
                    // matches, the selection and IsCommitAllowed stay unchanged. The cast relies
                    // on RefreshView adding only ComboBoxImageItem entries.
                    foreach (Object item in OscillogramsListBox.Items)
                    {
                        if (((ComboBoxImageItem<IOscillogram>)item).Value == value)
                        {
                            OscillogramsListBox.SelectedItem = item;

                            ParentDialog.IsCommitAllowed = true;

                            return;
                        }
                    }
                }
            }
        }

        public bool IsOscillogramWantedFromFile => LoadFromFileRadioButton.Checked;

        public bool IsOscillogramWantedFromProjectFile => SelectOscillogramFromProjectRadioButton.Checked;

        public String OscillogramFilePath => OscillogramFilenameTextBox.Text;

        /// <summary>
        /// The designer turns MultiSelect off, so at most one item is selected. The result is null
        /// when nothing is selected or the Tag is not an IGroupedFileInfo.
        /// </summary>
        public IGroupedFileInfo OscillogramProjectFileInfo =>
            this.FilesListView.SelectedItems.Count <= 0 ? null : this.FilesListView.SelectedItems[0].Tag as IGroupedFileInfo;

        public IToolBase ToolBase { get; private set; }

        public IPresenter Presenter { get; set; }

        #endregion

        public bool IsReadOnly
        {
            // Read-only maps onto Enabled, inverted, so disabling the control disables every child
            // input.
            get => !this.Enabled;
            set => this.Enabled = !value;
        }

        public void RefreshView()
        {
            OscillogramsListBox.Items.Clear();

            var regionalCulture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

            if (null != _oscillogramList)
            {
                foreach (IOscillogram item in _oscillogramList)
                {
                    // Null entries are skipped and get no list item.
                    if (item != null)
                    {
                        // Online oscillograms get a suffix: an item whose ToString is "A" shows as
                        // "A/" followed by the ActualSettings resource text.
                        String displayString = item is IOnlineOscillogram
                            ? String.Format(regionalCulture, "{0}/{1}", item, ViewResources.ActualSettings)
                            : item.ToString();

                        ComboBoxImageItem<IOscillogram> newItem = new ComboBoxImageItem<IOscillogram>(item, displayString);

                        OscillogramsListBox.Items.Add(newItem);
                    }
                }

                // The project list is reloaded only when a list is assigned. With a null list the
                // list box is cleared, but FilesListView keeps its old entries.
                RefreshProjectFiles();
            }
        }

        private void RefreshProjectFiles()
        {
            // Clearing first ensures the early returns below leave an empty list rather than stale
            // entries.
            FilesListView.Items.Clear();

            // In tool may be null
            if (ToolBase == null)
            {
                return;
            }

            if (null == _projectFrame)
            {
                return;
            } 

            // Only files in the device's oscillogram group are listed. The loop below then drops
            // the last-settings file by name.
            IGroupedFileInfo[] oscillogramProjectFiles =
                _projectFrame.GetFileInfoFromProject(ToolBase, ToolBase.DeviceFacade.OscillogramGroupName);

            var regionalCulture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

            foreach (IGroupedFileInfo fileInfo in oscillogramProjectFiles)
            {
                //ignor actual settings.
                if (fileInfo.FileName != this.ToolBase.DeviceFacade.OscilloscopeLastSettingsFileName)
                {
                    ListViewItem item = new ListViewItem(fileInfo.FileName);

                    // The storage timestamp is the fallback. It is replaced only when the XML
                    // holds a parsable recording time.
                    String timeStampFormatted = fileInfo.TimeStamp.ToString(regionalCulture);

                    // Every listed file is read in full just to find its timestamp, so the cost
                    // grows with the number and size of project files.
                    Byte[] rawFileContent = _projectFrame.GetFileFromProject(ToolBase, fileInfo);

                    // Any load, XPath or parse failure is reported quietly. The item is still
                    // added with the storage timestamp.
                    try
                    {
                        XmlDocument xmlDocument = new XmlDocument();

                        using (MemoryStream memoryStream = new MemoryStream(rawFileContent))
                        {
                            xmlDocument.Load(memoryStream);
                        }

                        // Lookup order is /Oscillogram/UploadDateTime, then
                        // /GDO/RecordingDateTime, then /Trend/RecordingDateTime, and the first
                        // non-empty text wins.
                        String recordingDateTime = String.Empty;

                        XmlNode timeStamp = xmlDocument.SelectSingleNode(@"/Oscillogram/UploadDateTime");

                        if (null != timeStamp)
                        {
                            recordingDateTime = timeStamp.InnerText;
                        }

                        // Filename with oscillogram.gds or other device timestamp files are also allowed
                        if (String.IsNullOrEmpty(recordingDateTime))
                        {
                            // try again for every device
                            timeStamp = xmlDocument.SelectSingleNode(@"/GDO/RecordingDateTime");

                            if (null != timeStamp)
                            {
                                recordingDateTime = timeStamp.InnerText;
                            }
                        }

                        if (String.IsNullOrEmpty(recordingDateTime))
                        {
                            // try again for TDO and only use timestamp;
                            timeStamp = xmlDocument.SelectSingleNode(@"/Trend/RecordingDateTime");

                            if (null != timeStamp)
                            {
                                recordingDateTime = timeStamp.InnerText;
                            }
                        }

                        if (!String.IsNullOrEmpty(recordingDateTime))
                        {
                            // The stored text is parsed with the invariant culture, so reading
                            // does not depend on the machine locale. It is displayed in the
                            // regional culture, and text that fails to parse throws into the catch
                            // below.
                            timeStampFormatted = DateTime.Parse(recordingDateTime, CultureInfo.InvariantCulture).ToString(regionalCulture);
                        }
                    }
                    catch (Exception ex)
                    {
                        ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(ex.Message, ex);
                    }

                    item.SubItems.Add(timeStampFormatted);

                    // The Tag lets OscillogramProjectFileInfo return the storage info for the
                    // selected row.
                    item.Tag = fileInfo;

                    FilesListView.Items.Add(item);
                }
            }
        }

        private void CheckIfCommitIsAllowed()
        {
            // Panel Enabled states mirror the radio buttons, and the file panel is checked first.
            // An empty path fails File.Exists, so commit stays off until an existing file is
            // named.
            if (LoadFromFilePanel.Enabled)
            {
                ParentDialog.IsCommitAllowed = File.Exists(OscillogramFilePath) && !String.IsNullOrEmpty(OscillogramFilePath);
            }
            else if (this.ProjectOscillogramSelectionPanel.Enabled)
            {
                // With MultiSelect off, this means exactly one project file is selected.
                ParentDialog.IsCommitAllowed = this.FilesListView.SelectedItems.Count > 0;
            }
            else
            {
                // When neither of the other panels is enabled, commit depends on the list box
                // selection.
                ComboBoxImageItem<IOscillogram> comboBoxImageItem = OscillogramsListBox.SelectedItem as ComboBoxImageItem<IOscillogram>;

                ParentDialog.IsCommitAllowed = null != comboBoxImageItem;
            }
        }

        private void OscillogramsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckIfCommitIsAllowed();
        }

        private void FilesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckIfCommitIsAllowed();
        }

        private void OscillogramsListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ComboBoxImageItem<IOscillogram> comboBoxImageItem = OscillogramsListBox.SelectedItem as ComboBoxImageItem<IOscillogram>;

            // A double-click on empty space with no selection leaves commit off and does not
            // commit.
            ParentDialog.IsCommitAllowed = null != comboBoxImageItem;

            if (ParentDialog.IsCommitAllowed)
            {
                ParentDialog.Commit();
            }
        }

        private void OscillogramFilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            CheckIfCommitIsAllowed();
        }

        private void SelectFilenameButton_Click(object sender, EventArgs e)
        {
            IFileOpenPopupDialog fileOpenPopupDialog = ToolBase.ViewFactory.CreatePopupDialog<IFileOpenPopupDialog>(ToolBase);

            var regionalCulture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
            // The filter gives two entries: the resource label with "(*.los;*.los_xml)" matching
            // both extensions, and the AllFiles label with "(*.*)".
            fileOpenPopupDialog.Filter = String.Format(regionalCulture, "{0} (*.{1};*.{2})|*.{1};*.{2}|{3} (*.*)|*.*",
                ViewResources.OscillogramFile, fileExtension, fileExtensionLegacy, ViewResources.AllFiles);

            fileOpenPopupDialog.IsOptionVisible = false;

            fileOpenPopupDialog.ShowPopupDialog();

            if (fileOpenPopupDialog.IsCommitted)
            {
                // Only an existing file is copied into the text box. Its TextChanged handler then
                // re-evaluates commit.
                if (File.Exists(fileOpenPopupDialog.FileName))
                {
                    OscillogramFilenameTextBox.Text = fileOpenPopupDialog.FileName;
                }
            }
        }

        private void SelectOscillogramRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both the radio button being unchecked and the one being
            // checked. Each handler re-runs CheckIfCommitIsAllowed, so the state after the second
            // event wins.
            OscillogramSelectionPanel.Enabled = SelectOscillogramRadioButton.Checked;

            if (!OscillogramSelectionPanel.Enabled)
            {
                // Clearing keeps a hidden list selection from counting once another source is
                // chosen.
                OscillogramsListBox.ClearSelected();
            }

            CheckIfCommitIsAllowed();
        }

        private void SelectOscillogramFromProjectRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            ProjectOscillogramSelectionPanel.Enabled = SelectOscillogramFromProjectRadioButton.Checked;

            CheckIfCommitIsAllowed();
        }

        private void LoadFromFileRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            LoadFromFilePanel.Enabled = LoadFromFileRadioButton.Checked;

            CheckIfCommitIsAllowed();
        }

        private void FilesListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // This mirrors the list box double-click: a double-click commits only when a project
            // file is selected.
            ParentDialog.IsCommitAllowed = this.FilesListView.SelectedItems.Count > 0;

            if (ParentDialog.IsCommitAllowed)
            {
                ParentDialog.Commit();
            }
        }

        public void CleanUp()
        {
        }

        public void Close()
        {
            // do nothing
        }

        #region Explicit IPopupDialogView implementations

        /// <summary>
        /// The explicit implementations report the control's own size to the popup dialog.
        /// </summary>
        int IPopupDialogView.Width => Width;

        int IPopupDialogView.Height => Height;

        #endregion
    }
}
