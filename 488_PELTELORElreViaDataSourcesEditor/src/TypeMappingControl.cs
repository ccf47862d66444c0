/*
 * Type mapping page of the data source editor: a split view with mapping types in one panel and
 * the instances of the selected type in the other. Initialize hands the editor to both child
 * controls and gives the instances control a provider that reads whichever type is currently
 * selected. Selecting a type reloads the instances view, and focus changes record which of the two
 * halves was last active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesEditor;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	public class TypeMappingControl : UserControl
    {
        /// <summary>
        /// Null until Initialize runs; the nested provider reads ObjectToRead through this field.
        /// </summary>
        DataSourceEditor _editor;
        /// <summary>
        /// Holds the enum's default value until FocusChanged first sets it.
        /// </summary>
        DataSourceEditorPageType _pageType;

		private IContainer components;
		private SplitContainer splitContainer1;
		private MappingInstancesControl _typesMappingInstances;
		private MappingTypesControl _mappingTypes;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public TypeMappingControl()
			:base()
		{
			InitializeComponent();

		}

        internal DataSourceEditorPageType LastFocusedEditorPage
        {
            get
            {
                return _pageType;
            }
            set
            {
                _pageType = value;
            }
        }

    	/// <summary>
    	/// The page changes only when exactly one of the two halves contains focus; if neither or
    	/// both do, the previous value stays.
    	/// </summary>
    	internal void FocusChanged(object sender, EventArgs e)
    	{
    		if (_mappingTypes.ContainsFocus && !_typesMappingInstances.ContainsFocus)
    		{
    			if (LastFocusedEditorPage != DataSourceEditorPageType.MappingTypes)
    			{
    				LastFocusedEditorPage = DataSourceEditorPageType.MappingTypes;
    			}
    		}
    		else
    		{
    			if (!_mappingTypes.ContainsFocus && _typesMappingInstances.ContainsFocus)
    			{
    				if (LastFocusedEditorPage != DataSourceEditorPageType.MappingTypeMembers)
    				{
    					LastFocusedEditorPage = DataSourceEditorPageType.MappingTypeMembers;
    				}
    			}
    		}
    	}

    	/// <summary>
		/// Initializes the type mapping control with the data source editor as container.
		/// </summary>
		/// <param name="owningEditor">data source editor as container of this control</param>
		public void Initialize(DataSourceEditor owningEditor)
        {
        	this._editor = owningEditor;
        	this._mappingTypes.Initialize(_editor, this);
        	// The provider is built on this control, so the instances list follows the types
        	// list's current selection.
        	this._typesMappingInstances.Initialize(_editor, this, new CurrentSelectionBasedMappingInstanesProvider(this));
        }

    	/// <summary>
		/// Reloads the state and views of the modified <see cref="DataSourceObject"/>.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Loads the mapping controls if they have no model yet and reloads both of them.
		/// </para>
		/// </remarks>
        public void Reload()
        {
			// A missing model means the Load handler has not run yet, so it is called by hand with
			// null arguments before reloading.
			if (this._mappingTypes.Model == null)
				this._mappingTypes.MappingTypesControl_Load(null, null);
			if (this._typesMappingInstances.Model == null)
				this._typesMappingInstances.MappingInstancesControl_Load(null, null);

			this._mappingTypes.Reload();
			this._typesMappingInstances.Reload();
        }

		internal MappingTypesModel TypesModel
		{
			get { return this._mappingTypes.Model; }
		}

		internal MappingInstancesModel MappingsModel
		{
			get { return this._typesMappingInstances.Model; }
		}

    	internal TreeTableView TypesTreeTableView
		{
			get { return this._mappingTypes.TreeTableView; }
		}

    	internal TreeTableView MappingsTreeTableView
		{
			get { return this._typesMappingInstances.TreeTableView; }
		}

    	/// <summary>
    	/// Suspends updates on both halves; EndUpdate resumes them.
    	/// </summary>
    	internal void BeginUpdate()
		{
			this._typesMappingInstances.BeginUpdate();
			this._mappingTypes.BeginUpdate();
		}

		internal void EndUpdate()
		{
			this._typesMappingInstances.EndUpdate();
			this._mappingTypes.EndUpdate();
		}

		void _mappingTypes_SelectionChanged(object sender, EventArgs e)
		{
			// Only the instances half is reloaded; the types list keeps its state.
			this._typesMappingInstances.Reload();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TypeMappingControl));
			this.splitContainer1 = new SplitContainer();
			this._mappingTypes = new MappingTypesControl();
			this._typesMappingInstances = new MappingInstancesControl();
			((ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._mappingTypes);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this._typesMappingInstances);
			// 
			// _mappingTypes
			// 
			resources.ApplyResources(this._mappingTypes, "_mappingTypes");
			this._mappingTypes.Name = "_mappingTypes";
			this._mappingTypes.SelectionChanged += new EventHandler<EventArgs>(this._mappingTypes_SelectionChanged);
			// 
			// _typesMappingInstances
			// 
			resources.ApplyResources(this._typesMappingInstances, "_typesMappingInstances");
			this._typesMappingInstances.Name = "_typesMappingInstances";
			this._typesMappingInstances.ShowCreateOrMap = false;
			// 
			// TypeMappingControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "TypeMappingControl";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

        #region CurrentSelectionBasedMappingInstanesProvider

		class CurrentSelectionBasedMappingInstanesProvider : IMappingInstancesProvider
        {
			TypeMappingControl _parent = null;

			internal CurrentSelectionBasedMappingInstanesProvider(TypeMappingControl parent)
            {
				this._parent = parent;
            }

			/// <summary>
			/// A negative id means nothing is selected. A selected scalar type also gives null
			/// because of the as cast.
			/// </summary>
			IMappingTypeStructured SelectedMappingIf
			{
				get
				{
					long iMappingId = this._parent._mappingTypes.SelectedMappingId;
					if (iMappingId < 0)
						return null;
					return this._parent._editor.ObjectToRead.Mapping.GetMappingTypeById(iMappingId) as IMappingTypeStructured;
				}
			}

			// IMappingInstancesProvider Members

			public IMappingInstances Mapping
			{
				// Null when nothing is selected or the selected type is not structured.
				get
				{
					if (SelectedMappingIf != null)
						return SelectedMappingIf.Mappings;
					else
						return null;
				}
			}

			public IMappingTypeStructured StructuredMapping
			{
				get
				{
					if (SelectedMappingIf != null)
						return SelectedMappingIf;
					else
						return null;
				}
			}

			/// <summary>
			/// All mapping types of the read object, whatever is selected.
			/// </summary>
			public IEnumerable<IMappingTypeBase> AllMappingTypes
			{
				get { return this._parent._editor.ObjectToRead.Mapping.MappingTypes; }
			}
		}
        #endregion
    }
}
