/*
 * Shows a device's user groups as an editable table of default-language and German texts, and lets
 * one mapped group be picked from a drop-down. When the handle is created, it reads the group data
 * through FastFrameLemHelper, fills LemTargetGroupModel row by row and builds the drop-down from
 * the same default-language names. Table edits and drop-down picks are written into the helper and
 * mark the device changed. The helper's data reaches the device parameters only when Save is
 * called with commit.
 */
#region Using directives
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Fast.Plugin.Lem;
using Lanrovel.PlcDesigner.Fast.Plugin.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
#endregion

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    public partial class LemTargetGroupsCtrl : UserControl, IEditorPage, IEditorPageAppearance, ILemEitor
    {
        #region Private members

        private IConnectorEditor editor;
        private TreeTableView treeTableView;
        private LemTargetGroupModel model;
        private FastFrameLemHelper fastFrameLemHelper;
        /// <summary>
        /// Set while the drop-down is being refilled or preselected, so that the
        /// SelectedIndexChanged these steps raise is not taken as a user choice that overwrites the
        /// helper's mapping and marks the device changed.
        /// </summary>
        private bool ignoreChangeOfLanrovelGroupComboBoxes;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds only the layout here; the model, the helper and the data are created later in
        /// OnHandleCreated.
        /// </summary>
        public LemTargetGroupsCtrl(IConnectorEditor editor)
        {
            InitializeComponent();
            this.editor = editor;
            AddTargetGroupTable();
        }
        #endregion

        #region Overrides

        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                model = new LemTargetGroupModel();
                model.Changed += Model_Changed;
                treeTableView.Model = model;
                // The false argument reads the connector without marking the device changed,
                // unlike ShowEditorAChange. The helper is created from the GUID of the connector's
                // host object.
                IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
                fastFrameLemHelper = new FastFrameLemHelper(((IConnector3)connector).GetHost().MetaObject.ObjectGuid);
                fastFrameLemHelper.Read();
                LoadTargetGroups();
                UpdateLanrovelTargetGroupComboBoxes();
            }
            finally
            {
                // In finally so that the base handling still runs when reading the group data
                // throws.
                base.OnHandleCreated(e);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            model.Changed -= Model_Changed;
            base.OnHandleDestroyed(e);
        }

        #endregion

        #region Private members
        /// <summary>
        /// Drop-down entry shown as its 1-based id and default-language name, e.g. id 2 with text
        /// "Operators" displays as "2: Operators".
        /// </summary>
        private class LanrovelGroupComboBoxItem
        {
            public int Id { get; private set; }
            public string Text { get; private set; }

            public LanrovelGroupComboBoxItem(int id, string text)
            {
                this.Id = id;
                this.Text = text;
            }
            public override string ToString()
            {
                return string.Format("{0}: {1}", this.Id, this.Text);
            }
        }

        private void AddTargetGroupTable()
        {
            // TreeTableView
            treeTableView = new TreeTableView();
            this.SuspendLayout();
            treeTableView.Dock = DockStyle.Fill;
            treeTableView.AllowDrop = true;
            treeTableView.BackColor = SystemColors.Window;
            treeTableView.BorderStyle = BorderStyle.None;
            treeTableView.DoNotShrinkColumnsAutomatically = false;
            treeTableView.ForceFocusOnClick = false;
            treeTableView.GridLines = true;
            treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            treeTableView.HideSelection = true;
            treeTableView.ImmediateEdit = true;
            treeTableView.Indent = 20;
            treeTableView.KeepColumnWidthsAdjusted = true;
            treeTableView.Model = null;
            treeTableView.MultiSelect = false;
            treeTableView.Name = "treeTableView";
            treeTableView.NoSearchStrings = false;
            treeTableView.OpenEditOnDblClk = true;
            treeTableView.ReadOnly = false;
            treeTableView.Scrollable = true;
            treeTableView.ShowLines = true;
            treeTableView.ShowPlusMinus = false;
            treeTableView.ShowRootLines = false;
            treeTableView.ToggleOnDblClk = false;
            
            this.pnTargetGroups.Controls.Add(treeTableView);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adds one row per default-language group, holding the default-language text and then the
        /// German text. The German array is read at the same index, so it needs at least as many
        /// entries. Row keys are 1-based: the first group (i = 0) gets key "1", matching the ids in
        /// the drop-down.
        /// </summary>
        private void LoadTargetGroups()
        {
            // LanguageTexts of the default language
            string[] userGroups = fastFrameLemHelper.GetUserGroupsDefaultLanguage();

            // LanguageTexts of German ('de')
            string[] userGroupsDe = fastFrameLemHelper.GetUserGroups(new CultureInfo("de"));

            for (int i = 0; i < userGroups.Length; ++i)
            {
                List<string> LanguageTexts = new List<string>();
                LanguageTexts.Add(userGroups[i]);
                LanguageTexts.Add(userGroupsDe[i]);
                model.Insert(i, (i+1).ToString(), LanguageTexts);
            }
        }

        /// <summary>
        /// Rebuilds the drop-down from the helper's current default-language names, so renamed
        /// groups show their new text, then preselects the stored mapping.
        /// </summary>
        private void UpdateLanrovelTargetGroupComboBoxes()
        {
            ignoreChangeOfLanrovelGroupComboBoxes = true;
            cbLanrovelTargetGroup1.Items.Clear();

            int userGroupId = 1;
            foreach (string userGroup in fastFrameLemHelper.GetUserGroupsDefaultLanguage())
            {
                cbLanrovelTargetGroup1.Items.Add(new LanrovelGroupComboBoxItem(userGroupId, userGroup));
                userGroupId++;
            }

            // The stored mapping is a 1-based group number: with 5 groups and a stored 3, index 2
            // is selected. A stored 0 passes the check and sets index -1, which leaves nothing
            // selected. A number above the group count leaves the selection empty after the Clear
            // above.
            if (cbLanrovelTargetGroup1.Items.Count >= fastFrameLemHelper.LanrovelGroup1ToUserGroup)
            {
                cbLanrovelTargetGroup1.SelectedIndex = fastFrameLemHelper.LanrovelGroup1ToUserGroup - 1;
            }
            ignoreChangeOfLanrovelGroupComboBoxes = false;
        }
        #endregion

        #region Events

        /// <summary>
        /// Only changes to LemTargetGroupNode rows are handled. The row's position is used as the
        /// helper's entry index, so table rows and helper entries must stay in the same order.
        /// </summary>
        private void Model_Changed(object sender, TreeTableModelEventArgs e)
        {
            LemTargetGroupNode node = e.Child as LemTargetGroupNode;
            if (node == null) return;

            fastFrameLemHelper.ChangeEntry(e.ChildIndex, node.LanguageTexts);
            // Refilled because a renamed group changes the text of its drop-down item.
            UpdateLanrovelTargetGroupComboBoxes();
            ShowEditorAChange();
        }

        private void cbLanrovelTargetGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ignoreChangeOfLanrovelGroupComboBoxes) return;
            // Converts the 0-based index back to the 1-based group number the helper stores, e.g.
            // index 0 becomes 1.
            fastFrameLemHelper.LanrovelGroup1ToUserGroup = cbLanrovelTargetGroup1.SelectedIndex+1;
            ShowEditorAChange();
        }

        #endregion

        /// <summary>
        /// Takes the connector from the model, so that the device editor marks the device changed.
        /// </summary>
        private void ShowEditorAChange()
        {
            // Passing true is what marks the device changed; the reads elsewhere in this class
            // pass false.
            editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
        }

        #region IEditorPage
        /// <summary>
        /// Nothing is written without commit, or before OnHandleCreated has created the helper.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (bCommit && fastFrameLemHelper != null)
            {
                fastFrameLemHelper.WriteToElreviaParameter();
            }
        }

        /// <summary>
        /// Returns none-null if the object supports IEditorPageAppearance / IEditorPageAppearance2 
        /// and if you want to overwrite the behavior of the standard-implementation in te device editor.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The icon that should be used as tab-icon in the editor.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The page of the device editor.
        ///
        /// This name is used as an identifier for the editor-pages to the device.
        /// This name is used as the caption of the editor-tab.
        /// </summary>
        public string PageName
        {
            get { return Resources.LemTabPageSettingTitle; }
        }

        /// <summary>
        /// The unique identifier string of the editor page.
        /// </summary>
        public string PageIdentifier
        {
            get { return "LemTargetGroupsTabPage"; }
        }
        #endregion
    }
}
