using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    public class MappingInstancesControl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Construcion / destruction
        /// <summary>
        /// Standard constructor
        /// </summary>
        public MappingInstancesControl()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MappingInstancesControl));
            this._ttvInstances = new TreeTableView();
            this.SuspendLayout();
            // 
            // _ttvInstances
            // 
            this._ttvInstances.AllowColumnReorder = false;
            this._ttvInstances.AutoRestoreSelection = true;
            this._ttvInstances.BackColor = System.Drawing.SystemColors.Window;
            this._ttvInstances.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._ttvInstances, "_ttvInstances");
            this._ttvInstances.DoNotShrinkColumnsAutomatically = false;
            this._ttvInstances.ForceFocusOnClick = false;
            this._ttvInstances.GridLines = true;
            this._ttvInstances.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvInstances.ImmediateEdit = true;
            this._ttvInstances.Indent = 20;
            this._ttvInstances.KeepColumnWidthsAdjusted = true;
            this._ttvInstances.ColumnWidthChanged += new System.EventHandler(this.OnColumnWidthChanged);
            this._ttvInstances.Model = null;
            this._ttvInstances.MultiSelect = true;
            this._ttvInstances.Name = "_ttvInstances";
            this._ttvInstances.NoSearchStrings = false;
            this._ttvInstances.OnlyWhenFocused = false;
            this._ttvInstances.OpenEditOnDblClk = true;
            this._ttvInstances.ReadOnly = false;
            this._ttvInstances.Scrollable = true;
            this._ttvInstances.ShowLines = false;
            this._ttvInstances.ShowPlusMinus = true;
            this._ttvInstances.ShowRootLines = true;
            this._ttvInstances.SmallImageList = null;
            this._ttvInstances.ToggleOnDblClk = false;
            this._ttvInstances.GotFocus += new System.EventHandler(this.FocusChanged);
            this._ttvInstances.LostFocus += new System.EventHandler(this.FocusChanged);
            // 
            // MappingInstancesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ttvInstances);
            this.Name = "MappingInstancesControl";
            this.Load += new System.EventHandler(this.MappingInstancesControl_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private DataSourceEditor _owningEditor;
        private TypeMappingControl _owningControl;
        private IMappingInstancesProvider _provider;
        private TreeTableView _ttvInstances;
        private bool _showCreateOrMap = true;
        /// <summary>
        /// Changes behaviour of the control such that no <see cref="MapCreateType"/>
        /// and <see cref="IMappingInstanceBase.IsUpdatedByDefault"/> is shown. 
        /// Also all <see cref="MapCreateType"/> enumeration items are retained when editing, 
        /// even if <see cref="MapCreateType.CreateNew"/> is not present or not supported.
        /// <para/>
        /// <b>This behavior is shipyard specific!</b>.
        /// </summary>
        public bool ShowCreateOrMap
        {
            get { return _showCreateOrMap; }
            set { _showCreateOrMap = value; }
        }

        #region Accessors

        internal MappingInstancesModel Model
        {
            get { return (MappingInstancesModel)_ttvInstances.Model; }
        }

        internal TreeTableView TreeTableView 
        {
            get { return _ttvInstances; }
        }
       
        #endregion

        #region Internal functions

        internal void BeginUpdate()
        {
            _ttvInstances.BeginUpdate();
        }

        internal void EndUpdate()
        {
            _ttvInstances.EndUpdate();
        }
        
        internal void Initialize(DataSourceEditor owningEditor, TypeMappingControl owningControl, IMappingInstancesProvider provider)
        {
            _owningEditor = owningEditor;

            _ttvInstances.MouseDown += _owningEditor.OnTreeTableViewMouseDown;
            _ttvInstances.MouseUp += _owningEditor.OnTreeTableViewMouseUp;

            _owningControl = owningControl;
            _provider = provider;
        }

        internal void Reload()
        {
            if (this.IsHandleCreated)
            {
                LoadModel();
            }
        }

        #endregion

        #region Event handlers

        private void OnColumnWidthChanged(object sender, EventArgs e)
        {
            TreeTableView treeTableView = sender as TreeTableView;

            if (treeTableView != null)
            {
                var columns = treeTableView.Columns;

                int[] iOldWidths = new int[columns.Count];

                int columnToSkip = 4; // the position of the maximum width string

                if (columns.Count == 4)
                {
                    columnToSkip -= 2; // For DPI files there are no check boxes displayed
                }

                for (int i = 0; i < iOldWidths.Length; i++)
                {
                    if (i == columnToSkip)
                    {
                        int maxWidth = 0;

                        int curWidth = _ttvInstances.Columns[i].Width;

                        foreach (IMappingTypeBase mapping in _owningEditor.ObjectToRead.Mapping.MappingTypes)
                        {
                            maxWidth = Math.Max(maxWidth, ((110 * TextRenderer.MeasureText(mapping.Name, _ttvInstances.Font).Width) / 100));
                        }

                        for (int n = 0; n < _ttvInstances.VisibleRowCount; n++)
                        {
                            object o = _ttvInstances.GetNodeAtRow(n).CellValues[i];

                            if (o != null)
                            {
                                maxWidth = Math.Max(maxWidth, ((110 * TextRenderer.MeasureText(o.ToString(), _ttvInstances.Font).Width) / 100));
                            }
                        }

                        if (curWidth < maxWidth)
                        {
                            _ttvInstances.Columns[i].Width = maxWidth;
                        }
                    }
                }
            }
        }

        internal void MappingInstancesControl_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                _ttvInstances.Model = new MappingInstancesModel(_ttvInstances, _owningEditor, _showCreateOrMap);
            }

            if (_provider != null)
            {
                LoadModel();
                ((MappingInstancesModel)(_ttvInstances.Model)).ReadOnly = _owningEditor.IsOnline;
            }
        }

        #endregion

        #region Private functions

        private void LoadModel()
        {
            try
            {
                _ttvInstances.BeginUpdate();
                Model.Load(_provider);
            }
            finally
            {
                _ttvInstances.EndUpdate();
            }
        }

        private void FocusChanged(object sender, EventArgs e)
        {
            if (_owningControl != null)
            {
                _owningControl.FocusChanged(sender, e);
            }
        }

        #endregion
    }
}
