using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Model for the <see cref="MappingInstancesControl"/>
    /// </summary>
    internal class MappingInstancesModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Enumeration of the different columns used in the control.
        /// </summary>
        internal enum Column
        {
            /// <summary>
            /// The chosen name for the local mapping instance
            /// </summary>
            LocalName,
            /// <summary>
            /// The access right: Read, ReadWrite or None
            /// </summary>
            AccessRight,
            /// <summary>
            /// The column which allows to use the check box
            /// functionality.
            /// </summary>
            UpdateByDefault,
            /// <summary>
            /// Either map or create the corresponding variable
            /// </summary>
            MapCreateType,
            /// <summary>
            /// Which mapping type is used for determining the conversion function?
            /// </summary>
            MappingType,
            /// <summary>
            /// Name of the variable on the remote system to which the variable is mapped
            /// </summary>
            RemoteName
        }

        #region MappingInstancesColumns

        /// <summary>
        /// Keeps a list of Column kinds parallel to the underlying model's columns, so index i
        /// gives the kind of displayed column i. Columns must only be added through AddColumn, or
        /// the indices fall out of step.
        /// </summary>
        internal class MappingInstancesColumns
        {
            private readonly List<Column> _types = new List<Column>();
            private readonly MappingInstancesModel _model;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="model">The accompanying model</param>
            internal MappingInstancesColumns(MappingInstancesModel model)
            {
                _model = model;
            }

            /// <summary>
            /// Adds a column with the specified type to be rendered and edited
            /// using the specified renderer and editor.
            /// </summary>
            /// <param name="stName">the resource name of the column header. Column headers are rendered with the default TreeTableViewRenderer</param>
            /// <param name="type">the type of a model</param>
            /// <param name="alignment">the alignment of the specified column</param>
            /// <param name="renderer">the rendering class for the items of this column</param>
            /// <param name="editor">the editing class for the items of this column</param>
            internal void AddColumn(string stName, Column type, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor)
            {
                // The underlying column is added before its kind is recorded, so both lists grow
                // together and share an index.
                _model.UnderlyingModel.AddColumn(stName, alignment, renderer, editor, true);

                _types.Add(type);
            }

            /// <summary>
            /// Returns the type of a column with the specified index.
            /// </summary>
            /// <param name="index">Index of the column in question</param>
            /// <returns>Type of a column with the specified index</returns>
            internal Column this[int index]
            {
                // An index beyond the columns added so far throws ArgumentOutOfRangeException.
                get { return _types[index]; }
            }
        }
        #endregion

        #region Variables

        private DataSourceEditor _editor;
        private MappingInstancesColumns _columns;
        private IMappingInstancesProvider _provider;
        private InputAssistantTextBoxTreeTableViewEditor _ttveLocalVariable;
        private InputAssistantTextBoxTreeTableViewEditor _ttveRemoteVariable;
        private DataSourcesStringChoiceTreeTableViewEditor _ttveMappingTypes;
        private TreeTableView _ttv;
        
        private bool _bReadOnly = false;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ttv">Accompanying <see cref="TreeTableView"/></param>
        /// <param name="editor">Accociated main editor</param>
        /// <param name="includeCreateOrMap">Iff <see langword="true"/>, the <see cref="Column.MapCreateType"/>
        /// and <see cref="Column.UpdateByDefault"/> is shown.</param>
        internal MappingInstancesModel(TreeTableView ttv, DataSourceEditor editor, bool includeCreateOrMap)
        {
            _editor = editor;
            _ttv = ttv;

            // With a null editor no columns or cell editors are created, and Load would then fail
            // on the null cell editors.
            if(editor == null)
            {
                return;
            }

            LList<string> mappingTypeNames = new LList<string>();

            IDataSourceObject implementationObject = editor.GetImplementationObject(false);

            foreach(IMappingTypeBase mappingType in implementationObject.Mapping.MappingTypes)
            {
                mappingTypeNames.Add(mappingType.Name);
            }
            
            // The choice list always starts with an empty entry, ahead of the mapping type names.
            mappingTypeNames.Insert(0, string.Empty);
            
            _ttveMappingTypes = new DataSourcesStringChoiceTreeTableViewEditor(mappingTypeNames, false,true);

            _ttveLocalVariable = new InputAssistantTextBoxTreeTableViewEditor(implementationObject.MetaObject.ProjectHandle, implementationObject.MetaObject.ObjectGuid, true, false);
            _ttveRemoteVariable = new InputAssistantTextBoxTreeTableViewEditor(implementationObject.MetaObject.ProjectHandle, implementationObject.MetaObject.ObjectGuid, false, false);

            _columns = new MappingInstancesColumns(this);
            _columns.AddColumn(Strings.MappingInstancesModel_LocalVariable, Column.LocalName, HorizontalAlignment.Left, new GrayableLabelTreeTableViewRenderer(this, includeCreateOrMap), _ttveLocalVariable);
            _columns.AddColumn(Strings.Column_AccessRight, Column.AccessRight, HorizontalAlignment.Left, AccessRightTreeTableViewRenderer.Singleton, AccessRightTreeTableViewEditor.Singleton);

            // Without these two columns the order is LocalName, AccessRight, MappingType,
            // RemoteName. MappingType then sits at index 2 instead of 4, which the column-width
            // code relies on.
            if (includeCreateOrMap)
            {
                _columns.AddColumn(Strings.Column_UpdateByDefault, Column.UpdateByDefault, HorizontalAlignment.Center, VariablesOnlyCheckboxTreeTableViewRenderer.Singleton, CheckBoxTreeTableViewEditor.CheckBox);
                _columns.AddColumn(Strings.MappingInstancesModel_CreateOrMap, Column.MapCreateType, HorizontalAlignment.Center, CreateOptionalCreateOrMapRenderer(), MapCreateTypeTreeTableViewEditor.Singleton);
            }
            _columns.AddColumn(Strings.MappingInstancesModel_MappingType, Column.MappingType, HorizontalAlignment.Left, new GrayableLabelTreeTableViewRenderer(this, includeCreateOrMap), _ttveMappingTypes);
            _columns.AddColumn(Strings.MappingInstancesModel_RemoteVariable, Column.RemoteName, HorizontalAlignment.Left, new GrayableLabelTreeTableViewRenderer(this, includeCreateOrMap), _ttveRemoteVariable);
        }
      
        #region Miscellaneous mapping functions

        /// <summary>
        /// Rebuilds the choice list from the current mapping types each call, so types added or
        /// removed since construction show up. Then it widens the mapping type column.
        /// </summary>
        internal void UpdateMappingTypesEditor()
        {
            LList<string> mappingTypeNames = new LList<string>();
            // Fetch the updated list of ALL mapping types.
            foreach (IMappingTypeBase mappingType in Editor.GetImplementationObject(false).Mapping.MappingTypes)
            {
                mappingTypeNames.Add(mappingType.Name);
            }

            mappingTypeNames.Insert(0, string.Empty);
            
            _ttveMappingTypes.Items = mappingTypeNames;

            // Index of the MappingType column. With 6 columns it is 4; with 4 columns (no
            // create/map columns) it is 4 - 2 = 2.
            int columnToSkip = 4; // the position of the maximum width string
            var columns = _ttv.Columns;

            if (columns.Count == 4)
            {
                columnToSkip -= 2; // For DPI files there are no check boxes displayed
            }

            _ttv.AdjustColumnWidth(columnToSkip, true);
        }
        #endregion

        #endregion

        #region Private functions

        private ITreeTableViewRenderer CreateOptionalCreateOrMapRenderer()
        {
            OptionallyDisplayContentRenderer optionalRenderer;
            
            optionalRenderer = new OptionallyDisplayContentRenderer(
                new CreateOrMapTTVRenderer(),
                delegate(ITreeTableNode modelNode, int columnIndex)
                {
                    MappingNode modelIMappingInstanceNode = modelNode as MappingNode;
                    // The predicate is true only for a MappingNode whose MapCreateType is not
                    // CreateNew. It is false for any other node type.
                    return modelIMappingInstanceNode != null && modelIMappingInstanceNode.MapCreateType != MapCreateType.CreateNew;
                });
            return optionalRenderer;
        }
        #endregion

        #region Accessors and predicates

        /// <summary>
        /// Determines whether the control should allow editing.
        /// </summary>
        internal bool ReadOnly
        {
            get { return _bReadOnly; }
            set
            {
                _bReadOnly = value;

                // Setting this only stores the flag and tints the view: grey (240, 240, 240) when
                // read-only, white otherwise.
                if (_bReadOnly)
                {
                    _ttv.BackColor = Color.FromArgb(240, 240, 240);
                }
                else
                {
                    _ttv.BackColor = Color.White;
                }
            }
        }

        /// <summary>
        /// The accociated main editor.
        /// </summary>
        internal DataSourceEditor Editor
        {
            get { return _editor; }
        }

        /// <summary>
        /// The accociated <see cref="TreeTableView"/>
        /// </summary>
        internal TreeTableView TreeTableView
        {
            get { return _ttv; }
        }

        /// <summary>
        /// Provider of "real" mapping data
        /// </summary>
        internal IMappingInstancesProvider Provider
        {
            get { return _provider; }
        }

        /// <summary>
        /// The columns of the control
        /// </summary>
        internal MappingInstancesColumns Columns
        {
            get { return _columns; }
        }
        #endregion

        #region Public functions

        internal void Load(IMappingInstancesProvider provider)
        {
            // All root nodes are cleared first, so repeated loads replace the rows rather than
            // append to them.
            UnderlyingModel.ClearRootNodes();

            _provider = provider;

            // The provider must not be null; it is dereferenced before any check.
            _ttveLocalVariable.SetContext(provider.StructuredMapping);
            _ttveRemoteVariable.SetContext(provider.StructuredMapping);
            
            // When the provider has no mapping, the table stays empty, without the trailing empty
            // node.
            if (provider.Mapping != null)
            {
                VariablesTreeBuildingInfo info = new VariablesTreeBuildingInfo(provider.Mapping, provider.AllMappingTypes);

                foreach (IMappingInstanceBase instance in provider.Mapping.Mappings)
                {
                    MappingNode mappingNode = new MappingNode(_editor, null, this, info, instance, false);

                    // Instances whose children are all invisible get no row.
                    if (!mappingNode.HasOnlyInvisibleChildren(info, instance))
                    {
                        UnderlyingModel.AddRootNode(mappingNode);
                    }
                }

                // One empty node always follows the loaded instances.
                AddEmptyNode();
            }
        }
        internal void RaiseChanged(ITreeTableNode parent, int childIndex, ITreeTableNode node, bool bPerformUndoAction)
        {
            UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, childIndex, node));

            if (bPerformUndoAction)
            {
                _editor.PerformUndoAction(new ModifyMappingInstanceUndoAction(_editor, _provider, node as IMappingNode));
            }
        }
        internal void RaiseChanged(ITreeTableNode parent, int childIndex, ITreeTableNode node, bool bPerformUndoAction, bool bValue)
        {
            UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, childIndex, node));

            if (bPerformUndoAction)
            {
                _editor.PerformUndoAction(new ModifyMappingInstanceUndoAction(_editor, _provider, node as IMappingNode));
            }
        }

        /// <summary>
        /// Unlike RaiseChanged, this passes true to the event args. No undo step is recorded for a
        /// null node.
        /// </summary>
        internal void RaiseChangedUpdateByDefault(ITreeTableNode parent, int childIndex, ITreeTableNode node, bool bPerformUndoAction, bool bValue)
        {
            UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, childIndex, node, true));

            if (bPerformUndoAction && node != null)
            {
                _editor.PerformUndoAction(new ModifyUpdateByDefaultUndoAction(_editor, _provider, node as MappingNode, bValue));
            }
        }

        internal void RaiseInserted(ITreeTableNode parent, int childIndex, ITreeTableNode node)
        {
            MappingNode mappingNode = node as MappingNode;

            // Auto-fill runs only for a node whose access right and maximal access right are both
            // ReadWrite. Afterwards both are lowered to Read, whether or not a match was found.
            if(mappingNode.AccessRight == BrowseAccess.ReadWrite && mappingNode.MaximalAccessRight == BrowseAccess.ReadWrite)
            {
                // Use the remote name to directly set the IEC data type and the mapping
                // type, when the remote variable was typed into the remote name cell manually.
                if(!string.IsNullOrEmpty(mappingNode.RemoteName))
                {
                    ProviderVariableInputAssistantItem item = null;

                    string qualifiersName = mappingNode.RemoteName;

                    // Cuts the remote name down to the scope that holds it. For example, "Arr[2]"
                    // becomes "Arr", "Prog.Var" becomes "Prog", and "Var" becomes "".
                    if (qualifiersName.EndsWith("]") && qualifiersName.LastIndexOf('[') >= 0)
                    {
                        qualifiersName = qualifiersName.Substring(0, qualifiersName.LastIndexOf('['));
                    }
                    else if (qualifiersName.Contains("."))
                    {
                        qualifiersName = qualifiersName.Substring(0, qualifiersName.LastIndexOf('.'));
                    }
                    else
                    {
                        qualifiersName = "";
                    }
                

                    System.Drawing.Icon[] icons;
                    string[] itemNames;
                    string[] itemTypeNames;
                    bool bDataTypeNotFilterable;

                    // The out values are not used; only ProviderItems, read afterwards, is.
                    _ttveRemoteVariable.EditorIntelliSenseItemsCallback(
                                 qualifiersName,
                                 out icons,
                                 out itemNames,
                                 out itemTypeNames,
                                 out bDataTypeNotFilterable);

                    // now find the input assistant item in the collection
                    // of collected items which corresponds to the remote
                    // variable the user has typed in. this assumes that
                    // this variable already exists on the target.

                    List<ProviderVariableInputAssistantItem> providerItems = _ttveRemoteVariable.ProviderItems;

                    if(providerItems != null)
                    {
                        foreach(ProviderVariableInputAssistantItem tmp in providerItems)
                        {
                            // Suffix match where the first matching item wins, so the order of
                            // ProviderItems decides between several candidates.
                            if(mappingNode.RemoteName.EndsWith(tmp.QualifiedVariableName))
                            {
                                item = tmp;
                                break;
                            }
                        }
                    }

                    if(item != null)
                    {
                        foreach(IMappingTypeBase mappingType in _editor.GetImplementationObject(false).Mapping.MappingTypes)
                        {
                            // Removes the space in "ARRAY [" so that the exact, case-sensitive
                            // comparison with OriginalRemoteType can succeed.
                            string itemTypeName = item.Type.Replace("ARRAY [", "ARRAY[");
                            
                            if(mappingType.OriginalRemoteType == itemTypeName)
                            {
                                // The local name is the remote name with dots turned into
                                // underscores. For example, "Prog.Var" becomes "Prog_Var";
                                // brackets are kept.
                                string localName = mappingNode.RemoteName.Replace('.', '_');

                                mappingNode.LocalName = localName;
                                mappingNode.MappingType = mappingType.Name;
                                mappingNode.MapCreateType = MapCreateType.MapToExisting;
                                break;
                            }
                        }
                    }
                }
                mappingNode.AccessRight = BrowseAccess.Read;
                mappingNode.MaximalAccessRight = BrowseAccess.Read;
            }

            UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, childIndex, node));
            // The undo step is given a freshly created empty node in addition to the inserted one.
            _editor.PerformUndoAction(new AddMappingInstanceUndoAction(_editor, _provider, node as IMappingInstanceNode, MappingNode.CreateEmpty(this)));
        }

        internal void AddEmptyNode()
        {
            UnderlyingModel.AddRootNode(MappingNode.CreateEmpty(this));
        }

        internal void AddEmptyNode(ITreeTableNode emptyNode)
        {
            UnderlyingModel.AddRootNode(emptyNode);
        }

        internal void RemoveRootNode(ITreeTableNode rootNode)
        {
            ITreeTableNode deleteNode = null;

            // No break: when several children share the MappingId, the last one is removed. With
            // no match, the passed node itself is removed. Any child that is not an IMappingNode
            // throws InvalidCastException.
            for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
            {
                if (((IMappingNode)UnderlyingModel.Sentinel.GetChild(i)).MappingId == ((IMappingNode)rootNode).MappingId)
                {
                    deleteNode = UnderlyingModel.Sentinel.GetChild(i);
                }
            }

            if(deleteNode != null)
            {
                UnderlyingModel.RemoveRootNode(deleteNode);
            }
            else
            {
                UnderlyingModel.RemoveRootNode(rootNode);
            }
        }

        internal void InsertRootNode(int iIndex, ITreeTableNode rootNode)
        {
            UnderlyingModel.InsertRootNode(iIndex, rootNode);
        }

        #endregion
    }
}
