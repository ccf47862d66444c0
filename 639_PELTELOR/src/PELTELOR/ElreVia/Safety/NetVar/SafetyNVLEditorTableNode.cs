/*
 * Shows one receiver declaration as a row of the editor table and writes edits back through the
 * editor. Each node wraps an ISafetyNVLReceiverTableEntry, a line number and the owning model. The
 * Scf* getters copy the entry's current text into cached StringWithCompareFlags objects, so the
 * changed and inserted flags persist while the text is kept current. SetValue edits a copy of the
 * entry, checks the initial value after scope or type changes, and passes the copy to the model's
 * editor through ReplaceEntry. Online and prepared values are kept only on the node and just raise
 * a model change.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ObjectsUtilities.Components;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	/// <summary>
	/// Leaf row node, stored under the given type GUID; only the entry field carries serialization
	/// attributes.
	/// </summary>
	[TypeGuid("{4C735942-4DCC-48A4-9802-BC0F3BD873A3}")]
	[StorageVersion("3.5.5.0")]
	public class SafetyNVLEditorTableNode : GenericObject2, ITreeTableNode, ISafetyNVLEditorTableNode, ISafetyTableNode
	{
		#region private fields


		/// <summary>
		/// Serialized under the name DeclarationEntry and deep-copied when the node is duplicated;
		/// every column read and write goes through this entry.
		/// </summary>
		[DefaultSerialization("DeclarationEntry")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ISafetyNVLReceiverTableEntry _entry;

		/// <summary>
		/// One higher than the entry index given to the editor: SetValue and SetName both use
		/// _nLineNumber - 1.
		/// </summary>
		private int _nLineNumber;

		/// <summary>
		/// Must be set before SetValue runs, because SetValue reads _model.Editor and raises change
		/// events on it.
		/// </summary>
		private SafetyNVLEditorTableModel _model = null;

		/// <summary>
		/// Cached compare wrappers whose Content is refreshed from _entry on every Scf* get, while
		/// their flags stay on the node.
		/// </summary>
		private StringWithCompareFlags _cmpName = new StringWithCompareFlags();

		private StringWithCompareFlags _cmpComment = new StringWithCompareFlags();

		private StringWithCompareFlags _cmpScope = new StringWithCompareFlags();

		private StringWithCompareFlags _cmpType = new StringWithCompareFlags();

		private StringWithCompareFlags _cmpRemoteName = new StringWithCompareFlags();

		private CompareFlags _lineFlags = new CompareFlags();

		private bool _bForced = false;

		/// <summary>
		/// Shown in the OnlineValue column until a value is assigned through SetValue.
		/// </summary>
		private string _stOnlineValue = "?????";

		private string _stPreparedValue = String.Empty;
		#endregion

		#region constructors

		public SafetyNVLEditorTableNode()
		{
		}

		/// <summary>
		/// Rejects a null entry or model; the parameterless constructor leaves both null until they
		/// are assigned.
		/// </summary>
		public SafetyNVLEditorTableNode(ISafetyNVLReceiverTableEntry entry,
			SafetyNVLEditorTableModel model, int nLineNumber)
		{
			if (entry == null)
				throw new ArgumentNullException("entry");
			if (model == null)
				throw new ArgumentNullException("model");
			_entry = entry;
			_model = model;
			_nLineNumber = nLineNumber;
		}

		#endregion

		#region Properties from ISafetyNVLEditorTableNode and ISafetyTableNode

		public SafetyNVLEditorTableModel Model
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

		/// <summary>
		/// Puts the columns in the order Scope, Name, RemoteName, Type, Comment, which is not the
		/// ReceiverColumn order used by GetValue.
		/// </summary>
		public StringWithCompareFlags[] GetColumnContentsToCompare()
		{
			return new StringWithCompareFlags[]	{
				ScfScope,
				ScfName,
				ScfRemoteName,
				ScfType,
				ScfComment
			};	
		}

		public string OnlineValue
		{
			get
			{
				return _stOnlineValue;
			}
			set
			{
				_stOnlineValue = value;
			}
		}

		public string PreparedValue
		{
			get
			{
				return _stPreparedValue;
			}
			set
			{
				_stPreparedValue = value;
			}
		}

		public bool Forced
		{
			get
			{
				return _bForced;
			}
			set
			{
				_bForced = value;
			}
		}

		public int LineNumber
		{
			get
			{
				return _nLineNumber;
			}
			set
			{
				_nLineNumber = value;
			}
		}

		/// <summary>
		/// Gives all five column wrappers the same two flags; _lineFlags is left unchanged.
		/// </summary>
		public void SetFlags(bool bChanged, bool bInserted)
		{
			_cmpName.Changed = bChanged;
			_cmpName.Inserted = bInserted;
			_cmpComment.Changed = bChanged;
			_cmpComment.Inserted = bInserted;
			_cmpType.Changed = bChanged;
			_cmpType.Inserted = bInserted;
			_cmpScope.Changed = bChanged;
			_cmpScope.Inserted = bInserted;
			_cmpRemoteName.Changed = bChanged;
			_cmpRemoteName.Inserted = bInserted;
		}

		/// <summary>
		/// Clears through the Scf* getters rather than the fields, so each wrapper's Content is
		/// also refreshed from the entry.
		/// </summary>
		public void ResetAllFlags()
		{
			_lineFlags.Inserted = false;
			_lineFlags.Changed = false;
			_lineFlags.DeletedBefore = 0;
			_lineFlags.DeletedAfter = 0;
			ScfName.Changed = false;
			ScfName.Inserted = false;
			ScfComment.Changed = false;
			ScfComment.Inserted = false;
			ScfType.Changed = false;
			ScfType.Inserted = false;
			ScfScope.Changed = false;
			ScfScope.Inserted = false;
			ScfRemoteName.Changed = false;
			ScfRemoteName.Inserted = false;
		}

		/// <summary>
		/// If the scope and type combination allows no initial value, the value is cleared;
		/// otherwise a value that does not suit the type is replaced by the type's default.
		/// </summary>
		private void CheckInitialValue(ISafetyDeclarationTableEntry entry)
		{
			if (false == SafetyInstances.CheckerService.DeclarationAllowsInitialValue(
				entry.Scope, entry.Type))
				entry.InitialValue = String.Empty;
			else
			{
				if (false == CheckIfSuitableValue(entry.InitialValue, entry.Type, false))
					entry.InitialValue = SafetyTypes.GetDefaultValue(entry.Type);
			}
		}

		/// <summary>
		/// For a type that is not a base type, only an empty value passes; for a base type, the
		/// value must be valid for the type's base type according to SafetyValueChecker. The error
		/// box is shown only when bShowErrorBox is true.
		/// </summary>
		public static bool CheckIfSuitableValue(string stValue, string stType, bool bShowErrorBox)
		{
			if (!SafetyTypes.IsBaseType(stType))
			{
				if (String.Empty == stValue)
					return true;
				if (bShowErrorBox)
					APEnvironment.Engine.MessageService.Error(StringsSafety.NoInitValuesForFBs);
				return false;
			}
			SafetyValueChecker checker = new SafetyValueChecker(stValue);
			if (!checker.ValidForTypes.Contains(SafetyTypes.ToBaseType(stType)))
			{
				if (bShowErrorBox)
					APEnvironment.Engine.MessageService.Error(
						String.Format(StringsSafety.WrongInitValueForType, stValue, stType));
				return false;
			}
			return true;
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
		/// The setter replaces the cached wrapper, flags included, and writes its Content into the
		/// entry; the other Scf* properties below follow the same pattern.
		/// </summary>
		public StringWithCompareFlags ScfName
		{
			get
			{
				_cmpName.Content = _entry.Name;
				return _cmpName;
			}
			set
			{
				_cmpName = value;
				_entry.Name = value.Content;
			}
		}

		public StringWithCompareFlags ScfComment
		{
			get
			{
				_cmpComment.Content = _entry.Comment;
				return _cmpComment;
			}
			set
			{
				_cmpComment = value;
				_entry.Comment = value.Content;
			}
		}

		public StringWithCompareFlags ScfType
		{
			get
			{
				_cmpType.Content = _entry.Type;
				return _cmpType;
			}
			set
			{
				_cmpType = value;
				_entry.Type = value.Content;
			}
		}

		public StringWithCompareFlags ScfScope
		{
			get
			{
				_cmpScope.Content = _entry.Scope;
				return _cmpScope;
			}
			set
			{
				_cmpScope = value;
				_entry.Scope = value.Content;
			}
		}

		public StringWithCompareFlags ScfRemoteName
		{
			get
			{
				_cmpRemoteName.Content = _entry.RemoteName;
				return _cmpRemoteName;
			}
			set
			{
				_cmpRemoteName = value;
				_entry.RemoteName = value.Content;
			}
		}

		#endregion

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new NotSupportedException(StringsSafety.InternalErrorOccured);
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// The column index is cast to ReceiverColumn; an index with no matching case returns null.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch ((ReceiverColumn)nColumnIndex)
			{
				case ReceiverColumn.Line:
					return _nLineNumber;
				case ReceiverColumn.Scope:
					return _entry.Scope;
				case ReceiverColumn.Name:
					return _entry.Name;
				case ReceiverColumn.Type:
					return _entry.Type;
				case ReceiverColumn.Comment:
					return _entry.Comment;
				case ReceiverColumn.RemoteName:
					return _entry.RemoteName;
				case ReceiverColumn.OnlineValue:
					return OnlineValue;
				case ReceiverColumn.PreparedValue:
					return PreparedValue;
				default:
					return null;
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Columns 0 and 1 and any index above 7 are read-only.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex > 1 && nColumnIndex <= 7;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			SafetyNVLReceiverEditor editor = _model.Editor as SafetyNVLReceiverEditor;
			// The edit is made on a copy, so _entry is not changed here; the copy reaches the
			// stored data only through ReplaceEntry.
			ISafetyNVLReceiverTableEntry entry = new SafetyNVLReceiverTableEntry(
				_entry.Scope,
				_entry.Name,
				_entry.Type,
				_entry.InitialValue,
				_entry.Comment,
				_entry.RemoteName, _entry.OutCommented);

			switch ((ReceiverColumn)nColumnIndex)
			{
				case ReceiverColumn.Line:
					throw new SafetyException(StringsSafety.InternalErrorOccured);
				case ReceiverColumn.Scope:
					// A new scope or type can make the current initial value invalid, so it is
					// checked again on the copy.
					entry.Scope = (string)value;
					CheckInitialValue(entry);
					break;
				case ReceiverColumn.Name:
					// Gets the entry index as well as the new name.
					entry.SetName(_nLineNumber - 1, (string)value);
					break;
				case ReceiverColumn.Type:
					entry.Type = (string)value;
					CheckInitialValue(entry);
					break;
				case ReceiverColumn.Comment:
					entry.Comment = (string)value;
					break;
				case ReceiverColumn.RemoteName:
					entry.RemoteName = (string)value;
					break;
				// Online and prepared values bypass the editor: they are stored on the node, a
				// change event is raised, and the method returns before ReplaceEntry.
				case ReceiverColumn.OnlineValue:			
					OnlineValue = (string)value;
					_model.RaiseChanged(new TreeTableModelEventArgs(null, 0, this));
					return;
				case ReceiverColumn.PreparedValue:					
					PreparedValue = (string)value;
					_model.RaiseChanged(new TreeTableModelEventArgs(null, 0, this));
					
					return;
				default:					
					break;
			}			
			editor.ReplaceEntry(_nLineNumber - 1, entry, false, false);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException(StringsSafety.InternalErrorOccured);
		}

		/// <summary>
		/// Returns the cached wrappers without refreshing Content from the entry, unlike the Scf*
		/// getters. Line and value columns throw.
		/// </summary>
		public StringWithCompareFlags GetColumnValueByIndex(int nIndex)
		{
			switch ((ReceiverColumn)nIndex)
			{
				case ReceiverColumn.Name:
					return _cmpName;
				case ReceiverColumn.Comment:
					return _cmpComment;
				case ReceiverColumn.Scope:
					return _cmpScope;
				case ReceiverColumn.Type:
					return _cmpType;
				case ReceiverColumn.RemoteName:
					return _cmpRemoteName;
				default:
					throw new ArgumentException(StringsSafety.InternalErrorOccured);
			}
		}
		#endregion

		#region Implementation of ISafetyDeclarationTableNode
		public ISafetyNVLReceiverTableEntry DeclarationEntry
		{
			get
			{
				return _entry;
			}
			// Replaces the wrapped entry; the compare wrappers pick up its text on their next Scf*
			// get.
			set
			{
				_entry = value;
			}
		}

		#endregion

		#region Implementation of ISafetyTableNode
		public ISafetyTableEntry Entry
		{
			get
			{
				return _entry;
			}
		}
		#endregion
	}
}
