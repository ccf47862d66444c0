/*
 * Lets the user choose how library styles are applied (none, automatic with a fallback style, or
 * an explicit style), which style new visualization managers get, and whether every style version
 * is listed. Each change is written straight into OptionsHelper by the event handlers. OnLoad sets
 * the controls from OptionsHelper while _bDuringLoad is raised, so those handlers don't write
 * values back during filling. RefillStyleComboBoxes rebuilds the three combo boxes, and runs again
 * when the version checkbox changes. Combo entries are wrapper items: ToString gives the shown
 * text, and DisplayNameToStore gives the value that is persisted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualStyles
{
    [AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_dlg_options_styles.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/core_visualstyles_options_home.htm")]
    public class OptionControlUser : UserControl
    {
        /// <summary>
        /// First entry of both style-selection boxes; its DisplayNameToStore is null, so choosing
        /// it stores null in the option.
        /// </summary>
        private class NoStyleItem : IStyleListItem
        {
            #region IStyleListItem Members

            public string DisplayNameToStore
            {
                get { return null; }
            }

            #endregion

            public override string ToString()
            {
                return Strings.NothingSelected;
            }
        }

        /// <summary>
        /// Display-only entries for the new-managers box. They don't implement IStyleListItem, so
        /// the handler tells them apart by position, not by cast.
        /// </summary>
        private abstract class StyleReferencingItem
        {
            private readonly IVisualizationStyle _styleRef;
            protected abstract string Marker { get; }

            internal StyleReferencingItem(IVisualizationStyle style)
            {
                _styleRef = style;
            }

            /// <summary>
            /// Shows "marker: name"; an unresolved style shows Strings.None in place of the name.
            /// </summary>
            public override string ToString()
            {
                // style can be null since this is not tied to the list of available styles
                return string.Format("{0}: {1}", Marker,
                    _styleRef != null ? _styleRef.Identification.LocalizedDisplayName : Strings.None);
            }
        }

        private class DefaultStyleItem : StyleReferencingItem
        {
            internal DefaultStyleItem(IVisualizationStyle style) : base(style)
            {
            }

            protected override string Marker { get { return Strings.Default; } }
        }

        private class LastUsedStyleItem : StyleReferencingItem
        {
            internal LastUsedStyleItem(IVisualizationStyle style) : base(style)
            {
            }

            protected override string Marker { get { return Strings.LastUsed; } }
        }

        /// <summary>
        /// Stands for a stored style name that isn't among the available styles. It keeps that
        /// name, so reselecting it stores the same name back; it is shown marked as not installed.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("UnavailableStyleItem: {ToString()}")]
        private class UnavailableStyleItem : IStyleListItem
        {
            private string _stDisplayName;

            public UnavailableStyleItem(string stDisplayName)
            {
                _stDisplayName = stDisplayName;
            }

            public override string ToString()
            {
                return string.Format("{0} <{1}>", _stDisplayName, Strings.NotInstalled);
            }

            #region IStyleListItem Members

            public string DisplayNameToStore
            {
                get { return _stDisplayName; }
            }

            #endregion

        }

        public OptionControlUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Created on first use by ItalicFont and reused; it shows the hover placeholder text.
        /// </summary>
        private Font _italicFont;
        /// <summary>
        /// Raised while OnLoad fills the controls; every change handler returns early while it is
        /// set.
        /// </summary>
        private bool _bDuringLoad;

        /// <summary>
        /// The radio buttons, checkbox and combo boxes are set inside the guard, so their change
        /// events don't write to OptionsHelper. UpdateControlStates then enables the matching combo
        /// box. The finally block resets the cursor and the flag even if filling throws.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            try
            {
                _bDuringLoad = true;

                this.Cursor = Cursors.WaitCursor;
                // A value outside these three cases leaves every radio button unchecked.
                switch (OptionsHelper.POULibStyleUsage)
                {
                    case POULibStyleUsage.None:
                        _rbNoStyle.Checked = true;
                        break;
                    case POULibStyleUsage.Automatic:
                        _rbAutomatic.Checked = true;
                        break;
                    case POULibStyleUsage.Explicit:
                        _rbExplicitStyle.Checked = true;
                        break;
                }

                _cbDisplayAllVersions.Checked = OptionsHelper.DisplayAllStyleVersions;

                RefillStyleComboBoxes();
                UpdateControlStates();

                _descriptionLabel.Font = ItalicFont;
                _descriptionLabel.Text = Strings.UserOptionEditor_Hover;
            }
            finally
            {
                this.Cursor = Cursors.Default;
                _bDuringLoad = false;
            }
        }

        /// <summary>
        /// Called at load and after the version checkbox changes. Outside load, the reselection
        /// made while filling fires the selection handlers, which store the name the chosen item
        /// already holds.
        /// </summary>
        private void RefillStyleComboBoxes()
        {
            FillStylesComboBox(_cbAutomaticFallback, OptionsHelper.POULibStyleUsageAutoFallback);
            FillStylesComboBox(_cbExplicitStyle, OptionsHelper.POULibStyleUsageExplicit);
            FillStylesSelectionComboBox();
        }

        /// <summary>
        /// Derived from the control's current Font on first access and cached after that.
        /// </summary>
        private Font ItalicFont
        {
            get
            {
                if (_italicFont == null)
                {
                    _italicFont = new System.Drawing.Font(this.Font, FontStyle.Italic);
                }
                return _italicFont;
            }
        }

        #region new visu managers' style selection

        /// <summary>
        /// Item layout: 0 is last used, 1 is default, then the available styles. The stored mode
        /// decides the preselection.
        /// </summary>
        private void FillStylesSelectionComboBox()
        {
            try
            {
                _cbNewVisuMgrsStyle.BeginUpdate();

                _cbNewVisuMgrsStyle.Items.Clear();

                StyleUtilities styleUtilities = new StyleUtilities();

                // ResolveStyle may return null, and the item then shows Strings.None.
                _cbNewVisuMgrsStyle.Items.Add(new LastUsedStyleItem(ResolveStyle(OptionsHelper.LastUsedVisualizationStyle)));
                _cbNewVisuMgrsStyle.Items.Add(new DefaultStyleItem(ResolveStyle(styleUtilities.GetDefaultStyleDisplayNameDeviceDependent(true))));

                List<IStyleListItem> allStyles = GetAvailableStyles(null);
                foreach (IStyleListItem _styleItem in allStyles)
                {
                    _cbNewVisuMgrsStyle.Items.Add(_styleItem);
                }

                // preselect the corresponding item:
                if (OptionsHelper.NewStyleSelectionMode == NewStyleSelectionMode.UseDefaultStyle ||
                    OptionsHelper.NewStyleSelectionMode == NewStyleSelectionMode.UseLastUsedStyle)
                {
                    // The mode's numeric value is used directly as the index. This works only
                    // while those two enum values match the positions of the last-used and default
                    // items.
                    _cbNewVisuMgrsStyle.SelectedIndex = (int)OptionsHelper.NewStyleSelectionMode;
                }
                else
                {
                    // Example: a stored style found at list position 3 is selected at combo index
                    // 5. If it isn't found, nothing is selected and the handler ignores index -1.
                    int index = allStyles.FindIndex(item => item.DisplayNameToStore == OptionsHelper.NewStyleSelectionExplicitStyle);

                    // always add two items extra (default style, last used); but none-item not included in 'alls'
                    if (index >= 0)
                    {
                        _cbNewVisuMgrsStyle.SelectedIndex = index + 2;
                    }
                    // else: don't preselect any item
                }
            }
            finally
            {
                _cbNewVisuMgrsStyle.EndUpdate();
            }
        }

        /// <summary>
        /// A null name returns null without a repository lookup; otherwise the result of
        /// Repository.Singleton.FindStyle is returned.
        /// </summary>
        private IVisualizationStyle ResolveStyle(string displayName)
        {
            if (displayName == null)
            {
                return null;
            }

            return Repository.Singleton.FindStyle(displayName);
        }

        #endregion

        #region style usage type selection in IDE (which style per default)

        /// <summary>
        /// Passes the selection and the negated DisplayAllStyleVersions option to
        /// StyleListHelper.GetAllAvailableStyles, and returns a fresh list built from the result.
        /// </summary>
        private List<IStyleListItem> GetAvailableStyles(string stSelection)
        {
            List<IStyleListItem> lstStyleItems = new List<IStyleListItem>(new StyleListHelper().GetAllAvailableStyles(stSelection, true, false,
                !OptionsHelper.DisplayAllStyleVersions));

            return new List<IStyleListItem>(lstStyleItems);
        }

        /// <summary>
        /// Item layout: 0 is NoStyleItem, then (only if the stored name is unknown) an
        /// UnavailableStyleItem, then the available styles.
        /// </summary>
        private void FillStylesComboBox(ComboBox cb, string stSelection)
        {
            try
            {
                cb.BeginUpdate();
                List<IStyleListItem> lstStyleItems = GetAvailableStyles(stSelection);

                // Codes: -2 means nothing stored, -1 means the stored name wasn't found, 0 or more
                // is the position in lstStyleItems.
                int index = -2;     // default to 'None' item at 0; preselect according to selection param
                if (stSelection != null)
                {
                    // undefined (-1) if not found!
                    index = lstStyleItems.FindIndex(item => item.DisplayNameToStore == stSelection);
                }

                // Cleared only after the lookup; the lookup works on the new list, not on the old
                // items.
                cb.Items.Clear();
                cb.Items.Add(new NoStyleItem());

                if (index == -1)
                {
                    cb.Items.Add(new UnavailableStyleItem(stSelection));
                }

                foreach (IStyleListItem _styleItem in lstStyleItems)
                {
                    cb.Items.Add(_styleItem);
                }

                bool bShowError = false;
                if (index == -2)
                {
                    cb.SelectedIndex = 0;
                }
                else if (index == -1)
                {
                    cb.SelectedIndex = 1;
                    bShowError = true;
                }
                else
                {
                    // Offset by one for NoStyleItem. Example: a match at list position 2 selects
                    // combo index 3.
                    cb.SelectedIndex = index + 1;
                }

                // Called on every fill, so an error left from an earlier fill is cleared once the
                // stored style is found.
                SetNotInstalledError(cb, bShowError);
            }
            finally
            {
                cb.EndUpdate();
            }
        }

        /// <summary>
        /// Setting an empty string removes the ErrorProvider icon for that combo box.
        /// </summary>
        private void SetNotInstalledError(ComboBox cb, bool bShowError)
        {
            if (bShowError)
            {
                _errorProvider.SetError(cb, Strings.StyleNotInstalled);
            }
            else
            {
                _errorProvider.SetError(cb, string.Empty);
            }
        }

        /// <summary>
        /// Switching radio buttons raises CheckedChanged on both the unchecked and the checked
        /// button. Testing sender and Checked stores only the newly checked mode.
        /// </summary>
        private void OnStyleUsageTypeCheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringLoad)
            {
                return;
            }

            if (sender == _rbAutomatic && _rbAutomatic.Checked)
            {
                OptionsHelper.POULibStyleUsage = POULibStyleUsage.Automatic;
            }
            else if (sender == _rbExplicitStyle && _rbExplicitStyle.Checked)
            {
                OptionsHelper.POULibStyleUsage = POULibStyleUsage.Explicit;
            }
            else if (sender == _rbNoStyle && _rbNoStyle.Checked)
            {
                OptionsHelper.POULibStyleUsage = POULibStyleUsage.None;
            }

            UpdateControlStates();
        }

        /// <summary>
        /// Reads the stored option, not the radio buttons, so it is correct at load and after each
        /// change.
        /// </summary>
        private void UpdateControlStates()
        {
            _cbAutomaticFallback.Enabled = OptionsHelper.POULibStyleUsage == POULibStyleUsage.Automatic;
            _cbExplicitStyle.Enabled = OptionsHelper.POULibStyleUsage == POULibStyleUsage.Explicit;
        }

        /// <summary>
        /// Shared by the fallback and explicit boxes. NoStyleItem stores null; UnavailableStyleItem
        /// stores the original unknown name.
        /// </summary>
        private void OnStyleSelectionChanged(object sender, EventArgs e)
        {
            if (_bDuringLoad)
            {
                return;
            }

            ComboBox cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }

            IStyleListItem _item = cb.SelectedItem as IStyleListItem;
            string sel = _item != null ? _item.DisplayNameToStore : null;

            if (cb == _cbAutomaticFallback)
            {
                OptionsHelper.POULibStyleUsageAutoFallback = sel;
            }
            else if (cb == _cbExplicitStyle)
            {
                OptionsHelper.POULibStyleUsageExplicit = sel;
            }
        }
        #endregion

        /// <summary>
        /// The control's Tag is used as a resource key into Strings. Controls without a string Tag
        /// leave the label as it is.
        /// </summary>
        private void OnMouseEnter(object sender, EventArgs e)
        {
            Control ctl = sender as Control;
            string tag = ctl != null ? ctl.Tag as string : null;
            if (tag != null)
            {
                _descriptionLabel.Font = this.Font;
                _descriptionLabel.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), tag);
            }
        }

        /// <summary>
        /// Restores the italic placeholder text that OnLoad first shows.
        /// </summary>
        private void OnMouseLeave(object sender, EventArgs e)
        {
            _descriptionLabel.Font = ItalicFont;
            _descriptionLabel.Text = Strings.UserOptionEditor_Hover;
        }

        /// <summary>
        /// The option is written before the refill because GetAvailableStyles reads
        /// DisplayAllStyleVersions.
        /// </summary>
        private void _cbDisplayAllVersions_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringLoad)
            {
                OptionsHelper.DisplayAllStyleVersions = _cbDisplayAllVersions.Checked;
                RefillStyleComboBoxes();
            }
        }

        /// <summary>
        /// Indices 0 and 1 map to a mode through the same enum-to-position rule used in
        /// FillStylesSelectionComboBox. Index -1, which occurs after clearing or when nothing is
        /// preselected, is ignored. Any other item stores explicit mode plus its name.
        /// </summary>
        private void _cbNewVisuMgrsStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bDuringLoad)
            {
                return;
            }

            if (_cbNewVisuMgrsStyle.SelectedIndex == (int)NewStyleSelectionMode.UseDefaultStyle ||
                _cbNewVisuMgrsStyle.SelectedIndex == (int)NewStyleSelectionMode.UseLastUsedStyle)
            {
                OptionsHelper.NewStyleSelectionMode = (NewStyleSelectionMode)_cbNewVisuMgrsStyle.SelectedIndex;
            }
            else if (_cbNewVisuMgrsStyle.SelectedIndex != -1)
            {
                IStyleListItem _item = _cbNewVisuMgrsStyle.Items[_cbNewVisuMgrsStyle.SelectedIndex] as IStyleListItem;
                if (_item != null)
                {
                    OptionsHelper.NewStyleSelectionMode = NewStyleSelectionMode.UseExplicitStyle;
                    OptionsHelper.NewStyleSelectionExplicitStyle = _item.DisplayNameToStore;
                }
            }
        }

        #region Component Designer generated code

        private IContainer components;
        private Label _descriptionLabel;
        private GroupBox groupBox1;
        private RadioButton _rbNoStyle;
        private ComboBox _cbAutomaticFallback;
        private Label label1;
        private RadioButton _rbAutomatic;
        private ComboBox _cbExplicitStyle;
        private RadioButton _rbExplicitStyle;
        private ErrorProvider _errorProvider;
        private CheckBox _cbDisplayAllVersions;
        private GroupBox groupBox2;
        private Label label2;
        private ComboBox _cbNewVisuMgrsStyle;
        private GroupBox groupBox3;

        /// <summary>
        /// components owns _errorProvider, which InitializeComponent creates with it, so disposing
        /// the container releases the provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Tag strings set here are the resource keys OnMouseEnter looks up. Every change and
        /// hover handler is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionControlUser));
            this._descriptionLabel = new Label();
            this.groupBox1 = new GroupBox();
            this._cbAutomaticFallback = new ComboBox();
            this.label1 = new Label();
            this._rbAutomatic = new RadioButton();
            this._cbExplicitStyle = new ComboBox();
            this._rbExplicitStyle = new RadioButton();
            this._rbNoStyle = new RadioButton();
            this._errorProvider = new ErrorProvider(this.components);
            this._cbNewVisuMgrsStyle = new ComboBox();
            this._cbDisplayAllVersions = new CheckBox();
            this.groupBox2 = new GroupBox();
            this.label2 = new Label();
            this.groupBox3 = new GroupBox();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)this._errorProvider).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // _descriptionLabel
            // 
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.BackColor = SystemColors.Info;
            this._descriptionLabel.BorderStyle = BorderStyle.Fixed3D;
            this._descriptionLabel.ForeColor = SystemColors.InfoText;
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._cbAutomaticFallback);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._rbAutomatic);
            this.groupBox1.Controls.Add(this._cbExplicitStyle);
            this.groupBox1.Controls.Add(this._rbExplicitStyle);
            this.groupBox1.Controls.Add(this._rbNoStyle);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _cbAutomaticFallback
            // 
            resources.ApplyResources(this._cbAutomaticFallback, "_cbAutomaticFallback");
            this._cbAutomaticFallback.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbAutomaticFallback.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._cbAutomaticFallback, (ErrorIconAlignment)resources.GetObject("_cbAutomaticFallback.IconAlignment"));
            this._cbAutomaticFallback.Name = "_cbAutomaticFallback";
            this._cbAutomaticFallback.Tag = "AutomaticStyle_Description";
            this._cbAutomaticFallback.SelectedIndexChanged += new EventHandler(this.OnStyleSelectionChanged);
            this._cbAutomaticFallback.MouseEnter += new EventHandler(this.OnMouseEnter);
            this._cbAutomaticFallback.MouseLeave += new EventHandler(this.OnMouseLeave);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.Tag = "AutomaticStyle_Description";
            this.label1.MouseEnter += new EventHandler(this.OnMouseEnter);
            this.label1.MouseLeave += new EventHandler(this.OnMouseLeave);
            // 
            // _rbAutomatic
            // 
            resources.ApplyResources(this._rbAutomatic, "_rbAutomatic");
            this._rbAutomatic.Name = "_rbAutomatic";
            this._rbAutomatic.TabStop = true;
            this._rbAutomatic.Tag = "AutomaticStyle_Description";
            this._rbAutomatic.UseVisualStyleBackColor = true;
            this._rbAutomatic.CheckedChanged += new EventHandler(this.OnStyleUsageTypeCheckedChanged);
            this._rbAutomatic.MouseEnter += new EventHandler(this.OnMouseEnter);
            this._rbAutomatic.MouseLeave += new EventHandler(this.OnMouseLeave);
            // 
            // _cbExplicitStyle
            // 
            resources.ApplyResources(this._cbExplicitStyle, "_cbExplicitStyle");
            this._cbExplicitStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbExplicitStyle.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._cbExplicitStyle, (ErrorIconAlignment)resources.GetObject("_cbExplicitStyle.IconAlignment"));
            this._cbExplicitStyle.Name = "_cbExplicitStyle";
            this._cbExplicitStyle.Tag = "ExplicitStyle_Description";
            this._cbExplicitStyle.SelectedIndexChanged += new EventHandler(this.OnStyleSelectionChanged);
            this._cbExplicitStyle.MouseEnter += new EventHandler(this.OnMouseEnter);
            this._cbExplicitStyle.MouseLeave += new EventHandler(this.OnMouseLeave);
            // 
            // _rbExplicitStyle
            // 
            resources.ApplyResources(this._rbExplicitStyle, "_rbExplicitStyle");
            this._rbExplicitStyle.Name = "_rbExplicitStyle";
            this._rbExplicitStyle.TabStop = true;
            this._rbExplicitStyle.Tag = "ExplicitStyle_Description";
            this._rbExplicitStyle.UseVisualStyleBackColor = true;
            this._rbExplicitStyle.CheckedChanged += new EventHandler(this.OnStyleUsageTypeCheckedChanged);
            this._rbExplicitStyle.MouseEnter += new EventHandler(this.OnMouseEnter);
            this._rbExplicitStyle.MouseLeave += new EventHandler(this.OnMouseLeave);
            // 
            // _rbNoStyle
            // 
            resources.ApplyResources(this._rbNoStyle, "_rbNoStyle");
            this._rbNoStyle.Name = "_rbNoStyle";
            this._rbNoStyle.TabStop = true;
            this._rbNoStyle.Tag = "NoStyle_Description";
            this._rbNoStyle.UseVisualStyleBackColor = true;
            this._rbNoStyle.CheckedChanged += new EventHandler(this.OnStyleUsageTypeCheckedChanged);
            this._rbNoStyle.MouseEnter += new EventHandler(this.OnMouseEnter);
            this._rbNoStyle.MouseLeave += new EventHandler(this.OnMouseLeave);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _cbNewVisuMgrsStyle
            // 
            resources.ApplyResources(this._cbNewVisuMgrsStyle, "_cbNewVisuMgrsStyle");
            this._cbNewVisuMgrsStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbNewVisuMgrsStyle.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._cbNewVisuMgrsStyle, (ErrorIconAlignment)resources.GetObject("_cbNewVisuMgrsStyle.IconAlignment"));
            this._cbNewVisuMgrsStyle.Name = "_cbNewVisuMgrsStyle";
            this._cbNewVisuMgrsStyle.Tag = "NewStyleSelection_Description";
            this._cbNewVisuMgrsStyle.SelectedIndexChanged += new EventHandler(this._cbNewVisuMgrsStyle_SelectedIndexChanged);
            this._cbNewVisuMgrsStyle.MouseEnter += new EventHandler(this.OnMouseEnter);
            this._cbNewVisuMgrsStyle.MouseLeave += new EventHandler(this.OnMouseLeave);
            // 
            // _cbDisplayAllVersions
            // 
            resources.ApplyResources(this._cbDisplayAllVersions, "_cbDisplayAllVersions");
            this._cbDisplayAllVersions.Name = "_cbDisplayAllVersions";
            this._cbDisplayAllVersions.Tag = "StylesVersionVisibility";
            this._cbDisplayAllVersions.UseVisualStyleBackColor = true;
            this._cbDisplayAllVersions.CheckedChanged += new EventHandler(this._cbDisplayAllVersions_CheckedChanged);
            this._cbDisplayAllVersions.MouseEnter += new EventHandler(this.OnMouseEnter);
            this._cbDisplayAllVersions.MouseLeave += new EventHandler(this.OnMouseLeave);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._cbDisplayAllVersions);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.Tag = "AutomaticStyle_Description";
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this._cbNewVisuMgrsStyle);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // OptionControlUser
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._descriptionLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "OptionControlUser";
            this.Load += new EventHandler(this.OnLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)this._errorProvider).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
