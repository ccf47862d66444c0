namespace PELTELOR.ElreVia.Safety.VarDecl
{
  using System.Diagnostics.CodeAnalysis;
  using System;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.SafetyEditor;

  /// <summary>
  /// The tree table node corresponds to one row in the declaration table
  /// </summary>
  [TypeGuidAttribute("{BD7A1115-A115-42ca-BC12-FF65AACB506A}")]
  [StorageVersion("3.4.4.70")]
  public class SafetyDeclarationTableNode : GenericObject2, ISafetyDeclarationTableNode
  {
    #region serializable members
    [DefaultSerialization("DeclarationEntry")]
    [StorageVersion("3.4.4.70")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    private ISafetyDeclarationTableEntry _entry;
    #endregion

    #region private attributes
    /// <summary>
    /// describes the environment in which the entry is valid
    /// </summary>
    [SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
    private StringWithCompareFlags _Scope = new StringWithCompareFlags();

    /// <summary>
    /// the name of the variable
    /// </summary>
    [SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
    private StringWithCompareFlags _Name = new StringWithCompareFlags();

    /// <summary>
    /// the type name of the variable
    /// </summary>
    [SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
    private StringWithCompareFlags _Type = new StringWithCompareFlags();

    /// <summary>
    /// the initial value
    /// </summary>
    [SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
    private StringWithCompareFlags _InitialValue = new StringWithCompareFlags();

    /// <summary>
    /// a comment
    /// </summary>
    [SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
    private StringWithCompareFlags _Comment = new StringWithCompareFlags();

    /// <summary>
    /// the reference on the TreeTableModel containing this node
    /// </summary>
    private VarDeclModel _model = null;

    /// <summary>
    /// Collection of properties of the column representing status of the line
    /// </summary>
    private CompareFlags _lineFlags = new CompareFlags();

    /// <summary>
    /// the line number of the entry inside the declaration
    /// </summary>
    private int _nLineNumber = 0;

    /// <summary>
    /// only for the online view: determines, if it is a forced variable
    /// </summary>
    private bool _bForced = false;

    /// <summary>
    /// only for the online view: contains the value of the variable
    /// </summary>
    private string _stOnlineValue = "?????";

    /// <summary>
    /// PreparedValue   
    /// </summary>
    private string _stPreparedValue = string.Empty;
    #endregion
    #region Constructors

    /// <summary>
    /// Constructor to allow the object loader to create an SafetyDeclarationTableNode
    /// </summary>
    public SafetyDeclarationTableNode() : base() { }

    /// <summary>
    /// standard constructor to create a new <see cref="SafetyDeclarationTableNode"/> object
    /// </summary>
    /// <param name="entry">the <see cref="SafetyDeclarationTableEntry"/> object that contains the information
    ///                     about the entry in the underlying declaration table</param>
    /// <param name="model">the reference on the TreeTableModel containing this node</param>
    /// <param name="nLineNumber">the line number of the entry</param>
    public SafetyDeclarationTableNode(ISafetyDeclarationTableEntry entry, VarDeclModel model, int nLineNumber)
      : base()
    {
      if (entry == null)
      {
        throw new ArgumentNullException("entry");
      }

      if (model == null)
      {
        throw new ArgumentNullException("model");
      }
      _entry = entry;
      _model = model;
      _nLineNumber = nLineNumber;
    }
    #endregion

    #region methods overridden from ITreeTableNode

    /// <summary>
    /// Gets the content of a column defined by its index
    /// </summary>
    /// <param name="nIndex">the index of the desired column</param>
    /// <returns>content of the column in this node</returns>
    public StringWithCompareFlags GetColumnValueByIndex(int nIndex)
    {
      // Column 0 (line) has no compare string and falls through to the exception, as does any
      // index above 5.
      switch (nIndex)
      {
        case 0:
          break;
        case 1: // Scope
          return _Scope;
        case 2: // Name
          return _Name;
        case 3: // Type
          return _Type;
        case 4: // InitialValue
          return _InitialValue;
        case 5: // Comment
          return _Comment;
      }

      throw new ArgumentException(StringsSafety.InternalErrorOccured);
    }

    /// <summary>
    /// Gets all <see cref="StringWithCompareFlags"/> objects that need to be compared
    /// </summary>
    /// <returns>all <see cref="StringWithCompareFlags"/> objects that need to be compared</returns>
    /// <remarks>
    /// This methods is required for the diff service to handle several attributes in a single class
    /// </remarks>
    public StringWithCompareFlags[] GetColumnContentsToCompare()
    {
      // Going through the properties, not the fields, refreshes each Content from the entry before
      // the diff reads it.
      StringWithCompareFlags[] allContentsToCompare = new StringWithCompareFlags[]
      {
        ScfScope, ScfName, ScfType, ScfInitialValue, ScfComment
      };
      return allContentsToCompare;
    }

    #endregion
    #region methods implemented from ISafetyDeclarationTableNode

    /// <summary>
    /// Gets or sets the compare flags for line.
    /// </summary>
    /// <value>The line flags.</value>
    public CompareFlags LineFlags
    {
      get { return _lineFlags; }
      set { _lineFlags = value; }
    }

    /// <summary>
    /// Gets or sets the name of the scf.
    /// </summary>
    /// <value>The name.</value>
    public StringWithCompareFlags ScfName
    {
      get
      {
        // The getter copies the entry's current text into the flag object on every read, so the
        // entry is the source of truth and the flags persist across reads.
        _Name.Content = _entry.Name;
        return _Name;
      }
      set
      {
        _Name = value;
        // The setter replaces the flag object and writes its text back to the entry, so both stay
        // in step.
        _entry.Name = value.Content;
      }
    }

    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    /// <value>The type.</value>
    public StringWithCompareFlags ScfType
    {
      get
      {
        _Type.Content = _entry.Type;
        return _Type;
      }
      set
      {
        _Type = value;
        _entry.Type = value.Content;
      }
    }

    /// <summary>
    /// Gets or sets the scope.
    /// </summary>
    /// <value>The scope.</value>
    public StringWithCompareFlags ScfScope
    {
      get
      {
        _Scope.Content = _entry.Scope;
        return _Scope;
      }
      set
      {
        _Scope = value;
        _entry.Scope = value.Content;
      }
    }

    /// <summary>
    /// Gets or sets the initial value.
    /// </summary>
    /// <value>The initial value.</value>
    public StringWithCompareFlags ScfInitialValue
    {
      get
      {
        _InitialValue.Content = _entry.InitialValue;
        return _InitialValue;
      }
      set
      {
        _InitialValue = value;
        _entry.InitialValue = value.Content;
      }
    }

    /// <summary>
    /// Gets or sets the comment.
    /// </summary>
    /// <value>The comment.</value>
    public StringWithCompareFlags ScfComment
    {
      get
      {
        _Comment.Content = _entry.Comment;
        return _Comment;
      }
      set
      {
        _Comment = value;
        _entry.Comment = value.Content;
      }
    }

    /// <summary>
    /// Gets or sets the online value.
    /// </summary>
    public string OnlineValue
    {
      get { return _stOnlineValue; }
      set { _stOnlineValue = value; }
    }

    /// <summary>
    /// Gets or sets the value of the prepared value.
    /// </summary>
    /// <value>The prepared value.</value>
    public string PreparedValue
    {
      get { return _stPreparedValue; }
      set { _stPreparedValue = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="SafetyDeclarationTableNode"/> is forced.
    /// </summary>
    /// <value><c>true</c> if forced; otherwise, <c>false</c>.</value>
    public bool Forced
    {
      get { return _bForced; }
      set { _bForced = value; }
    }

    /// <summary>
    /// Gets the <see cref="VarDeclModel"/> containing this node.
    /// </summary>
    /// <value>The <see cref="VarDeclModel"/> the node belongs to.</value>
    public VarDeclModel Model
    {
      get { return _model; }
    }

    /// <summary>
    /// Gets or sets the line number of the ISafetyTableNode.
    /// </summary>
    /// <value>The ISafetyTableNode's line number.</value>
    public int LineNumber
    {
      get { return _nLineNumber; }
      set { _nLineNumber = value; }
    }

    /// <summary>
    /// Sets the changed and inserted flag for this node
    /// </summary>
    /// <param name="bChanged">new value for Changed flags</param>
    /// <param name="bInserted">new value for Inserted flags</param>
    public void SetFlags(bool bChanged, bool bInserted)
    {
      _Scope.Changed = bChanged;
      _Scope.Inserted = bInserted;
      _Name.Changed = bChanged;
      _Name.Inserted = bInserted;
      _Type.Changed = bChanged;
      _Type.Inserted = bInserted;
      _InitialValue.Changed = bChanged;
      _InitialValue.Inserted = bInserted;
      _Comment.Changed = bChanged;
      _Comment.Inserted = bInserted;
    }

    /// <summary>
    /// Reset all flags for line and entries.
    /// </summary>
    public void ResetAllFlags()
    {
      _lineFlags.Inserted = false;
      _lineFlags.Changed = false;
      _lineFlags.DeletedBefore = 0;
      _lineFlags.DeletedAfter = 0;

      // Reading through the properties also refreshes each Content from the entry.
      ScfScope.Changed = false;
      ScfScope.Inserted = false;

      ScfName.Changed = false;
      ScfName.Inserted = false;

      ScfType.Changed = false;
      ScfType.Inserted = false;

      ScfInitialValue.Changed = false;
      ScfInitialValue.Inserted = false;

      ScfComment.Changed = false;
      ScfComment.Inserted = false;
    }

    /// <summary>
    /// Helper function to check, if it is allowed to to save the initial value of
    /// an enty with given scope and type
    /// </summary>
    /// <param name="entry">entry to be checked</param>
    private void CheckInitialValue(ISafetyDeclarationTableEntry entry)
    {
      // Scope and type decide whether an initial value is allowed at all; if not, it is cleared.
      if (!SafetyInstances.CheckerService.DeclarationAllowsInitialValue(entry.Scope, entry.Type))
      {
        entry.InitialValue = string.Empty;
      }
      else
      {
        // No error box here: an unsuitable value after a scope or type change is silently replaced
        // by the type default.
        if (!CheckIfSuitableValue(entry.InitialValue, entry.Type, false))
        {
          entry.InitialValue = SafetyTypes.GetDefaultValue(entry.Type);
        }
      }
    }

    /// <summary>
    /// Check, if given value is suitable for given type
    /// </summary>
    /// <param name="stValue">value to be checked</param>
    /// <param name="stType">type to be used</param>
    /// <param name="bShowErrorBox">if set to <c>true</c>, an error box is given.</param>
    /// <returns>true, if OK</returns>
    public static bool CheckIfSuitableValue(string stValue, string stType, bool bShowErrorBox)
    {
      // Non-base types only accept an empty initial value.
      if (!SafetyTypes.IsBaseType(stType))
      {
        // value for this type must be set by the used function block
        if (string.Empty == stValue)
        {
          return true;
        }

        if (bShowErrorBox)
        {
          APEnvironment.Engine.MessageService.Error(StringsSafety.NoInitValuesForFBs);
        }

        return false;
      }
      else
      {
        SafetyValueChecker nameSpaceValue = new SafetyValueChecker(stValue);
        // The value must parse as valid for the base type of the declared type and must not
        // overflow its range.
        if (!nameSpaceValue.ValidForTypes.Contains(SafetyTypes.ToBaseType(stType)) || nameSpaceValue.Overflow)
        {
          if (bShowErrorBox)
          {
            APEnvironment.Engine.MessageService.Error(string.Format(StringsSafety.WrongInitValueForType,
                                                                    stValue, stType));
          }

          return false;
        }
      }

      return true;
    }
    #endregion

    #region methods implemented from ITreeTableNode

    /// <summary>
    /// Gets or sets the underlying declaration entry.
    /// </summary>
    /// <value>the declaration entry of this node</value>
    public ISafetyDeclarationTableEntry DeclarationEntry
    {
      get { return _entry; }
      set { _entry = value; }
    }

    /// <summary>
    /// Gets the underlying entry.
    /// </summary>
    /// <value>The entry.</value>
    public ISafetyTableEntry Entry
    {
      get { return _entry; }
    }

    /// <summary>
    /// Gets the number of children of this <see cref="SafetyDeclarationTableNode"/>
    /// </summary>
    /// <value>number of children, always 0</value>
    public int ChildCount
    {
      get { return 0; }
    }

    /// <summary>
    /// returns the <see cref="ITreeTableNode"/> accordingt to <paramref name="nIndex"/>
    /// </summary>
    /// <param name="nIndex">Index of the child to return</param>
    /// <returns>always throws an exception</returns>
    /// <exception cref="ArgumentOutOfRangeException">always</exception>
    public ITreeTableNode GetChild(int nIndex)
    {
      throw new ArgumentOutOfRangeException("nIndex");
    }

    /// <summary>
    /// gets the index of the given node
    /// </summary>
    /// <param name="node">node to get the <paramref name="node"/> of</param>
    /// <value>always -1</value>
    /// <returns>the index of the given node</returns>
    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    /// <summary>
    /// get the value contained in column <paramref name="nColumnIndex"/>
    /// </summary>
    /// <param name="nColumnIndex">index of the column</param>
    /// <returns>the value in column <paramref name="nColumnIndex"/></returns>
    public Object GetValue(int nColumnIndex)
    {
      switch ((TableColumn)nColumnIndex)
      {
        case TableColumn.Line:
          return this._nLineNumber;
        case TableColumn.Scope:
          return this._entry.Scope;
        case TableColumn.Name:
          return this._entry.Name;
        case TableColumn.Type:
          return this._entry.Type;
        case TableColumn.InitialValue:
          return this._entry.InitialValue;
        case TableColumn.Comment:
          return this._entry.Comment;
        case TableColumn.OnlineValue:
          return OnlineValue;
        case TableColumn.PreparedValue:
          return PreparedValue;
        default:
          return null;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this node has children
    /// </summary>
    /// <value>indicates, if this node has children, always false</value>
    /// <returns><see langword="true"/> if this node has children, here always
    /// <see langword="false"/></returns>
    public bool HasChildren
    {
      get { return false; }
    }

    /// <summary>
    /// Gets whether the given column is editable.
    /// </summary>
    /// <param name="nColumnIndex">index of the given column</param>
    /// <returns>true, if the column is editable</returns>
    public bool IsEditable(int nColumnIndex)
    {
      // Initial value is editable only when scope and type allow one and the type is not boolean.
      if (4 == nColumnIndex)
      {
        // Column InitialValue
        // always return false, if type does not accept an initial value
        if (!SafetyInstances.CheckerService.DeclarationAllowsInitialValue(_entry.Scope, _entry.Type))
        {
          return false;
        }

        return (!SafetyTypes.IsBoolean(_entry.Type));
      }

      if (3 == nColumnIndex)
      {
        SafetyVarDeclEditor declEditor = Model.Editor as SafetyVarDeclEditor;
        // The exact type is compared, so subclasses of the sender editor still allow type edits.
        if (declEditor != null && ((object)declEditor.OwnerEditor).GetType() == typeof(PELTELOR.ElreVia.Safety.NetVar.SafetyNVLSenderEditor))
        {
          return false;
        }
      }

      // Line (0) and scope (1) are never editable here; columns 2 to 7 are.
      return (1 < nColumnIndex && nColumnIndex <= 7);
    }

    /// <summary>
    /// Gets the parent
    /// </summary>
    /// <value>the parent of this node, always null</value>
    public ITreeTableNode Parent
    {
      get { return null; }
    }


    /// <summary>
    /// sets the content of the column defined by <paramref name="nColumnIndex"/> to <paramref name="value"/>
    /// <remarks>
    /// This method throws <see cref="System.InvalidCastException">InvalidCastException</see>,
    /// if the value is not as expected. This can happen, if the method is called outside the context of
    /// <see cref="ITreeTableModel.Drop"/>, or, if the internal drop handling of
    /// <see cref="PELTELOR.ElreVia.Controls.Controls.TreeTableControl"/> is mixed or switched off.
    /// <para>This method throws <see cref="System.ArgumentOutOfRangeException">ArgumentOutOfRangeException</see>,
    /// if the column index is not between 0 and the <see cref="PELTELOR.ElreVia.Controls.Controls.TreeTableModel.ColumnCount"/>-1</para>
    /// </remarks>
    /// </summary>
    /// <param name="nColumnIndex">index of the column to change</param>
    /// <param name="value">value to store in the column</param>
    /// <value>value, set on the base matrix after the change of the value of the column</value>
    public void SetValue(int nColumnIndex, Object value)
    {
      SafetyVarDeclEditor declEditor = _model.Editor as SafetyVarDeclEditor;
      // Edits go into a copy, and the editor replaces the stored entry, so the node's own entry is
      // not changed in place.
      ISafetyDeclarationTableEntry newEntry = new SafetyDeclarationTableEntry(_entry.Scope, _entry.Name, _entry.Type,
                                                                         _entry.InitialValue, _entry.Comment, _entry.OutCommented);
      switch ((TableColumn)nColumnIndex)
      {
        case TableColumn.Line:
          throw new SafetyException(StringsSafety.InternalErrorOccured);
        case TableColumn.Scope:
          newEntry.Scope = (string)value;
          // Changing scope or type can make the current initial value invalid, so it is rechecked
          // on the copy.
          CheckInitialValue(newEntry);
          break;
        case TableColumn.Name:
          newEntry.Name = (string)value;
          break;
        case TableColumn.Type:
          newEntry.Type = (string)value;
          CheckInitialValue(newEntry);
          break;
        case TableColumn.InitialValue:
          // A rejected value shows an error box, and the old value is kept while the entry is
          // still replaced.
          if (CheckIfSuitableValue((string)value, newEntry.Type, true))
          {
            newEntry.InitialValue = (string)value;
          }
          break;
        case TableColumn.Comment:
          newEntry.Comment = (string)value;
          break;
        // Online and prepared values live only on the node; they repaint the row and return before
        // any entry replacement.
        case TableColumn.OnlineValue:
          this.OnlineValue = (string)value;
          _model.RaiseChanged(new TreeTableModelEventArgs(null, 0, this));
          return;
        case TableColumn.PreparedValue:
          this.PreparedValue = (string)value;
          _model.RaiseChanged(new TreeTableModelEventArgs(null, 0, this));
          return;
      }
      // LineNumber is 1-based, hence the minus one for the table index.
      declEditor.ReplaceEntry(_nLineNumber - 1, newEntry, false, false);
    }

    /// <summary>
    /// Swaps children in the <see cref="SafetyDeclarationTableNode"/>
    /// </summary>
    /// <param name="nIndex1">index of first node</param>
    /// <param name="nIndex2">index of second node</param>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
      throw new SafetyException(StringsSafety.InternalErrorOccured);
    }
    #endregion
  }
}
