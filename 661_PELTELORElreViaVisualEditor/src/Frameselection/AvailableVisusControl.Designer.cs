using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    partial class AvailableVisusControl
    {
        private IContainer components;
        private TabControl _tab;
        private TabPage _tabVisu;
        private TabPage _tabInstOrType;
        private ImageList _imageList;
        private FilterByVisuControl _byVisu;
        private FilterByTypeOrInstanceControl _byTypeInstance;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AvailableVisusControl));
            this._tab = new TabControl();
            this._tabVisu = new TabPage();
            this._byVisu = new FilterByVisuControl();
            this._tabInstOrType = new TabPage();
            this._byTypeInstance = new FilterByTypeOrInstanceControl();
            this._imageList = new ImageList(this.components);
            this._tab.SuspendLayout();
            this._tabVisu.SuspendLayout();
            this._tabInstOrType.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tab
            // 
            this._tab.Controls.Add(this._tabVisu);
            this._tab.Controls.Add(this._tabInstOrType);
            resources.ApplyResources(this._tab, "_tab");
            this._tab.ImageList = this._imageList;
            this._tab.Name = "_tab";
            this._tab.SelectedIndex = 0;
            // 
            // _tabVisu
            // 
            this._tabVisu.Controls.Add(this._byVisu);
            resources.ApplyResources(this._tabVisu, "_tabVisu");
            this._tabVisu.Name = "_tabVisu";
            this._tabVisu.UseVisualStyleBackColor = true;
            // 
            // _byVisu
            // 
            resources.ApplyResources(this._byVisu, "_byVisu");
            this._byVisu.Name = "_byVisu";
            this._byVisu.ContentSelectionChanged += new EventHandler<EventArgs>(this.OnContentSelectionChanged);
            this._byVisu.ContentDoubleClick += new EventHandler<EventArgs>(this.OnContentDoubleClick);
            // 
            // _tabInstOrType
            // 
            this._tabInstOrType.Controls.Add(this._byTypeInstance);
            resources.ApplyResources(this._tabInstOrType, "_tabInstOrType");
            this._tabInstOrType.Name = "_tabInstOrType";
            this._tabInstOrType.UseVisualStyleBackColor = true;
            // 
            // _byTypeInstance
            // 
            resources.ApplyResources(this._byTypeInstance, "_byTypeInstance");
            this._byTypeInstance.Name = "_byTypeInstance";
            this._byTypeInstance.ContentSelectionChanged += new EventHandler<EventArgs>(this.OnContentSelectionChanged);
            this._byTypeInstance.ContentDoubleClick += new EventHandler<EventArgs>(this.OnContentDoubleClick);
            // 
            // _imageList
            // 
            this._imageList.ImageStream = (ImageListStreamer)resources.GetObject("_imageList.ImageStream");
            this._imageList.TransparentColor = Color.Transparent;
            this._imageList.Images.SetKeyName(0, "VisualEditorSmall.ico");
            this._imageList.Images.SetKeyName(1, "VarSmall.ico");
            // 
            // AvailableVisusControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._tab);
            this.Name = "AvailableVisusControl";
            resources.ApplyResources(this, "$this");
            this._tab.ResumeLayout(false);
            this._tabVisu.ResumeLayout(false);
            this._tabInstOrType.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
