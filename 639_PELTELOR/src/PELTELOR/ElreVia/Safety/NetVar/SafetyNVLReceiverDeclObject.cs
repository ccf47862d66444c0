/*
 * Keeps the list of receiver declarations for a safety network variable list and converts it
 * between three forms. The static Code* methods write it into the safety code tables, and
 * CodeGetDeclarationsFromCode reads it back. GetDeclarationSnippet turns it into a textual
 * declaration block, and GetSearchableTextBlocks turns it into per-cell text blocks for search and
 * replace. Two position maps tie these forms together: GetDeclarationSnippet fills the map of
 * position ids to lines, and GetSearchableTextBlocks fills the map of position ids to lines and
 * columns that GetContentString, Replace and GetPositionText consult. Entry Ids come from a
 * running maximum that InsertEntry increments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.LogicalIO;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	[TypeGuid("{76FD2AC4-6AAC-4817-9338-F34C7F8088CD}")]
	[StorageVersion("3.5.5.0")]
	public class SafetyNVLReceiverDeclObject : GenericObject2, ISafetyNVLReceiverDeclObject
	{
		#region private data members
		/// <summary>
		/// IsEditAllowed reads this owner's meta object, and Replace commits changes through it, so
		/// both expect it to be set.
		/// </summary>
		private IObject _ownerObject = null;

		/// <summary>
		/// Serialized form of the list: the getter copies the entries into a new array, casting
		/// each to the concrete class, and the setter builds a fresh list from the given array, so
		/// neither side shares storage with _entries.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		[DefaultSerialization("NVLEntriesForClipboard")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public SafetyNVLReceiverTableEntry[] Entries
		{
			get
			{
				List<SafetyNVLReceiverTableEntry> retval = new List<SafetyNVLReceiverTableEntry>();

				foreach(ISafetyNVLReceiverTableEntry subEntry in _entries)
				{
					retval.Add((SafetyNVLReceiverTableEntry)subEntry);
				}

				return retval.ToArray();
			}

			set
			{
				_entries = new List<ISafetyNVLReceiverTableEntry>(value);
			}
		}

		/// <summary>
		/// Unlike Entries, this exposes the live list itself, so changes made through it act
		/// directly on this object.
		/// </summary>
		public List<ISafetyNVLReceiverTableEntry> TableEntries
		{
			get{ return _entries; }
			set{ _entries = value; }
		}

		private List<ISafetyNVLReceiverTableEntry> _entries = new List<ISafetyNVLReceiverTableEntry>();

		/// <summary>
		/// Highest entry Id handed out so far; InsertEntry increments it and
		/// CodeGetDeclarationsFromCode resets it from the variable-id table.
		/// </summary>
		[DefaultSerialization("NVLMaximumId")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private long _lMaximumId = 0;

		private int[] _nSelectedLines = new int[0];	
		private int _nFocusedLine = 0;			
		private int _nFocusedColumn = 0;		

		/// <summary>
		/// Maps checker position ids to entry ids; it is set from outside through
		/// CheckerIdToEntryId and read by GetEntryIdFromPositionId.
		/// </summary>
		private Hashtable _checkerIdToEntryId = new Hashtable();
		/// <summary>
		/// Maps the position id of each emitted declaration to its entry index;
		/// GetDeclarationSnippet rebuilds it.
		/// </summary>
		private Dictionary<long, int> _uniqueIdToLineNumber = new Dictionary<long, int>();
		/// <summary>
		/// Maps a search position id to a packed entry index and column; GetSearchableTextBlocks
		/// rebuilds it.
		/// </summary>
		private Dictionary<long, long> _uniqueIdToLineAndColumn = new Dictionary<long, long>();
		#endregion

		#region construction

		public SafetyNVLReceiverDeclObject()
			: base()
		{
		}

		public SafetyNVLReceiverDeclObject(IObject owner)
			: base()
		{
			this.OwnerObject = owner;
		}

		#endregion

		#region ICloneable and overrides

		/// <summary>
		/// Copies the id counter and all three maps into new containers and deep-clones every
		/// entry, while the owner reference is shared; selection and focus start at their defaults
		/// in the copy.
		/// </summary>
		public override object Clone()
		{
			SafetyNVLReceiverDeclObject retval = new SafetyNVLReceiverDeclObject();
			retval._lMaximumId								= this._lMaximumId;
			retval._ownerObject								= this._ownerObject;
			retval._checkerIdToEntryId						= (Hashtable)this._checkerIdToEntryId.Clone();
			retval._uniqueIdToLineAndColumn					= new Dictionary<long, long>(this._uniqueIdToLineAndColumn);
			retval._uniqueIdToLineNumber					= new Dictionary<long, int>(this._uniqueIdToLineNumber);

			foreach (SafetyNVLReceiverTableEntry entry in this._entries)
			{
				retval._entries.Add((SafetyNVLReceiverTableEntry)entry.Clone());
			}
			return retval;
		}
		#endregion

		#region queried data from GUI

		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public int[] SelectedLines
		{
			get{ return _nSelectedLines; }
			set{ _nSelectedLines = value;}
		}
		

		public int FocusedLine
		{
			get{ return _nFocusedLine; }
			set{ _nFocusedLine = value;}
		}
		
		public int FocusedColumn
		{
			get{ return _nFocusedColumn; }
			set{ _nFocusedColumn = value;}
		}
		#endregion

		#region code lines management

		/// <summary>
		/// Writes the strings of each entry in list order: NameInCode and Type go to the safety
		/// string table, while RemoteName and Comment are forced into view-only slots 2i and 2i+1,
		/// so entry 3 uses slots 6 and 7.
		/// </summary>
		internal static void CodeAddNVLReceiverStringsToTable(SafetyStringTableWriter sstw, SafetyViewOnlyStringTableWriter viewOnly, List<ISafetyNVLReceiverTableEntry> entries)
		{
			for (int i = 0; i < entries.Count; ++i)
			{
				sstw.AddString(entries[i].NameInCode, false);
				viewOnly.ForceString(entries[i].RemoteName,			i*2);	
				viewOnly.ForceString(entries[i].Comment,			i*2 + 1);
				sstw.AddString(entries[i].Type);
			}
		}

		/// <summary>
		/// Registers only non-empty initial values, each with its type; an entry with an empty
		/// InitialValue is skipped here and gets a type reference in CodeAddDeclarations instead.
		/// </summary>
		internal static void CodeAddInitialValuesToTable(SafetyValueTableWriter svtw, List<ISafetyNVLReceiverTableEntry> entries)
		{
			for (int i = 0; i < entries.Count; ++i)
			{
				if (String.Empty != entries[i].InitialValue)
				{
					svtw.AddValue(entries[i].InitialValue, entries[i].Type);
				}
			}
		}

		/// <summary>
		/// Builds one declaration per entry, looking up the same NameInCode, Type and InitialValue
		/// strings that the two methods above write into these tables.
		/// </summary>
		internal static void CodeAddDeclarations(SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, SafetyDeclarationTableWriter sdtw, List<ISafetyNVLReceiverTableEntry> entries)
		{
			for (int i = 0; i < entries.Count; ++i)
			{
				Declaration2 decl								= new Declaration2();
				SafetyScope2 ss2								= new SafetyScope2(entries[i].ScopeInSafetyCode);
				// Keeps the base scope from ScopeInSafetyCode but forces the IOIN extension, so an
				// unnamed entry, whose ScopeInSafetyCode is VAR_STATIC, is written as static IOIN,
				// the shape CodeGetDeclarationsFromCode turns back into a hidden entry.
				SafetyScope2 sstCopy							= new SafetyScope2(ss2.BaseScope, ScopeExt2.IOIN);
				decl.Scope										= sstCopy;
				decl.NameStringRef 								= sstw.GetStringRef(entries[i].NameInCode);
				// Without an initial value the declaration points to the type string; otherwise it
				// points to the value entry, and HasValueRef marks the reference as a value id.
				if (String.Empty == entries[i].InitialValue)
				{
					decl.TypeOrInitRef							= sstw.GetStringRef(entries[i].Type);
				}
				else
				{
					decl.TypeOrInitRef							= svtw.GetValueId(entries[i].InitialValue, entries[i].Type);
					decl.HasValueRef = true;
				}
				decl.OutCommented								= entries[i].OutCommented;
				sdtw.AddDeclaration(decl);
			}
		}

		/// <summary>
		/// Appends to _entries rather than clearing it. Global IOIN, IOOUT and constant
		/// declarations are kept, the module-id declaration is consumed, and static IOIN
		/// declarations with a remote name are kept as hidden entries; any other declaration is
		/// dropped. nr counts only kept entries and serves both as the index into the variable-id
		/// table and as the fallback Id.
		/// </summary>
		internal void CodeGetDeclarationsFromCode(SafetyCodeReaderHelper scrHelper, SafetyStringTableReader sstr, SafetyValueTableReader svtr, SafetyDeclarationTableReader sdtr, SafetyVarIdTableReader svir, SafetyViewOnlyStringTableReader viewOnly, out uint logicalModuleId)
		{
			logicalModuleId = 0;

			int nr = 0;
			string stScope, stName, stType, stInitialValue, stComment, stRemoteName;
			bool bOutCommented;
			
			foreach (Declaration2 decl in sdtr.GetDeclarations2())
			{
				scrHelper.CreateNVLReceiverDeclarationEntry(decl, _entries.Count, sstr, viewOnly, svtr, out stScope, out stName, out stType, out stInitialValue, out stComment, out stRemoteName, out bOutCommented);

				SafetyNVLReceiverTableEntry entry				= new SafetyNVLReceiverTableEntry(stScope, stName, stType, stInitialValue, stComment, stRemoteName, bOutCommented);
				SafetyScope2 ss									= new SafetyScope2(stScope);

				if (	ss.BaseScope == ScopeBase2.VAR_GLOBAL && 
					(	ss.ExtScope == ScopeExt2.IOOUT
						|| ss.ExtScope == ScopeExt2.IOIN
						|| ss.ExtScope == ScopeExt2.CONSTANT )
					)
				{	// IOValue or constant, have no visible name in editor
					// The scope is reduced to plain VAR_GLOBAL; the Id comes from the variable-id
					// table at position nr, or is nr itself when the table returns -1.
					entry.Scope									= new SafetyScope2(ScopeBase2.VAR_GLOBAL).ToString();
					int varId									= svir.GetVariableId(nr);
					if(-1 == varId)
						varId									= nr;
					entry.Id									= varId;
					_entries.Add(entry);
					++nr;
					continue;
				}

				// The module-id declaration is not an entry: if its initial value parses as an
				// unsigned integer it becomes logicalModuleId, otherwise the output stays 0, and
				// either way nr is not advanced.
				if(stName.Contains((NVLConstants.GlobalActivateOut + IOConstants.stSTACKN_MODULEID)))
				{
					uint value;
					if(uint.TryParse(stInitialValue, out value))
					{
						logicalModuleId = value;
					}

					continue;
				}

				if (	ss.BaseScope == ScopeBase2.VAR_STATIC
					&& ss.ExtScope == ScopeExt2.IOIN
					&& entry.RemoteName != String.Empty	)
				{	// "dummy" variable of NVLReceiver (see CodeWriteVariableExpression)
					// With an empty name, SetName gives the hidden code name _hiddenvar plus nr,
					// e.g. _hiddenvar4 for nr 4, and the scope is then restored to VAR_GLOBAL.
					entry.SetName(nr, String.Empty);			// make proper nameincode
					entry.Scope									= new SafetyScope2(ScopeBase2.VAR_GLOBAL).ToString();
					int varId									= svir.GetVariableId(nr);
					if (-1 == varId)
						varId									= nr;
					entry.Id									= varId;
					_entries.Add(entry);
					++nr;
				}
			}
			// Set after the loop, so later InsertEntry calls continue from the maximum reported by
			// the table.
			_lMaximumId										= svir.GetMaximumId();
	
		}
		#endregion

		#region entry methods
		public void InsertEntry(int nAtIndex, ISafetyNVLReceiverTableEntry entry)
		{
			// Each insert takes the next Id from the counter, even when the entry already has one;
			// an index below zero or past the end appends instead of throwing.
			entry.Id = ++this._lMaximumId;
			if (nAtIndex < 0 || nAtIndex >= _entries.Count)
				_entries.Add(entry);
			else
				_entries.Insert(nAtIndex, entry);
		}

		public void RemoveEntry(int nAtIndex)
		{
			// Out-of-range indexes are ignored; the counter is not lowered, so the Ids of removed
			// entries are not handed out again.
			if (nAtIndex >= 0 && nAtIndex < _entries.Count)
				_entries.RemoveAt(nAtIndex);
		}

		public void ReplaceEntry(int nAtIndex, ISafetyNVLReceiverTableEntry newEntry)
		{
			// The replacement inherits the Id of the entry it replaces, so position ids built from
			// that Id stay the same; an out-of-range index does nothing.
			if (nAtIndex >= 0 && nAtIndex < _entries.Count)
			{
				newEntry.Id				= _entries[nAtIndex].Id;
				_entries[nAtIndex]		= newEntry;
			}
		}
		#endregion

		public IObject OwnerObject
		{
			get { return _ownerObject; }
			set	{ _ownerObject = value; }
		}

		public string GetPositionText(long nPosition)
		{
			// The checker map is consulted first: -2 yields the implicit-code text, and any other
			// stored value is shown after the line label. Only when that map has no entry does the
			// method fall back to the search map and report line and column; null means neither
			// map knows the position.
			int lineNumber = (int)GetEntryIdFromPositionId(nPosition);

			if (-1 != lineNumber)
			{
				if (-2 == lineNumber)
				{ // declaration wasn't found in the code
					return StringsSafety.ImplicitCode;	
				}
				else
				{
					return StringsSafety.Line + " " + lineNumber.ToString();
				}
			}
			else
			{
				long uniqueId;
				short relativePosition;
				PositionHelper.SplitPosition(nPosition, out uniqueId, out relativePosition);

				int nLine, nColumn;
				UniqueIdToLineAndColumn(uniqueId, out nLine, out nColumn);
				if ((nLine > -1) && (nColumn > -1))
				{ // Table ID
					return StringsSafety.Line + " " + nLine.ToString() + " / " + StringsSafety.Column + " " + nColumn.ToString();
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the text of the cell addressed by the position, or null when the search map
		/// lacks the position or the row no longer exists; an unknown column falls back to Name,
		/// and nPosition and nLength are left unchanged.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long uniqueId;
			short relativePosition;
			PositionHelper.SplitPosition(nPosition, out uniqueId, out relativePosition);

			int nLine, nColumn;
			UniqueIdToLineAndColumn(uniqueId, out nLine, out nColumn);

			if ((nLine > -1) && (nColumn > -1) && !(_entries.Count -1 < nLine))
			{ // Table ID
				switch (nColumn)
				{  // without Entry.Id!
					case (int)ReceiverColumn.Scope:
						return _entries[nLine].Scope;
					case (int)ReceiverColumn.Name:
						return _entries[nLine].Name;
					case (int)ReceiverColumn.RemoteName:
						return _entries[nLine].RemoteName;
					case (int)ReceiverColumn.Type:
						return _entries[nLine].Type;
					case (int)ReceiverColumn.Comment:
						return _entries[nLine].Comment;
					default:
						return _entries[nLine].Name;
				}
			}
			return null;
		}

		public string GetDeclarationSnippet()
		{
			StringBuilder sb = new StringBuilder();
			string stCurrentScope = null;
			_uniqueIdToLineNumber.Clear();
			
			for (int i = 0; i < _entries.Count; ++i)
			{
				ISafetyNVLReceiverTableEntry entry = _entries[i];

				if(entry.Scope != stCurrentScope)
				{
					if(null != stCurrentScope)
						sb.Append("END_VAR\r\n");
				
					stCurrentScope							= new SafetyScope2(entry.Scope).RemoveSafetySpecificScopeExt().ToString();	
					sb.Append(stCurrentScope + "\r\n");

				}

				if (!entry.OutCommented && !SafetyInstances.CheckerService.DeclarationIsUserHidden(entry.ScopeInSafetyCode))
				{ // valid declarations only
					// position id
					long lPositionId = this.OwnerObject.UniqueIdGenerator.GetNext(true);
					sb.Append("\t{p " + lPositionId.ToString() + "}\n");
					if(!_uniqueIdToLineNumber.ContainsKey(lPositionId))
					{
						_uniqueIdToLineNumber[lPositionId]	= i;
					}

					if(new SafetyScope2(entry.Scope).ExtScope == ScopeExt2.CONSTANT)
					{
						sb.Append("{attribute 'const_non_replaced'}");
						sb.Append("\r\n");
					}


					// Variable
					sb.Append("\t" + entry.NameInCode + " : " + entry.Type);

					// initial value
					if (entry.InitialValue != String.Empty && SafetyInstances.CheckerService.DeclarationAllowsInitialValue(entry.Scope, entry.Type))
					{
						sb.Append(" := " + entry.InitialValue);
					}
					// semicolon and comment
					sb.Append("; //" + entry.Comment + "\r\n");
				}
			}

			if(null != stCurrentScope)
				sb.Append("END_VAR\r\n");

			return sb.ToString();
		}

		public string GetImplementationSnippet()
		{
			string retval = string.Empty;
			return retval;
		}

		public Hashtable CheckerIdToEntryId
		{
			get{ return _checkerIdToEntryId; }
			set { _checkerIdToEntryId = value; }
		}

		public long GetEntryIdFromPositionId(long lPositionId)
		{
			if (_checkerIdToEntryId.ContainsKey(lPositionId))
			{
				return ((int)_checkerIdToEntryId[lPositionId]);
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Each position id combines the entry Id with fixed high bits and relative position 0. Sub
		/// input or output scopes map to -2, which GetPositionText shows as implicit code, and
		/// others map to their Id; when two entries yield the same position id, only the first is
		/// kept.
		/// </summary>
		public Hashtable CreateIdsForAllDeclEntries(ISafetyNVLReceiverTableEntry[] allEntries)
		{
			Hashtable retval = new Hashtable();

			for (int nr = 0; nr < allEntries.Length; ++nr)
			{
				long lPositionId = PositionHelper.CombinePosition((uint)allEntries[nr].Id | 0xFFFE00000000, 0);
				if (false == retval.ContainsKey(lPositionId))
				{
					SafetyScope2 ss = new SafetyScope2 (allEntries[nr].Scope);
					if (ss.IsSubInOrOut())
						retval.Add(lPositionId, -2);
					else
						retval.Add(lPositionId, (int)(allEntries[nr].Id));
				}
			}
			return retval;
		}

		public int UniqueIdToLineNumber(long lUniqueId)
		{
			// Returns -1 for ids that the last GetDeclarationSnippet call did not produce.
			if (_uniqueIdToLineNumber.ContainsKey(lUniqueId))
			{
				return _uniqueIdToLineNumber[lUniqueId];
			}
			else
			{
				return -1;
			}
		}

		public void UniqueIdToLineAndColumn(long lUniqueId, out int nLine, out int nColumn)
		{
			// Both outputs stay -1 when the id is unknown; otherwise the stored value is split
			// back into the entry index and the column that GetSearchableTextBlocks packed.
			nLine = -1;
			nColumn = -1;

			if (_uniqueIdToLineAndColumn.ContainsKey(lUniqueId))
			{
				long lLineAndColumn;
				short relativePosition;
				lLineAndColumn = _uniqueIdToLineAndColumn[lUniqueId];
				PositionHelper.SplitPosition(lLineAndColumn, out lLineAndColumn, out relativePosition);
				nLine = (int)lLineAndColumn;
				nColumn = Convert.ToInt32(relativePosition);
			}
		}

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Produces five blocks per entry in the order Scope, Name, RemoteName, Type, Comment.
			// Each position id holds the entry Id in the upper 32 bits and the column number 1 to
			// 5 in the low bits, e.g. Id 7 with Name gives (7 << 32) | 2 = 30064771074. Clearing
			// first drops the ids of removed entries.
			_uniqueIdToLineAndColumn.Clear();
			// 5 elements of type SearchableTextBlock per NVLReceiverTableEntry
			SearchableTextBlock[] retval = new SearchableTextBlock[_entries.Count * 5];

			long lPositionId;

			for (int i = 0; i < _entries.Count; ++i)
			{
//------------------ Scope -----------------------
				lPositionId = ((long)_entries[i].Id << 32) | 0x1;
				retval[i*5] = new SearchableTextBlock();

				retval[i*5].Text = _entries[i].Scope;
				retval[i*5].PositionIds = new long[1];
				retval[i*5].PositionIds[0] = lPositionId;
				_uniqueIdToLineAndColumn[lPositionId] = PositionHelper.CombinePosition(i, (short)ReceiverColumn.Scope);
						
				retval[i*5].PositionOffsets = new int[1];
				retval[i*5].PositionOffsets[0] = 0;
//------------------ Name -----------------------
				lPositionId = ((long)_entries[i].Id << 32) | 0x2;
				retval[i*5 + 1] = new SearchableTextBlock();

				retval[i*5 + 1].Text = _entries[i].Name;
				retval[i*5 + 1].PositionIds = new long[1];
				retval[i*5 + 1].PositionIds[0] = lPositionId;
				_uniqueIdToLineAndColumn[lPositionId] = PositionHelper.CombinePosition(i, (short)ReceiverColumn.Name);

				retval[i*5 + 1].PositionOffsets = new int[1];
				retval[i*5 + 1].PositionOffsets[0] = 0;
//------------------ RemoteName -----------------------
				lPositionId = ((long)_entries[i].Id << 32) | 0x3;
				retval[i*5 + 2] = new SearchableTextBlock();

				retval[i*5 + 2].Text = _entries[i].RemoteName;
				retval[i*5 + 2].PositionIds = new long[1];
				retval[i*5 + 2].PositionIds[0] = lPositionId;
				_uniqueIdToLineAndColumn[lPositionId] = PositionHelper.CombinePosition(i, (short)ReceiverColumn.RemoteName);

				retval[i*5 + 2].PositionOffsets = new int[1];
				retval[i*5 + 2].PositionOffsets[0] = 0;
//------------------ Type -----------------------
				lPositionId = ((long)_entries[i].Id << 32) | 0x4;
				retval[i*5 + 3] = new SearchableTextBlock();

				retval[i*5 + 3].Text = _entries[i].Type;
				retval[i*5 + 3].PositionIds = new long[1];
				retval[i*5 + 3].PositionIds[0] = lPositionId;
				_uniqueIdToLineAndColumn[lPositionId] = PositionHelper.CombinePosition(i, (short)ReceiverColumn.Type);

				retval[i*5 + 3].PositionOffsets = new int[1];
				retval[i*5 + 3].PositionOffsets[0] = 0;
//------------------ Comment -----------------------
				lPositionId = ((long)_entries[i].Id << 32) | 0x5;
				retval[i*5 + 4] = new SearchableTextBlock();

				retval[i*5 + 4].Text = _entries[i].Comment;
				retval[i*5 + 4].PositionIds = new long[1];
				retval[i*5 + 4].PositionIds[0] = lPositionId;
				_uniqueIdToLineAndColumn[lPositionId] = PositionHelper.CombinePosition(i, (short)ReceiverColumn.Comment);

				retval[i*5 + 4].PositionOffsets = new int[1];
				retval[i*5 + 4].PositionOffsets[0] = 0;
			}

			return retval;
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long uniqueId;
			short relativePosition;
			// The edit removes nLength characters at the relative position and then inserts the
			// replacement. The search map is built here when it is empty. Columns rejected by
			// IsEditAllowed throw a SafetyException, and unknown positions are ignored.
			PositionHelper.SplitPosition(nPosition, out uniqueId, out relativePosition);

			if (_uniqueIdToLineAndColumn.Count == 0)
				GetSearchableTextBlocks();

			int nLine, nColumn;
			UniqueIdToLineAndColumn(uniqueId, out nLine, out nColumn);

			if ((nLine > -1) && (nColumn > -1) && !(_entries.Count -1 < nLine))
			{ // Table ID
				if(IsEditAllowed((ReceiverColumn)nColumn))
				{
					ISafetyNVLReceiverTableEntry entry				= _entries[nLine];
					switch (nColumn)
					{  // without Entry.Id!
						case (int)ReceiverColumn.Name:
							string stName							= entry.Name;
							stName									= stName.Remove(relativePosition, nLength);
							stName									= stName.Insert(relativePosition, stReplacement);
							entry.Name								= stName;
							break;
						case (int)ReceiverColumn.Type:
							string stType							= entry.Type;
							stType									= stType.Remove(relativePosition, nLength);
							stType									= stType.Insert(relativePosition, stReplacement);
							entry.Type								= stType;
							break;
						case (int)ReceiverColumn.Comment:
							string stComment							= entry.Comment;
							stComment									= stComment.Remove(relativePosition, nLength);
							stComment									= stComment.Insert(relativePosition, stReplacement);
							entry.Comment								= stComment;
							break;
						case (int)ReceiverColumn.RemoteName:
							string stRemoteName							= entry.RemoteName;
							stRemoteName							= stRemoteName.Remove(relativePosition, nLength);
							stRemoteName							= stRemoteName.Insert(relativePosition, stReplacement);
							entry.RemoteName						= stRemoteName;
							break;
					}
					if(null != _ownerObject && _ownerObject is ISafetyNVLReceiverObject )
					{ // commit change through changing ownerobject, because original wasn't updated by change in this dummy-object
						SafetyNVLReceiverEditor.DoCommitObjectChange((ISafetyNVLReceiverObject)_ownerObject, null);
					}
				}
				else
				{
					throw new SafetyException(StringsSafety.SafetyNVLValueNotReplacable);
				}
			}
		}

		public List<List<string>> DeclarationsForPrinting
		{
			get
			{
				// One header row comes first, then each entry with a 1-based line number;
				// out-commented entries get (* before the number and *) after the comment. Each
				// row goes through MultiLineTableEntry.ConvertTo with 40, which returns a list of
				// rows.
				List<List<string>> retval = new List<List<string>> ();
				List<string> stringparts;

				// Header
				stringparts = new List<string> ();
				stringparts.Add(StringsSafety.DeclHeaderLine);
				stringparts.Add(StringsSafety.DeclHeaderScope);
				stringparts.Add(StringsSafety.DeclHeaderName);
				stringparts.Add(StringsSafety.DeclHeaderRemoteName);
				stringparts.Add(StringsSafety.DeclHeaderType);
				stringparts.Add(StringsSafety.DeclHeaderComment);
				retval.Add (stringparts);

				for (int i = 0; i < _entries.Count; ++i)
				{
					stringparts = new List<string> ();
					string stLine = _entries[i].OutCommented ? "(* " : string.Empty;
					stLine += (i+1).ToString();
					stringparts.Add(stLine);
					stringparts.Add( _entries[i].Scope);
					stringparts.Add(_entries[i].Name);
					stringparts.Add(_entries[i].RemoteName);
					stringparts.Add(_entries[i].Type);

					string stComment = _entries[i].Comment;
					if (_entries[i].OutCommented)
						stComment += " *)";
					stringparts.Add(stComment);

					retval.AddRange(MultiLineTableEntry.ConvertTo(stringparts, 40));

				}
				return retval;
			}
		}

		public bool IsEditAllowed(ReceiverColumn editColumn)
		{
			// Nothing is editable while the owner's parent is online; otherwise only Name and
			// Comment are editable, and OwnerObject must be set.
			if(SafetyNVLHelper.IsParentOnline(_ownerObject.MetaObject.ObjectGuid))
			{
				return false;
			}

			switch(editColumn)
			{
				case ReceiverColumn.Name:
					return true;
				case ReceiverColumn.Comment:
					return true;
			}

			return false;
		}
	}
}
