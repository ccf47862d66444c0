/*
 * Lets the user view and change how the placeholders of a library manager object resolve, one at a
 * time or by picking a version for a whole library group. Initialize builds a PlaceholderModel
 * from the control's object and shows it in the tree. Selecting a node fills the resolution combo
 * box, and the combo events write the choice into the node's Resolution. For a group, the version
 * list and the preselected version come from the library profile entries, and picking a version
 * resolves each child through Resolve. On OK, each placeholder whose resolution differs from its
 * starting value is checked and then written to the object's placeholder redirection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_library_manager.htm")]
    [AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
    public class PlaceholderDialog : Form
    {
        public PlaceholderDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the dialog is shown, since the OK handler reads _control and _model. The
        /// object is fetched here with false, and again with true only when there are changes to
        /// store; it is expected to implement ILibManObject5. The first root node is selected so
        /// the resolution controls are filled at once.
        /// </summary>
        internal void Initialize(LibManCtrl.LibManControl control)
        {
            if (control == null)
            {
                throw new System.ArgumentNullException("control");
            }

            _control = control;

            ILibManObject5 lmo = control.GetLibManObject(false) as ILibManObject5;
            Debug.Assert(lmo != null);

            _model = new PlaceholderModel(lmo);
            _view.Model = _model;

            if (_view.Nodes.Count > 0)
            {
                _view.Nodes[0].Selected = true;
                _view.Nodes[0].Focus(0);
            }
        }

        /// <summary>
        /// Set only by the OK handler. It is true when at least one placeholder's resolution
        /// differs from its starting value, and false otherwise or if OK was never pressed.
        /// </summary>
        internal bool AnythingChanged
        {
            get
            {
                return _bAnythingChanged;
            }
        }

        /// <summary>
        /// Null when the selection is empty or is a group; MultiSelect is off, so only the first
        /// selected node matters.
        /// </summary>
        private PlaceholderNode SelectedPlaceholderNode
        {
            get
            {
                return _view.GetModelNode(_view.SelectedNodes.Count > 0 ? _view.SelectedNodes[0] : null) as PlaceholderNode;
            }
        }

        /// <summary>
        /// Null unless the selected node is a group, so this and SelectedPlaceholderNode are never
        /// both non-null.
        /// </summary>
        private PlaceholderGroupNode SelectedPlaceholderGroupNode
        {
            get
            {
                return _view.GetModelNode(_view.SelectedNodes.Count > 0 ? _view.SelectedNodes[0] : null) as PlaceholderGroupNode;
            }
        }

        /// <summary>
        /// Rebuilds the lower controls for the new selection. The warning and info controls are
        /// hidden first and reopened only in the single-placeholder branch, so a group or an empty
        /// selection never shows them.
        /// </summary>
        private void _view_SelectionChanged(object sender, EventArgs e)
        {
            _warningPictureBox.Visible = false;
            _warningLabel.Visible = false;
            _resolutionInfoLabel.Visible = false;
            _resolutionInfoTextBox.Visible = false;

            if (SelectedPlaceholderNode != null || SelectedPlaceholderGroupNode != null)
            {
                _resolutionLabel.Visible = true;
                _resolutionComboBox.Visible = true;
                _defaultResolutionLabel.Visible = true;
                _defaultResolutionTextBox.Visible = true;
            }
            else
            {
                _resolutionLabel.Visible = false;
                _resolutionComboBox.Visible = false;
                _defaultResolutionLabel.Visible = false;
                _defaultResolutionTextBox.Visible = false;
            }

            if (SelectedPlaceholderNode != null)
            {
                // Single placeholder

                _resolutionLabel.Text = Strings.PlaceholderResolution;
                // The combo is editable here so any resolution can be typed. The items are the
                // current resolution (if set), then the default marker, then the browse marker.
                // Index 0 therefore shows the current resolution, or the default marker when the
                // resolution is null; the TextChanged this raises writes back the same value, so
                // the node stays unchanged.
                _resolutionComboBox.Items.Clear();
                _resolutionComboBox.DropDownStyle = ComboBoxStyle.DropDown;
                if (!String.IsNullOrEmpty(SelectedPlaceholderNode.Resolution))
                {
                    _resolutionComboBox.Items.Add(SelectedPlaceholderNode.Resolution);
                }
                _resolutionComboBox.Items.Add(Strings.DefaultResolutionParens);
                _resolutionComboBox.Items.Add(Strings.BrowseResolutionParens);
                _resolutionComboBox.SelectedIndex = 0;

                _defaultResolutionLabel.Text = Strings.DefaultPlaceholderResolution;
                // Shows the no-default marker when the node has no default resolution; this box is
                // read-only.
                _defaultResolutionTextBox.Text = String.IsNullOrEmpty(SelectedPlaceholderNode.DefaultResolution) ? Strings.NoDefaultResolutionParens : SelectedPlaceholderNode.DefaultResolution;
                _resolutionInfoLabel.Visible = true;
                _resolutionInfoTextBox.Visible = true;
                _resolutionInfoTextBox.Text = SelectedPlaceholderNode.ResolutionInfo;

                // The warning shows only for a placeholder inside a group that has more than one
                // member; root placeholders have a null parent and never get it.
                if (SelectedPlaceholderNode.Parent != null && SelectedPlaceholderNode.Parent.ChildCount > 1)
                {
                    _warningPictureBox.Image = Bitmap.FromHicon(SystemIcons.Warning.Handle);
                    _warningPictureBox.Visible = true;
                    _warningLabel.Visible = true;
                }
                else
                {
                    _warningPictureBox.Visible = false;
                    _warningLabel.Visible = false;
                }
            }
            else if (SelectedPlaceholderGroupNode != null)
            {
                // Placeholder group

                _resolutionLabel.Text = Strings.LibraryGroupVersion;

                System.Version[] aversions;
                System.Version versionSelected, versionDefault;

                // aversions comes back sorted ascending; versionSelected is null when no version
                // agrees with the children, and versionDefault is null when no group placeholder
                // resolves.
                GetLibraryGroupInfo(SelectedPlaceholderGroupNode, out aversions, out versionSelected, out versionDefault);

                _resolutionComboBox.Items.Clear();
                // The list style prevents typing, so only a listed version can be chosen; if no
                // version matches the children, nothing is selected and the combo stays blank.
                _resolutionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                foreach (System.Version version in aversions)
                {
                    _resolutionComboBox.Items.Add(version);
                }
                if (versionSelected != null)
                {
                    // versionSelected is one of the keys aversions was built from, and Version
                    // compares by value, so the lookup finds it.
                    int nIndex = Array.IndexOf(aversions, versionSelected);
                    if (nIndex >= 0)
                    {
                        _resolutionComboBox.SelectedIndex = nIndex;
                    }
                }

                _defaultResolutionLabel.Text = Strings.DefaultLibraryGroupVersion;
                _defaultResolutionTextBox.Text = versionDefault != null ? versionDefault.ToString() : String.Empty;
            }
        }

        /// <summary>
        /// Collects the group's versions from all profile entries whose group name equals the node
        /// name, keyed by each entry's starting version, with a map of placeholder name to
        /// resolution for each version. The default version is the highest starting version among
        /// the resolved entries of the placeholders seen. The selected version is the first one, in
        /// dictionary enumeration order, for which no child with a set resolution disagrees with
        /// that version's map; children with a null resolution, or missing from the map, never
        /// count against a version.
        /// </summary>
        private void GetLibraryGroupInfo(PlaceholderGroupNode node, out System.Version[] versions, out System.Version selectedVersion, out System.Version defaultVersion)
        {
            Debug.Assert(node != null);
            Debug.Assert(Common.LibraryProfileMgr != null);

            LDictionary<System.Version, LDictionary<string, string>> dictVersionResolution = new LDictionary<System.Version, LDictionary<string, string>>();
            defaultVersion = null;
            foreach (ILibraryProfileEntry entry in Common.LibraryProfileMgr.GetEntries())
            {
                if (entry.GroupName == node.Name)
                {
                    // A placeholder of this group
                    LDictionary<string, string> dictPlaceholderResolution;
                    dictVersionResolution.TryGetValue(GetFromVersion(entry), out dictPlaceholderResolution);
                    if (dictPlaceholderResolution == null)
                    {
                        // New version number                    
                        ILibraryProfileEntry resolvedEntry = Common.LibraryProfileMgr.Resolve(entry.PlaceholderName);
                        if (resolvedEntry != null)
                        {
                            // Keeping the largest starting version of the resolved entries means
                            // resolved versions 1.0 and 2.0 yield a default of 2.0.
                            if (defaultVersion == null || GetFromVersion(resolvedEntry) > defaultVersion)
                            {
                                // Default or "new default" version
                                defaultVersion = GetFromVersion(resolvedEntry);
                            }
                        }
                        dictPlaceholderResolution = new LDictionary<string, string>();
                        dictVersionResolution[GetFromVersion(entry)] = dictPlaceholderResolution;
                    }
                    // A later entry for the same placeholder and version overwrites the earlier
                    // resolution.
                    dictPlaceholderResolution[entry.PlaceholderName] = entry.Resolution;
                }
            }
            LList<System.Version> versionsOfGroup = new LList<System.Version>(dictVersionResolution.Keys);
            versionsOfGroup.Sort();
            versions = versionsOfGroup.ToArray();

            selectedVersion = null;
            // If every child has a null resolution, no version disagrees and the first enumerated
            // key is selected; with no matching entries the dictionary is empty and
            // selectedVersion stays null.
            foreach (KeyValuePair<System.Version, LDictionary<string, string>> kvp in dictVersionResolution)
            {
                bool bHaveDifferentValue = false;
                for (int i = 0; i < node.ChildCount; i++)
                {
                    PlaceholderNode placeholder = node.GetChild(i) as PlaceholderNode;
                    if (placeholder != null)
                    {
                        // Compare
                        string stResolution = placeholder.Resolution;
                        string stResolutionVersion;
                        kvp.Value.TryGetValue(placeholder.Name, out stResolutionVersion);
                        // Example: child A set to X, checked against version 1.0 whose map holds A
                        // -> Y, is a mismatch, so 1.0 is skipped.
                        if (stResolutionVersion != null && stResolution != null && stResolutionVersion != stResolution)
                        {
                            // Have different value...
                            bHaveDifferentValue = true;
                            break;
                        }
                    }
                }

                // If the group node has all correct versions for all placeholer, then this is the selected version!
                if (!bHaveDifferentValue)
                {
                    selectedVersion = kvp.Key;
                    break;
                }
            }
        }

        /// <summary>
        /// Runs on selection and on each typed character. The default marker maps to a null
        /// resolution, meaning no redirection. The browse marker is ignored so the placeholder
        /// keeps its value while browsing. Any other text is stored as typed and is not validated
        /// until OK. Group selections are handled in SelectionChangeCommitted instead.
        /// </summary>
        private void _resolutionComboBox_TextChanged(object sender, EventArgs e)
        {
            if (SelectedPlaceholderNode != null)
            {
                // Do not override the default resolution!
                if (_resolutionComboBox.Text == Strings.DefaultResolutionParens)
                {
                    SelectedPlaceholderNode.Resolution = null;
                }
                else if (_resolutionComboBox.Text != Strings.BrowseResolutionParens)
                {
                    SelectedPlaceholderNode.Resolution = _resolutionComboBox.Text;
                }
            }
        }

        /// <summary>
        /// Returns the lower bound of the entry's version range, falling back to its single
        /// compiler version and then to Common.NULL_VERSION, so entries without version data share
        /// one key.
        /// </summary>
        private static System.Version GetFromVersion(ILibraryProfileEntry entry)
        {
            if (entry is ILibraryProfileEntry2)
            {
                return ((ILibraryProfileEntry2)entry).CompilerVersionRange.FromVersion;
            }
            else if (entry.CompilerVersion != null)
            {
                return entry.CompilerVersion;
            }
            else
            {
                return Common.NULL_VERSION;
            }
        }

        /// <summary>
        /// Handles a choice the user commits from the list. A pending browse result is dropped
        /// first so an older pick cannot overwrite this one.
        /// </summary>
        private void _resolutionComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (SelectedPlaceholderNode != null)
            {
                _stDelayedResolutionComboBoxText = null;

                // The browse result is not written here but stored for the timer tick, which sets
                // the combo text and, through TextChanged, the node's resolution. Cancelling
                // returns to index 0, the current resolution or the default marker. Only the first
                // selected library is used.
                if ((_resolutionComboBox.SelectedItem as string) == Strings.BrowseResolutionParens)
                {
                    // Open library repository dialog
                    AddLibraryWithoutPlaceholderDialog dialog = new AddLibraryWithoutPlaceholderDialog();
                    dialog.Initialize(Strings.BrowseResolutionCaption, false, -1, Guid.Empty);
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        _stDelayedResolutionComboBoxText = dialog.SelectedLibraries[0];
                    }
                    else
                    {
                        _resolutionComboBox.SelectedIndex = 0;
                    }
                }
            }
            else if (SelectedPlaceholderGroupNode != null)
            {
                // Group

                System.Version groupVersion = (_resolutionComboBox.SelectedItem as System.Version);

                // If the default version and a manually selected version are the same, then just use the default version of the placeholder (instead of setting it afterwards)
                bool defaultSelected;
                // The default version is read back from the text box; when it is empty the Version
                // constructor throws and the choice counts as not the default.
                try
                {
                    defaultSelected = new System.Version(_defaultResolutionTextBox.Text) == groupVersion;   // Use local version to get hold of any exceptions
                }
                catch
                {
                    // Groupversion dropdown is empty -> can happen and should be ignored so that OK can be pressed without any change
                    defaultSelected = false;
                }

                // Example: with default 2.0, choosing 2.0 clears every child to null so each
                // follows its default; choosing 1.0 sets each child to Resolve(name, 1.0), which
                // is null for a placeholder with no entry covering 1.0.
                for (int i = 0; i < SelectedPlaceholderGroupNode.ChildCount; i++)
                {
                    PlaceholderNode placeholder = SelectedPlaceholderGroupNode.GetChild(i) as PlaceholderNode;
                    if (placeholder != null)
                    {
                        placeholder.Resolution = defaultSelected ? null : Resolve(placeholder.Name, _resolutionComboBox.SelectedItem as System.Version);
                    }
                }
            }
        }

        /// <summary>
        /// Among the profile entries for the placeholder, keeps those whose version range contains
        /// groupVersion and returns the resolution of the one with the highest starting version.
        /// Example: ranges 1.0 to 3.0 giving X and 2.0 to 3.0 giving Y, with groupVersion 2.5,
        /// return Y; with 1.5 only the first matches and X is returned. Null when no range matches
        /// or the name is null.
        /// </summary>
        private string Resolve(string placeholderName, System.Version groupVersion)
        {
            if (placeholderName == null)
            {
                return null;
            }

            System.Version bestVersion = null;
            string stResolution = null;

            foreach (ILibraryProfileEntry entry in Common.LibraryProfileMgr.GetEntries(placeholderName))
            {
                // Entries without a range are wrapped as a SingleCompilerVersion built from the
                // same value GetFromVersion would use as their key.
                ICompilerVersionRange versionRange;
                if (entry is ILibraryProfileEntry2)
                {
                    versionRange = ((ILibraryProfileEntry2)entry).CompilerVersionRange;
                }
                else if (entry.CompilerVersion != null)
                {
                    versionRange = new SingleCompilerVersion(entry.CompilerVersion);
                }
                else
                {
                    versionRange = new SingleCompilerVersion(Common.NULL_VERSION);
                }

                if (versionRange.FromVersion <= groupVersion && groupVersion <= versionRange.ToVersion)
                {
                    // This entry has an appropriate version range. If it is more specific than an already found entry, use it now.
                    if (bestVersion == null || versionRange.FromVersion > bestVersion)
                    {
                        bestVersion = versionRange.FromVersion;
                        stResolution = entry.Resolution;
                    }
                }
            }

            return stResolution;
        }

        /// <summary>
        /// Applies a browse result on a later tick, outside the SelectionChangeCommitted handler
        /// that produced it. Setting Text raises TextChanged, which stores the library as the
        /// node's resolution; the field is then cleared so the result is applied once.
        /// </summary>
        private void _delayedResolutionComboBoxTextTimer_Tick(object sender, EventArgs e)
        {
            if (_stDelayedResolutionComboBoxText != null)
            {
                _resolutionComboBox.Text = _stDelayedResolutionComboBoxText;
                _stDelayedResolutionComboBoxText = null;
            }
        }

        /// <summary>
        /// The button's DialogResult is OK, so the form closes after this handler unless
        /// DialogResult is reset to None, which keeps the dialog open after an error or when the
        /// object cannot be fetched for writing.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            _bAnythingChanged = false;

            // Every changed placeholder is checked before any is written, so one invalid name
            // stops the whole save. A null resolution (back to default) is not parsed.
            foreach (PlaceholderNode node in ChangedPlaceholderNodes())
            {
                _bAnythingChanged = true;

                string unused1;
                AbstractVersion unused2;
                if (node.Resolution != null && !Common.ParseDisplayName(node.Resolution, out unused1, out unused2, out unused1))
                {
                    string stMessage = String.Format(Strings.InvalidPlaceholderResolution, node.Name, node.Resolution);
                    APEnvironment.Engine.MessageService.Error(stMessage);
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            if (_bAnythingChanged)
            {
                // Reached only when something changed; each changed placeholder, including those
                // reset to null, then gets its redirection set.
                ILibManObject5 lmo = _control.GetLibManObject(true) as ILibManObject5;
                if (lmo == null)
                {
                    DialogResult = DialogResult.None;
                    return;
                }

                IPlaceholderRedirection placeholderRedirection = lmo.PlaceholderRedirection;
                Debug.Assert(placeholderRedirection != null);
                foreach (PlaceholderNode node in ChangedPlaceholderNodes())
                {
                    placeholderRedirection.SetRedirectedPlaceholderResolution(node.Name, node.Resolution);
                }
            }
        }

        /// <summary>
        /// Walks the tree two levels deep: changed root placeholders and changed placeholders
        /// directly under group nodes. It is lazy, so each foreach over it reads the current node
        /// states again.
        /// </summary>
        private IEnumerable<PlaceholderNode> ChangedPlaceholderNodes()
        {
            for (int i = 0; i < _model.Sentinel.ChildCount; i++)
            {
                ITreeTableNode node = _model.Sentinel.GetChild(i);

                if (node is PlaceholderNode && ((PlaceholderNode)node).Changed)
                {
                    yield return ((PlaceholderNode)node);
                }
                else if (node is PlaceholderGroupNode)
                {
                    for (int j = 0; j < node.ChildCount; j++)
                    {
                        ITreeTableNode groupingNode = node.GetChild(j);
                        if (groupingNode is PlaceholderNode && ((PlaceholderNode)groupingNode).Changed)
                        {
                            yield return ((PlaceholderNode)groupingNode);
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is referenced only through components, which disposes it with the form; it
        /// starts enabled and ticks every 200 ms while the dialog exists.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlaceholderDialog));
            this._resolutionInfoLabel = new System.Windows.Forms.Label();
            this._view = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._resolutionLabel = new System.Windows.Forms.Label();
            this._resolutionComboBox = new System.Windows.Forms.ComboBox();
            this._defaultResolutionLabel = new System.Windows.Forms.Label();
            this._defaultResolutionTextBox = new System.Windows.Forms.TextBox();
            this._resolutionInfoTextBox = new System.Windows.Forms.TextBox();
            this._divider2 = new System.Windows.Forms.Label();
            this._warningPictureBox = new System.Windows.Forms.PictureBox();
            this._warningLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Timer delayedResolutionComboBoxTextTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._warningPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // delayedResolutionComboBoxTextTimer
            // 
            delayedResolutionComboBoxTextTimer.Enabled = true;
            delayedResolutionComboBoxTextTimer.Interval = 200;
            delayedResolutionComboBoxTextTimer.Tick += new System.EventHandler(this._delayedResolutionComboBoxTextTimer_Tick);
            // 
            // _resolutionInfoLabel
            // 
            resources.ApplyResources(this._resolutionInfoLabel, "_resolutionInfoLabel");
            this._resolutionInfoLabel.Name = "_resolutionInfoLabel";
            // 
            // _view
            // 
            resources.ApplyResources(this._view, "_view");
            this._view.BackColor = System.Drawing.SystemColors.Window;
            this._view.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._view.DoNotShrinkColumnsAutomatically = false;
            this._view.ForceFocusOnClick = false;
            this._view.GridLines = false;
            this._view.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._view.HideSelection = false;
            this._view.ImmediateEdit = false;
            this._view.Indent = 20;
            this._view.KeepColumnWidthsAdjusted = true;
            this._view.Model = null;
            this._view.MultiSelect = false;
            this._view.Name = "_view";
            this._view.OpenEditOnDblClk = false;
            this._view.ReadOnly = false;
            this._view.Scrollable = true;
            this._view.ShowLines = true;
            this._view.ShowPlusMinus = true;
            this._view.ShowRootLines = true;
            this._view.SelectionChanged += new System.EventHandler(this._view_SelectionChanged);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _resolutionLabel
            // 
            resources.ApplyResources(this._resolutionLabel, "_resolutionLabel");
            this._resolutionLabel.Name = "_resolutionLabel";
            // 
            // _resolutionComboBox
            // 
            resources.ApplyResources(this._resolutionComboBox, "_resolutionComboBox");
            this._resolutionComboBox.FormattingEnabled = true;
            this._resolutionComboBox.Name = "_resolutionComboBox";
            this._resolutionComboBox.SelectionChangeCommitted += new System.EventHandler(this._resolutionComboBox_SelectionChangeCommitted);
            this._resolutionComboBox.TextChanged += new System.EventHandler(this._resolutionComboBox_TextChanged);
            // 
            // _defaultResolutionLabel
            // 
            resources.ApplyResources(this._defaultResolutionLabel, "_defaultResolutionLabel");
            this._defaultResolutionLabel.Name = "_defaultResolutionLabel";
            // 
            // _defaultResolutionTextBox
            // 
            resources.ApplyResources(this._defaultResolutionTextBox, "_defaultResolutionTextBox");
            this._defaultResolutionTextBox.Name = "_defaultResolutionTextBox";
            this._defaultResolutionTextBox.ReadOnly = true;
            // 
            // _resolutionInfoTextBox
            // 
            resources.ApplyResources(this._resolutionInfoTextBox, "_resolutionInfoTextBox");
            this._resolutionInfoTextBox.Name = "_resolutionInfoTextBox";
            this._resolutionInfoTextBox.ReadOnly = true;
            // 
            // _divider2
            // 
            resources.ApplyResources(this._divider2, "_divider2");
            this._divider2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider2.Name = "_divider2";
            // 
            // _warningPictureBox
            // 
            resources.ApplyResources(this._warningPictureBox, "_warningPictureBox");
            this._warningPictureBox.Name = "_warningPictureBox";
            this._warningPictureBox.TabStop = false;
            // 
            // _warningLabel
            // 
            resources.ApplyResources(this._warningLabel, "_warningLabel");
            this._warningLabel.Name = "_warningLabel";
            // 
            // PlaceholderDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._warningLabel);
            this.Controls.Add(this._warningPictureBox);
            this.Controls.Add(this._divider2);
            this.Controls.Add(this._resolutionInfoTextBox);
            this.Controls.Add(this._defaultResolutionTextBox);
            this.Controls.Add(this._defaultResolutionLabel);
            this.Controls.Add(this._resolutionComboBox);
            this.Controls.Add(this._resolutionLabel);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._view);
            this.Controls.Add(this._resolutionInfoLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlaceholderDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._warningPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private LibManCtrl.LibManControl _control;
        private PlaceholderModel _model;
        /// <summary>
        /// Browse result waiting for the next timer tick; null when nothing is pending.
        /// </summary>
        private string _stDelayedResolutionComboBoxText;
        private bool _bAnythingChanged;

        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _view;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Label _resolutionLabel;
        private System.Windows.Forms.ComboBox _resolutionComboBox;
        private System.Windows.Forms.Label _defaultResolutionLabel;
        private System.Windows.Forms.TextBox _defaultResolutionTextBox;
        private System.Windows.Forms.TextBox _resolutionInfoTextBox;
        private System.Windows.Forms.Label _divider2;
        private System.Windows.Forms.Label _resolutionInfoLabel;
        private System.Windows.Forms.PictureBox _warningPictureBox;
        private System.Windows.Forms.Label _warningLabel;
    }
}
