using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety.VarDecl
{
    /// <summary>
    /// Container for safety variable declarations.
    /// </summary>
    [StorageVersion("3.4.4.70")]
    [TypeGuid("{DC15B5D9-C1AA-43bd-80F8-D39A11045849}")]
    public class SafetyVarDeclObject : GenericObject2, ISafetyVarDeclObject, ILanguageModelSnippetProvider, IFindReplace
    {
        #region private members

        private IObject _ownerObject;
        private List<ISafetyDeclarationTableEntry> _entries = new List<ISafetyDeclarationTableEntry>();
        /// <summary>
        /// Component entries. This list is usually empty. Component entries are not serialized.
        /// </summary>
        private List<ISafetyDeclarationTableEntry> _compoEntries = new List<ISafetyDeclarationTableEntry>();
        [DefaultSerialization("MaximumId")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private long _lMaximumId = 0;
        private int[] _nSelectedLines = new int[0];
        private int _nFocusedLine = 0;
        private int _nFocusedColumn = 0;

        //the following dictionaries store information needed for the find/replace mechanism
        private Hashtable _checkerIdToEntryId = new Hashtable(); //used to determine the variable entry id from the id send back by Checker (equals position id of Checker)
        private Dictionary<long, int> _uniqueIdToLineNumber = new Dictionary<long, int>(); //maps unique id to line number, to be able to answer to GetPositionText()
        private Dictionary<long, long> _uniqueIdToLineAndColumn = new Dictionary<long, long>(); //same as above, but returns both line and column

        #endregion //private members

        #region construction

        /// <summary>
        /// Construct an empty safety variable declaration container.
        /// </summary>
        public SafetyVarDeclObject()
        {
        }

        /// <summary>
        /// Construct an empty safety variable declaration container.
        /// </summary>
        /// <param name="owner">Owning object.</param>
        public SafetyVarDeclObject(IObject owner)
        {
            this.OwnerObject = owner;
        }

        #endregion //construction

        #region IGenericObject Members

        public override object Clone()
        {
            SafetyVarDeclObject sdt = new SafetyVarDeclObject();
            sdt._lMaximumId = _lMaximumId;
            sdt._ownerObject = _ownerObject;
            // The lookup maps are copied, not shared, so a search on the clone does not disturb
            // the original.
            sdt._checkerIdToEntryId = (Hashtable)_checkerIdToEntryId.Clone();
            sdt._uniqueIdToLineAndColumn = new Dictionary<long, long>(_uniqueIdToLineAndColumn);
            sdt._uniqueIdToLineNumber = new Dictionary<long, int>(_uniqueIdToLineNumber);

            foreach (object entry in _entries)
            {
                if (entry is SafetyDeclarationTableEntry)
                {
                    SafetyDeclarationTableEntry de = (SafetyDeclarationTableEntry)entry;
                    sdt._entries.Add((ISafetyDeclarationTableEntry)de.Clone());
                }
                else if (entry is ICloneable && entry is ISafetyDeclarationTableEntry)
                {
                    sdt._entries.Add((ISafetyDeclarationTableEntry)((ICloneable)entry).Clone());
                }
                else
                {
                    // Entries that cannot be cloned are dropped from the copy; this is only
                    // flagged in debug builds.
                    Debug.Assert(false);
                }
            }

            foreach (object entry in _compoEntries)
            {
                if (entry is SafetyDeclarationTableEntry)
                {
                    SafetyDeclarationTableEntry de = (SafetyDeclarationTableEntry)entry;
                    sdt._compoEntries.Add((ISafetyDeclarationTableEntry)de.Clone());
                }
                else if (entry is ICloneable && entry is ISafetyDeclarationTableEntry)
                {
                    sdt._compoEntries.Add((ISafetyDeclarationTableEntry)((ICloneable)entry).Clone());
                }
                else
                {
                    Debug.Assert(false);
                }
            }

            return sdt;
        }

        #endregion //IGenericObject Members

        #region ISafetyVarDeclObject Members

        /// <summary>
        /// Table entries.
        /// </summary>
        [DefaultSerialization("EntriesForClipboard")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.4.4.70")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public SafetyDeclarationTableEntry[] Entries
        {
            get
            {
                List<SafetyDeclarationTableEntry> entries = new List<SafetyDeclarationTableEntry>();

                foreach (ISafetyDeclarationTableEntry entry in _entries)
                {
                    entries.Add((SafetyDeclarationTableEntry)entry);
                }
                SafetyDeclarationTableEntry[] myArray;
                myArray = entries.ToArray();
                return myArray;
            }
            set
            {
                // The setter copies the array into a new list. The getter casts each entry to the
                // concrete class and throws if an entry is another implementation.
                this._entries = new List<ISafetyDeclarationTableEntry>(value);
            }
        }

        /// <summary>
        /// Table entries.
        /// </summary>
        public List<ISafetyDeclarationTableEntry> TableEntries
        {
            get
            {
                // Returns the live list, so callers change this object's entries directly.
                return _entries;
            }
            set
            {
                _entries = value;
            }
        }

        /// <summary>
        /// Component entries. This list is usually empty. Component entries are not serialized.
        /// </summary>
        public List<ISafetyDeclarationTableEntry> CompoEntries
        {
            get
            {
                return _compoEntries;
            }
        }

        #endregion //ISafetyVarDeclObject

        #region API methods (coding related)

        /// <summary>
        /// Let the string table writer add strings of declaration table entries.
        /// </summary>
        /// <param name="sstw">Initial value of the <see cref="SafetyStringTableWriter"/> 
        /// that is used to create the string table.</param>
        /// <param name="entries">List of table entries.</param>
        /// <param name="bCanBeComponent">If set to true, names will be coded in way that they can
        /// be accessed as SubElements. Otherwise names wont allow access as SupElements.</param>
        internal static void CodeAddStringsToTable(SafetyStringTableWriter sstw, 
            List<ISafetyDeclarationTableEntry> entries, bool bCanBeComponent)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                sstw.AddString(entries[i].Name, bCanBeComponent);
                sstw.AddString(entries[i].Comment);
                sstw.AddString(entries[i].Type);
            }
        }

        /// <summary>
        /// Special variant for NVLSender interfaces, uses the viewOnly writer for comments.
        /// </summary>
        internal static void CodeAddNVLSenderStringsToTable(SafetyStringTableWriter sstw, 
            SafetyStringTableWriter viewOnly, List<ISafetyDeclarationTableEntry> entries, bool bCanBeComponent)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                //IL02892: Name, comment and type are strings and have to be added as PLC_PRG.name/PLC_PRG.comment/PLC_PRG.type in the CCC 
                //      - comments need a string ref as CCC2 is compiled with full information
                //      - ie they need to be added to the StringWriter and not only to the viewOnly
                sstw.AddString(entries[i].Name, bCanBeComponent); 
                // Comments go to the view-only table, which per the parameter doc must be filled
                // last.
                viewOnly.AddString(entries[i].Comment);
                sstw.AddString(entries[i].Type);
                
            }
        }

        /// <summary>
        /// Let the value table writer add initial values of declaration table entries.
        /// </summary>
        /// <param name="svtw">Initial value of the <see cref="SafetyValueTableWriter"/>
        /// that is used to create the value table.</param>
        /// <param name="entries">List of table entries.</param>
        internal static void CodeAddInitialValuesToTable(SafetyValueTableWriter svtw,
            List<ISafetyDeclarationTableEntry> entries)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                // Only entries with a value are added, matching the empty check in
                // CodeAddDeclarations; both must agree so the value ids exist.
                if (string.Empty != entries[i].InitialValue)
                {
                    svtw.AddValue(entries[i].InitialValue, entries[i].Type);
                }
            }
        }

        /// <summary>
        /// Create declarations for coding using string and value reader.
        /// </summary>
        /// <param name="sstw">String table writer already filled with all used strings.</param>
        /// <param name="svtw">Value table writer already filled with all used values.</param>
        /// <param name="sdtw">Initial value of the <see cref="SafetyDeclarationTableWriter"/> that is
        /// used to create the declarations.</param>
        /// <param name="entries">List of table entries.</param>
        internal static void CodeAddDeclarations(SafetyStringTableWriter sstw, SafetyValueTableWriter svtw,
            SafetyDeclarationTableWriter sdtw, List<ISafetyDeclarationTableEntry> entries)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                Declaration2 decl = new Declaration2();
                decl.Scope = new SafetyScope2(entries[i].Scope);
                // The name ref is requested with the component flag true, so the strings must have
                // been added earlier with a matching flag, or the lookup will not find them.
                decl.NameStringRef = sstw.GetStringRef(entries[i].Name, true);
                decl.CommentStringRef = sstw.GetStringRef(entries[i].Comment, false);

                // An empty initial value codes the type string. Otherwise the value id is coded
                // and HasValueRef marks how TypeOrInitRef must be read.
                if (string.Empty == entries[i].InitialValue)
                {
                    decl.TypeOrInitRef = sstw.GetStringRef(entries[i].Type);
                }
                else
                {
                    decl.TypeOrInitRef = svtw.GetValueId(entries[i].InitialValue, entries[i].Type);
                    decl.HasValueRef = true;
                }
                decl.OutCommented = entries[i].OutCommented;

                sdtw.AddDeclaration(decl);
            }
        }

        /// <summary>
        /// Create declarations for coding using string and value reader.
        /// </summary>
        /// <param name="sstw">String table writer already filled with all used strings.</param>
        /// <param name="viewOnly">Additional string table writer already filled with all used strings, for strings that are not compiled.
        /// Has to be filled as a last step!</param>
        /// <param name="svtw">Value table writer already filled with all used values.</param>
        /// <param name="sdtw">Initial value of the <see cref="SafetyDeclarationTableWriter"/> that is
        /// used to create the declarations.</param>
        /// <param name="entries">List of table entries.</param>
        internal static void CodeAddNVLSenderDeclarations(SafetyStringTableWriter sstw, SafetyStringTableWriter viewOnly, SafetyValueTableWriter svtw,
            SafetyDeclarationTableWriter sdtw, List<ISafetyDeclarationTableEntry> entries)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                Declaration2 decl = new Declaration2();

                //CCC1 uses unqualified names for output NVL interface variables, CCC2 uses PLC_PRG.<name>
                //change scope information for non-constant global variables -> should never occur anyways
                SafetyScope2 tempScope = new SafetyScope2(entries[i].Scope);
                // Writable globals in a sender are coded as output component scope with IO out, so
                // names resolve as qualified names.
                if (tempScope.BaseScope == ScopeBase2.VAR_GLOBAL && tempScope.ExtScope != ScopeExt2.CONSTANT) tempScope = new SafetyScope2(ScopeBase2.VAR_GLOBAL_outcmp, ScopeExt2.IOOUT);
                decl.Scope = tempScope;
                //IL02892: Use normal string writer, ie add the names as PLC_PRG.<name> to the string writer
                decl.NameStringRef = sstw.GetStringRef(entries[i].Name);

                //IL02892 & IL02537: these variables contain a comment which is user input -> use viewOnly string writer 
                decl.CommentStringRef = viewOnly.GetStringRef(entries[i].Comment);

                //VAR_GLOBAL vars -> PLC_PRG.<name> as datatype
                if (string.Empty == entries[i].InitialValue)
                {
                    decl.TypeOrInitRef = sstw.GetStringRef(entries[i].Type);
                }
                else
                {
                    decl.TypeOrInitRef = svtw.GetValueId(entries[i].InitialValue, entries[i].Type);
                    decl.HasValueRef = true;
                }
                decl.OutCommented = entries[i].OutCommented;

                sdtw.AddDeclaration(decl);
            }
        }

        /// <summary>
        /// Interpret code, create entries using given readers (coded from code) and store them.
        /// </summary>
        /// <param name="scrHelper">Safety code reader helper.</param>
        /// <param name="sstr">String table reader.</param>
        /// <param name="svtr">Value table reader.</param>
        /// <param name="sdtr">Declaration table reader.</param>
        /// <param name="svir">Variable-Id table reader.</param>
        internal void CodeGetDeclarationsFromCode(SafetyCodeReaderHelper scrHelper, SafetyStringTableReader sstr, 
            SafetyValueTableReader svtr, SafetyDeclarationTableReader sdtr, SafetyVarIdTableReader svir)
        {
            int iRunner = 0;
            foreach (Declaration2 decl in sdtr.GetDeclarations2())
            {
                string stScope, stName, stInitVal, stComment, stType;
                bool   bOutCommented;
                scrHelper.CreateDeclarationEntry2(decl, sstr, svtr, out stScope, out stName,
                    out stInitVal, out stComment, out stType, out bOutCommented);

                ISafetyDeclarationTableEntry entry = new SafetyDeclarationTableEntry(stScope, stName,
                    stInitVal, stComment, stType, bOutCommented);

                SafetyScope2 sc = new SafetyScope2(stScope);
                // Function block components go to the separate list with id 0, and they are not
                // given the maximum-id treatment that other entries receive.
                if (sc.IsSubInOrOut()) //if this is a component of a function block (as opposed to a global variable list), add it to a separate list
                   
                {
                    entry.Id = 0;

                    _compoEntries.Add(entry);
                }
                else
                {
                    // iRunner counts every declaration, components included, so the variable-id
                    // table is indexed by position in the coded declaration list.
                    int nId = svir.GetVariableId(iRunner);
                    if (-1 == nId)
                    {
                        // -1 means there is no id table, so the running index is used as the id.
                        nId = iRunner;//maybe reader is in backward compatibility mode (no variable id list found).
                    }
                    entry.Id = nId;//take care that always unique.

                    _entries.Add(entry);
                }

                iRunner++;
            }
            // Restoring the maximum id keeps InsertEntry from reusing ids of entries that were
            // read in.
            _lMaximumId = svir.GetMaximumId();
        }

        internal void CodeGetNetVarDeclarationsFromCode(SafetyCodeReaderHelper scrHelper, SafetyStringTableReader sstr,
            SafetyStringTableReader viewOnly, SafetyValueTableReader svtr, SafetyDeclarationTableReader sdtr, SafetyVarIdTableReader svir)
        {
            int iRunner = 0;
            
            foreach (Declaration2 decl in sdtr.GetDeclarations2())
            {
                string stScope, stName, stInitVal, stComment, stType;
                bool bOutCommented;
                 
                scrHelper.CreateNVLSenderDeclarationEntry(decl, sstr, viewOnly, svtr, out stScope, out stName,
                    out stInitVal, out stComment, out stType, out bOutCommented);

                ISafetyDeclarationTableEntry entry = new SafetyDeclarationTableEntry(stScope, stName,
                    stInitVal, stComment, stType, bOutCommented);

                SafetyScope2 sc = new SafetyScope2(stScope);
                // Only global IO and constant declarations are taken over; the others are skipped,
                // and then iRunner does not advance either.
                if (sc.BaseScope == ScopeBase2.VAR_GLOBAL && (sc.ExtScope == ScopeExt2.IOOUT || sc.ExtScope == ScopeExt2.IOIN || sc.ExtScope == ScopeExt2.CONSTANT))
                {
                    if (sc.ExtScope == ScopeExt2.IOOUT || sc.ExtScope == ScopeExt2.IOIN)
                    {
                        //CCC1 uses unqualified names for output entries, meaning the user entered fully qualified names in the table
                        //this needs to be undone when the code is read, else declarations are printed multiple times
                        //for constant variables, we have to keep ":= " as well, because again, everything in the string writer is properly qualified
                        entry.Scope = new SafetyScope2(ScopeBase2.VAR_GLOBAL).ToString();
                    }

                    int nId = svir.GetVariableId(iRunner);
                    if (-1 == nId)
                    {
                        nId = iRunner;//maybe reader is in backward compatibility mode (no variable id list found).
                    }
                    entry.Id = nId;//take care that always unique.

                    _entries.Add(entry);
                    // The counter advances only for kept entries, matching the writer's id list,
                    // which only holds those.
                    iRunner++;
                }
            }
            _lMaximumId = svir.GetMaximumId();
        }
        #endregion //API methods (coding related)

        #region methods

        /// <summary>
        /// Insert a variable declaration entry at specified position.
        /// </summary>
        /// <param name="nAtIndex">Position of entry, -1 or list size means "add at end".</param>
        public void InsertEntry(int nAtIndex, ISafetyDeclarationTableEntry entry)
        {
            // Ids come from the running maximum, so they stay unique and are never reused after a
            // removal.
            entry.Id = ++_lMaximumId;

            // A negative index or one past the end appends.
            if (nAtIndex < 0 || (nAtIndex >= _entries.Count))
            {
                _entries.Add(entry);
            }
            else
            {
                _entries.Insert(nAtIndex, entry);
            }
        }

        /// <summary>
        /// Remove a declaration entry at specified position.
        /// </summary>
        /// <param name="nAtIndex">Position of entry</param>
        public void RemoveEntry(int nAtIndex)
        {
            // Out-of-range indexes are ignored silently.
            if (nAtIndex >= 0 && nAtIndex < _entries.Count)
            {
                _entries.RemoveAt(nAtIndex);
            }
        }

        public void ReplaceEntry(int nAtIndex, ISafetyDeclarationTableEntry newEntry)
        {
            if (nAtIndex >= 0 && nAtIndex < _entries.Count)
            {
                // The replacement keeps the old id, so position ids and checker maps stay valid.
                newEntry.Id = _entries[nAtIndex].Id;
                _entries[nAtIndex] = newEntry;
            }
        }

        #endregion //methods

        #region Members not coded

        /// <summary>
        /// Object that owns this variable declaration list (POU or DTU)
        /// </summary>
        public IObject OwnerObject
        {
            get
            {
                return _ownerObject;
            }
            set
            {
                _ownerObject = value;
            }
        }

        /// <summary>
        /// Last selected lines as an indicator for the table user interface.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public int[] SelectedLines
        {
            get
            {
                return _nSelectedLines;
            }
            set
            {
                _nSelectedLines = value;
            }
        }

        /// <summary>
        /// Last focused item within last selected lines as an indicator for the table user interface.
        /// </summary>
        public int FocusedLine
        {
            get
            {
                return _nFocusedLine;
            }
            set
            {
                _nFocusedLine = value;
            }
        }

        /// <summary>
        /// Last focused line within last selected item as an indicator for the table user interface (instead of FocusedLine)
        /// </summary>
        public int FocusedColumn
        {
            get
            {
                return _nFocusedColumn;
            }
            set
            {
                _nFocusedColumn = value;
            }
        }

        #endregion //Members not coded

        #region LanguageModel support

        /// <summary>
        /// returns the variable declarations snippet for the language model
        /// </summary>
        public string GetDeclarationSnippet()
        {
            // Produces IEC-style VAR blocks. A new block opens whenever the raw scope string
            // changes, so interleaved scopes yield several blocks of the same kind.
            StringBuilder sb = new StringBuilder();
            string scopeCurr = null;

            _uniqueIdToLineNumber.Clear();

            for (int i=0; i<_entries.Count; i++)
            {
                ISafetyDeclarationTableEntry entry = _entries[i];

				//scope open
                if (entry.Scope != scopeCurr)
                {
                    //end of previous scope
                    if (scopeCurr != null)
                    {
                        sb.Append("END_VAR\r\n");
                    }

                    // scopeCurr holds the reduced scope text, while the comparison above uses the
                    // raw entry.Scope. Whenever the two differ, every entry opens a new block.
                    scopeCurr = new SafetyScope2(entry.Scope).RemoveSafetySpecificScopeExt().ToString();
                    sb.Append(scopeCurr + "\r\n");
                }

                // Commented-out and user-hidden declarations keep the scope block but emit no
                // line, so they get no id.
                if (entry.OutCommented == false && !SafetyInstances.CheckerService.DeclarationIsUserHidden(entry.Scope))
                {
                    long newid = OwnerObject.UniqueIdGenerator.GetNext(true);
                    sb.Append("\t{p " + newid.ToString() + "}\n");
                    
                    // Only the first row for an id is kept.
                    if (!_uniqueIdToLineNumber.ContainsKey(newid)) _uniqueIdToLineNumber[newid] = i;
                    // Persisted on each entry, because this object is recreated and would lose the
                    // map otherwise.
                    SaveLineNumberDictToPOUObject();

                    //CONSTANT
                    if (new SafetyScope2(entry.Scope).ExtScope == ScopeExt2.CONSTANT)
                    {
                        sb.Append("{attribute 'const_non_replaced'}");
                        sb.Append("\r\n");
                    }
                    //declarations
                    sb.Append("\t" + entry.Name + " : " + entry.Type);
                    // An initial value is only emitted where the checker allows one for this scope
                    // and type. Otherwise the value is silently left out of the snippet.
                    if (entry.InitialValue != string.Empty && SafetyInstances.CheckerService.DeclarationAllowsInitialValue(entry.Scope, entry.Type))
                    {
                        sb.Append(" := " + entry.InitialValue);
                    }
                    sb.Append("; //" + entry.Comment + "\r\n");
                }
            }

            //close the last scope
            if (scopeCurr != null)
            {
                sb.Append("END_VAR\r\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns always an empty implementation snippet
        /// </summary>
        public string GetImplementationSnippet()
        {
            string result = String.Empty;

            return result;
        }

        /// <summary>
        /// stores the ids returned by Checker for each entry (needed to figure out what was the line number when the
        /// Checker message came in
        /// </summary>
        public Hashtable CheckerIdToEntryId
        {
            get
            {
                return _checkerIdToEntryId;
            }
            set
            {
                _checkerIdToEntryId = value;
            }
        }

        public long GetEntryIdFromPositionId(long lPositionId)
        {
            if (_checkerIdToEntryId.ContainsKey(lPositionId))
                return (int)_checkerIdToEntryId[lPositionId];
            else
                return -1;
        }

        public Hashtable CreateIdsForAllDeclEntries(ISafetyDeclarationTableEntry[] allEntries)
        {
            Hashtable result = new Hashtable();
            for (int i = 0; i < allEntries.Length; i++)
            {
                // Builds a position id from the entry id with the upper 16 bits of the high half
                // set, so these ids differ from the "Id << 32 | column" ids made in
                // GetSearchableTextBlocks. The id is cast to uint first, so only its low 32 bits
                // are kept. Only the first entry for a given position id is kept; later duplicates
                // are skipped.
                long positionid = PositionHelper.CombinePosition((uint)allEntries[i].Id | 0x0000FFFF00000000L, 0);
                if (!result.ContainsKey(positionid))
                {
                    // Components get -2 instead of an id, because they never appear as a line in
                    // error messages.
                    if (new SafetyScope2(allEntries[i].Scope).IsSubInOrOut())
                        result.Add(positionid, -2); //components do not have any line number information -> they can never appear in error message
                    else
                        result.Add(positionid, (int)allEntries[i].Id);
                }
            }
            return result; 
        }

        /// <summary>
        /// Based on unique Checker ids, get line number of variable declaration (for error details)
        /// </summary>
        public int UniqueIdToLineNumber(long lUniqueId)
        {
            if (_uniqueIdToLineNumber.ContainsKey(lUniqueId)) return _uniqueIdToLineNumber[lUniqueId];
            else return -1;
        }

        public void UniqueIdToLineAndColumn(long lUniqueId, out int nLine, out int nColumn)
        {
            nLine = -1;
            nColumn = -1;

            if (_uniqueIdToLineAndColumn.ContainsKey(lUniqueId))
            {
                long position;
                short ncolumnshort;
                PositionHelper.SplitPosition(_uniqueIdToLineAndColumn[lUniqueId], out position, out ncolumnshort);
                nLine = (int)position;
                nColumn = ncolumnshort;
            }
        }

        /// <summary>
        /// Saves the unique id/line number dictionary in the POU object, because the VarDeclObject is recreated every time and all data in it will be lost.
        /// </summary>
        private void SaveLineNumberDictToPOUObject()
        {
            Hashtable htable = new Hashtable();
            foreach (var kvp in _uniqueIdToLineNumber)
            {
                htable.Add(kvp.Key, kvp.Value);
            }
            // Only POU owners keep the map; GVL and NVL owners do not store it.
            if (_ownerObject is POU.AbstractSafetyPOUObject)
            {
                ((POU.AbstractSafetyPOUObject)_ownerObject).UniqueIdToLineNumber = htable;
            }
        }

        /// <summary>
        /// Restores the unique id/line number dictionary from the POU object
        /// </summary>
        public void ReadLineNumberDictFromPOUObject()
        {
            _uniqueIdToLineNumber = new Dictionary<long,int>();
            // Assumes the owner is an AbstractSafetyPOUObject. Any other owner makes the cast
            // throw.
            foreach (DictionaryEntry entry in ((POU.AbstractSafetyPOUObject)_ownerObject).UniqueIdToLineNumber)
            {
                _uniqueIdToLineNumber.Add((long)entry.Key, (int)entry.Value);
            }
        }

        #endregion // LanguageModel support

        #region IFindReplace Members

        public string GetPositionText(long nPosition)
        {
            // First tries the checker position table. -2 marks component entries, which have no
            // line of their own; other hits show the stored entry id as the line.
            int entryid = (int)GetEntryIdFromPositionId(nPosition);
            if (-1 != entryid)
            {
                if (-2 == entryid) return StringsSafety.ImplicitCode;
                return StringsSafety.Line + " " + entryid.ToString();
            }

            long lUniqueId;
            short nColumnShort;
            // Falls back to the find/replace position format, where the unique id is split from
            // the column part.
            PositionHelper.SplitPosition(nPosition, out lUniqueId, out nColumnShort);

            int nLine;
            int nColumn;
            UniqueIdToLineAndColumn(lUniqueId, out nLine, out nColumn);
            if ((nLine > -1) && (nColumn > -1))
            {
                return StringsSafety.Line + " " + nLine.ToString() + " / " + StringsSafety.Column + " " + nColumn.ToString();
            }

            return null;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            long lUniqueId;
            short nColumnShort;
            PositionHelper.SplitPosition(nPosition, out lUniqueId, out nColumnShort);

            int nLine;
            int nColumn;
            UniqueIdToLineAndColumn(lUniqueId, out nLine, out nColumn);
            // The check "!(Count - 1 < nLine)" stops indexing past the end when the list has
            // shrunk since the map was built.
            if ((nLine > -1) && (nColumn > -1) && !(_entries.Count - 1 < nLine))
            {                
                switch (nColumn)
                {
                    case 2: 
                        return _entries[nLine].Name; 
                    case 3: 
                        return _entries[nLine].Type; 
                    case 4: 
                        return _entries[nLine].InitialValue; 
                    case 5: 
                        return _entries[nLine].Comment; 
                    // Unknown column codes fall back to the name.
                    default:
                        return _entries[nLine].Name; 
                }
            }
            return null;
        }

        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // The map is rebuilt from scratch each time, so position ids of removed entries no
            // longer resolve and row indexes match the current list order.
            _uniqueIdToLineAndColumn.Clear();

            // The result holds four blocks per entry in the fixed order name, type, initial value,
            // comment. For an empty list it is an empty array.
            SearchableTextBlock[] result = new SearchableTextBlock[_entries.Count * 4]; // 4 columns per entry
            for (int i = 0; i < _entries.Count; ++i)
            {
                // Position id layout for find/replace: entry id in the high 32 bits, column code
                // in the low bits (2 = name, 3 = type, 4 = initial value, 5 = comment). Example:
                // entry id 7, type column gives 7 << 32 | 3 = 30064771075.
                long lPositionIdName = _entries[i].Id << 32 | 2;
                SearchableTextBlock nameBlock;
                nameBlock.Text = _entries[i].Name;
                nameBlock.PositionIds = new long[1];
                nameBlock.PositionIds[0] = lPositionIdName;
                // Maps the position id to the row index and column, so a later lookup resolves to
                // the current row even after entries have been reordered.
                _uniqueIdToLineAndColumn[lPositionIdName] = PositionHelper.CombinePosition((long)i, 2);
                nameBlock.PositionOffsets = new int[1];
                nameBlock.PositionOffsets[0] = 0;
                result[i * 4] = nameBlock;

                long lPositionIdType = _entries[i].Id << 32 | 3;
                SearchableTextBlock typeBlock;
                typeBlock.Text = _entries[i].Type;
                typeBlock.PositionIds = new long[1];
                typeBlock.PositionIds[0] = lPositionIdType;
                _uniqueIdToLineAndColumn[lPositionIdType] = PositionHelper.CombinePosition((long)i, 3);
                typeBlock.PositionOffsets = new int[1];
                typeBlock.PositionOffsets[0] = 0;
                result[i * 4 + 1] = typeBlock;

                long lPositionIdInitialValue = _entries[i].Id << 32 | 4;
                SearchableTextBlock initialValueBlock;
                initialValueBlock.Text = _entries[i].InitialValue;
                initialValueBlock.PositionIds = new long[1];
                initialValueBlock.PositionIds[0] = lPositionIdInitialValue;
                _uniqueIdToLineAndColumn[lPositionIdInitialValue] = PositionHelper.CombinePosition((long)i, 4);
                initialValueBlock.PositionOffsets = new int[1];
                initialValueBlock.PositionOffsets[0] = 0;
                result[i * 4 + 2] = initialValueBlock;

                long lPositionIdComment = _entries[i].Id << 32 | 5;
                SearchableTextBlock commentBlock;
                commentBlock.Text = _entries[i].Comment;
                commentBlock.PositionIds = new long[1];
                commentBlock.PositionIds[0] = lPositionIdComment;
                _uniqueIdToLineAndColumn[lPositionIdComment] = PositionHelper.CombinePosition((long)i, 5);
                commentBlock.PositionOffsets = new int[1];
                commentBlock.PositionOffsets[0] = 0;
                result[i * 4 + 3] = commentBlock;
            }
            return result;
        }

        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long lUniqueId;
            short nColumnShort;
            PositionHelper.SplitPosition(nPosition, out lUniqueId, out nColumnShort);

            // If no search has run yet the map is empty and every lookup would fail, so it is
            // built here first.
            if (_uniqueIdToLineAndColumn.Count == 0)
                GetSearchableTextBlocks();
            int nLine;
            int nColumn;
            UniqueIdToLineAndColumn(lUniqueId, out nLine, out nColumn);
            // Rejects rows beyond the current list, because the map can hold indexes from an
            // earlier, longer list.
            if ((nLine > -1) && (nColumn > -1) && !(_entries.Count - 1 < nLine))
            {
                ISafetyDeclarationTableEntry dummy = _entries[nLine];
                switch (nColumn)
                {
                    case 2:
                        {
                            string stName = dummy.Name;
                            // nColumnShort is taken from the low part of the position as the
                            // character offset inside the cell. Remove throws if offset plus
                            // length runs past the end of the current text.
                            stName = stName.Remove(nColumnShort, nLength);
                            stName = stName.Insert(nColumnShort, stReplacement);
                            dummy.Name = stName;
                        }
                        break;
                    case 3:
                        {
                            string stType = dummy.Type;
                            stType = stType.Remove(nColumnShort, nLength);
                            stType = stType.Insert(nColumnShort, stReplacement);
                            dummy.Type = stType;
                        }
                        break; 
                    case 4:
                        {
                            string stInitialValue = dummy.InitialValue;
                            stInitialValue = stInitialValue.Remove(nColumnShort, nLength);
                            stInitialValue = stInitialValue.Insert(nColumnShort, stReplacement);
                            dummy.InitialValue = stInitialValue;
                        }
                        break;
                    case 5:
                        {
                            string stComment = dummy.Comment;
                            stComment = stComment.Remove(nColumnShort, nLength);
                            stComment = stComment.Insert(nColumnShort, stReplacement);
                            dummy.Comment = stComment;
                        }
                        break;
                }
                // After the edit, the change is committed through the editor that matches the
                // owner type. An owner of any other type, or a null owner, gets the change in
                // memory only.
                if ((_ownerObject != null) && _ownerObject is ISafetyPOUObject)
                {
                    //commit change and notify text/pou editor
                    POU.SafetyPOUEditor.DoCommitObjectChange((ISafetyPOUObject)_ownerObject, typeof(ISafetyVarDeclObject));
                }
                else if ((_ownerObject != null) && _ownerObject is ISafetyGVLObject)
                {
                    GVL.SafetyGVLEditor.DoCommitObjectChange((ISafetyGVLObject)_ownerObject);
                }
                else if ((_ownerObject != null) && _ownerObject is ISafetyNVLSenderObject)
                {
                    NetVar.SafetyNVLSenderEditor.DoCommitObjectChange((ISafetyNVLSenderObject)_ownerObject, null);
                }
            }
        }

        public List<List<string>> DeclarationsForPrinting
        {
            get
            {
                List<List<string>> stringtable = new List<List<string>>();
                List<string> headerline = new List<string>();
                headerline.Add(StringsSafety.DeclHeaderLine);
                headerline.Add(StringsSafety.DeclHeaderScope);
                headerline.Add(StringsSafety.DeclHeaderName);
                headerline.Add(StringsSafety.DeclHeaderType);
                headerline.Add(StringsSafety.DeclHeaderInitVal);
                headerline.Add(StringsSafety.DeclHeaderComment);
                stringtable.Add(headerline);

                for (int i = 0; i < _entries.Count; i++)
                {
                    List<string> first = new List<string>();
                    // Commented-out rows are wrapped in "(* ... *)" across the number and comment
                    // cells. Row numbers are 1-based.
                    string number = _entries[i].OutCommented ? "(* " : String.Empty;
                    number += (i + 1).ToString();
                    first.Add(number);
                    first.Add(_entries[i].Scope);
                    first.Add(_entries[i].Name);
                    first.Add(_entries[i].Type);
                    first.Add(_entries[i].InitialValue);
                    string comment = _entries[i].Comment;
                    if (_entries[i].OutCommented)
                        comment += " *)";
                    first.Add(comment);
                    // Cells longer than 40 characters are split into several printed lines by
                    // MultiLineTableEntry.
                    stringtable.AddRange(MultiLineTableEntry.ConvertTo(first, 40));
                }

                return stringtable;
            }
        }

        #endregion
    }

    internal class InterfaceObjectProvider : ISafetyVarDeclObjectProvider
    {
        public InterfaceObjectProvider()
        {
        }

        public ISafetyVarDeclObject GetInterfaceObject(IObject obj)
        {
            ISafetyPOUObject pouObj = obj as ISafetyPOUObject;
            if (pouObj != null)
            {
                ISafetyVarDeclObject result = pouObj.Interface;
                if (result != null)
                    return result;
            }

            ISafetyGVLObject gvlObj = obj as ISafetyGVLObject;
            if (gvlObj != null)
            {
                ISafetyVarDeclObject result = gvlObj.Interface;
                if (result != null)
                    return result;
            }

            ISafetyNVLSenderObject senderObj = obj as ISafetyNVLSenderObject;
            if (senderObj != null)
            {
                ISafetyVarDeclObject result = senderObj.Interface;
                if (result != null)
                    return result;
            }

            ISafetyNVLReceiverObject receiverObj = obj as ISafetyNVLReceiverObject;
            if (receiverObj != null)
            {
                ISafetyVarDeclObject result = receiverObj.Interface as ISafetyVarDeclObject;
                if (result != null)
                    return result;
            }

            // None of the known owner kinds provides an interface, so the call fails.
            throw new ArgumentException("obj");
        }
    }    
}
