/*
 * Builds and keeps up the tree-table model behind the mapping-types page of a data source editor.
 * The constructor adds four editable columns, but only when it is given an editor. Load rebuilds
 * the root rows from the data source's mapping types: it keeps structured types that never reach
 * an invisible mapping instance, sorts them, and appends an empty row at the end. Nodes call the
 * Raise, Insert and Remove helpers to update the underlying model, and RaiseInserted also records
 * an undo action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal class MappingTypesModel: AbstractTreeTableModel
    {
        /// <summary>
        /// The member order matches the order in which the constructor adds the columns: local
        /// type, create-or-map, mapping name, remote type.
        /// </summary>
        internal enum Column
        {
            LocalName,
            MapCreateType,
            Name,
            RemoteName,
        }
        DataSourceEditor _editor;
        InputAssistantTextBoxTreeTableViewEditor _ttveLocalType;
        InputAssistantTextBoxTreeTableViewEditor _ttveRemoteType;
        private bool _bReadOnly = false;

        internal MappingTypesModel(DataSourceEditor editor)
        {
            _editor = editor;
            if (editor != null)
            {
                _ttveLocalType = new InputAssistantTextBoxTreeTableViewEditor(editor.ProjectHandle, editor.ObjectGuid, true, true);
                _ttveRemoteType = new InputAssistantTextBoxTreeTableViewEditor(editor.ProjectHandle, editor.ObjectGuid, false, true);

                UnderlyingModel.AddColumn(Strings.MappingTypesModel_LocalType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, _ttveLocalType, true);
                UnderlyingModel.AddColumn(Strings.MappingTypesModel_CreateOrMap, HorizontalAlignment.Center, CreateOptionalCreateOrMapRenderer(), MapCreateTypeTreeTableViewEditor.Singleton, true);
                UnderlyingModel.AddColumn(Strings.MappingTypesModel_MappingName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                UnderlyingModel.AddColumn(Strings.MappingTypesModel_RemoteType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, _ttveRemoteType, true);
            }
        }
        
        /// <summary>
        /// The setter reads _editor, so it needs a model built with a non-null editor. It stores
        /// the flag and recolours the view's background: light grey when read-only, white
        /// otherwise.
        /// </summary>
        internal bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set
            {
                _bReadOnly = value;
                if (_bReadOnly)
                {
                    _editor.TreeTableView(DataSourceEditorPageType.MappingTypes).BackColor = Color.FromArgb(240, 240, 240);
                }
                else
                {
                    _editor.TreeTableView(DataSourceEditorPageType.MappingTypes).BackColor = Color.White;
                }
            }
        }

        /// <summary>
        /// This is a text test only, and it is case-sensitive: "ARRAY[1..10] OF INT" passes, but
        /// "array[1..10]" and "ARRAY[5]" do not. A null string throws.
        /// </summary>
        private bool IsArrayType(string stType)
        {
            if (stType.Contains("ARRAY") && stType.Contains("[") && stType.Contains("]") && stType.Contains(".."))
            {
                return true;
            }
            return false;
        }

        private ITreeTableViewRenderer CreateOptionalCreateOrMapRenderer()
        {
            // The create-or-map cell is shown only on structured nodes whose local type name is
            // not an array type; every other row leaves the cell empty.
            return new OptionallyDisplayContentRenderer(new CreateOrMapTTVRenderer(), delegate(ITreeTableNode modelNode, int column)
            {
                bool bIsTypeNode = modelNode is MappingTypesNodeStructured;
                bool bIsArray = modelNode is MappingTypesNodeStructured && IsArrayType((modelNode as MappingTypesNodeStructured).LocalName);
                return bIsTypeNode && !bIsArray;
            });
        }

        /// <summary>
        /// Returns true if the instance carries the Invisible flag. Otherwise, if its type is
        /// structured, it recurses into that type's member mappings; scalar, enumeration or unknown
        /// types give false. checkedTypes caches each structured type's result so that a type
        /// shared by many instances is walked only once per Load.
        /// </summary>
        private bool HasInvisibleChildren(IDataSourceObject dso, IMappingInstanceBase mappingInstance, Hashtable checkedTypes)
        {
          if ((mappingInstance.Flags & EMappingInstanceFlags.Invisible) == EMappingInstanceFlags.Invisible)
            return true;

          bool retVal = false;
          IMappingTypeBase type = dso.Mapping.GetMappingTypeByName(mappingInstance.MappingTypeName);
          if (type is IMappingTypeStructured && !checkedTypes.ContainsKey(mappingInstance.MappingTypeName))
          {
            foreach (IMappingInstanceBase child in (type as IMappingTypeStructured).Mappings.Mappings)
            {
              if (HasInvisibleChildren(dso, child, checkedTypes))
                retVal = true;
            }
            // The result is stored only after all members have been checked, so the cached value
            // covers the whole subtree.
            checkedTypes.Add(type.Name, retVal);
          }
          else if (type is IMappingTypeStructured)
          {
            // This type was already walked earlier in this Load, so the cached answer is reused
            // without recursing again.
            retVal = (bool)checkedTypes[type.Name];
          }
          return retVal;
        }

        internal void Load(IDataSourceObject dso, TreeTableView ttv)
        {
            // The model is cleared first, so when the data source has no mapping types the page
            // ends up empty and has no trailing empty row.
            UnderlyingModel.ClearRootNodes();

            IEnumerable<IMappingTypeBase> mappingTypes = dso.Mapping.MappingTypes;
            Hashtable checkedTypes = new Hashtable();
            if (null != mappingTypes)
            {
                try
                {
                    // EndUpdate sits in the finally block, so the view resumes drawing even when
                    // an unexpected mapping kind throws below.
                    ttv.BeginUpdate();
                    foreach (IMappingTypeBase mid in mappingTypes)
                    {
                        IMappingTypeStructured mist = mid as IMappingTypeStructured;
                        MappingTypesNodeBase mtn = null;
                        if (mist != null)
                        {
                          bool invisible = false;
                          // A structured type gets no row if any of its direct mappings, or any
                          // mapping nested under them, is invisible.
                          foreach (IMappingInstanceBase child in mist.Mappings.Mappings)
                          {
                            if (HasInvisibleChildren(dso, child, checkedTypes))
                              invisible = true;
                          }
                          if (!invisible)
                            mtn = new MappingTypesNodeStructured(_editor, this, mist);
                        }
                        else if (mid is IMappingTypeScalar || mid is IMappingTypeEnumeration)
                        {
                            // Scalar and enumeration types never get a row of their own.
                            continue;
                        }
                        else
                        {
                            throw new InvalidOperationException("Unexpected type of mapping");
                        }
                        if (mtn != null)
                          UnderlyingModel.AddRootNode(mtn);
                    }
                }
                finally
                {
                    ttv.EndUpdate();
                }
                // The empty row is added after sorting, so it always stays last.
                Sort();
                UnderlyingModel.AddRootNode(new MappingTypesNodeEmpty(_editor, this, null));
            }
        }

        internal void RaiseChanged(ITreeTableNode parent, int childIndex, ITreeTableNode node)
        {
            UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, childIndex, node));
        }

        internal void RaiseInserted(ITreeTableNode parent, int childIndex, ITreeTableNode node)
        {
            // Raises the same change event as RaiseChanged, then records an undo action for the
            // inserted node together with a fresh empty node.
            UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, childIndex, node));
            _editor.PerformUndoAction(new AddMappingTypeUndoAction(_editor, node as IMappingTypeNode, new MappingTypesNodeEmpty(_editor, this, null)));
        }

        internal void AddEmptyNode(ITreeTableNode emptyNode)
        {
            UnderlyingModel.AddRootNode(emptyNode);
        }

        internal void RemoveRootNode(ITreeTableNode rootNode)
        {
            UnderlyingModel.RemoveRootNode(rootNode);
        }

        internal void RemoveRootNode(int iIndex)
        {
            UnderlyingModel.RemoveRootNode(iIndex);
        }

        internal void InsertRootNode(int iIndex, ITreeTableNode rootNode)
        {
            UnderlyingModel.InsertRootNode(iIndex, rootNode);
        }

        private class MappingTypesNodeComparer : IComparer
        {
            #region IComparer Members

            /// <summary>
            /// Both arguments must be MappingTypesNodeBase, or the casts throw. Scalar nodes sort
            /// before all others: a scalar against a structured node gives -1, and the reverse
            /// gives +1. Two nodes of the same group are ordered by MappingType.CompareTo.
            /// </summary>
            public int Compare(object x, object y)
            {
                MappingTypesNodeBase mtna = (MappingTypesNodeBase)x;
                MappingTypesNodeBase mtnb = (MappingTypesNodeBase)y;

                MappingTypesNodeScalar mtns_left = mtna as MappingTypesNodeScalar;
                MappingTypesNodeScalar mtns_right = mtnb as MappingTypesNodeScalar;

                if (((mtns_left != null) && (mtns_right == null)))
                {
                    return -1;
                }
                else if (((mtns_right != null) && (mtns_left == null)))
                {
                    return +1;
                }
                return mtna.MappingType.CompareTo(mtnb.MappingType);
            }

            #endregion
        }

        private void Sort()
        {
            // Sorts, starting from Sentinel, with the comparer above; Load calls it before the
            // empty row is appended.
            Sort(Sentinel, false, new MappingTypesNodeComparer());
        }
    }
}
