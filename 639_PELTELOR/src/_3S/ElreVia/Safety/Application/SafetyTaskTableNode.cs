/*
 * Represents one row of the safety task table as a leaf node with three cells: a check flag, a
 * program name and a comment. Each cell value sits in a compare-flag wrapper whose Changed and
 * Inserted flags the renderers read to frame the cell, while LineFlags holds row-level state. The
 * view reads cells through GetValue. Edits come back through SetValue, which writes only when the
 * attached editor allows modification and then notifies the attached TaskTableModel. Because a row
 * has no children, the tree members report an empty, parentless node.
 */
using System;

using _3S.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace _3S.ElreVia.Safety.Application
{
	#region SafetyTaskTableNode

	[TypeGuid("{502B709A-47B4-41cd-8344-62B452F34A74}")]
	[StorageVersion("3.4.4.70")] // ElreVia 3.4.4.70
	public class SafetyTaskTableNode : GenericObject2, ITreeTableNode, ISafetyTableNode, ISafetyTableEntry
	{
		//Though the SafetyTaskTableNode doesn't have its children we have to store an id (unique at tasks)
		private long _lId = 0;

		/// <summary>
		/// Set through Model. When it is null, SetValue still stores edits but raises no change
		/// notification.
		/// </summary>
		TaskTableModel _model = null;
		
		/// <summary>
		/// SetValue consults this editor before writing; with no editor, every edit is ignored.
		/// </summary>
		SafetyTaskEditor _editor = null;
		
		//representation of a table-line
		private BoolWithCompareFlags _bcfChecked = new BoolWithCompareFlags();
		/// <summary>
		/// Program and comment cells. GetColumnValueByIndex maps columns 1 and 2 to these, and the
		/// label renderer reads their flags to draw a colored frame.
		/// </summary>
		private StringWithCompareFlags _scfProgram = new StringWithCompareFlags();
		private StringWithCompareFlags _scfComment = new StringWithCompareFlags();

		//line flags
		private CompareFlags _lineFlags = new CompareFlags();


		public SafetyTaskTableNode()
		{
		}

		/// <summary>
		/// Copies the check flag, program and comment from a task list entry. Id and Model keep
		/// their defaults until they are set separately.
		/// </summary>
		public SafetyTaskTableNode(ISafetyTaskListEntry entry, SafetyTaskEditor editor)
		{
			this.Checked = entry.Checked;
			this.Program = entry.Program;
			this.Comment = entry.Comment;

			_editor = editor;
		}

		public long Id
		{
			get
			{
				return _lId;
			}
			set
			{
				_lId = value;
			}
		}

		public TaskTableModel Model
		{
			get
			{
				return _model;
			}
			set
			{
                _model = value;
			}
		}

		//Fill the interfaces
		//simple properties not storable(because interface)
		public Boolean Checked
		{
			get
			{
				return _bcfChecked.Content;
			}
			set
			{
				_bcfChecked.Content = value;
			}
		}

		public String Program
		{
			get
			{
				return _scfProgram.Content;
			}
			set
			{
				_scfProgram.Content = value;
			}
		}

		public String Comment
		{
			get
			{
				return _scfComment.Content;
			}
			set
			{
				_scfComment.Content = value;
			}
		}

		/// <summary>
		/// Exposes the wrapper itself so callers can set its Changed and Inserted flags. Assigning
		/// a new wrapper replaces the cell, and Checked and OutCommented then read from it.
		/// </summary>
		public BoolWithCompareFlags ScfChecked
		{
			get
			{
				return _bcfChecked;
			}
			set
			{
				_bcfChecked = value;
			}
		}

		public StringWithCompareFlags ScfProgram
		{
			get
			{
				return _scfProgram;
			}
			set
			{
				_scfProgram = value;
			}
		}

		public StringWithCompareFlags ScfComment
		{
			get
			{
				return _scfComment;
			}
			set
			{
				_scfComment = value;
			}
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
		/// Marks all three cells with the same Changed and Inserted values and leaves LineFlags
		/// untouched. ResetAllFlags, by contrast, also clears LineFlags.
		/// </summary>
		public void SetFlags(Boolean bChanged, Boolean bInserted)
		{

			_bcfChecked.Changed = bChanged;
			_bcfChecked.Inserted = bInserted;

			_scfProgram.Changed = bChanged;
			_scfProgram.Inserted = bInserted;

			_scfComment.Changed = bChanged;
			_scfComment.Inserted = bInserted;

		}

		/// <summary>
		/// Clears the row flags and every cell flag, and sets both deleted counts back to 0.
		/// </summary>
		public void ResetAllFlags()
		{
			_lineFlags.Inserted = false;
			_lineFlags.Changed = false;
			_lineFlags.DeletedBefore = 0;
			_lineFlags.DeletedAfter = 0;

			ScfChecked.Changed = false;
			ScfChecked.Inserted = false;
			ScfProgram.Changed = false;
			ScfProgram.Inserted = false;
			ScfComment.Changed = false;
			ScfComment.Inserted = false;
		}


		#region Interface ISafetyTableNode

		//back-reference to Entry
		public ISafetyTableEntry Entry
		{
			get
			{
				return (ISafetyTableEntry)this;
			}
		}

		public SafetyTaskEditor Editor
		{
			get
			{
				return _editor;
			}
			set
			{
				_editor = value;
			}
		}

		/// <summary>
		/// Only columns 1 and 2 have compare strings. Column 0 holds a BoolWithCompareFlags, so
		/// index 0, like any other index, throws ArgumentException.
		/// </summary>
		public StringWithCompareFlags GetColumnValueByIndex(int nIndex)
		{
			switch (nIndex)
			{
				case 1:
					return _scfProgram;

				case 2:
					return _scfComment;

				default:
					throw new ArgumentException("nIndex");
			}
		}

		/// <summary>
		/// Only the program and comment take part in comparison; the check flag is left out.
		/// </summary>
		public StringWithCompareFlags[] GetColumnContentsToCompare()
		{
			StringWithCompareFlags[] sCompareStrings =
				new StringWithCompareFlags[] { _scfProgram, _scfComment };
			return sCompareStrings;
		}

		//the interface getter and setter
		public Boolean OutCommented
		{
			// Shares its cell with Checked: both read and write _bcfChecked.Content.
			get
			{
				return _bcfChecked.Content;
			}
			set
			{
				_bcfChecked.Content = value;
			}
		}

		public String[] GetColumnContents()
		{
			// The check flag is returned as Boolean.ToString text, for example True or False.
			String[] sStrings = new String[] { _bcfChecked.Content.ToString(),
								_scfProgram.Content,
								_scfComment.Content };
			return sStrings;
		}


		#endregion

		#region ITreeTableNode Members

		/// <summary>
		/// Task rows are leaves: no children, no parent, and GetIndex answers -1 for any node.
		/// GetChild and SwapChildren throw NotSupportedException.
		/// </summary>
		public int ChildCount
		{
			get
			{
				int nChildCount = 0;
				return nChildCount;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new NotSupportedException(StringsSafety.InternalErrorOccured);
		}

		public int GetIndex(ITreeTableNode node)
		{
			int nRet = -1;
			return nRet;
		}

		/// <summary>
		/// Column 0 yields a Boolean for the check box renderer, and columns 1 and 2 yield strings.
		/// Any other index yields null rather than throwing.
		/// </summary>
		public Object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return _bcfChecked.Content;

				case 1:
					return _scfProgram.Content;

				case 2:
					return _scfComment.Content;

				default:
					return null;
			}
		}

		public bool HasChildren
		{
			get
			{
				bool bHasChildren = false;
				return bHasChildren;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Only column 0 (the check flag) and column 2 (the comment) report as editable; column
			// 1 returns false.
			bool bEditable = ((nColumnIndex == 0) || (2 == nColumnIndex));
			return bEditable;
		}

		public ITreeTableNode Parent
		{
			get
			{
				ITreeTableNode node = null;
				return node;
			}
		}

		/// <summary>
		/// Edits are dropped silently when no editor is attached or when the editor's
		/// IsObjectToModify returns false.
		/// </summary>
		public void SetValue(int nColumnIndex, Object value)
		{
			//test called from viewer
			if (_editor == null || !_editor.IsObjectToModify())
			{
				//not for non-modifiable-properties
				return;
			}

			// The value must match the cell type: a Boolean for column 0 and a String for columns
			// 1 and 2. A mismatch throws InvalidCastException, and any other column throws
			// ArgumentOutOfRangeException, in both cases before any notification.
			switch (nColumnIndex)
			{
				case 0:
					_bcfChecked.Content = (Boolean)value;
					break;

				case 1:
					_scfProgram.Content = (String)value;
					break;

				case 2:
					_scfComment.Content = (String)value;
					break;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}

			// Notifies the model that this row changed so the view can redraw it.
			if (_model != null)
			{
				_model.RaiseChanged(new TreeTableModelEventArgs(null, 0, this));
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException(StringsSafety.InternalErrorOccured);
		}

		#endregion
	}	//SafetyTaskTableNode

	#endregion
}
