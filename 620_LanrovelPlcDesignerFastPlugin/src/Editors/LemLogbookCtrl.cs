using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.Common;
using Lanrovel.PlcDesigner.Fast.Plugin.Properties;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    /// <summary>
    /// Control used for LEM Logbook at tab page
    /// </summary>
    public partial class LemLogbookCtrl : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        private IConnectorEditor editor;
        private LogbookControl logbookControl;
        private ILesControllerDevice lesController;
        private ILesOnlineDevice lesOnlineDevice;

        /// <summary>
        /// Mirrors IsHidden and decides whether a newly created logbook view is shown at once.
        /// </summary>
        private bool isHidden = false;


        /// <summary>
        /// Constructor with a connector editor
        /// </summary>
        /// <param name="editor">A connectoreditor</param>
        public LemLogbookCtrl(IConnectorEditor editor)
        {
            this.editor = editor;
            InitializeComponent();
        }

        /// <summary>
        /// Overrides Handle destroyed 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Unsubscribes so that the adapter stops calling this page once its handle is gone.
            APEnvironment.LanrovelLesAdapter.OnLesDeviceChanged -= new EventHandler<LesDeviceChangedEventArgs>(this.Instance_LesDeviceChanged);

            this.lesOnlineDevice.Exit();
            logbookControl?.OnHide();
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Event handling when a new device is to be connected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_LesDeviceChanged(object sender, LesDeviceChangedEventArgs e)
        {
            // Without a controller there is no device to query, so the change is ignored.
            if (this.lesController == null)
            {
                return;
            }

            IDevice device = this.lesController.GetDeviceFromLes();

            // A null device keeps the current logbook view in place.
            if (device != null)
            {
                // The old view only needs OnHide if it is still shown, because a hidden page
                // already called OnHide through IsHidden.
                if (logbookControl != null && !isHidden)
                    logbookControl.OnHide();

                // Each device change creates a new view, which replaces the hosted child.
                logbookControl = new LogbookControl(device);
                this.elementHost.Child = logbookControl;

                // A hidden page gets OnShow later, when IsHidden is set back to false.
                if (!isHidden)
                {
                    logbookControl.OnShow();
                }
            }
        }

        /// <summary>
        /// Control of this page
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Icon for editor page
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Name of page to display
        /// </summary>
        public string PageName
        {
            get
            {
                return Resources.LemTabPageLogbookTitle;
            }
        }

        /// <summary>
        /// Identifier for of the  editor page
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "LemLogbookTabPage";
            }
        }

        /// <summary>
        /// Check for online status
        /// </summary>
        public bool HasOnlineMode
        {
            get { return true; }
        }

        /// <summary>
        /// To hide/show the tab page
        /// </summary>
        public bool IsHidden
        {
            get { return this.isHidden; }
            set
            {
                isHidden = value;
                // Forwards visibility to the logbook view, if one exists yet.
                if (isHidden)
                {
                    logbookControl?.OnHide();
                    return;
                }
                logbookControl?.OnShow();
            }
        }
    }
}
