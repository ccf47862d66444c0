/*
 * WinForms user control that serves as the environment's editor view and shows, in a single
 * ElementHost, either the WPF safety editor control or a messages control. The constructor builds
 * the layout, creates the SafetyParameterListEditor with the host's window handle, and gives the
 * messages view model the editor's Reload(bool) as its reload callback. The safety editor is
 * created lazily: when the view becomes visible while the host is empty, a reload is queued. The
 * Show methods each set one message flag and swap the messages control into the host.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.ViewModel;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.View;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Properties;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor
{
    [TypeGuid("{8423480C-FA7A-4AFC-B1C5-32FF8EC744A7}")]
    public class SafetyParameterListEditorView : UserControl, IEditorView, IView, INotifyOnVisibilityChanged
    {
        #region Constructors

        public SafetyParameterListEditorView()
        {
            this.InitializeComponent();
            ObjectManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>();

            Control = this;
            Panes = null;
            SmallIcon = Resources.SafetyParameterlist;
            LargeIcon = Resources.SafetyParameterlist;     
            DefaultDockingPosition = DockingPosition.Bottom;
            PossibleDockingPositions = DockingPosition.Bottom;
            // InitializeComponent must run first so the host exists and its handle can serve as
            // the safety editor's owner window.
            editor = new SafetyParameterListEditor(this, elementHostSafetyEditor.Handle);
            // Lets the messages control retry creating the safety editor.
            this.messagesViewModel = new MessagesViewModel(this.editor.Reload);
            this.messagesControl = new MessagesControl{DataContext = this.messagesViewModel};
        }

        #endregion
        
        #region Overrides of View

        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
            // Not used
        }

        #endregion

        #region Implementation of IView
        public Control Control { get; }
        public Control[] Panes { get; }
        /// <summary>
        /// Requires the editor to be bound to an object through SetObject.
        /// </summary>
        public string Caption => ObjectManager.GetMetaObjectStub(Editor.ProjectHandle, Editor.ObjectGuid).Name;
        public string Description
        {
            get
            {
                // Uses an empty device name when no device object or name is available.
                string deviceName = editor.GetDeviceObject()?.MetaObject?.Name ?? "";
                return string.Format(Resources.EditorViewDescriptionWithDeviceName, deviceName);
            }
        }
        public System.Drawing.Icon SmallIcon { get; }
        public System.Drawing.Icon LargeIcon { get; }
        public DockingPosition DefaultDockingPosition { get; }
        public DockingPosition PossibleDockingPositions { get; }
        #endregion

        #region ITextView Interface

        /// <summary>
        /// Text-view members with no positions: selection is reported as zero and any two positions
        /// compare equal.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = 0L;
            nLength = 0;
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        #endregion

        #region IEditorView
        public IEditor Editor => editor;
        #endregion

        #region Private/protected methods
        #region Fields
        private readonly SafetyParameterListEditor editor;
        private readonly MessagesControl messagesControl;
        private readonly MessagesViewModel messagesViewModel;
        private System.ComponentModel.IContainer components;
        private ElementHost elementHostSafetyEditor;
        #endregion
        
        /// <summary>
        /// Get object manager for access to parameter list object and corresponding dependencies
        /// </summary>
        /// <returns>Object manager</returns>
        private IObjectManager ObjectManager { get; }

        /// <summary>
        /// Ignored when the host does not exist, and exceptions from setting the child are
        /// swallowed; passing null empties the host, which re-arms creation in OnVisibilityChanged.
        /// </summary>
        public void SetSafetyEditorControl(System.Windows.UIElement control)
        {
            if (this.elementHostSafetyEditor == null)
            {
                return;
            }

            try
            {
                this.elementHostSafetyEditor.Child = control;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Exactly one of the three flags is set, so the messages control shows only one kind of
        /// content.
        /// </summary>
        public void ShowError(string message)
        {
            this.messagesViewModel.HasMessage = false;
            this.messagesViewModel.IsDescriptionMissing = false;
            this.messagesViewModel.HasError = true;
            this.messagesViewModel.Error = message;

            // Replaces whatever the host held, including the safety editor control; since the host
            // is no longer empty, visibility changes do not retry, and a retry goes through the
            // messages view model's reload callback.
            this.elementHostSafetyEditor.Child = this.messagesControl;
        }

        public void ShowMessage(string message)
        {
            this.messagesViewModel.HasMessage = true;
            this.messagesViewModel.IsDescriptionMissing = false;
            this.messagesViewModel.HasError = false;
            this.messagesViewModel.Message = message;

            this.elementHostSafetyEditor.Child = this.messagesControl;
        }

        public void ShowPackageInformation()
        {
            this.messagesViewModel.HasMessage = false;
            this.messagesViewModel.IsDescriptionMissing = true;
            this.messagesViewModel.HasError = false;

            this.elementHostSafetyEditor.Child = this.messagesControl;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.elementHostSafetyEditor = new ElementHost();
            this.SuspendLayout();

            this.elementHostSafetyEditor.Dock = DockStyle.Fill;
            this.elementHostSafetyEditor.Location = new System.Drawing.Point(0, 0);
            this.elementHostSafetyEditor.Name = "elementHostSafetyEditor";
            this.elementHostSafetyEditor.Size = new System.Drawing.Size(827, 474);
            this.elementHostSafetyEditor.TabIndex = 0;
            this.elementHostSafetyEditor.Child = null;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.elementHostSafetyEditor);
            this.Name = "SafetyParameterListEditorView";
            this.Size = new System.Drawing.Size(827, 474);
            this.ResumeLayout(false);
        }

        #endregion

        #region Implementation of IEditorView

        /// <summary>
        /// BeginInvoke posts the reload to the message loop, so creation runs after the visibility
        /// change has been handled.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            if (elementHostSafetyEditor.Child == null && bVisible == true)
            {
                this.BeginInvoke((Action)(()=>this.editor.Reload(createSafetyEditor:true)));
            }
        }

        public void EnableVisibilityChangeNotification()
        {
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Forward online state changes to the editor, which passes them to the communication
        /// adapter.
        /// </summary>
        private void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            this.editor.SetLesDeviceOffline();
        }

        private void SafetyParameterListEditorView_BeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            this.editor.SetLesDeviceOffline();
        }

        private void SafetyParameterListEditorView_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            this.editor.SetLesDeviceOnline();
        }

        #endregion
    }
}
