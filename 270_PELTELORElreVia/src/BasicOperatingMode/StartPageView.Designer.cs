#pragma warning disable 1591

namespace PELTELOR.ElreVia.BasicOperatingMode
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

	using Core;
    using PELTELOR.ElreVia.FileCommands;
    using PELTELOR.ElreVia.FileCommands.Properties;
    using ELREVIA.WebView2Wrapper;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    public partial class StartPageView
	{
        private static readonly Guid GUID_FILEPICKLISTCOMMAND = new Guid("{6CD635DE-B047-4402-8EF2-973AA9C415DF}");
        private static readonly Guid GUID_FILENEWCOMMAND = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");
        private static readonly Guid GUID_FILEOPENCOMMAND = new Guid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}");
        private static readonly Guid GUID_SOURCEUPLOADCOMMAND = new Guid("{5637CD44-CB3D-4f7c-BA9A-80E81482CD7B}");

		private IContainer components;
        private Panel _bigPanel1;
        private LinkLabel _masterPickListItemLinkLabel;
        private PictureBox _masterDeletePickListItemPictureBox;
		private PictureBox _masterPinPickListItemPictureBox;
        private PictureBox _masterPickListItemIconPictureBox;
        private Panel _masterPickListItemPanel;
        private ToolTip _toolTip;
        private Timer _timer;
        private CheckBox _showPageOnStartupCheckBox;
        private CheckBox _closePageAfterProjectLoadCheckBox;
        private Panel _bigPanel2;
		private Panel _panelWebView2;
		private readonly string _loadingErrorHtml;
		private Panel _topPanel;
        private PictureBox _iconPictureBox;
        private Label _versionLabel;
        private enum PickListItemPart { Panel, Delete, Pin, Icon, Label }
        private int _currentPickListVersion = -1;
        private List<Panel> _pickListPanels = new List<Panel>();
		private ELREVIA.WebView2Wrapper.IWebView2Wrapper _webBrowser;

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.PictureBox pictureBox1;
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(StartPageView));
            this._masterPickListItemIconPictureBox = new System.Windows.Forms.PictureBox();
            this._masterPinPickListItemPictureBox = new System.Windows.Forms.PictureBox();
            this._masterDeletePickListItemPictureBox = new System.Windows.Forms.PictureBox();
            this._bigPanel1 = new System.Windows.Forms.Panel();
            this._masterPickListItemPanel = new System.Windows.Forms.Panel();
            this._masterPickListItemLinkLabel = new System.Windows.Forms.LinkLabel();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._timer = new System.Windows.Forms.Timer(this.components);
            this._showPageOnStartupCheckBox = new System.Windows.Forms.CheckBox();
            this._closePageAfterProjectLoadCheckBox = new System.Windows.Forms.CheckBox();
            this._bigPanel2 = new System.Windows.Forms.Panel();
            this._panelWebView2 = new System.Windows.Forms.Panel();
            this._topPanel = new System.Windows.Forms.Panel();
            this._versionLabel = new System.Windows.Forms.Label();
            this._iconPictureBox = new System.Windows.Forms.PictureBox();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.PictureBox pictureBox2 = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.PictureBox pictureBox3 = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.LinkLabel linkLabel1 = new System.Windows.Forms.LinkLabel();
            System.Windows.Forms.LinkLabel linkLabel3 = new System.Windows.Forms.LinkLabel();
            System.Windows.Forms.LinkLabel linkLabel2 = new System.Windows.Forms.LinkLabel();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._masterPickListItemIconPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._masterPinPickListItemPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._masterDeletePickListItemPictureBox)).BeginInit();
            this._bigPanel1.SuspendLayout();
            this._masterPickListItemPanel.SuspendLayout();
            this._bigPanel2.SuspendLayout();
            this._topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.Image = ((System.Drawing.Image)(PELTELOR.ElreVia.FileCommands.Properties.Resources.StartPage_CreateNewProject));
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = ((System.Drawing.Image)(PELTELOR.ElreVia.FileCommands.Properties.Resources.StartPage_OpenProjectFromDisk));
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            pictureBox3.Image = ((System.Drawing.Image)(PELTELOR.ElreVia.FileCommands.Properties.Resources.StartPage_OpenArchiveFromPLC));
            resources.ApplyResources(pictureBox3, "pictureBox3");
            pictureBox3.Name = "pictureBox3";
            pictureBox3.TabStop = false;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(linkLabel1, "linkLabel1");
            linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            linkLabel1.Name = "linkLabel1";
            linkLabel1.TabStop = true;
            linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnNewProjectLinkLabelClicked);
            // 
            // linkLabel3
            // 
            resources.ApplyResources(linkLabel3, "linkLabel3");
            linkLabel3.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            linkLabel3.Name = "linkLabel3";
            linkLabel3.TabStop = true;
            linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnOpenProjectFromPLCLinkLabelClicked);
            // 
            // linkLabel2
            // 
            resources.ApplyResources(linkLabel2, "linkLabel2");
            linkLabel2.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            linkLabel2.Name = "linkLabel2";
            linkLabel2.TabStop = true;
            linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnOpenProjectFileLinkLabelClicked);
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.ForeColor = System.Drawing.Color.Gray;
            label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.ForeColor = System.Drawing.Color.Gray;
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.ForeColor = System.Drawing.Color.Gray;
            label2.Name = "label2";
            // 
            // _masterPickListItemIconPictureBox
            // 
            this._masterPickListItemIconPictureBox.Image = ((System.Drawing.Image)(PELTELOR.ElreVia.FileCommands.Properties.Resources.StartPage_OpenProjectFromDisk));
            resources.ApplyResources(this._masterPickListItemIconPictureBox, "_masterPickListItemIconPictureBox");
            this._masterPickListItemIconPictureBox.Name = "_masterPickListItemIconPictureBox";
            this._masterPickListItemIconPictureBox.TabStop = false;
            // 
            // _masterPinPickListItemPictureBox
            // 
            this._masterPinPickListItemPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this._masterPinPickListItemPictureBox.Image = ((System.Drawing.Image)(PELTELOR.ElreVia.FileCommands.Properties.Resources.Pin2));
            resources.ApplyResources(this._masterPinPickListItemPictureBox, "_masterPinPickListItemPictureBox");
            this._masterPinPickListItemPictureBox.Name = "_masterPinPickListItemPictureBox";
            this._masterPinPickListItemPictureBox.TabStop = false;
            // 
            // _masterDeletePickListItemPictureBox
            // 
            this._masterDeletePickListItemPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this._masterDeletePickListItemPictureBox.Image = ((System.Drawing.Image)(PELTELOR.ElreVia.FileCommands.Properties.Resources.EditDelete));
            resources.ApplyResources(this._masterDeletePickListItemPictureBox, "_masterDeletePickListItemPictureBox");
            this._masterDeletePickListItemPictureBox.Name = "_masterDeletePickListItemPictureBox";
            this._masterDeletePickListItemPictureBox.TabStop = false;
            // 
            // _bigPanel1
            // 
            resources.ApplyResources(this._bigPanel1, "_bigPanel1");
            this._bigPanel1.Controls.Add(label1);
            this._bigPanel1.Controls.Add(this._masterPickListItemPanel);
            this._bigPanel1.Controls.Add(label3);
            this._bigPanel1.Controls.Add(linkLabel3);
            this._bigPanel1.Controls.Add(pictureBox3);
            this._bigPanel1.Controls.Add(linkLabel2);
            this._bigPanel1.Controls.Add(pictureBox2);
            this._bigPanel1.Controls.Add(linkLabel1);
            this._bigPanel1.Controls.Add(pictureBox1);
            this._bigPanel1.Name = "_bigPanel1";
            this._bigPanel1.SizeChanged += new System.EventHandler(this.OnBigPanel1SizeChanged);
            // 
            // _masterPickListItemPanel
            // 
            this._masterPickListItemPanel.Controls.Add(this._masterDeletePickListItemPictureBox);
            this._masterPickListItemPanel.Controls.Add(this._masterPickListItemLinkLabel);
            this._masterPickListItemPanel.Controls.Add(this._masterPinPickListItemPictureBox);
            this._masterPickListItemPanel.Controls.Add(this._masterPickListItemIconPictureBox);
            resources.ApplyResources(this._masterPickListItemPanel, "_masterPickListItemPanel");
            this._masterPickListItemPanel.Name = "_masterPickListItemPanel";
            // 
            // _masterPickListItemLinkLabel
            // 
            resources.ApplyResources(this._masterPickListItemLinkLabel, "_masterPickListItemLinkLabel");
            this._masterPickListItemLinkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this._masterPickListItemLinkLabel.Name = "_masterPickListItemLinkLabel";
            this._masterPickListItemLinkLabel.TabStop = true;
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            this._timer.Interval = 250;
            this._timer.Tick += new System.EventHandler(this.OnTimerTick);
            // 
            // _showPageOnStartupCheckBox
            // 
            resources.ApplyResources(this._showPageOnStartupCheckBox, "_showPageOnStartupCheckBox");
            this._showPageOnStartupCheckBox.Name = "_showPageOnStartupCheckBox";
            this._showPageOnStartupCheckBox.UseVisualStyleBackColor = true;
            this._showPageOnStartupCheckBox.CheckedChanged += new System.EventHandler(this.OnShowPageOnStartupCheckBoxCheckedChanged);
            // 
            // _closePageAfterProjectLoadCheckBox
            // 
            resources.ApplyResources(this._closePageAfterProjectLoadCheckBox, "_closePageAfterProjectLoadCheckBox");
            this._closePageAfterProjectLoadCheckBox.Name = "_closePageAfterProjectLoadCheckBox";
            this._closePageAfterProjectLoadCheckBox.UseVisualStyleBackColor = true;
            this._closePageAfterProjectLoadCheckBox.CheckedChanged += new System.EventHandler(this.OnClosePageAfterProjectLoadCheckBoxCheckedChanged);
            // 
            // _bigPanel2
            // 
            resources.ApplyResources(this._bigPanel2, "_bigPanel2");
            this._bigPanel2.Controls.Add(this._panelWebView2);
            this._bigPanel2.Controls.Add(label2);
            this._bigPanel2.Name = "_bigPanel2";
            // 
            // _panelWebView2
            // 
            resources.ApplyResources(this._panelWebView2, "_panelWebView2");
            this._panelWebView2.Name = "_panelWebView2";
            // 
            // _topPanel
            // 
            resources.ApplyResources(this._topPanel, "_topPanel");
            this._topPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this._topPanel.Controls.Add(this._versionLabel);
            this._topPanel.Controls.Add(this._iconPictureBox);
            this._topPanel.Name = "_topPanel";
            // 
            // _versionLabel
            // 
            resources.ApplyResources(this._versionLabel, "_versionLabel");
            this._versionLabel.ForeColor = System.Drawing.Color.LightGray;
            this._versionLabel.Name = "_versionLabel";
            // 
            // _iconPictureBox
            // 
            this._iconPictureBox.Image = ((System.Drawing.Image)(PELTELOR.ElreVia.FileCommands.Properties.Resources.ELREVIA));
            resources.ApplyResources(this._iconPictureBox, "_iconPictureBox");
            this._iconPictureBox.Name = "_iconPictureBox";
            this._iconPictureBox.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._topPanel);
            this.Controls.Add(this._bigPanel2);
            this.Controls.Add(this._closePageAfterProjectLoadCheckBox);
            this.Controls.Add(this._showPageOnStartupCheckBox);
            this.Controls.Add(this._bigPanel1);
            this.Name = "StartPageView";
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._masterPickListItemIconPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._masterPinPickListItemPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._masterDeletePickListItemPictureBox)).EndInit();
            this._bigPanel1.ResumeLayout(false);
            this._bigPanel1.PerformLayout();
            this._masterPickListItemPanel.ResumeLayout(false);
            this._masterPickListItemPanel.PerformLayout();
            this._bigPanel2.ResumeLayout(false);
            this._bigPanel2.PerformLayout();
            this._topPanel.ResumeLayout(false);
            this._topPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private static readonly Guid IID_IAuthenticate = new Guid("79eac9d0-baf9-11ce-8c82-00aa004ba90b");
    }
}
