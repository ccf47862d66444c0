/*
 * Holds the tab control and image list built by the designer, and handles help and disposal. F1
 * help goes first to the selected add-in control's dialog help, with product help as a fallback.
 * Disposal detaches the navigator, device manager and global-trend handlers.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.GUI.HelpManager;

namespace Lanrovel.Gui.ToolPageView
{
    public partial class ToolPageViewControl
    {
        private ImageList imageList;
        private TabControl ToolTabControl;
        private TabPage DefaultTabPage;
        private IContainer components;

        private void ToolPageViewControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Help requests with a modifier key held are left alone, since those key combinations
            // may belong to other commands.
            if (ModifierKeys != Keys.None)
                return;
            if (SelectedControl is BasicDialogHelpControl basicControl)
            hlpevent.Handled = basicControl.CallDialogHelp();

            // Product help opens only when the selected control did not handle the request, and
            // the event is marked handled in both cases.
            if (!hlpevent.Handled)
            {
                var helpChmFiles = SystemManager.GetService<IHelpChmFiles>();
                helpChmFiles.ShowProductHelp();
            }
            hlpevent.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // The handlers are detached only when designer components exist, together with their
            // disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
                if (Navigator != null)
                {
                    Navigator.SelectionChanged -= Navigator_SelectionChanged;
                }
                if (DeviceManager != null)
                {
                    DeviceManager.DevicesRemoved -= DeviceManager_DevicesRemoved;
                }
                if (globalTrendAction != null)
                {
                    globalTrendAction.ExecuteImplementation -= ShowGlobalTrend;
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolPageViewControl));
            this.ToolTabControl = new System.Windows.Forms.TabControl();
            this.DefaultTabPage = new System.Windows.Forms.TabPage();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.ToolTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // ToolTabControl
            // 
            this.ToolTabControl.Controls.Add(this.DefaultTabPage);
            resources.ApplyResources(this.ToolTabControl, "ToolTabControl");
            this.ToolTabControl.ImageList = this.imageList;
            this.ToolTabControl.Name = "ToolTabControl";
            this.ToolTabControl.SelectedIndex = 0;
            this.ToolTabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.ToolTabControl_Selected);
            this.ToolTabControl.Deselected += new System.Windows.Forms.TabControlEventHandler(this.ToolTabControl_Deselected);
            // 
            // DefaultTabPage
            // 
            this.DefaultTabPage.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.DefaultTabPage, "DefaultTabPage");
            this.DefaultTabPage.Name = "DefaultTabPage";
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageList, "imageList");
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ToolPageViewControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.ToolTabControl);
            this.Name = "ToolPageViewControl";
            resources.ApplyResources(this, "$this");
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ToolPageViewControl_HelpRequested);
            this.ToolTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
