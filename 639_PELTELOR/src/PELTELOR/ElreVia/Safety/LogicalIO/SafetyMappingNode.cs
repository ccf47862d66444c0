/*
 * One row of the mapping table, wrapping a mapping entry. It holds per-column text copies with
 * compare flags for diff highlighting, a list of child rows, and a flat row index that the model
 * assigns. Displayed values come live from the entry, while the compare copies are taken once in
 * the constructor. User edits in SetValue never change the entry directly. They clone it and send
 * it to the editor, which handles the change from there.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal class SafetyMappingNode : ISafetyMappingTableNode
    {
        #region Members

        private ISafetyLogicalIOMappingEntry3 _entry;
        /// <summary>
        /// The running index from MappingModel, passed to the editor as the table row whenever this
        /// row is edited.
        /// </summary>
        private int _nIndex;
        private List<SafetyMappingNode> _children = new List<SafetyMappingNode>();
        private SafetyMappingPage _editor;

        /// <summary>
        /// These six copies are filled once from the entry in the constructor. Assigning Entry
        /// later does not refresh them.
        /// </summary>
        StringWithCompareFlags _scfVariable = new StringWithCompareFlags();
        StringWithCompareFlags _scfChannel = new StringWithCompareFlags();
        StringWithCompareFlags _scfType = new StringWithCompareFlags();
        StringWithCompareFlags _scfUnit = new StringWithCompareFlags();
        StringWithCompareFlags _scfUserComment = new StringWithCompareFlags();
        StringWithCompareFlags _scfDescription = new StringWithCompareFlags();
        /// <summary>
        /// Row-level compare state, separate from the per-column flags below.
        /// </summary>
        CompareFlags _lineFlags = new CompareFlags();

        #endregion

        #region Methods

        /// <summary>
        /// The entry must implement ISafetyLogicalIOMappingEntry3, or the cast throws.
        /// </summary>
        public SafetyMappingNode(ISafetyLogicalIOMappingEntry entry, int nIndex, SafetyMappingPage editor)
        {
            _entry = (ISafetyLogicalIOMappingEntry3)entry;
            _nIndex = nIndex;
            _editor = editor;

            _scfVariable.Content = _entry.MappingVariable;
            _scfChannel.Content = _entry.MappingChannel;
            _scfType.Content = _entry.MappingType;
            _scfUnit.Content = _entry.MappingUnit;
            _scfUserComment.Content = _entry.MappingUserComment;
            _scfDescription.Content = _entry.MappingComment;
        }

        /// <summary>
        /// Replaces the list instead of clearing it, so a list obtained earlier is left as it was.
        /// </summary>
        public void ClearChildNodes()
        {
            _children = new List<SafetyMappingNode>();
        }

        #endregion
        #region ISafetyMappingTableNode Members

        /// <summary>
        /// Entry and MappingEntry both read and write the same field. A value that does not
        /// implement ISafetyLogicalIOMappingEntry3 throws on assignment.
        /// </summary>
        public ISafetyTableEntry Entry
        {
            get
            {
                return _entry;
            }
            set
            {
                _entry = (ISafetyLogicalIOMappingEntry3)value;
            }
        }

        public ISafetyLogicalIOMappingEntry MappingEntry
        {
            get
            {
                return _entry;
            }
            set
            {
                _entry = (ISafetyLogicalIOMappingEntry3)value;
            }
        }

        /// <summary>
        /// Index order 0 to 5 follows the column order in MappingModel: variable, channel, type,
        /// unit, user comment, description. Any other index throws ArgumentException.
        /// </summary>
        public StringWithCompareFlags GetColumnValueByIndex(int nIndex)
        {
            switch (nIndex)
            {
                case 0:
                    return _scfVariable;
                case 1:
                    return _scfChannel;
                case 2:
                    return _scfType;
                case 3:
                    return _scfUnit;
                case 4:
                    return _scfUserComment;
                case 5:
                    return _scfDescription;
                default:
                    throw new ArgumentException("nIndex");
            }
        }

        /// <summary>
        /// Returns the columns in the same order as GetColumnValueByIndex.
        /// </summary>
        public StringWithCompareFlags[] GetColumnContentsToCompare()
        {
            return new StringWithCompareFlags[] 
            { 
                _scfVariable,_scfChannel,
                _scfType,_scfUnit,
                _scfUserComment,_scfDescription
            };
        }

        #endregion


        #region ITreeTableNode Members

        public int Index
        {
            get { return _nIndex; }
        }

        public void AddChildNode(SafetyMappingNode childEntry)
        {
            _children.Add(childEntry);
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        /// <summary>
        /// Returns the given node's own flat index, not its position among this node's children.
        /// The argument must be a SafetyMappingNode.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return ((SafetyMappingNode)node)._nIndex;
        }

        /// <summary>
        /// Values are read from the current entry, so a replaced Entry shows at once. Unknown
        /// columns yield null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch ((SafetyMappingPage.TableColumnMapping)nColumnIndex)
            {
                case SafetyMappingPage.TableColumnMapping.Var:
                    return _entry.MappingVariable;
                case SafetyMappingPage.TableColumnMapping.Channel:
                    return _entry.MappingChannel;
                case SafetyMappingPage.TableColumnMapping.Type:
                    return _entry.MappingType;
                case SafetyMappingPage.TableColumnMapping.Unit:
                    return _entry.MappingUnit;
                case SafetyMappingPage.TableColumnMapping.UserComment:
                    return _entry.MappingUserComment;
                case SafetyMappingPage.TableColumnMapping.Desc:
                    return _entry.MappingComment;
                default:
                    return null;
            }
        }

        public bool HasChildren
        {
            get { return (_children.Count > 0); }
        }

        /// <summary>
        /// Rows whose type is "struct", in any letter case, are entirely read-only. Other rows
        /// allow editing only the variable (0) and user comment (4) columns.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if ("struct".ToLowerInvariant() == _entry.MappingType.ToLowerInvariant())
            {
                return false;
            }
            else
            {
                return (nColumnIndex == 0 || nColumnIndex == 4);
            }
        }

        /// <summary>
        /// Null even for child rows, because the nodes keep no link back to their root.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (0 == nColumnIndex)
            {
                // Both a null and an empty value end up as string.Empty in the clone.
                SafetyLogicalIOMappingEntry clone = (SafetyLogicalIOMappingEntry)((SafetyLogicalIOMappingEntry)_entry).Clone();
                if (!string.IsNullOrEmpty((string)value))
                {
                    clone.MappingVariable = (string)value;
                }
                else
                {
                    clone.MappingVariable = string.Empty;
                }

                _editor.ReplaceEntry(_nIndex, nColumnIndex, clone, false, false);
            }
            else if (2 == nColumnIndex)
            {
                // The type is first passed through RemoveAdditionFromType. The switch is requested
                // by entry Id only when the result differs from the current type, ignoring letter
                // case.
                string stType = SafetyMappingAuxObject.RemoveAdditionFromType((string)value);
                if (stType.ToLowerInvariant() != _entry.MappingType.ToLowerInvariant())
                {
                    _editor.SwitchChannelType(_entry.Id, stType);
                }
            }
            else if (4 == nColumnIndex)
            {
                // The user comment is stored as given, including null, and no check is made
                // against the current comment.
                SafetyLogicalIOMappingEntry clone = (SafetyLogicalIOMappingEntry)((SafetyLogicalIOMappingEntry)_entry).Clone();
                clone.MappingUserComment = (string)value;

                _editor.ReplaceComment(_nIndex, nColumnIndex, clone, false, false);
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new SafetyException(StringsSafety.InternalErrorOccured);
        }

        public CompareFlags LineFlags
        {
            get
            {
                return _lineFlags;
            }
            set
            {
                _lineFlags = value;
            }
        }

        /// <summary>
        /// Applies the same two flags to all six columns and leaves the row's LineFlags unchanged.
        /// </summary>
        public void SetFlags(bool bChanged, bool bInserted)
        {
            _scfVariable.Changed = bChanged;
            _scfVariable.Inserted = bInserted;

            _scfChannel.Changed = bChanged;
            _scfChannel.Inserted = bInserted;

            _scfType.Changed = bChanged;
            _scfType.Inserted = bInserted;

            _scfUnit.Changed = bChanged;
            _scfUnit.Inserted = bInserted;

            _scfUserComment.Changed = bChanged;
            _scfUserComment.Inserted = bInserted;

            _scfDescription.Changed = bChanged;
            _scfDescription.Inserted = bInserted;
        }

        /// <summary>
        /// Clears the row flags, including both deleted counters, and the flags of all six columns.
        /// </summary>
        public void ResetAllFlags()
        {
            _lineFlags.Inserted = false;
            _lineFlags.Changed = false;
            _lineFlags.DeletedBefore = 0;
            _lineFlags.DeletedAfter = 0;

            _scfVariable.Changed = false;
            _scfVariable.Inserted = false;

            _scfChannel.Changed = false;
            _scfChannel.Inserted = false;

            _scfType.Changed = false;
            _scfType.Inserted = false;

            _scfUnit.Changed = false;
            _scfUnit.Inserted = false;

            _scfUserComment.Changed = false;
            _scfUserComment.Inserted = false;

            _scfDescription.Changed = false;
            _scfDescription.Inserted = false;
        }

        #endregion
    }
}
