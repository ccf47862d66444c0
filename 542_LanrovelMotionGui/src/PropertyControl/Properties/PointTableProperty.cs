/*
 * A WinForms control that lets the user pick a CSV point table file, shows its path in a read-only
 * box and its X, Y and A rows in a read-only grid, and reports each user action to its host
 * through the single PropertyChanged event, with the kind of action carried in the PropertyName.
 * The host drives it by calling Initialize first, then SetPointTablePath, ClearDataGridView with
 * AddRow or AddRows, and SetTableHeaderData, and it answers an import request through
 * ImportPointTableCommandCompleted. A FileSystemWatcher on *.csv files marks the table as changed
 * on disk until the next successful import. The path, its backup and the change flag are shared
 * between the click handlers, the watcher handlers and the host's calls; the methods that report
 * import results or set button state take @lock.
 */
namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using GuiResources = Lanrovel.Motion.Gui.Properties.Resources;

    public partial class PointTableProperty : UserControl, IPropertyControl
    {
        #region Fields

        /// <summary>
        /// Running row number shown in the grid's first column; AddRow and AddRows pre-increment
        /// it, and ClearDataGridView sets it back to 0.
        /// </summary>
        private int changeCount;
        /// <summary>
        /// Created in the constructor but configured and started only in Initialize, so no file
        /// events arrive before that call.
        /// </summary>
        private readonly FileSystemWatcher fileSystemWatcher;
        /// <summary>
        /// Sent as the control name in every CustomPropertyChangedEventArgs raised here; it
        /// evaluates to "PointTableProperty".
        /// </summary>
        private string propertyControlName = nameof(PointTableProperty);
        /// <summary>
        /// Taken by ImportPointTableCommandCompleted, UpdateImportButton and the EnableDisable
        /// methods, so only one of them updates button state at a time.
        /// </summary>
        private object @lock = new object();
        /// <summary>
        /// Full path of the current table; the text box shows a shortened form of it, except while
        /// the box has focus.
        /// </summary>
        private string pointTablePath;
        /// <summary>
        /// Path that was current before the last browse, restored by
        /// ImportPointTableCommandCompleted when the import fails.
        /// </summary>
        private string pointTablePathBackup;
        /// <summary>
        /// Counter of Changed events since the last reset: Created sets it to 0, a .csv Changed
        /// event sets it to 2, and each Changed event adds 1. A change is reported only when it is
        /// above 1.
        /// </summary>
        private int lastFileLength = 2;
        /// <summary>
        /// Set to false around each programmatic write of the text box and back to true afterwards.
        /// </summary>
        private bool allowTextChange;
        /// <summary>
        /// True while SetOneToOneChecked sets the check box, so CheckBoxOneToOne_CheckedChanged
        /// raises no event for that change.
        /// </summary>
        private bool changingData;
        /// <summary>
        /// Set by FileSystemWatcher_Created and cleared by every Changed event; while it is true, a
        /// Changed event for a non-csv path is not reported.
        /// </summary>
        private bool useExternalEditor;
        /// <summary>
        /// Cleared by the import and export clicks; while it is true, a failed import does not
        /// restore the backup path.
        /// </summary>
        private bool isFileSystemWatcherFileChanged;
        /// <summary>
        /// Marks that the table file changed on disk and has not been imported since. It stays true
        /// so that repeated Changed events raise one notification, and a successful import clears
        /// it.
        /// </summary>
        private bool incrementallyChanged;
        private bool hasError;
        private string errorMsg;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first because it creates the buttons used below. The import
        /// button starts disabled until a watcher event or the host enables it.
        /// </summary>
        public PointTableProperty()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();

            // Disable import button
            this.buttonImport.Enabled = false;

            // Internal necessary properties.
            this.changeCount = 0;

            // Create filesystem watcher
            this.fileSystemWatcher = new FileSystemWatcher();

            //Set the changingData property by default to false
            this.changingData = false;

            //Create empty strings for the internal file paths
            this.pointTablePathBackup = string.Empty;
        }

        #endregion

        #region IPropertyControl
        /// <summary>
        /// Plain flag set by the host; the control itself never sets or reads it.
        /// </summary>
        public bool HasError
        {
            get
            {
                return this.hasError;
            }
            set
            {
                this.hasError = value;
            }
        }

        /// <summary>
        /// Plain message set by the host; nothing in this control fills it.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this.errorMsg;
            }
            set
            {
                this.errorMsg = value;
            }
        }

        /// <summary>
        /// Must be called once after construction. It sets the path text alignment and starts the
        /// file watcher, whose SynchronizingObject makes its handlers run on this control's UI
        /// thread. numberAlignment is not applied to any control here.
        /// </summary>
        public void Initialize(
            HorizontalAlignment numberAlignment,
            HorizontalAlignment textAlignment
        )
        {
            //Assign text alignment for the properties
            this.textBoxPointTable.TextAlign = textAlignment;

            #region FileSystemWatcher

            //For point tables within sub directories PointTableProperty is watching.
            this.fileSystemWatcher.IncludeSubdirectories = true;

            //Raise file system events on the thread that owns this control.
            this.fileSystemWatcher.SynchronizingObject = this;

            //Start listening to file system events.
            this.fileSystemWatcher.EnableRaisingEvents = true;

            //Watch for all csv files within the target directory
            this.fileSystemWatcher.Filter = "*.csv";

            //FileSystemWatcher Event Handler Registering

            //Creation Event
            this.fileSystemWatcher.Created += this.FileSystemWatcher_Created;
            //Deletion Event
            this.fileSystemWatcher.Deleted += this.FileSystemWatcher_Deleted;
            //Change Event
            this.fileSystemWatcher.Changed += this.FileSystemWatcher_Changed;
            //Rename Event
            this.fileSystemWatcher.Renamed += this.FileSystemWatcher_Renamed;

            //Watched changes - used, otherwise unexpected changing event was triggered everytime the watched file was moved 
            this.fileSystemWatcher.NotifyFilter =
            (
                NotifyFilters.CreationTime |
                NotifyFilters.DirectoryName |
                NotifyFilters.FileName |
                NotifyFilters.LastAccess |
                NotifyFilters.LastWrite |
                NotifyFilters.Size |
                NotifyFilters.Security
            );

            #endregion

            //In order to avoid cross-thread exception while accesing Ui elements in routine without threading.
            CheckForIllegalCrossThreadCalls = false;

            // Leaves text changes allowed once setup is done, matching the state the other
            // handlers restore after their writes.
            this.allowTextChange = true;
            //It is necessary in terms of usage of external editor
            this.useExternalEditor = false;
        }
        #endregion

        #region Event
        /// <summary>
        /// The only channel to the host. The PropertyName tells the kinds apart: chosen path,
        /// import request, export path, one-to-one state, file changed on disk and incremental
        /// reset.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged;

        /// <summary>
        /// Used by the host to tell this control's events from those of other property controls.
        /// </summary>
        public string PropertyControlName => this.propertyControlName;
        #endregion

        #region ClearDataGridView
        /// <summary>
        /// Resetting changeCount makes the next added row number start again at 1.
        /// </summary>
        public void ClearDataGridView()
        {
            // clear dataGridView rows
            this.dataGridViewPointTableImportTable.Rows.Clear();

            //reset line count for status information
            this.changeCount = 0;

            // Forgets any pending Created event, so the next Changed event is judged only by its
            // extension and counter.
            this.useExternalEditor = false;
        }

        /// <summary>
        /// The pre-increment numbers rows from 1: after ClearDataGridView, three calls give rows 1,
        /// 2 and 3. The values follow the column order Index, X, Y, A.
        /// </summary>
        internal void AddRow(string xPos, string yPos, string a)
        {
            this.dataGridViewPointTableImportTable.Rows.Add(++this.changeCount, xPos, yPos, a);
        }

        /// <summary>
        /// Builds all rows off the grid and adds them with one AddRange call. Numbering continues
        /// from changeCount, so call ClearDataGridView first to start at 1.
        /// </summary>
        internal void AddRows(List<TablePointXYA> pointTable)
        {
            var newRows = new List<DataGridViewRow>();

            foreach (var point in pointTable)
            {
                var row = new DataGridViewRow();

                // Uses the grid as a template so each row gets one cell for each of the four
                // designer columns.
                row.CreateCells(this.dataGridViewPointTableImportTable);

                row.SetValues(++this.changeCount, point.X, point.Y, point.A);

                newRows.Add(row);
            }
            this.dataGridViewPointTableImportTable.Rows.AddRange(newRows.ToArray());
        }

        #endregion

        #region PointTable

        /// <summary>
        /// Sets the check box from code without sending a one-to-one event back to the host,
        /// because changingData is true while Checked changes.
        /// </summary>
        internal void SetOneToOneChecked(bool setDefauldOneToOneValueTo)
        {
            this.changingData = true;

            this.checkBoxOneToOne.Checked = setDefauldOneToOneValueTo;

            this.changingData = false;
        }

        /// <summary>
        /// The designer wires the browse button to this handler. On OK it keeps the old path as a
        /// backup, stores the new one and asks the host to load it. The text box is not updated
        /// here; the host does that through SetPointTablePath, or ImportPointTableCommandCompleted
        /// restores it. On Cancel nothing changes.
        /// </summary>
        private void ButtonImport_Click(object sender, EventArgs e)
        {
            //indicate that the file was not modified and the path was taken from dialog directly
            this.isFileSystemWatcherFileChanged = false;

            // Opens the dialog on the current file so the user starts from it.
            this.openFileDialog.FileName = this.pointTablePath;

            if (this.openFileDialog.ShowDialog() == DialogResult.OK)
            {
                //indicate that file path is about to be changed
                this.allowTextChange = false;

                // Keeps the previous path so that a failed import can put it back.
                this.pointTablePathBackup = this.pointTablePath;
                this.pointTablePath = this.openFileDialog.FileName;

                //call changed event
                this.PropertyChanged?.Invoke(this, new CustomPropertyChangedEventArgs(
                    this.propertyControlName,
                    new PointTablePropertyEventArgs
                    {
                        PropertyName = SafetyControl.Properties.Resources.ToolStripPointTable,
                        Value = this.pointTablePath
                    }
                ));

                //indicate that file path has changed
                this.allowTextChange = true;
            }
        }

        /// <summary>
        /// The designer wires buttonImport to this handler. It asks the host to act on the current
        /// path, using the ExportButtonHandler name. It does nothing when no one listens.
        /// </summary>
        private void ButtonExport_Click(object sender, EventArgs e)
        {
            if (this.PropertyChanged == null)
            {
                return;
            }

            //indicate that the file was not modified and the path was taken from export directly
            this.isFileSystemWatcherFileChanged = false;

            this.PropertyChanged.Invoke(this, new CustomPropertyChangedEventArgs(
                this.propertyControlName,
                new PointTablePropertyEventArgs
                {
                    PropertyName = SafetyControl.Properties.Resources.ExportButtonHandler,
                    Value = this.pointTablePath
                }
            ));
        }

        /// <summary>
        /// Host's answer to an import request. On failure the path returns to the backup; for
        /// example, A browsed to B and failed leaves A in both the field and the box. On success it
        /// clears a pending disk-change flag and tells the host with a false value. Any exception
        /// is swallowed, so a UI error here never reaches the caller.
        /// </summary>
        public void ImportPointTableCommandCompleted(bool result)
        {
            lock (this.@lock)
            {
                try
                {
                    if (!result)
                    {
                        // Import was not successful, so restore it's backup
                        if (!this.isFileSystemWatcherFileChanged)
                        {
                            this.pointTablePath = this.pointTablePathBackup;

                            //indicate that file path is about to be changed
                            this.allowTextChange = false;

                            // Uses the box's current width so the restored path fits without
                            // scrolling.
                            this.textBoxPointTable.Text = ShrinkFilePath(this.pointTablePath, this.textBoxPointTable.Font, this.textBoxPointTable.Width);

                            //indicate that file path has changed
                            this.allowTextChange = true;

                            // With no earlier path, for example on the first browse, the backup is
                            // empty and the import button is disabled.
                            this.buttonImport.Enabled =
                                !string.IsNullOrEmpty(this.pointTablePathBackup);

                            //Changing the icon to the reset icon.
                            if (this.buttonImport.Enabled && this.incrementallyChanged)
                            {
                                // A pending disk change on a restored file keeps the reset icon,
                                // so the user can still re-import it.
                                this.buttonImport.Image = GuiResources.ImageResource24;
                            }
                        }
                    }
                    else
                    {
                        this.isFileSystemWatcherFileChanged = false;
                        if (this.incrementallyChanged)
                        {
                            // Cleared before raising, so the event carries false.
                            this.incrementallyChanged = false;

                            //call changed event
                            this.PropertyChanged?.Invoke(this, new CustomPropertyChangedEventArgs(
                                this.propertyControlName,
                                new PointTablePropertyEventArgs
                                {
                                    PropertyName = SafetyControl.Properties.Resources.LanrovelResetNameIncremental,
                                    Value = this.incrementallyChanged
                                }
                            ));
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Sets the reset icon when the table is dirty and the plain icon otherwise. With
        /// raiseEvent true it also marks a pending change and tells the host. That event is raised
        /// outside the lock.
        /// </summary>
        public void UpdateImportButton(bool isDirty, bool raiseEvent)
        {
            lock (this.@lock)
            {
                try
                {
                    if (isDirty)
                    {
                        this.buttonImport.Image = GuiResources.ImageResource24;
                    }
                    else
                    {
                        this.buttonImport.Image = GuiResources.ImageResource23;
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            if (!raiseEvent)
            {
                return;
            }

            // Only reached when raiseEvent is true, so the flag is always set to true here.
            this.incrementallyChanged = raiseEvent;

            this.PropertyChanged?.Invoke(this, new CustomPropertyChangedEventArgs(
                this.propertyControlName,
                new PointTablePropertyEventArgs
                {
                    PropertyName = SafetyControl.Properties.Resources.LanrovelResetNameIncremental,
                    Value = this.incrementallyChanged
                }
            ));
        }

        /// <summary>
        /// When a path is set but its file is missing, it disables the import button, greys the box
        /// and returns without touching the export button. Otherwise the export button follows
        /// enable, and the box is greyed only when enable is false.
        /// </summary>
        public void EnableDisableExportButton(bool enable)
        {
            lock (this.@lock)
            {
                try
                {
                    /*If there is a user created path which was not found*/
                    if (!string.IsNullOrWhiteSpace(this.pointTablePath) && !File.Exists(this.pointTablePath))
                    {
                        /*Disable import button*/
                        this.buttonImport.Enabled = false;

                        this.textBoxPointTable.BackColor = SystemColors.Control;
                        this.textBoxPointTable.ForeColor = Color.Gray;

                        return;
                    }
                    else
                    {
                        this.buttonExport.Enabled = enable;
                    }
                }
                catch (Exception ex)
                {
                    // Shows the exception text in place of the path so the failure is visible.
                    this.textBoxPointTable.Text = ex.Message;
                }

                this.textBoxPointTable.BackColor = SystemColors.Control;
                this.textBoxPointTable.ForeColor = enable ? SystemColors.WindowText : Color.Gray;
            }
        }

        /// <summary>
        /// Also called by the watcher handlers, which run on the UI thread.
        /// </summary>
        public void EnableDisableImportButton(bool enable)
        {
            lock (this.@lock)
            {
                this.buttonImport.Enabled = enable;
            }
        }

        /// <summary>
        /// The path shown is set by this control itself; a change of it needs no further work.
        /// </summary>
        private void TextBoxPointTable_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only the enabled state changes; the checked state and its event stay as they are.
        /// </summary>
        public void EnableDisableOneToOneButton(bool enable)
        {
            lock (this.@lock)
            {
                this.checkBoxOneToOne.Enabled = enable;
            }
        }

        /// <summary>
        /// Fits a path into w pixels with a middle ellipsis. TextFormatFlags.ModifyString makes
        /// MeasureText write the shortened text into the string it is given, so the method works on
        /// a copy and leaves the caller's path untouched. The height of 0 limits only the width. A
        /// blank path gives an empty string.
        /// </summary>
        private static string ShrinkFilePath(string filePath, Font font, int w)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return string.Empty;
            }

            var name = string.Copy(filePath);
            TextRenderer.MeasureText(name, font, new Size(w, 0),
                TextFormatFlags.PathEllipsis | TextFormatFlags.ModifyString);
            return name;
        }

        #endregion

        #region FileSystemWatcher
        /// <summary>
        /// A new file resets the change counting and shows the plain import icon. This runs on the
        /// control's thread through the watcher's SynchronizingObject set in Initialize.
        /// </summary>
        private void FileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            this.useExternalEditor = true;
            // Starts the counter at 0, so a later non-csv Changed event needs two more events
            // before it is reported.
            this.lastFileLength = 0;
            // Shows the plain import icon, since a newly created file has no pending change yet.
            this.buttonImport.Image = GuiResources.ImageResource23;
            this.EnableDisableImportButton(true);
        }

        /// <summary>
        /// Worked example: after Created (counter 0, external editor flag set), a non-csv event is
        /// not reported, and the counter goes to 1. A second one fails the counter test, and the
        /// counter goes to 2. A third one is reported. A .csv event resets the counter to 2 and is
        /// reported at once, unless a change is already pending.
        /// </summary>
        private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            var extesion = Path.GetExtension(e.FullPath);

            // The extension check ignores case, so ".CSV" counts as well.
            if (extesion != null && extesion.ToLowerInvariant() == ".csv")
            {
                this.useExternalEditor = false;
                this.lastFileLength = 2;
            }

            //Indicate a modified file
            if (!this.useExternalEditor && this.lastFileLength > 1 && !this.incrementallyChanged)
            {
                this.incrementallyChanged = true;

                //file was changed, notify other controls
                this.PropertyChanged?.Invoke(this,
                    new CustomPropertyChangedEventArgs(
                        this.propertyControlName,
                        new PointTablePropertyEventArgs
                        {
                            PropertyName = "FileSystemWatcherFileChanged",
                            Value = this.incrementallyChanged
                        }
                    )
                );
            }

            // Any Changed event ends the state set by Created, so later events are judged by the
            // counter alone.
            this.useExternalEditor = false;

            this.lastFileLength += 1;
        }

        /// <summary>
        /// The import button is enabled unless the old name equals the watcher's filter text
        /// "*.csv".
        /// </summary>
        private void FileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            //Only enable import button of filenames are different.
            this.EnableDisableImportButton(e.OldName != this.fileSystemWatcher.Filter);
        }

        /// <summary>
        /// Any deleted watched file disables importing until another event or the host enables it
        /// again.
        /// </summary>
        private void FileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            this.EnableDisableImportButton(false);
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// While focused the box shows the full path so it can be read or copied. A null path
        /// leaves the text as it is; an empty path clears the box.
        /// </summary>
        private void TextBoxPointTable_Enter(object sender, EventArgs e)
        {
            if (this.pointTablePath == null)
            {
                return;
            }

            //prevent further changing of text-box value
            this.allowTextChange = false;

            //display complete path name
            this.textBoxPointTable.Text = this.pointTablePath;

            //allow other events to change text-box value
            this.allowTextChange = true;
        }

        /// <summary>
        /// Shortens the path again to fit the box once focus leaves.
        /// </summary>
        private void TextBoxPointTable_Leave(object sender, EventArgs e)
        {
            if (this.pointTablePath == null)
            {
                return;
            }

            //prevent further changing of text-box value
            this.allowTextChange = false;

            //display shrinked path name
            this.textBoxPointTable.Text = ShrinkFilePath(this.pointTablePath, this.textBoxPointTable.Font, this.textBoxPointTable.Width);

            //allow other events to change text-box value
            this.allowTextChange = true;
        }

        /// <summary>
        /// Shortens the path again for the new width so the ellipsis stays correct after layout
        /// changes.
        /// </summary>
        private void TextBoxPointTable_Resize(object sender, EventArgs e)
        {
            if (this.pointTablePath == null)
            {
                return;
            }

            //prevent further changing of text-box value
            this.allowTextChange = false;

            //adjust text dependent to text-box resizing
            this.textBoxPointTable.Text = ShrinkFilePath(this.pointTablePath, this.textBoxPointTable.Font, this.textBoxPointTable.Width);

            //allow other events to change text-box value
            this.allowTextChange = true;
        }

        /// <summary>
        /// The designer wires the export button to this handler. It only passes the chosen target
        /// file name to the host under PointTableExportPath and writes no file itself.
        /// </summary>
        private void ButtonExportPointTable_Click(object sender, EventArgs e)
        {
            var saveFileResult = this.saveFileDialog.ShowDialog();
            if (saveFileResult == DialogResult.OK)
            {
                this.PropertyChanged?.Invoke(this, new CustomPropertyChangedEventArgs(
                    this.propertyControlName,
                    new PointTablePropertyEventArgs
                    {
                        PropertyName = SafetyControl.Properties.Resources.PointTableExportPath,
                        Value = this.saveFileDialog.FileName
                    }
                ));
            }
        }
        #endregion

        /// <summary>
        /// Columns are addressed by index in the designer order: 0 is the row number, then X, Y and
        /// A. Each unit is appended after " [", and A uses the Y unit; for example yUnit "mm" gives
        /// "A [mm, °]". Column A is hidden when accelerationVisibile is false, but its header is
        /// still updated.
        /// </summary>
        public void SetTableHeaderData(string xUnit, string yUnit, bool accelerationVisibile)
        {
            this.dataGridViewPointTableImportTable.Columns[1].HeaderText = "X [" + xUnit;
            this.dataGridViewPointTableImportTable.Columns[2].HeaderText = "Y [" + yUnit;
            this.dataGridViewPointTableImportTable.Columns[3].HeaderText = "A [" + yUnit + ", °]";
            this.dataGridViewPointTableImportTable.Columns[3].Visible = accelerationVisibile;
        }

        /// <summary>
        /// Stores the path first so that later Enter, Leave and Resize events show this one. The
        /// backup is not touched, so a later failed browse still falls back to the path that was
        /// current before that browse.
        /// </summary>
        public void SetPointTablePath(string pointTableFilePath)
        {
            this.pointTablePath = pointTableFilePath;
            this.allowTextChange = false;
            // A null path clears the box; any other path is shortened to the box's current width.
            this.textBoxPointTable.Text = pointTableFilePath == null
                ? string.Empty
                : ShrinkFilePath(
                    pointTableFilePath,
                    this.textBoxPointTable.Font,
                    this.textBoxPointTable.Width);
            this.allowTextChange = true;
        }

        /// <summary>
        /// Raises OneToOneButtonClickHandler with the new checked state only for user clicks,
        /// because SetOneToOneChecked sets changingData around its own changes.
        /// </summary>
        private void CheckBoxOneToOne_CheckedChanged(object sender, EventArgs e)
        {
            if (this.changingData == false)
            {
                this.PropertyChanged?.Invoke(this, new CustomPropertyChangedEventArgs(
                        this.propertyControlName,
                        new PointTablePropertyEventArgs
                        {
                            PropertyName = SafetyControl.Properties.Resources.OneToOneButtonClickHandler,
                            Value = this.checkBoxOneToOne.Checked
                        }
                    )
                );
            }
        }
    }
}
