/*
 * Edits one task object, identified by a project handle and an object GUID, inside a Windows Forms
 * control. The control shows a configuration tab and, when the target device supports profiling, a
 * profiler tab whose panel switches between a configuration view and a watch view depending on the
 * online login state. Objects come from the object manager on demand: a read copy is cached in
 * _metaObject, GetObjectToModify swaps in a writable copy, and Save commits it and clears the
 * cache so the next read fetches again. SetObject must run before most members, because they
 * depend on the handle and GUID it stores and on the target task info that its call to Refill
 * loads. Global login, object and device events are subscribed in OnLoad and removed in
 * OnHandleDestroyed; their handlers refill, reload or save when an ancestor device, the parent
 * task configuration or the online state changes. Printing turns the current task into a list of
 * text lines and paints them across as many pages as they need.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.StandardCommands;
using PELTELOR.ElreVia.TaskEditor.Configuration;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.TaskEditor
{
    /// <summary>
    /// One instance serves as the editor, the editor view and the printable object: the Control and
    /// Editor properties both return this instance.
    /// </summary>
    [TypeGuid("{E0D2E24A-43E7-4c6d-8852-5CE19906136A}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_reference_task_configuration.htm")]
    [AssociatedOnlineHelpTopic("core.taskconfigeditor.editor.chm::/core_taskconfigeditor_editor_home.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
        Justification = "Class cannot be divided into subclasses because of released interfaces")]
    public class TaskEditor : UserControl, IEditor, IEditorView, IPrintable
    {
        /// <summary>
        /// One printed row made of an optional key drawn at the left, the text drawn after it, and
        /// an indent whose width is the measured width of another string, so that continuation rows
        /// line up under the text of a keyed row.
        /// </summary>
        private class TaskPrintLine
        {
            /// <summary>
            /// An empty string means the part is absent, because Print compares each of these
            /// fields against string.Empty to decide what to measure and draw.
            /// </summary>
            private string _stKey = string.Empty;
            private string _stText = string.Empty;
            private string _stIndentText = string.Empty;

            public TaskPrintLine(string stText)
            {
                _stText = stText;
            }

            public TaskPrintLine(string stKey, string stText)
            {
                _stKey = stKey;
                _stText = stText;
            }

            public TaskPrintLine(string stKey, string stText, string stIndentText)
            {
                _stKey = stKey;
                _stText = stText;
                _stIndentText = stIndentText;
            }

            /// <summary>
            /// Measures the line and draws it at the top of pageRect, returning the height it used;
            /// if the line would extend below pageRect.Bottom it returns -1 without drawing
            /// anything, so the caller can retry the same line on the next page.
            /// </summary>
            public int Print(Graphics g, Rectangle pageRect, Font font, Brush brush)
            {
                int nTop = pageRect.Top;

                int nIndent = 0;
                // The indent only shifts the drawing position: the indent text is measured but
                // never drawn.
                if (_stIndentText != string.Empty)
                {
                    SizeF measuredSizeF = g.MeasureString(_stIndentText, font, pageRect.Width);
                    Size indentSize = measuredSizeF.ToSize();
                    nIndent = indentSize.Width;
                }

                // The width left after the indent is shared by key and text; for example, a 600
                // wide page with an 80 wide indent leaves 520.
                int nMaxWidth = pageRect.Width - nIndent;

                int nHeight = 0;
                int nKeyWidth = 0;
                if (_stKey != string.Empty)
                {
                    Size keySize = g.MeasureString(_stKey, font, nMaxWidth).ToSize();
                    // The text is measured in the width that remains after the key, which is where
                    // it will be drawn, so its wrapped height is correct; the row takes the taller
                    // of key and text.
                    Size textSize = g.MeasureString(_stText, font, nMaxWidth - keySize.Width).ToSize();
                    nHeight = Math.Max(keySize.Height, textSize.Height);
                    nKeyWidth = keySize.Width;
                }
                else
                {
                    SizeF measuredSizeF = g.MeasureString(_stText, font, nMaxWidth);
                    Size textSize = measuredSizeF.ToSize();
                    nHeight = textSize.Height;
                }

                // The fit check comes before any drawing, so a line that does not fit leaves
                // nothing partial on the page.
                if (nTop + nHeight > pageRect.Bottom) return -1;

                // With pageRect.X 50 and an indent of 80 the row starts at 130; a key 40 wide is
                // drawn there, then the text starts at 170 and is 120 narrower than the page.
                Rectangle lineRect = new Rectangle(pageRect.X + nIndent, nTop, pageRect.Width - nIndent, nHeight);
                if (_stKey != string.Empty)
                {
                    g.DrawString(_stKey, font, brush, lineRect);
                    lineRect.X += nKeyWidth;
                    lineRect.Width -= nKeyWidth;
                }
                g.DrawString(_stText, font, brush, lineRect);

                return nHeight;
            }
        }

        /// <summary>
        /// Takes a snapshot of the task's lines once, in the constructor, and keeps its position
        /// between PrintPage calls, so each call resumes where the previous page stopped.
        /// </summary>
        private class TaskPrintPainter : IPrintPainter
        {
            private TaskEditor _taskEd;

            /// <summary>
            /// Index of the next line to print; it persists across pages and is never reset, so one
            /// painter prints the document only once.
            /// </summary>
            private int _iCurrentLine = 0;
            private ArrayList _alLines = new ArrayList();

            public TaskPrintPainter(TaskEditor taskEd)
            {
                _taskEd = taskEd;
                _alLines = Dump();
            }

            #region IPrintPainter Members

            /// <summary>
            /// Returns true while lines remain for a further page and false once every line has
            /// been drawn; nConsumedHeight is the total height of the lines drawn on this page.
            /// </summary>
            public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
            {
                nConsumedHeight = 0;

                Font font = _taskEd.Font;
                Brush brush = new SolidBrush(Color.Black);

                int nTop = pageRect.Top;

                for (; _iCurrentLine < _alLines.Count; _iCurrentLine++)
                {
                    TaskPrintLine line = _alLines[_iCurrentLine] as TaskPrintLine;

                    // The rectangle moves down and shrinks by the height already used, so its
                    // bottom stays at pageRect.Bottom; for example, with Top 100, Height 1000 and
                    // 300 consumed it spans 400 to 1100.
                    Rectangle r = new Rectangle(pageRect.X, nTop, pageRect.Width, pageRect.Height - nConsumedHeight);
                    int nRetHeight = line.Print(g, r, font, brush);
                    // The return happens before the loop increment, so the line that did not fit
                    // keeps its index and is the first one printed on the next page.
                    if (nRetHeight < 0) return true;

                    nTop += nRetHeight;
                    nConsumedHeight += nRetHeight;
                }

                return false;
            }

            /// <summary>
            /// Reads the task through the editor at the moment the painter is created and builds,
            /// in order, a priority line, a type line with its kind-specific detail, the watchdog
            /// lines and the POU lines.
            /// </summary>
            private ArrayList Dump()
            {
                ITaskObject taskObject = _taskEd.GetTaskToRead();

                ArrayList alLines = new ArrayList();

                alLines.Add(new TaskPrintLine(I18N("Priority") + ": " + taskObject.Priority.ToString()));

                // No default branch: a kind not listed here adds no type line, and the output
                // continues with the watchdog section.
                switch (taskObject.KindOf)
                {
                    case KindOfTask.Cyclic:
                        {
                            alLines.Add(new TaskPrintLine(I18N("Type") + ": " + I18N("TaskTypeCyclic")));
                            string stInterval = "Interval: " + taskObject.Interval;
                            // The unit is appended only when it is non-blank after trimming; an
                            // interval of 10 with unit "ms" gives "Interval: 10   Unit: ms", and
                            // with a blank unit just "Interval: 10".
                            string stUnit = taskObject.IntervalUnit.Trim();
                            if (stUnit != string.Empty)
                                stInterval += "   Unit: " + stUnit;
                            alLines.Add(new TaskPrintLine(stInterval));
                        }
                        break;
                    case KindOfTask.Status:
                        {
                            alLines.Add(new TaskPrintLine(I18N("Type") + ": " + I18N("TaskTypeStatus")));
                            string stEvent = "Event: " + taskObject.Event;
                            alLines.Add(new TaskPrintLine(stEvent));
                        }
                        break;
                    case KindOfTask.Event:
                        {
                            alLines.Add(new TaskPrintLine(I18N("Type") + ": " + I18N("TaskTypeEvent")));
                            string stEvent = "Event: " + taskObject.Event;
                            alLines.Add(new TaskPrintLine(stEvent));
                        }
                        break;
                    case KindOfTask.ExternalEvent:
                        {
                            alLines.Add(new TaskPrintLine(I18N("Type") + ": " + I18N("TaskTypeExternal")));
                            string stExternalEvent = "External Event: " + taskObject.ExternalEvent;
                            alLines.Add(new TaskPrintLine(stExternalEvent));
                        }
                        break;
                    case KindOfTask.Freewheeling:
                        {
                            alLines.Add(new TaskPrintLine(I18N("Type") + ": " + I18N("TaskTypeFreewheeling")));
                        }
                        break;
                    case KindOfTask.ParentSynchron:
                        {
                            alLines.Add(new TaskPrintLine(I18N("Type") + ": " + I18N("TaskTypeParentTask")));
                        }
                        break;
                }

                // An enabled watchdog adds three lines (state, time with an optional unit,
                // sensitivity); a disabled one adds a single line.
                if (taskObject.Watchdog.Enabled)
                {
                    alLines.Add(new TaskPrintLine(I18N("Watchdog") + ": " + I18N("Active")));

                    string stWatchdogTime = I18N("WatchdogTime") + ": " + taskObject.Watchdog.Time;
                    string stUnit = taskObject.Watchdog.TimeUnit.Trim();
                    if (stUnit != string.Empty)
                        stWatchdogTime += "   " + I18N("Unit") + ": " + stUnit;
                    alLines.Add(new TaskPrintLine(stWatchdogTime));
                    alLines.Add(new TaskPrintLine(I18N("WatchdogSensitivity") + ": " + taskObject.Watchdog.Sensitivity.ToString()));
                }
                else
                    alLines.Add(new TaskPrintLine(I18N("Watchdog") + ": " + I18N("Inactive")));

                string stPouLabel = I18N("POUs") + ": ";
                // An empty POU list still prints the label alone, so the section always appears in
                // the output.
                if (((ICollection)taskObject.POUs).Count == 0)
                    alLines.Add(new TaskPrintLine(stPouLabel));
                else
                {
                    // The first POU shares its row with the label, used as key; each later POU has
                    // an empty key and uses the label as indent text, so every name lines up under
                    // the first. A non-blank comment is appended in (* *).
                    for (int i = 0; i < ((ICollection)taskObject.POUs).Count; i++)
                    {
                        IPouObject pouObj = taskObject.POUs[i];
                        string stPouName = pouObj.Name;
                        if (pouObj.Comment.Trim() != string.Empty)
                            stPouName += " (*" + pouObj.Comment + "*)";
                        if (i == 0)
                            alLines.Add(new TaskPrintLine(stPouLabel, stPouName));
                        else
                            alLines.Add(new TaskPrintLine(string.Empty, stPouName, stPouLabel));
                    }
                }

                return alLines;
            }

            /// <summary>
            /// Looks up a localized string in the Strings resources through the engine's resource
            /// manager.
            /// </summary>
            private string I18N(string st)
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
            }
            #endregion
        }

        /// <summary>
        /// Cached meta object, holding either a read copy or a modify copy; null means the next
        /// GetObjectToRead fetches it again. SetObject, Reload and Save clear it.
        /// </summary>
        private IMetaObject _metaObject = null;
        /// <summary>
        /// Remain -1 and Guid.Empty until SetObject supplies the object to edit.
        /// </summary>
        private int _nProjectHandle = -1;
        private Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// These profiler controls and _profilerTab are created together in Refill, and only when
        /// profiling is supported; otherwise they stay null, which is why members check
        /// _profilerTab before touching them.
        /// </summary>
        private SwitchPanel _profilingPanel;

        private TabPage _configTab;
        private TabPage _paramsTab;
        private TabPage _profilerTab;
        private TaskConfigWindow _taskWindow;
        private ProfilerConfigWindow _profilerConfigWindow;
        private ProfilerWatchWindow _profilerWatchWindow;

        private System.Windows.Forms.TabControl _tabControl;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Filled by Refill and refreshed by ShowTaskGroups; MaxTasksOfTypeReached reads the
        /// per-kind task limits from it.
        /// </summary>
        private ITargetTaskInfo4 _targetTaskInfo;

        public TaskEditor()
        {
            // InitializeComponent must run first, because it creates _tabControl, which the
            // following lines fill.
            InitializeComponent();

            _taskWindow = new TaskConfigWindow(this);
            _taskWindow.Dock = DockStyle.Fill;

            _configTab = new TabPage(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TabnameDefault"));
            // The custom parameters tab is added here, but Refill removes it every time it runs.
            _paramsTab = new TabPage(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TabnameCustomParameters"));

            _configTab.Controls.Add(_taskWindow);
            _tabControl.TabPages.Add(_configTab);
            _tabControl.TabPages.Add(_paramsTab);
            _tabControl.SelectedTab = _configTab;
            // The handler is attached after the initial tab selection, so setting that selection
            // does not invoke it.
            _tabControl.SelectedIndexChanged += new EventHandler(OnTabControl_SelectedIndexChanged);
        }

        #region IEditorView Members

        /// <summary>
        /// Activates the watch window only when the user switches to the profiler tab while the
        /// application is logged in.
        /// </summary>
        private void OnTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (IsLoggedIn() && _profilerTab != null && _tabControl.SelectedTab == _profilerTab)
            {
                _profilerWatchWindow.Activated();
            }
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnHandleDestroyed; removing with a new
        /// delegate works because delegates with the same target and method compare equal.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _tabControl.SelectedTab = _configTab;

            APEnvironment.OnlineUIMgr.AfterLogin += new AfterLoginEventHandler(OnAfterApplicationLogin);
            APEnvironment.OnlineUIMgr.AfterLogout += new AfterLogoutEventHandler(OnAfterApplicationLogout);
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(OnDeviceUpdating);
            APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            APEnvironment.OnlineUIMgr.AfterLogin -= new AfterLoginEventHandler(OnAfterApplicationLogin);
            APEnvironment.OnlineUIMgr.AfterLogout -= new AfterLogoutEventHandler(OnAfterApplicationLogout);
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.DeviceMgr.DeviceUpdating -= new DeviceCancelEventHandler(OnDeviceUpdating);
            APEnvironment.DeviceMgr.DeviceUpdated -= new DeviceEventHandler(OnDeviceUpdated);
        }
        #endregion

        /// <summary>
        /// Two editors are equal when they show the same object of the same project, whatever their
        /// UI state; GetHashCode combines the same two values so that it stays consistent with
        /// this.
        /// </summary>
        public override bool Equals(object obj)
        {
            TaskEditor taskEd = obj as TaskEditor;
            return taskEd != null && (_nProjectHandle == taskEd._nProjectHandle && _objectGuid == taskEd._objectGuid);
        }

        public override int GetHashCode()
        {
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Clears the cache so that Refill reads the new object; if the object cached during Refill
        /// turns out to be a modify copy, it is committed right away.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;

            _metaObject = null;
            Refill();

            if (_metaObject != null && _metaObject.IsToModify)
                Save(true);
        }

        /// <summary>
        /// Builds the profiler tab at most once, since the support check runs only while the tab is
        /// null, then reloads the target task info from the parent task configuration and pushes it
        /// to the configuration window. The parent must be a task configuration that implements
        /// ITaskConfigObject2, because the second lookup calls GetITargetTaskInfo directly on it.
        /// </summary>
        private void Refill()
        {
            if (ProfilingSupported() && _profilerTab == null)
            {
                _profilerTab = new TabPage(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TabnameProfiler"));
                _profilingPanel = new SwitchPanel();
                _profilerConfigWindow = new ProfilerConfigWindow(this);
                _profilerWatchWindow = new ProfilerWatchWindow(this);

                _profilerWatchWindow.Dock = DockStyle.Fill;
                _profilerConfigWindow.Dock = DockStyle.Fill;
                _profilingPanel.Controls.Add(_profilerConfigWindow);
                _profilingPanel.Controls.Add(_profilerWatchWindow);
                _profilingPanel.Dock = DockStyle.Fill;
                _profilerTab.Controls.Add(_profilingPanel);
                _tabControl.TabPages.Add(_profilerTab);
            }

            ITaskConfigObject3 taskConfigObject = GetTaskConfigObjectToRead() as ITaskConfigObject3;
            _targetTaskInfo = (GetTaskConfigObjectToRead() as ITaskConfigObject2).GetITargetTaskInfo() as ITargetTaskInfo4;
               
            _taskWindow.SetEditorConfiguration(_targetTaskInfo, taskConfigObject);
            
            // Removing the parameters tab here keeps it hidden after every refill, including the
            // first.
            _tabControl.TabPages.Remove(_paramsTab);

            if (_profilerTab != null)
            {
                // The profiler panel follows the login state: the configuration view is shown
                // while offline and the watch view while logged in, each given the current task.
                _profilerConfigWindow.SetObject(_metaObject.ProjectHandle, _objectGuid);
                if (!IsLoggedIn())
                {
                    _profilingPanel.Activate(_profilerConfigWindow);
                    _profilerConfigWindow.ShowTask(GetTaskToRead());
                }
                else
                {
                    _profilingPanel.Activate(_profilerWatchWindow);
                    _profilerWatchWindow.ShowTask(GetTaskToRead());
                }
            }
        }

        /// <summary>
        /// Refetches the object and rebuilds the views while keeping the user's selection; a
        /// pending modify copy is not expected here, which the assertion checks in debug builds.
        /// </summary>
        public void Reload()
        {
            if (_metaObject != null)
            {
                Debug.Assert(!_metaObject.IsToModify);
                _metaObject = null;
            }

            long lPosition = -1;
            int nLength = 0;
            // The selection is captured before Refill and restored afterwards; a position of -1
            // makes Select do nothing.
            GetSelection(out lPosition, out nLength);

            Refill();

            Select(lPosition, nLength);
        }

        /// <summary>
        /// Fetches the object on first use and returns the cached meta object afterwards, whether
        /// it holds a read copy or a modify copy.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            return _metaObject;
        }

        /// <summary>
        /// Returns null whenever editing is not possible: when a generated-object protector sets an
        /// exception, when the application is logged in (after showing an error message), or when
        /// any call throws. It reuses a cached modify copy; otherwise it fetches a modify copy and
        /// caches it.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                IMetaObject metaObject = _metaObject != null ? _metaObject : APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

                if (metaObject.Object is IGenerateableObject)
                {
                    MetaObjectCancelEventArgs args = new MetaObjectCancelEventArgs(metaObject);

                    foreach (IGeneratedObjectProtector protector in APEnvironment.GeneratedObjectProtectors)
                    {
                        // Every protector is consulted in turn, and the first one that sets an
                        // exception on the shared args stops the loop.
                        protector.CheckPermissionToModify(Editor, args);
                        if (args.Exception != null)
                            return null;
                    }
                }

                if (IsLoggedIn())
                {
                    string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MsgTaskNotEditableInOnlineMode");
                    APEnvironment.Engine.MessageService.Error(message);
                    return null;
                }
                if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
                {
                    return _metaObject;
                }
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                return _metaObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gives null when GetObjectToModify refuses, so callers must check the result before
        /// changing the task.
        /// </summary>
        internal ITaskObject GetTaskToModify()
        {
            IMetaObject taskObj = GetObjectToModify();
            if (taskObj == null)
                return null;

            return (ITaskObject)taskObj.Object;
        }

        internal ITaskObject GetTaskToRead()
        {
            return (ITaskObject)GetObjectToRead().Object;
        }

        /// <summary>
        /// The task configuration is the task's direct parent object; the result is null when no
        /// object with that GUID exists in the project.
        /// </summary>
        internal ITaskConfigObject GetTaskConfigObjectToRead()
        {
            Guid taskConfigObjectGuid = GetTaskToRead().MetaObject.ParentObjectGuid;

            IMetaObject metaObject = null;
            metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, taskConfigObjectGuid);
            if (metaObject == null)
                return null;

            return (ITaskConfigObject)metaObject.Object;
        }

        /// <summary>
        /// Writes back only a cached modify copy, passing bCommit through, then clears the cache so
        /// the next read fetches the stored state; with nothing pending it does nothing.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
                _metaObject = null;
            }
        }

        #region IEditorView Members

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The tab control is the only pane, so configuration and profiler content share one docked
        /// area.
        /// </summary>
        public Control[] Panes
        {
            get
            {
                return new Control[] { _tabControl };
            }
        }

        /// <summary>
        /// Caption and Description query the object manager on every call rather than using the
        /// cached object.
        /// </summary>
        public string Caption
        {
            get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name; }
        }

        public string Description
        {
            get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskEditor.Resources.TaskEditorSmallIcon.ico"); }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskEditor.Resources.TaskEditorLargeIcon.ico"); }
        }
        /// <summary>
        /// Standard commands are answered only by the configuration window, whichever tab is
        /// selected.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {

            if (_taskWindow != null)
            {
                if (_taskWindow.CanExecuteStandardCommand(commandGuid))
                    return true;
            }
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _taskWindow?.ExecuteStandardCommand(commandGuid);
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }
        #endregion

        #region IEditor Members

        public IEditor Editor
        {
            get { return this; }
        }

        public void Mark(long nPosition, int nLength, object tag) { }

        public void UnmarkAll(object tag) { }

        /// <summary>
        /// Positions at or below zero, and zero lengths, are ignored. Otherwise the position is
        /// split, and a part whose low 16 bits equal 12 selects the profiler tab when it exists;
        /// any other value selects the configuration tab and is forwarded to the configuration
        /// window.
        /// </summary>
        public void Select(long lPosition, int nLength)
        {
            if (lPosition <= 0 || nLength == 0)
            {
                return;
            }

            long paramlPosition;
            short nPositionType;

            PositionHelper.SplitPosition(lPosition, out paramlPosition, out nPositionType);

            if ((_profilerTab != null) && ((short)paramlPosition == 12))
            {
                _tabControl.SelectedTab = _profilerTab;
            }
            else
            {
                _tabControl.SelectedTab = _configTab;
                _taskWindow.Select(paramlPosition);
            }
        }

        /// <summary>
        /// Reports 12 with length 0 while the profiler tab is selected; otherwise the configuration
        /// window supplies the position and length.
        /// </summary>
        public void GetSelection(out long lPosition, out int nLength)
        {
            lPosition = -1;
            nLength = 0;
            if (_profilerTab != null && _tabControl.SelectedTab == _profilerTab)
            {
                lPosition = 12;
                return;
            }

            _taskWindow.GetSelection(out lPosition, out nLength);
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return -1;
        }
        #endregion

        /// <summary>
        /// Profiling needs three things: the environment's profiling type must exist, an ancestor
        /// device must be found, and that device's target settings must enable it.
        /// </summary>
        private bool ProfilingSupported()
        {
            if (!APEnvironment.ExistsEnableProfilingType)
                return false;

            IDeviceObject deviceObject = FindDeviceObject();
            if (deviceObject == null)
                return false;

            IDeviceIdentification deviceId = deviceObject.DeviceIdentification;
            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
            return LocalTargetSettings.SupportProfiling.GetBoolValue(targetSettings);
        }

        /// <summary>
        /// Walks up the parent chain from the task until it reaches a device object; it returns
        /// null at the root, where the parent GUID is Guid.Empty, or when a parent cannot be
        /// fetched.
        /// </summary>
        private IDeviceObject FindDeviceObject()
        {
            IMetaObject metaObject = GetObjectToRead();

            int nProjectHandle = metaObject.ProjectHandle;
            Guid objGuid = metaObject.ParentObjectGuid;

            while (objGuid != Guid.Empty)
            {
                IMetaObject parentObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);
                if (parentObj == null)
                {
                    return null;
                }

                if (parentObj.Object is IDeviceObject)
                {
                    return parentObj.Object as IDeviceObject;
                }

                objGuid = parentObj.ParentObjectGuid;
            }
            return null;
        }
        public ITargetTaskInfo4 TargetTaskInfo
        {
            get { return _targetTaskInfo; }
        }

        /// <summary>
        /// Commits any pending modify copy before a device update begins, so local edits are saved
        /// before the device changes.
        /// </summary>
        private void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            if (_metaObject == null)
                return;

            if (_metaObject.IsToModify)
                Save(true);
        }

        /// <summary>
        /// Reloads only when the updated object is an ancestor of this task; the walk stops without
        /// reloading at the root or when a stub is missing.
        /// </summary>
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            IMetaObject metaObect = GetObjectToRead();
            if (metaObect == null)
                return;

            Guid guidParent = metaObect.ParentObjectGuid;
            bool bReload = false;
            while (guidParent != Guid.Empty)
            {
                if (guidParent == e.ObjectGuid)
                {
                    bReload = true;
                    break;
                }

                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidParent);
                if (metaObjectStub == null)
                    return;

                guidParent = metaObjectStub.ParentObjectGuid;
            }

            if (bReload)
                Reload();
        }

        #region Component Designer generated code
        /// <summary>
        /// Disposes the designer container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The position and length are ignored, so the whole task is always printed as it reads
        /// when the painter is created.
        /// </summary>
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            return new TaskPrintPainter(this);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TaskEditor));
            _tabControl = new TabControl();
            SuspendLayout();
            // 
            // _tabControl
            // 
            resources.ApplyResources(_tabControl, "_tabControl");
            _tabControl.Name = "_tabControl";
            _tabControl.SelectedIndex = 0;
            // 
            // TaskEditor
            // 
            Controls.Add(_tabControl);
            Name = "TaskEditor";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Counts the tasks of the given kind in the parent configuration, skipping this task, and
        /// returns true when that count has reached the target's limit for the kind. For example,
        /// with a freewheeling limit of 1 and one other freewheeling task, count is 1, so the
        /// result is true. A missing configuration also returns true, with an empty error text.
        /// </summary>
        public bool MaxTasksOfTypeReached(KindOfTask type, out string stError)
        {
            stError = string.Empty;

            ITaskConfigObject taskConfigObj = GetTaskConfigObjectToRead();
            if (taskConfigObj == null)
                return true;

            ITaskObject task = GetTaskToRead();

            int count = 0;
            foreach (ITaskObject taskObj in taskConfigObj.Tasks)
            {
                // Skipping this task means it is not counted against itself when its own kind is
                // checked.
                if (task.MetaObject.ObjectGuid == taskObj.MetaObject.ObjectGuid)
                    continue;

                if (taskObj.KindOf == type)
                    count++;
            }

            switch (type)
            {
                case KindOfTask.Cyclic:
                    if (count >= _targetTaskInfo.MaxIntervalTasks)
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrMaxCyclicTasksReached");
                        return true;
                    }
                    return false;

                case KindOfTask.Status:
                    if (count >= _targetTaskInfo.MaxStatusTasks)
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrMaxEventTasksReached");
                        return true;
                    }
                    return false;

                case KindOfTask.Event:
                    if (count >= _targetTaskInfo.MaxEventTasks)
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrMaxEventTasksReached");
                        return true;
                    }
                    return false;

                case KindOfTask.ExternalEvent:
                    if (count >= _targetTaskInfo.MaxExternalEvents)
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MaxExternalEventTasksReached");
                        return true;
                    }
                    return false;

                case KindOfTask.Freewheeling:
                    if (count >= _targetTaskInfo.MaxFreeTasks)
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrMaxFreewheelingTasksReached");
                        return true;
                    }
                    return false;

                // Parent-synchronous tasks have no limit here.
                case KindOfTask.ParentSynchron:
                    return false;

                default:
                    Debug.Fail("Unknown kind of task: " + type.ToString());
                    return false;
            }
        }

        #region ProfilingHandling
        /// <summary>
        /// Reacts only to the application that owns this task, whose GUID is the parent of the task
        /// configuration; when no configuration exists that GUID is Guid.Empty and the event is
        /// ignored.
        /// </summary>
        void OnAfterApplicationLogin(object sender, OnlineUIServicesEventArgs e)
        {
            if (e == null || e.OnlineApplicationGuid == Guid.Empty || e.OnlineApplicationGuid != ApplicationGuid)
            {
                return;
            }

            if (_profilerTab != null)
            {
                _profilerWatchWindow.AfterApplicationLogin();
                _profilingPanel.Activate(_profilerWatchWindow);
                _profilerWatchWindow.ShowTask(GetTaskToRead());
            }
        }

        /// <summary>
        /// Mirrors the login handler: it switches the profiler panel back to the configuration view
        /// and shows the task there.
        /// </summary>
        void OnAfterApplicationLogout(object sender, OnlineUIServicesEventArgs e)
        {
            if (e == null || e.OnlineApplicationGuid == System.Guid.Empty || e.OnlineApplicationGuid != ApplicationGuid)
            {
                return;
            }

            if (_profilerTab != null)
            {
                _profilingPanel.Activate(_profilerConfigWindow);
                _profilerWatchWindow.AfterApplicationLogout();
                _profilerConfigWindow.ShowTask(GetTaskToRead());
            }
        }
        #endregion

        #region EditorAPI
        /// <summary>
        /// Refills when the modified object is the ancestor device of this task, or when it is this
        /// task's direct parent task configuration. Any exception is swallowed so that a failing
        /// refresh does not interrupt the event.
        /// </summary>
        void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            try
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if (metaObjectStub != null && typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IDeviceObject deviceObject = FindDeviceObject();
                    if (deviceObject == null)
                        return;

                    if (deviceObject.MetaObject.ObjectGuid != e.ObjectGuid)
                        return;

                    Refill();
                }

                if (metaObjectStub != null && typeof(ITaskConfigObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IMetaObject metaObject = GetObjectToRead();
                    if (metaObject == null)
                        return;

                    if (metaObject.ParentObjectGuid == e.ObjectGuid)
                        Refill();
                }
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// The application GUID is the parent of the task configuration, or Guid.Empty when no
        /// configuration is found.
        /// </summary>
        private Guid ApplicationGuid
        {
            get
            {
                ITaskConfigObject cfgObj = GetTaskConfigObjectToRead();
                if (cfgObj == null)
                    return Guid.Empty;

                return cfgObj.MetaObject.ParentObjectGuid;
            }
        }

        /// <summary>
        /// Counts as offline when the object manager has no online application for ApplicationGuid.
        /// </summary>
        internal bool IsLoggedIn()
        {
            IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(ApplicationGuid);
            if (onlineApp == null)
            {
                return false;
            }
            return onlineApp.IsLoggedIn;
        }
        #endregion

        /// <summary>
        /// Hide or show task groups in task settings editor
        /// </summary>
        /// <param name="bShowTaskGroups">Parameter to determine if the task groups are shown or not</param>
        internal void ShowTaskGroups(bool bShowTaskGroups)
        {
            _taskWindow?.SetVisible(EEditorPosition.TaskGroup, bShowTaskGroups);

            // After the visibility change, the target task info is reloaded and reapplied to the
            // window, but only when the parent configuration implements ITaskConfigObject3.
            ITaskConfigObject3 taskConfigObject = GetTaskConfigObjectToRead() as ITaskConfigObject3;
            if (taskConfigObject != null)
            {
                _targetTaskInfo = (taskConfigObject as ITaskConfigObject2).GetITargetTaskInfo() as ITargetTaskInfo4;
                _taskWindow?.SetEditorConfiguration(_targetTaskInfo, taskConfigObject);
            }
        }

        /// <summary>
        /// Set the priority tooltip for a specific task config object
        /// </summary>
        /// <param name="stToolTip">the tooltip which should be shown</param>
        public void SetPriorityTextBoxToolTip(string stToolTip)
        {
            _taskWindow?.SetPriorityTextBoxToolTip(stToolTip);
        }
    }
}
