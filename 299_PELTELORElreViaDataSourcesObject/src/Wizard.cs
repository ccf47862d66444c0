/*
 * A WinForms user control with a name text box and a drop-down list of data source provider names.
 * Callers either fill the drop-down from provider factories sorted by Ordinal, or call the
 * parameterless overload to hide the provider controls and disable the name box.
 * DataSourceProvider then returns the chosen name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    public class Wizard : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public Wizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sorts a copy of the factories ascending by Ordinal and lists their names; ordinals 3, 1,
        /// 2 give names in the order 1, 2, 3. List.Sort is not stable, so factories with equal
        /// ordinals may appear in either order.
        /// </summary>
        internal void InitializeDataSourceProviders(IEnumerable<IProviderFactory> ProviderFactories)
        {
            List<IProviderFactory> SortedList = new List<IProviderFactory>(ProviderFactories);
            SortedList.Sort((Comparison<IProviderFactory>)((l, r) => l.Ordinal - r.Ordinal));

            _cbDataSourceProvider.Items.Clear();
            foreach (IProviderFactory Item in SortedList)
            {
                _cbDataSourceProvider.Items.Add(Item.Name);
            }
            // Items.Clear resets SelectedIndex to -1, so the first name is selected whenever at
            // least one factory was given.
            if ((_cbDataSourceProvider.SelectedIndex == -1) && (_cbDataSourceProvider.Items.Count > 0))
            {
                _cbDataSourceProvider.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Hides the provider selection and disables name editing; no provider is selected
        /// afterwards.
        /// </summary>
        internal void InitializeDataSourceProviders()
        {
            _cbDataSourceProvider.Visible = false;
            _lbDataSourceDriver.Visible = false;
            _nameTextBox.Enabled = false;
        }

        internal TextBox NameControl
        {
            get
            {
                return _nameTextBox;
            }
        }

        internal string DataSourceProvider
        {
            get
            {
                // Needs a selection: with SelectedIndex -1, for example after the parameterless
                // overload or an empty factory list, the indexer throws
                // ArgumentOutOfRangeException.
                return _cbDataSourceProvider.Items[_cbDataSourceProvider.SelectedIndex] as string;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Wizard));
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this._cbDataSourceProvider = new System.Windows.Forms.ComboBox();
            this._lbDataSourceDriver = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _cbDataSourceProvider
            // 
            this._cbDataSourceProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDataSourceProvider.FormattingEnabled = true;
            resources.ApplyResources(this._cbDataSourceProvider, "_cbDataSourceProvider");
            this._cbDataSourceProvider.Name = "_cbDataSourceProvider";
            // 
            // _lbDataSourceDriver
            // 
            resources.ApplyResources(this._lbDataSourceDriver, "_lbDataSourceDriver");
            this._lbDataSourceDriver.Name = "_lbDataSourceDriver";
            // 
            // Wizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lbDataSourceDriver);
            this.Controls.Add(this._cbDataSourceProvider);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            this.Name = "Wizard";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private TextBox _nameTextBox;
        private Label _nameLabel;
        private ComboBox _cbDataSourceProvider;
        private Label _lbDataSourceDriver;
    }
}
