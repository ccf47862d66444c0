/*
 * A WinForms control that shows mapping types in a single-select TreeTableView. When the control
 * loads outside the designer, it gives the view a MappingTypesModel for the owning editor. If
 * Initialize has supplied that editor before Load, the editor's ObjectToRead is loaded into the
 * model, and the model becomes read-only while the editor is online. Selection changes are
 * re-raised as this control's SelectionChanged. Focus gains and losses go to the owning
 * TypeMappingControl.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

#pragma warning disable 67, 168, 219, 649

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    [ExcludeFromCodeCoverage]
    public class MappingTypesControl : UserControl
    {
        private DataSourceEditor _owningEditor;
        private TypeMappingControl _owningControl;
        private System.ComponentModel.IContainer components;
        private TreeTableView _ttvTypes;

        public MappingTypesControl()
        {
            InitializeComponent();
        }

        internal MappingTypesModel Model
        {
            get
            {
                return (MappingTypesModel)_ttvTypes.Model;
            }
        }

        internal TreeTableView TreeTableView
        {
            get
            {
                return _ttvTypes;
            }
        }

        internal void BeginUpdate()
        {
            _ttvTypes.BeginUpdate();
        }

        internal void EndUpdate()
        {
            _ttvTypes.EndUpdate();
        }

        #region Initilaization

        internal void Initialize(DataSourceEditor editor, TypeMappingControl owningControl)
        {
            _owningEditor = editor;
            _owningControl = owningControl;
        }

        /// <summary>
        /// In designer mode no model is created, so Model stays null and Reload does nothing.
        /// </summary>
        internal void MappingTypesControl_Load(Object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                _ttvTypes.Model = new MappingTypesModel(_owningEditor);
            }
            if (_owningEditor != null)
            {
                Reload();
                ((MappingTypesModel)_ttvTypes.Model).ReadOnly = _owningEditor.IsOnline;
            }
        }

        #endregion

        #region Events

        public event EventHandler<EventArgs> SelectionChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Returns -1 with no selection. Otherwise it returns the mapping id of the first selected
        /// node; multi-select is off, so at most one node is selected.
        /// </summary>
        public long SelectedMappingId
        {
            get
            {
                if (_ttvTypes.SelectedNodes.Count == 0)
                {
                    return -1;
                }
                return ((MappingTypesNodeBase)_ttvTypes.GetModelNode(_ttvTypes.SelectedNodes[0])).MappingId;
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Skipped while the view has no model.
        /// </summary>
        internal void Reload()
        {
            if (Model != null)
            {
                Model.Load(_owningEditor.ObjectToRead, this._ttvTypes);
            }
        }

        #endregion

        #region Handlers

        private void _ttvTypes_SelectionChanged(object sender, EventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// Both GotFocus and LostFocus of the tree are routed here.
        /// </summary>
        private void FocusChanged(object sender, EventArgs e)
        {
            if (_owningControl != null)
            {
                _owningControl.FocusChanged(sender, e);
            }
        }

        #endregion

        #region Designer Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MappingTypesControl));
            this._ttvTypes = new TreeTableView();
            this.SuspendLayout();
            // 
            // _ttvTypes
            // 
            this._ttvTypes.AllowColumnReorder = false;
            this._ttvTypes.AutoRestoreSelection = true;
            this._ttvTypes.BackColor = System.Drawing.SystemColors.Window;
            this._ttvTypes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._ttvTypes, "_ttvTypes");
            this._ttvTypes.DoNotShrinkColumnsAutomatically = false;
            this._ttvTypes.ForceFocusOnClick = false;
            this._ttvTypes.GridLines = true;
            this._ttvTypes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvTypes.ImmediateEdit = true;
            this._ttvTypes.Indent = 20;
            this._ttvTypes.KeepColumnWidthsAdjusted = true;
            this._ttvTypes.Model = null;
            this._ttvTypes.MultiSelect = false;
            this._ttvTypes.Name = "_ttvTypes";
            this._ttvTypes.NoSearchStrings = false;
            this._ttvTypes.OnlyWhenFocused = false;
            this._ttvTypes.OpenEditOnDblClk = true;
            this._ttvTypes.ReadOnly = false;
            this._ttvTypes.Scrollable = true;
            this._ttvTypes.ShowLines = true;
            this._ttvTypes.ShowPlusMinus = true;
            this._ttvTypes.ShowRootLines = false;
            this._ttvTypes.ToggleOnDblClk = false;
            this._ttvTypes.SelectionChanged += new System.EventHandler(this._ttvTypes_SelectionChanged);
            this._ttvTypes.GotFocus += new System.EventHandler(this.FocusChanged);
            this._ttvTypes.LostFocus += new System.EventHandler(this.FocusChanged);
            // 
            // MappingTypesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ttvTypes);
            this.Name = "MappingTypesControl";
            this.Load += new System.EventHandler(this.MappingTypesControl_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
