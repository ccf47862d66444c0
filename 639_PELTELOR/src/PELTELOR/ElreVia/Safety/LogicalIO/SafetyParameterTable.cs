/*
 * Adapts one logical IO parameter entry into a leaf row of the parameter tree table and renders
 * read-only rows in lighter text. Each node keeps the entry, its index in the entry table and the
 * editor page. Displayed values are read live from the entry, while the compare text is copied
 * into five flagged strings at construction. Edits are not written to the entry directly but are
 * forwarded to the editor by entry Id. The renderer looks up the model node behind a view row to
 * decide its text colour.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
	/// <summary>
	/// This class is the interface for the ParameterTable
	/// </summary>
	internal class SafetyParameterTableNode : ISafetyParameterTableNode
	{
		#region Fields
		//SI3439
		private ISafetyLogicalIOParamEntry _entry = null;
		/// <summary>
		/// Position in the object's full entry list, counting hidden entries; returned by GetIndex.
		/// </summary>
		private int _nIndex = 0;
		private SafetyProtocolParameterPage _editor = null;

		/// <summary>
		/// Compare copies of the five columns in column order 0 to 4; their flags mark cells as
		/// changed or inserted.
		/// </summary>
		private StringWithCompareFlags _scfName = new StringWithCompareFlags();
		private StringWithCompareFlags _scfValue = new StringWithCompareFlags();
		private StringWithCompareFlags _scfSymbValue = new StringWithCompareFlags();
		private StringWithCompareFlags _scfComment = new StringWithCompareFlags();
		private StringWithCompareFlags _scfUnit = new StringWithCompareFlags();

		private CompareFlags _lineFlags = new CompareFlags();

		#endregion
		#region Initialization

		public SafetyParameterTableNode(ISafetyLogicalIOParamEntry entry, //SI3439
										int iIndex,
										SafetyProtocolParameterPage editor)
		{
			_entry = entry;
			_nIndex = iIndex;
			_editor = editor;

			// Snapshot taken once; assigning Entry later does not refresh these copies.
			_scfName.Content = _entry.ParameterName;
			_scfValue.Content = _entry.ParameterValue;
			_scfSymbValue.Content = _entry.ParameterSymbolicValue;
			_scfComment.Content = _entry.ParameterComment;
			_scfUnit.Content = _entry.ParameterUnit;
		}
		#endregion
		#region ISafetyParameterTableNode Members
		public CompareFlags LineFlags
		{
			get { return _lineFlags; }
			set { _lineFlags = value; }
		}
		#endregion
		#region ISafetyTableNode Members

		public ISafetyTableEntry Entry
		{
			//SI3439
			get { return _entry; }
			// Throws InvalidCastException if the value is not the concrete
			// SafetyLogicalIOParamEntry type.
			set { _entry = (SafetyLogicalIOParamEntry)value; }
		}

		public ISafetyLogicalIOParamEntry ParameterEntry
		{
			//SI3439
			get { return _entry; }
			set { _entry = value; }
		}
		#endregion

		#region IDiffTreeNode Members

		public StringWithCompareFlags GetColumnValueByIndex(int nIndex)
		{
			switch (nIndex)
			{
				case 0:
					return _scfName;
				case 1:
					return _scfValue;
				case 2:
					return _scfSymbValue;
				case 3:
					return _scfComment;
				case 4:
					return _scfUnit;
				default:
					throw new ArgumentException("nIndex");
			}
		}

		public StringWithCompareFlags[] GetColumnContentsToCompare()
		{
			return new StringWithCompareFlags[] { _scfName, _scfValue, _scfSymbValue, _scfComment, _scfUnit };
		}
		#endregion
		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Reads the index from the given node, which must be a SafetyParameterTableNode.
			return ((SafetyParameterTableNode)node)._nIndex;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0: return _entry.ParameterName;
				case 1: return _entry.ParameterValue;
				case 2: return _entry.ParameterSymbolicValue;
				case 3: return _entry.ParameterComment;
				case 4: return _entry.ParameterUnit;
				// Any column past 4 shows nothing instead of throwing, unlike
				// GetColumnValueByIndex.
				default: return null;
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Entries with symbolic values are never editable here; otherwise only the value
			// column is.
			if (_entry.ReadOnly) return false; //+SI3439
			if (_entry.SymbolicValues.Count > 0) return false; //+SI3439
			return nColumnIndex == 1;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}


		/// <summary>
		/// The value and symbolic value columns go to the editor by entry Id, and other columns are
		/// ignored. The value must be a string, or the cast throws.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == 1)
			{
				_editor.SetParameterValue(_entry.Id, (string)value);
			}
			if (nColumnIndex == 2)
			{
				_editor.SetSymbolicValue(_entry.Id, (string)value);
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// Nodes have no children, so any swap request is an internal error.
			throw new SafetyException(StringsSafety.InternalErrorOccured);
		}

		#endregion

		#region compare flags

		/// <summary>
		/// Applies the same flags to all five cells and leaves the line flags unchanged.
		/// </summary>
		public void SetFlags(bool bChanged, bool bInserted)
		{
			_scfName.Changed = bChanged;
			_scfName.Inserted = bInserted;
			_scfValue.Changed = bChanged;
			_scfValue.Inserted = bInserted;
			_scfSymbValue.Changed = bChanged;
			_scfSymbValue.Inserted = bInserted;
			_scfComment.Changed = bChanged;
			_scfComment.Inserted = bInserted;
			_scfUnit.Changed = bChanged;
			_scfUnit.Inserted = bInserted;
		}

		/// <summary>
		/// Clears the row-level flags, including both deleted counts, and every cell flag.
		/// </summary>
		public void ResetAllFlags()
		{
			_lineFlags.Inserted = false;
			_lineFlags.Changed = false;
			_lineFlags.DeletedBefore = 0;
			_lineFlags.DeletedAfter = 0;
			_scfName.Changed = false;
			_scfName.Inserted = false;
			_scfValue.Changed = false;
			_scfValue.Inserted = false;
			_scfSymbValue.Changed = false;
			_scfSymbValue.Inserted = false;
			_scfComment.Changed = false;
			_scfComment.Inserted = false;
			_scfUnit.Changed = false;
			_scfUnit.Inserted = false;
		}
		#endregion
	}

	public class ConfigLabelTreeTableViewRenderer : SafetyLabelTreeTableViewRenderer
	{
		internal ConfigLabelTreeTableViewRenderer(int nLastColumn)
			: base(nLastColumn)
		{
		}

		private static bool EntryIsReadOnly(TreeTableViewNode node) //+SI3439
		{
			// A missing view, model node or entry, or a node of another type, counts as writable.
			if (node != null && node.View != null)
			{
				TreeTableView view = node.View;
				ISafetyParameterTableNode entryNode = view.GetModelNode(node) as ISafetyParameterTableNode;
				if (entryNode != null && entryNode.ParameterEntry != null)
				{
					return entryNode.ParameterEntry.ReadOnly;
				}
			}
			return false;
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			if (EntryIsReadOnly(node))
			{
				// light gray text
				return new SolidBrush(System.Windows.Forms.ControlPaint.LightLight(node.View.ForeColor));
			}
			else // default color
				return base.GetForeColorBrush(node, nColumnIndex);
		}
	}
}
