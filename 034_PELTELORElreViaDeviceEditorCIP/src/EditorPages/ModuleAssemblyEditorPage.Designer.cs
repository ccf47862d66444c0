namespace PELTELOR.ElreVia.DeviceEditorCIP.EditorPages
{
    partial class ModuleAssemblyEditorPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                Unregister();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleAssemblyEditorPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this._cmbConsumingAssemblies = new System.Windows.Forms.ComboBox();
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._consumingAssembliesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._consumingAssemblyControl = new PELTELOR.ElreVia.DeviceEditorCIP.Controls.AssemblyControl();
            this.label2 = new System.Windows.Forms.Label();
            this._producingAssemblyControl = new PELTELOR.ElreVia.DeviceEditorCIP.Controls.AssemblyControl();
            this._cmbProducingAssemblies = new System.Windows.Forms.ComboBox();
            this._producingAssembliesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._consumingAssembliesBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._producingAssembliesBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this._cmbConsumingAssemblies);
            this.splitContainer1.Panel1.Controls.Add(this._consumingAssemblyControl);
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Panel2.Controls.Add(this._producingAssemblyControl);
            this.splitContainer1.Panel2.Controls.Add(this._cmbProducingAssemblies);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cmbConsumingAssemblies
            // 
            resources.ApplyResources(this._cmbConsumingAssemblies, "_cmbConsumingAssemblies");
            this._cmbConsumingAssemblies.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this._bindingSource, "ConsumingAssembly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cmbConsumingAssemblies.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this._bindingSource, "ConsumingAssembly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cmbConsumingAssemblies.DataSource = this._consumingAssembliesBindingSource;
            this._cmbConsumingAssemblies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbConsumingAssemblies.FormattingEnabled = true;
            this._cmbConsumingAssemblies.Name = "_cmbConsumingAssemblies";
            // 
            // _bindingSource
            // 
            this._bindingSource.DataSource = typeof(PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter.LocalModuleModel);
            // 
            // _consumingAssembliesBindingSource
            // 
            this._consumingAssembliesBindingSource.DataMember = "ConsumingAssemblies";
            this._consumingAssembliesBindingSource.DataSource = this._bindingSource;
            // 
            // _consumingAssemblyControl
            // 
            resources.ApplyResources(this._consumingAssemblyControl, "_consumingAssemblyControl");
            this._consumingAssemblyControl.Name = "_consumingAssemblyControl";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _producingAssemblyControl
            // 
            resources.ApplyResources(this._producingAssemblyControl, "_producingAssemblyControl");
            this._producingAssemblyControl.Name = "_producingAssemblyControl";
            // 
            // _cmbProducingAssemblies
            // 
            resources.ApplyResources(this._cmbProducingAssemblies, "_cmbProducingAssemblies");
            this._cmbProducingAssemblies.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this._bindingSource, "ProducingAssembly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cmbProducingAssemblies.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this._bindingSource, "ProducingAssembly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cmbProducingAssemblies.DataSource = this._producingAssembliesBindingSource;
            this._cmbProducingAssemblies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbProducingAssemblies.FormattingEnabled = true;
            this._cmbProducingAssemblies.Name = "_cmbProducingAssemblies";
            // 
            // _producingAssembliesBindingSource
            // 
            this._producingAssembliesBindingSource.DataMember = "ProducingAssemblies";
            this._producingAssembliesBindingSource.DataSource = this._bindingSource;
            // 
            // ModuleAssemblyEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this, "$this");
            this.Name = "ModuleAssemblyEditorPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._consumingAssembliesBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._producingAssembliesBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private Controls.AssemblyControl _consumingAssemblyControl;
        private System.Windows.Forms.BindingSource _bindingSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox _cmbConsumingAssemblies;
        private System.Windows.Forms.Label label2;
        private Controls.AssemblyControl _producingAssemblyControl;
        private System.Windows.Forms.ComboBox _cmbProducingAssemblies;
        private System.Windows.Forms.BindingSource _consumingAssembliesBindingSource;
        private System.Windows.Forms.BindingSource _producingAssembliesBindingSource;
    }
}
