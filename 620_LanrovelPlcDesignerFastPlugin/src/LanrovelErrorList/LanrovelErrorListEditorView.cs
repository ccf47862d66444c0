/*
 * Edits an error list text object in a document-docked view: a tree-table grid of rows (ID,
 * default text, per-language texts), plus two boxes that show the object's text reference ID in
 * decimal and hex. The object is fetched lazily through GetObjectToRead and loaded into
 * LanrovelErrorListModel. When the model reports an edited cell, the view gets a writable copy
 * through GetObjectToModify, applies the change to the row, and records undoable actions in one
 * compound action through PerformUndoActions. Cut, copy, paste, delete, undo, redo and select-all
 * arrive as standard command GUIDs and are routed to private helpers; clipboard data is a binary
 * archive of ID/default/language-text triples. The cached metaObject is shared by reading,
 * modifying, saving and reloading, and every subscription made in OnHandleCreated is removed in
 * OnHandleDestroyed.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.GVLObject;
using System.Collections;
using Lanrovel.PlcDesigner.Common;
using Lanrovel.PlcDesigner.Common.Gui;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// Editor view for an error list text object.
  /// </summary>
  [TypeGuid("{FE2B209B-2A54-49A1-8079-F61039B9692C}")]
  public partial class LanrovelErrorListEditorView : UserControl, IEditorView, IEditor
  {
    /// <summary>
    /// Command GUIDs compared in CanExecuteStandardCommand and ExecuteStandardCommand;
    /// GUID_EDITOBJECT is instead passed to DisplayContextMenu when the right mouse button is
    /// released over the grid.
    /// </summary>
    private static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
    private static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
    private static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
    private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
    private static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
    private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
    private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
    private static readonly Guid GUID_EDITOBJECT = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");
    /// <summary>
    /// Created once in the constructor and attached to the tree table; the sort, paste and delete
    /// code reads its nodes through Sentinel.
    /// </summary>
    internal LanrovelErrorListModel Model { get; }
    private TreeTableView treeTableView;
    internal TreeTableView TreeTableView { get { return this.treeTableView; } }
    /// <summary>
    /// Created in OnHandleCreated when still null; PerformUndoActions and the Undo/Redo commands
    /// all go through this manager.
    /// </summary>
    private IUndoManager undoMgr;
    /// <summary>
    /// Cached meta object, cleared by Reload and by a successful Save and refilled by
    /// GetObjectToRead or GetObjectToModify, so CurrentLanrovelErrorList reflects whichever copy
    /// was fetched last.
    /// </summary>
    private IMetaObject metaObject;
    /// <summary>
    /// Reentrancy guard: LoadLanrovelErrorList does nothing while it is true.
    /// </summary>
    private bool inLoadSave;
    /// <summary>
    /// True only while Save runs, so a Reload arriving during the save is skipped.
    /// </summary>
    private bool duringSave;
    /// <summary>
    /// When true, Save does nothing.
    /// </summary>
    private bool ignoreSave;
    /// <summary>
    /// Instance last loaded into the model; compared by reference so that loading the same instance
    /// again does not rebuild the model unless alwaysLoad is passed.
    /// </summary>
    private ILanrovelErrorListObject loadedObject;
    /// <summary>
    /// Records whether the last mouse press in the grid was the right button; reset on every mouse
    /// up.
    /// </summary>
    private bool rightMouseButtonDown;
    /// <summary>
    /// Column indices of the grid; COLUMNINDEX_ID is the column whose editability gates cut, paste
    /// and delete.
    /// </summary>
    public const int COLUMNINDEX_TEXTLISTNAME = 0;
    public const int COLUMNINDEX_ID = 1;
    public const int COLUMNINDEX_DEFAULT = 2;
    public const int COLUMNINDEX_LANGUAGES_START = 3;
    public const int COLUMNINDEX_DEFAULT_OLD = 0;
    public const int COLUMNINDEX_DEFAULT_NEW = 1;
    public const int COLUMNINDEX_REPLACEMENT_COMMAND = 2;
    public const string REPLACEMENT_COMMAND_REPLACE = "REPLACE";
    public const string REPLACEMENT_COMMAND_REPLACE_AND_REMOVE = "REPLACE_AND_REMOVE";
    /// <summary>
    /// Row index saved by StoreSelection and reapplied by RestoreSelection; -1 means no node had
    /// focus.
    /// </summary>
    private int focusedRow = -1;
    /// <summary>
    /// Reset to -1 whenever a fresh meta object is fetched for reading or modifying.
    /// </summary>
    private int lastSelectedLength = -1;

    /// <summary>
    /// InitializeComponent must run first so that pnTreeTable exists before AddTreeTable adds the
    /// grid to it; the model is attached last, replacing the null set in AddTreeTable.
    /// </summary>
    public LanrovelErrorListEditorView()
    {
      InitializeComponent();
      AddTreeTable();
      Model = new LanrovelErrorListModel();
      treeTableView.Model = Model;
    }

    protected override void OnHandleCreated( EventArgs e)
    {
      // Loading waits until the handle exists; the finally makes base.OnHandleCreated run even
      // when reading the object or loading throws, while the exception still propagates.
      try
      {
        // Reading CurrentLanrovelErrorList here triggers the lazy fetch of the read copy.
        tbVariable.Text = this.CurrentLanrovelErrorList.MetaObject.Name;
        tbTextRefIdDec.Text = this.CurrentLanrovelErrorList.TextRefId.ToString();
        tbTextRefIdHex.Text = string.Format(ResourceLanrovelErrorList.HexFormat, this.CurrentLanrovelErrorList.TextRefId);
        // The lower bound of both ID boxes depends on the helper flag: 0x3400 (13312) when set,
        // otherwise 0x3C00 (15360); the upper bound is 16383 in both cases.
        int iStart = LanrovelHelper.Is_TaLanrovelOn_ArgSet() ? 0x3400: 0x3C00;
        // Init takes a type name, minimum, maximum and the current text; the hex box below gets
        // the same range formatted with HexFormat.
        tbTextRefIdDec.Init("WORD", iStart.ToString(), "16383", tbTextRefIdDec.Text);
        tbTextRefIdHex.InitWithCheck("WORD", string.Format( ResourceLanrovelErrorList.HexFormat, iStart), string.Format(ResourceLanrovelErrorList.HexFormat, 16383), tbTextRefIdHex.Text, true);
        // false lets the model rebuild be skipped when the same object instance is already loaded.
        LoadLanrovelErrorList(false);

        // Each subscription made from here on is mirrored by an unsubscription in
        // OnHandleDestroyed.
        this.Model.TextValueChanged += this.OnTextValueChanged;
        UpdateColumnWidths(true);
  
        this.treeTableView.ColumnClick+= this.OnColumnClicked;
        this.treeTableView.MouseDown += this.OnTreeTableViewMouseDown;
        this.treeTableView.MouseUp += this.OnTreeTableViewMouseUp;
        this.treeTableView.ColumnWidthChanged += this.OnColumnWidthChanged;


        // Kept across handle recreation, so undo history survives when the handle is destroyed and
        // created again.
        if (this.undoMgr == null)
          this.undoMgr = APEnvironment.CreateUndoMgr();
        APEnvironment.ObjectMgr.ObjectModified += this.ObjectMgr_ObjectModified;
        APEnvironment.OnlineMgr.AfterApplicationLogin += this.OnlineMgr_AfterApplicationLogin;
        APEnvironment.OnlineMgr.AfterApplicationLogout += this.OnlineMgr_AfterApplicationLogout;
        
      } finally
      {
        base.OnHandleCreated(e);
      }
    }

    /// <summary>
    /// Removes every handler added in OnHandleCreated so the global object and online managers no
    /// longer call into a destroyed view.
    /// </summary>
    protected override void OnHandleDestroyed( EventArgs e)
    {
      APEnvironment.ObjectMgr.ObjectModified -= this.ObjectMgr_ObjectModified;
      APEnvironment.OnlineMgr.AfterApplicationLogin -= this.OnlineMgr_AfterApplicationLogin;
      APEnvironment.OnlineMgr.AfterApplicationLogout -= this.OnlineMgr_AfterApplicationLogout;
      this.Model.TextValueChanged -= this.OnTextValueChanged;
      this.treeTableView.ColumnClick -= this.OnColumnClicked;
      this.treeTableView.MouseDown -= this.OnTreeTableViewMouseDown;
      this.treeTableView.MouseUp -= this.OnTreeTableViewMouseUp;
      this.treeTableView.ColumnWidthChanged -= this.OnColumnWidthChanged;

      base.OnHandleDestroyed(e);
    }


    /// <summary>
    /// Builds the grid in code and docks it to fill pnTreeTable; its model stays null here until
    /// the constructor assigns Model.
    /// </summary>
    private void AddTreeTable()
    {
      this.treeTableView = new TreeTableView();

      this.SuspendLayout();
      // 
      // treeTableView
      // 
      this.treeTableView.Dock = DockStyle.Fill;
      this.treeTableView.AllowDrop = true;
      this.treeTableView.BackColor = SystemColors.Window;
      this.treeTableView.BorderStyle = BorderStyle.None;
      this.treeTableView.DoNotShrinkColumnsAutomatically = false;
      this.treeTableView.ForceFocusOnClick = false;
      this.treeTableView.GridLines = true;
      this.treeTableView.HeaderStyle = ColumnHeaderStyle.Clickable;
      this.treeTableView.HideSelection = true;
      this.treeTableView.ImmediateEdit = true;
      this.treeTableView.Indent = 20;
      this.treeTableView.KeepColumnWidthsAdjusted = true;
      this.treeTableView.Model = null;
      this.treeTableView.MultiSelect = true;
      this.treeTableView.Name = "treeTableView";
      this.treeTableView.NoSearchStrings = false;
      this.treeTableView.OpenEditOnDblClk = true;
      this.treeTableView.ReadOnly = false;
      this.treeTableView.Scrollable = true;
      this.treeTableView.ShowLines = true;
      this.treeTableView.ShowPlusMinus = false;
      this.treeTableView.ShowRootLines = false;
      this.treeTableView.ToggleOnDblClk = false;

      this.pnTreeTable.Controls.Add(this.treeTableView);
      this.ResumeLayout(false);
    }

    #region local functions

    #region load-store

    /// <summary>
    /// Loads the current object into the model unless a load is already running. The focused row is
    /// captured before and restored in finally, so the cursor stays on the same row index across a
    /// reload, even when Model.Load throws. With alwaysLoad false and the same instance, only the
    /// selection is refreshed.
    /// </summary>
    private void LoadLanrovelErrorList( bool alwaysLoad)
    {
      if (!this.inLoadSave)
      {
        try
        {
          this.inLoadSave = true;
          this.treeTableView.BeginUpdate();

          StoreSelection();

          if (this.CurrentLanrovelErrorList != null)
          {
            // The cast to object forces a reference comparison, so a different instance with equal
            // content still reloads.
            if (alwaysLoad || this.loadedObject == null || (object)this.loadedObject != this.CurrentLanrovelErrorList)
            {
              this.Model.Load(this.CurrentLanrovelErrorList);
            }
            // The instance is remembered even when Load was skipped.
            this.loadedObject = this.CurrentLanrovelErrorList;
          }
        } finally
        {
          RestoreSelection();
          this.treeTableView.EndUpdate();
          this.inLoadSave = false;
        }

      }
    }

    /// <summary>
    /// Stores a row index rather than the node, so it can be applied to whatever nodes exist after
    /// the load.
    /// </summary>
    private void StoreSelection()
    {
      TreeTableViewNode focusedNode = this.treeTableView.FocusedNode;
      this.focusedRow = (focusedNode != null) ? this.treeTableView.GetRowOfNode(focusedNode) : -1;
    }

    /// <summary>
    /// Clears every selection, then selects and focuses only the stored row, clamped to the last
    /// visible row. For example, stored row 7 with 5 visible rows selects row 4.
    /// </summary>
    private void RestoreSelection()
    {
      int prevRow = this.focusedRow;
      // Iterates a snapshot of SelectedNodes rather than the live collection while clearing
      // selection.
      TreeTableViewNode[] selectedNodes = new TreeTableViewNode[treeTableView.SelectedNodes.Count];

      treeTableView.SelectedNodes.CopyTo(selectedNodes, 0);

      foreach (TreeTableViewNode node in selectedNodes)
      {
        node.Selected = false;
      }

      // select and focus the node at the previously stored focused row if one is available
      if (prevRow >= 0)
      {
        prevRow = Math.Min(prevRow, treeTableView.VisibleRowCount - 1);
        TreeTableViewNode nodeToSelect = this.treeTableView.GetNodeAtRow(prevRow);
        nodeToSelect.Selected = true;
        nodeToSelect.Focus(0);
      }
    }

    #endregion

    #region General

    /// <summary>
    /// Reflect model
    /// </summary>
    public ILanrovelErrorListObject CurrentLanrovelErrorList
    {
      get
      {
        // Fetched lazily. The result is null when the object is not an ILanrovelErrorListObject.
        if (this.metaObject == null)
          this.metaObject = this.GetObjectToRead();

        return this.metaObject.Object as ILanrovelErrorListObject;
      }
    }

    /// <summary>
    /// Applies the widths stored in LastColumnWidths, column by column; columns beyond the stored
    /// array get 200 pixels. For example, with 3 stored widths and 5 columns, columns 3 and 4
    /// become 200. Does nothing before the handle exists.
    /// </summary>
    private void UpdateColumnWidths(bool bInitial)
    {
      if (this.IsHandleCreated)
      {
        int[] widths = LanrovelErrorListOptionHelper.LastColumnWidths;
        if (this.treeTableView.Columns.Count > 0)
        {
          for (int i = 0; i < this.treeTableView.Columns.Count; ++i)
          {
            if (widths != null && i < widths.Length)
            {
              this.treeTableView.Columns[i].Width = widths[i];
            }
            else
            {
              this.treeTableView.Columns[i].Width = 200;
            }
          }
        }
      }
    }

    /// <summary>
    /// Snapshots the row before the change, writes the new ID, default and language texts into the
    /// live row, snapshots it again, and records a change action. When the ID was replaced it also
    /// adds an add-row action. All of these go to PerformUndoActions with redo true, so each action
    /// is applied as it is added to undo.
    /// </summary>
    private void ChangeRowContent(int iPos, LanrovelErrorListRow row, LanrovelErrorListNode node, string id, string Default, ArrayList languages)
    {
      LanrovelErrorListRow oldRow = row.Clone() as LanrovelErrorListRow;
      row.OwningTextList = this.CurrentLanrovelErrorList;
      bool bRowIDChanged = false;
      IUndoableAction addRowAction = null;
      // ChangeIdString returns true only when the row's previous ID was empty.
      if (!row.ID.Equals(id))
      {
        //id was changed
        if (ChangeIdString(iPos, row, node, id))
        {
          addRowAction = new AddLanrovelErrorListRowAction(this, null, (this.CurrentLanrovelErrorList.Count - 1), (this.CurrentLanrovelErrorList.Count - 1));
          bRowIDChanged = true;
        }
      }

      // An ID that is still empty or not an unsigned number after the edit is replaced. For
      // example, "abc" fails TryParse and gets GetUniqueIdString.
      uint ideint;
      if (string.IsNullOrEmpty(row.ID) || !uint.TryParse(row.ID, out ideint))
      {
        row.ID = this.CurrentLanrovelErrorList.GetUniqueIdString();
        addRowAction = new AddLanrovelErrorListRowAction(this, null, (this.CurrentLanrovelErrorList.Count - 1), (this.CurrentLanrovelErrorList.Count - 1));
        bRowIDChanged = true;
      }

      row.Default = Default;
      ArrayList rowTexts = row.LanguageTexts;
      // Copies element by element into the row's existing list, so row.LanguageTexts must hold at
      // least languages.Count entries.
      for (int i = 0; i < languages.Count; i++)
      {
        rowTexts[i] = languages[i];
      }

      LanrovelErrorListRow newRow = row.Clone() as LanrovelErrorListRow;

      IUndoableAction changeRowAction = new ChangeLanrovelErrorListRowAction(this, oldRow, newRow, iPos, iPos);

      // The change action always comes first; the add action is second only when the ID changed.
      IUndoableAction[] actions = null;
      if (!bRowIDChanged)
      {
        actions = new IUndoableAction[1];
      }
      else
      {
        actions = new IUndoableAction[2] { null, addRowAction };
      }

      actions[0] = changeRowAction;

      PerformUndoActions(actions, true);
    }

    /// <summary>
    /// Compares ID, default and every language text by index over the node's count; the loop keeps
    /// running after a mismatch, and the result is false if any position differs.
    /// </summary>
    private bool Equals(LanrovelErrorListRow row, LanrovelErrorListNode node)
    {
      bool bEqual = row.ID.Equals(node.Id) && row.Default.Equals(node.Default);
      ArrayList rowTexts = node.LanguageTexts;
      ArrayList otherTexts = row.LanguageTexts;
      for (int i = 0; i < rowTexts.Count; i++)
      {
        if (!otherTexts[i].Equals(rowTexts[i]))
        {
          bEqual = false;
        }
      }
      return bEqual;
    }

    /// <summary>
    /// Applies a new ID to the row. If the ID already exists in the list, a unique one is used
    /// instead and written back to the node and to its column 0, so the grid shows the substitute.
    /// Returns true only when the row's previous ID was empty and differed from the new one.
    /// </summary>
    private bool ChangeIdString( int pos, LanrovelErrorListRow row, LanrovelErrorListNode node, string id)
    {
      bool bEmptiedID = false;
      if (!row.ID.Equals(id))
      {
        // was ID changed ?
        int iPos;
        // ContainsText searches from index 0; only the boolean is used here.
        bool bNewExist = this.CurrentLanrovelErrorList.ContainsText(id, 0, out iPos);
        if (row.ID.Length == 0)
        {
          bEmptiedID = true;
        }
        if (!bNewExist)
        {
          // set new ID
          row.ID = id;
        }
        else
        {
          // ID already exists -> use a unique one
          row.ID = this.CurrentLanrovelErrorList.GetUniqueIdString();
          node.Id = row.ID;
          node.SetValue( 0, row.ID);
        }
      }

      return bEmptiedID;
    }

    #endregion

    /// <summary>
    /// Wraps all non-null actions in one compound undo entry; with bRedo each action's Redo runs
    /// before it is added. Callers pass false when the change is already applied, as sorting and
    /// paste do. On any exception, Undo is attempted on every non-null action, errors from undo are
    /// swallowed, and the original exception is rethrown. EndCompoundAction runs in every case.
    /// </summary>
    private void PerformUndoActions(IUndoableAction[] actions, bool bRedo)
    {
      try
      {
        this.undoMgr.BeginCompoundAction(string.Empty);
        foreach (IUndoableAction a in actions)
        {
          if (a != null)
          {
            if (bRedo)
            {
              a.Redo();
            }
            this.undoMgr.AddAction(a);
          }
        }
      } catch (Exception)
      {
        //redo failed - undo yourself;
        try
        {
          foreach (IUndoableAction a in actions)
          {
            if (a != null)
            {
              a.Undo();
            }
          }
        }
        catch
        {
          //do nothing
        }
        // throw without an operand rethrows the original exception with its stack trace.
        throw;
      } finally
      {
        this.undoMgr.EndCompoundAction();
      }
    }

    #endregion
    
    #region event handling

    /// <summary>
    /// Handles a cell edit reported by the model. Parent identifies the stored row by its existing
    /// ID and Child carries the edited values. Returns early when the event comes from another
    /// sender, when the ID is not in the list, or when the values already match the row, so no
    /// empty undo entry is recorded.
    /// </summary>
    private void OnTextValueChanged( object sender, EventArgs e)
    {
      if (!sender.Equals(this.Model))
      {
        return;
      }

      TreeTableModelEventArgs textArgs = e as TreeTableModelEventArgs;
      LanrovelErrorListNode existTextNode = (e as TreeTableModelEventArgs)?.Parent as LanrovelErrorListNode;
      LanrovelErrorListNode textNode = textArgs?.Child as LanrovelErrorListNode;
      int iPos;

      if (existTextNode == null || !this.CurrentLanrovelErrorList.ContainsText(existTextNode.Id, 0, out iPos))
      {
        return;
      }

      LanrovelErrorListRow row = this.CurrentLanrovelErrorList.GetTextListRowAt( iPos);

      if (Equals(row, textNode))
      {
        return;
      }

      if (textNode != null)
      {
        if (!string.IsNullOrEmpty(textNode.Id))
        {
          uint ideint;
          // A zero ID parses but is rejected like a non-numeric one. For example, "0" or "12a"
          // triggers the error message and is replaced by a unique ID. An empty ID is left for
          // ChangeRowContent to fill.
          if (uint.TryParse(textNode?.Id, out ideint))
          {
            if (ideint == 0)
            {
              string genID = this.CurrentLanrovelErrorList.GetUniqueIdString();
              APEnvironment.Engine.MessageService.Error(String.Format(ResourceLanrovelErrorList.UnvalidTextRefId, string.Format(ResourceLanrovelErrorList.HexFormat, textNode.Id), textNode.Id, string.Format(ResourceLanrovelErrorList.HexFormat, genID), genID));
              textNode.Id = genID;
            }
          }
          else
          {
            //ID is not a valid number --> generate a valid one
            string genID = this.CurrentLanrovelErrorList.GetUniqueIdString();
            APEnvironment.Engine.MessageService.Error(String.Format(ResourceLanrovelErrorList.UnvalidTextRefId, string.Format(ResourceLanrovelErrorList.HexFormat, textNode.Id), textNode.Id, string.Format(ResourceLanrovelErrorList.HexFormat, genID), genID));
            textNode.Id = genID;
          }
        }

        // Without a writable copy the grid is reloaded from the object, discarding the edit.
        if (this.GetObjectToModify() == null)
        {
          //no access to object -> re-load
          this.LoadLanrovelErrorList( true);
          return;
        }

        // GetObjectToModify can swap metaObject for a writable copy, so the row is read again from
        // it before it is changed.
        row = this.CurrentLanrovelErrorList.GetTextListRowAt( iPos);

        this.ChangeRowContent(iPos, row, textNode, textNode?.Id, textNode?.Default, textNode?.LanguageTexts);
      }
    }

    /// <summary>
    /// Saves the current width of every column into LastColumnWidths and reapplies them through
    /// UpdateColumnWidths.
    /// </summary>
    private void OnColumnWidthChanged( object sender, EventArgs e)
    {
      var columns = this.treeTableView.Columns;
      int[] widths = new int[columns.Count];
      for (int i = 0; i < widths.Length; ++i)
      {
        widths[i] = columns[i].Width;
      }

      LanrovelErrorListOptionHelper.LastColumnWidths = widths;
      UpdateColumnWidths(false);
    }

    private void OnTreeTableViewMouseDown( object sender, MouseEventArgs e)
    {
      this.rightMouseButtonDown = e.Button == MouseButtons.Right;
    }

    /// <summary>
    /// A right-button release opens the context menu at the cursor, converted to client
    /// coordinates.
    /// </summary>
    private void OnTreeTableViewMouseUp( object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        APEnvironment.Engine.Frame.DisplayContextMenu(GUID_EDITOBJECT, null, null, this, this.PointToClient( System.Windows.Forms.Control.MousePosition));
      }

      this.rightMouseButtonDown = false;
    }


    /// <summary>
    /// Records each node's position by ID before and after sorting, and adds a single sort action
    /// with bRedo false because the model is already sorted. Dictionary.Add throws
    /// ArgumentException if two nodes share an ID.
    /// </summary>
    private void OnColumnClicked(object sender, ColumnClickEventArgs e)
    {
      Dictionary<string, int> oldPositions = new Dictionary<string, int>();
      for (int i = 0; i < this.Model.Sentinel.ChildCount; i++)
      {
        LanrovelErrorListNode channel = (LanrovelErrorListNode)this.Model.Sentinel.GetChild(i);
        oldPositions.Add(channel.Id, i);
      }

      Dictionary<string, int> newPositions = new Dictionary<string, int>();

      this.Model.SortByColumn(e.Column);
      
      for (int i = 0; i < this.Model.Sentinel.ChildCount; i++)
      {
        LanrovelErrorListNode channel = (LanrovelErrorListNode)this.Model.Sentinel.GetChild(i);
        newPositions.Add(channel.Id, i);
      }

      SortLanrovelErrorListColumnAction a = new SortLanrovelErrorListColumnAction(this, oldPositions, newPositions);
      PerformUndoActions(new IUndoableAction[] { a }, false);
    }


    /// <summary>
    /// Asks the helper for a new ID and lets the user confirm it. On yes, if the object is
    /// writable, both boxes and the object are updated. A GVL is then created with a new variable
    /// for this object when none exists; otherwise the number of the variable named after the
    /// object is changed.
    /// </summary>
    private void btGenerateNewId_Click( object sender, EventArgs e)
    {
      int newID = LanrovelErrorListHelper.GetNewTextRefId();
      if (APEnvironment.Engine.MessageService.Prompt(string.Format(ResourceLanrovelErrorList.NewTextRefListID, string.Format(ResourceLanrovelErrorList.HexFormat, newID), newID), PromptChoice.YESNO, PromptResult.YES) == PromptResult.YES)
      {
        if (GetObjectToModify() == null)
        {
          return;
        }

        tbTextRefIdDec.Text = newID.ToString();
        tbTextRefIdHex.Text = string.Format(ResourceLanrovelErrorList.HexFormat, newID);
        this.CurrentLanrovelErrorList.TextRefId = newID;

        //update or create GVL with the new value for error list variable
        IGVLObject gvlObject = GvlErrorListHelper.GetGvL();
        if (gvlObject == null)
        {
          GvlErrorListHelper.Create();
          gvlObject = GvlErrorListHelper.GetGvL();
          GvlErrorListHelper.InsertVariable(gvlObject, this.CurrentLanrovelErrorList.MetaObject.ObjectGuid, this.CurrentLanrovelErrorList.MetaObject.Name, newID);
        }
        else
        {
          GvlErrorListHelper.ChangeNumber(gvlObject, this.CurrentLanrovelErrorList.MetaObject.Name, newID);
        }
      }
    }

    /// <summary>
    /// Opens the list of all text reference IDs as a modal dialog.
    /// </summary>
    private void btShowAllTextRefIds_Click(object sender, EventArgs e)
    {
      ShowAllTextRefIdsForm zt = new ShowAllTextRefIdsForm();
      zt.ShowDialog();
    }

    /// <summary>
    /// Refreshes the variable box with the object's current name when this object is modified, for
    /// example on rename; exceptions during the stub lookup are ignored.
    /// </summary>
    private void ObjectMgr_ObjectModified( object sender, ObjectModifiedEventArgs e)
    {
      try
      {
        if (this.ObjectGuid == e.ObjectGuid)
        {
          this.tbVariable.Text = APEnvironment.ObjectMgr.GetMetaObjectStub( e.ProjectHandle, e.ObjectGuid).Name;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Re-enables the view when the application whose GUID equals the second parent GUID logs out;
    /// the cast to the concrete type is needed for GetParentGuids.
    /// </summary>
    private void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
    {
      Guid guid;
      Guid latestGuid;
      ((LanrovelErrorListObject)this.CurrentLanrovelErrorList).GetParentGuids(out guid, out latestGuid);
      if (e.GuidObject == latestGuid)
      {
        Enabled = true;
      }
    }

    /// <summary>
    /// Disables the whole view while that application is logged in; the first out value is not
    /// used.
    /// </summary>
    private void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
    {
      Guid guid;
      Guid latestGuid;
      ((LanrovelErrorListObject)this.CurrentLanrovelErrorList).GetParentGuids(out guid, out latestGuid);
      if (e.GuidObject == latestGuid)
      {
        Enabled = false;
      }
    }

    #region Eventhandler tbTestRefId

    /// <summary>
    /// Rejects a decimal value that another list already uses as its text reference ID. The check
    /// runs only when the box already considers the input valid and it parses as int.
    /// </summary>
    private void tbTextRefId_OnValidateInput(object sender, TextBoxElreViaStyle.EventArgsValidateInput e)
    {
      int iNumber;
      if ((e.IsValid) && int.TryParse(e.NewValue, out iNumber))
      {
        if (!LanrovelErrorListHelper.IsOnlyMyOwnTextRefId(this.CurrentLanrovelErrorList, iNumber))
        {
          e.IsValid = false;
          e.NewErrorText = ResourceLanrovelErrorList.TextRefIdAlreadyInUse;
        }
      }
    }

    /// <summary>
    /// If the object is not writable, the box reverts to OldValue. Otherwise the text is parsed as
    /// ushort (0 to 65535) and normalised, for example "0042" becomes "42". The value is then
    /// mirrored to the hex box and stored, and the GVL variable is updated only when a GVL already
    /// exists; none is created here.
    /// </summary>
    private void tbTextRefId_OnEndEdit(object sender, EventArgs e)
    {
      if (GetObjectToModify() == null)
      {
        //no access to object -> restore old value
        tbTextRefIdDec.Text = tbTextRefIdDec.OldValue;
      }
      else
      {
        ushort value;
        if (ushort.TryParse(tbTextRefIdDec.Text, out value))
        {
          tbTextRefIdDec.Text = value.ToString();
          tbTextRefIdHex.Text = string.Format(ResourceLanrovelErrorList.HexFormat, value);
          this.CurrentLanrovelErrorList.TextRefId = value;

          IGVLObject gvlObject = GvlErrorListHelper.GetGvL();
          if (gvlObject != null)
          {
            GvlErrorListHelper.ChangeNumber(gvlObject, this.CurrentLanrovelErrorList.MetaObject.Name, value);
          }
        }
      }
    }

    private void tbTextRefIdHex_OnEndEdit(object sender, EventArgs e)
    {
      if (GetObjectToModify() == null)
      {
        //no access to object -> restore old value
        tbTextRefIdHex.Text = tbTextRefIdHex.OldValue;
      }
      else
      {
        ushort value;
        // The text goes through ConvertIecHexToDec before it is parsed as ushort; the rest mirrors
        // the decimal handler.
        string convertedValue = LanrovelErrorListHelper.ConvertIecHexToDec(tbTextRefIdHex.Text);
        if (ushort.TryParse(convertedValue, out value))
        {
          tbTextRefIdDec.Text = value.ToString();
          tbTextRefIdHex.Text = string.Format(ResourceLanrovelErrorList.HexFormat, value);
          this.CurrentLanrovelErrorList.TextRefId = value;

          IGVLObject gvlObject = GvlErrorListHelper.GetGvL();
          if (gvlObject != null)
          {
            GvlErrorListHelper.ChangeNumber(gvlObject, this.CurrentLanrovelErrorList.MetaObject.Name, value);
          }
        }
      }
    }

    /// <summary>
    /// Accepts either a "16#" prefixed hex value or a plain decimal one, so "16#3C00" and "15360"
    /// both yield 15360. Input that parses in neither form leaves the validity unchanged.
    /// </summary>
    private void tbTextRefIdHex_OnValidateInput(object sender, TextBoxElreViaStyle.EventArgsValidateInput e)
    {
      if (e.IsValid)
      {
        int iNumber = 0;
        string value = e.NewValue.Trim(new char[] { ' ' });
        if (value.StartsWith("16#"))
        {
          if (!int.TryParse(value.Substring(3), System.Globalization.NumberStyles.HexNumber, null, out iNumber))
          {
            return;
          }
        }
        else
        {
          if (!int.TryParse(e.NewValue, out iNumber))
          {
            return;
          }
        }

        if (!LanrovelErrorListHelper.IsOnlyMyOwnTextRefId(this.CurrentLanrovelErrorList, iNumber))
        {
          e.IsValid = false;
          e.NewErrorText = ResourceLanrovelErrorList.TextRefIdAlreadyInUse;
        }
      }
    }
    #endregion

    #endregion

    #region IEditor Members

    #region IStandardCommandTarget Members

    /// <summary>
    /// Maps each standard command GUID to its availability; any other GUID returns false.
    /// </summary>
    public bool CanExecuteStandardCommand( Guid commandGuid)
    {
      if (commandGuid == GUID_EDITUNDO)
        return this.undoMgr.CanUndo;
      if (commandGuid == GUID_EDITREDO)
        return this.undoMgr.CanRedo;
      if (commandGuid == GUID_EDITCUT)
        return this.CanCut;
      if (commandGuid == GUID_EDITCOPY)
        return this.CanCopy;
      if (commandGuid == GUID_EDITPASTE)
        return this.CanPaste;
      if (commandGuid == GUID_EDITDELETE)
        return this.CanDelete;
      return (commandGuid == GUID_EDITSELECTALL) && this.CanSelectAll;
    }

    /// <summary>
    /// Undo and redo need a writable object. The model is reloaded only when the manager returns
    /// boolean true, with alwaysLoad set because the object instance can stay the same while its
    /// rows changed.
    /// </summary>
    public void ExecuteStandardCommand(Guid commandGuid)
    {
      if (commandGuid == GUID_EDITUNDO)
      {
        if (this.GetObjectToModify() != null)
        {
          object res = this.undoMgr.Undo();
          if ((res != null) && (res is bool) && ((bool)res))
          {
            LoadLanrovelErrorList( true);
            this.Invalidate();
          }
        }
      }
      else if (commandGuid == GUID_EDITREDO)
      {
        if (this.GetObjectToModify() != null)
        {
          object res = this.undoMgr.Redo();
          if ((res != null) && (res is bool) && ((bool)res))
          {
            LoadLanrovelErrorList( true);
            this.Invalidate();
          }
        }
      }
      else if (commandGuid == GUID_EDITCUT)
        this.Cut();
      else if (commandGuid == GUID_EDITCOPY)
        this.Copy();
      else if (commandGuid == GUID_EDITPASTE)
        this.Paste();
      else if (commandGuid == GUID_EDITDELETE)
        this.Delete();
      else if (commandGuid == GUID_EDITSELECTALL)
        this.SelectAll();
    }

    #endregion

    #region IView Members

    /// <summary>
    /// The view is its own control and has no extra panes.
    /// </summary>
    public System.Windows.Forms.Control Control
    {
      get { return this; }
    }

    public System.Windows.Forms.Control[] Panes
    {
      get { return null; }
    }

    public string Caption
    {
      // Read from the meta object stub on every access, so a rename shows in the caption.
      get { return APEnvironment.ObjectMgr.GetMetaObjectStub(this.Editor.ProjectHandle, this.Editor.ObjectGuid).Name; }
    }

    public string Description
    {
      get { return ResourceLanrovelErrorList.Description; }
    }

    public System.Drawing.Icon SmallIcon
    {
      get { return ResourceLanrovelErrorList.ErrorManagementTextListSmall; }
    }

    public System.Drawing.Icon LargeIcon
    {
      get { return ResourceLanrovelErrorList.ErrorManagementTextListLarge; }
    }

    public DockingPosition DefaultDockingPosition
    {
      get { return DockingPosition.Document; }
    }

    public DockingPosition PossibleDockingPositions
    {
      get { return DockingPosition.Document; }
    }

    /// <summary>
    /// Mark, UnmarkAll and Select do nothing in this editor; GetSelection always reports position 0
    /// and length 0, and ComparePositions treats all positions as equal.
    /// </summary>
    public void Mark( long nPosition, int nLength, object tag)
    {
    }

    public void UnmarkAll( object tag)
    {
    }

    public void Select( long nPosition, int nLength)
    {
    }

    public void GetSelection( out long nPosition, out int nLength)
    {
      nPosition = 0;
      nLength = 0;
    }

    public int ComparePositions( long nPosition1, long nPosition2)
    {
      return 0;
    }

    #endregion

    #region IEditor Members

    public IEditor Editor
    {
      get { return this; }
    }

    /// <summary>
    /// Only stores the handle and GUID; the object itself is fetched lazily on first access.
    /// </summary>
    public void SetObject(int nProjectHandle, Guid objectGuid)
    {
      this.ProjectHandle = nProjectHandle;
      this.ObjectGuid = objectGuid;
    }

    /// <summary>
    /// Skipped while saving. Drops the cached meta object so a fresh read copy is fetched; the
    /// model is rebuilt only if that copy is a different instance from loadedObject.
    /// </summary>
    public void Reload()
    {
      if (!duringSave)
      {
        if (this.metaObject != null)
        {
          this.metaObject = null;
        }

        GetObjectToRead();

        LoadLanrovelErrorList( false);

        UpdateColumnWidths(false);
      }
    }

    /// <summary>
    /// Writes metaObject back only when it is a modifiable copy, then clears the cache so the next
    /// access reads anew. duringSave is reset in finally.
    /// </summary>
    public void Save(bool bCommit)
    {
      try
      {
        if (!ignoreSave)
        {
          this.duringSave = true;

          if (this.metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify( this.metaObject))
          {
            APEnvironment.ObjectMgr.SetObject(this.metaObject, bCommit, this);
            metaObject = null;
          }
        }
      }
      finally
      {
        this.duringSave = false;
      }
    }

    /// <summary>
    /// Returns the cached object whether it is a read or a writable copy; fetches a read copy only
    /// when nothing is cached.
    /// </summary>
    public IMetaObject GetObjectToRead()
    {
      if (this.metaObject == null)
      {
        this.lastSelectedLength = -1;
        this.metaObject = APEnvironment.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
      }

      return this.metaObject;
    }

    /// <summary>
    /// Reuses the cached object if it is already modifiable; otherwise fetches a writable copy and
    /// replaces the cache, storing a null result too. Any exception yields null, which callers
    /// treat as no write access.
    /// </summary>
    public IMetaObject GetObjectToModify()
    {
      try
      {
        if (this.metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify( this.metaObject))
        {
          return this.metaObject;
        }

        this.lastSelectedLength = -1;
        this.metaObject = APEnvironment.ObjectMgr.GetObjectToModify(this.ProjectHandle, this.ObjectGuid);

        return this.metaObject;
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// ProjectHandle and ObjectGuid are set only through SetObject.
    /// </summary>
    public int ProjectHandle { get; private set; }

    public Guid ObjectGuid { get; private set; }

    #endregion

    #region Clipboard operations
    // determine if clipboard operations are possible

    // determine if cut is possible
    private bool CanCut
    {
      // Cut and delete need an editable ID column and at least one selected node; copy needs only
      // a selection.
      get
      {
        return this.Model.IsColumnEditable(COLUMNINDEX_ID) && this.GetSelectedNodes().Length != 0;
      }
    }

    // determine if copy is possible
    private bool CanCopy
    {
      get
      {
        return this.GetSelectedNodes().Length != 0;
      }
    }

    // determine if paste is possible
    private bool CanPaste
    {
      get
      {
        // Any exception from clipboard access gives false; paste needs the byte[] format that Copy
        // writes.
        try
        {
          IDataObject obj = Clipboard.GetDataObject();
          return this.Model.IsColumnEditable(COLUMNINDEX_ID)
            && obj != null
            && obj.GetDataPresent(typeof(byte[]));
        }
        catch
        {
          return false;
        }
      }
    }

    // determine if delete is possible
    private bool CanDelete
    {
      get
      {
        return this.Model.IsColumnEditable(COLUMNINDEX_ID) && (this.GetSelectedNodes().Length != 0);
      }
    }

    // determine if select all is possible
    private bool CanSelectAll
    {
      // SelectAll never selects the last node, so with a single node there is nothing to select.
      get
      {
        // space for nodes?
        return this.treeTableView.Nodes.Count > 1;
      }
    }

    /// <summary>
    /// Maps each selected view node to its model node; an entry is null when the model node is not
    /// a LanrovelErrorListNode.
    /// </summary>
    private LanrovelErrorListNode[] GetSelectedNodes()
    {
      LanrovelErrorListNode[] selectedNodes = new LanrovelErrorListNode[this.treeTableView.SelectedNodes.Count];

      for (int i = 0; i < this.treeTableView.SelectedNodes.Count; i++)
      {
        TreeTableViewNode node = this.treeTableView.SelectedNodes[i];
        selectedNodes[i] = this.treeTableView.GetModelNode(node) as LanrovelErrorListNode;
      }

      return selectedNodes;
    }

    /// <summary>
    /// Delete records its own undo entries; Copy adds none.
    /// </summary>
    private void Cut()
    {
      Copy();
      Delete();
    }

    /// <summary>
    /// Serialises a flat list of Id, Default and LanguageTexts per selected node, in selection
    /// order, into a binary archive with Unicode encoding. Errors are shown as a message rather
    /// than rethrown, and the wait cursor is reset in finally.
    /// </summary>
    private void Copy()
    {
      try
      {
        Cursor = System.Windows.Forms.Cursors.WaitCursor;

        LanrovelErrorListNode[] selectedNodes = this.GetSelectedNodes();
        MemoryStream memoryStream = new MemoryStream();
        IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
        writer.Initialize(memoryStream, System.Text.Encoding.Unicode);
        ArchivableLanrovelErrorList errorList = new ArchivableLanrovelErrorList();
        foreach (LanrovelErrorListNode node in selectedNodes)
        {
          errorList.Add( node.Id);
          errorList.Add( node.Default);
          errorList.Add( node.LanguageTexts);
        }
        writer.Save( errorList);
        memoryStream.Close();

        // GetBuffer stays usable after Close; the array is placed on the clipboard as byte[].
        Clipboard.SetDataObject(memoryStream.GetBuffer());
      }
      catch (Exception e)
      {
        APEnvironment.Engine.MessageService.Error(e.Message);
      }
      finally
      {
        Cursor = System.Windows.Forms.Cursors.Default;
      }
    }
    /// <summary>
    /// Reads the clipboard triples and inserts each as a new row into both the object and the
    /// model. Insertion starts after the last non-empty selected node, or at Count minus 1 when
    /// there is none. For example, a selected node at model index 4 puts the first pasted row at 5
    /// and the next at 6. Insert actions are recorded with bRedo false because the rows are already
    /// inserted.
    /// </summary>
    private void Paste()
    {
      try
      {
        if (this.GetObjectToModify() != null)
        {
          this.treeTableView.BeginUpdate();
          this.Model.BeginUpdate();
          LanrovelErrorListNode[] selectedNodes = this.GetSelectedNodes();

          // get first selected node
          TreeTableViewNode startNode = (this.treeTableView.SelectedNodes.Count > 0) ? this.treeTableView.SelectedNodes[0] : null;

          // get root node start node
          if (startNode != null)
          {
            while (startNode.Parent != null)
            {
              startNode = startNode.Parent;
            }
          }

          // get data objects
          IDataObject dataObject = Clipboard.GetDataObject();
          if ((dataObject != null) && (dataObject.GetDataPresent(typeof(byte[]))))
          {
            MemoryStream memoryStream = new MemoryStream((byte[])dataObject.GetData(typeof(byte[])));
            IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
            reader.Initialize(memoryStream);
            ArrayList readList = (reader.Load() as ArchivableLanrovelErrorList)?.TextList;
            List<IUndoableAction> insertActions = new List<IUndoableAction>();
            if (readList != null)
            {
              if (this.GetObjectToModify() == null)
              {
                return;
              }

              ILanrovelErrorListObject currErrorListTextlist = this.CurrentLanrovelErrorList;
              int paste_tableindex = this.CurrentLanrovelErrorList.Count - 1;
              // The last non-empty node in selection order decides the position.
              foreach (LanrovelErrorListNode node in selectedNodes)
              {
                if (!node.IsEmpty)
                {
                  paste_tableindex = (this.Model.Sentinel.GetIndex(node) + 1);
                }
              }
              // Steps by 3 because Copy writes three entries per row.
              for (int i = 0; i < readList.Count; i+=3)
              {
                string paste_NewID = (string)readList[i];
                string paste_NewDefaultText = (string)readList[i + 1];
                ArrayList paste_NewLanguageTexts = (ArrayList)readList[i + 2];

                int iPos;
                // An ID already in the list is replaced by a unique one; rows pasted earlier in
                // this loop count, since each is inserted right away.
                if (this.CurrentLanrovelErrorList.ContainsText(paste_NewID, 0, out iPos))
                {
                  paste_NewID = this.CurrentLanrovelErrorList.GetUniqueIdString();
                }

                LanrovelErrorListRow row = new LanrovelErrorListRow();
                row.ID = paste_NewID;
                row.Default = paste_NewDefaultText;
                row.LanguageTexts = paste_NewLanguageTexts;
                currErrorListTextlist.InsertRow(row, paste_tableindex);
                this.Model.Insert(paste_tableindex, row.ID, row.Default, row.LanguageTexts);
                insertActions.Add(new InsertLanrovelErrorListRowAction(this, paste_NewID, paste_NewDefaultText, paste_NewLanguageTexts, paste_tableindex, false));

                paste_tableindex++;
              }
            }

            memoryStream.Close();
            PerformUndoActions(insertActions.ToArray(), false);
          }
        }
      }
      finally
      {
        // Runs even after the early return when the object stops being writable.
        this.Model.EndUpdate();
        this.treeTableView.EndUpdate();
      }
    }

    /// <summary>
    /// For each selected node with a non-empty ID, finds the row position in the object and the
    /// node index in the model, then applies a remove action through PerformUndoActions, one undo
    /// entry per node. Afterwards, if nothing remains selected, the last node is selected and
    /// focused.
    /// </summary>
    private void Delete()
    {
      try
      {
        if (this.GetObjectToModify() != null)
        {
          this.treeTableView.BeginUpdate();
          this.Model.BeginUpdate();

          foreach (LanrovelErrorListNode node in this.GetSelectedNodes())
          {
            if (!node.Id.Equals( ""))
            {
              int iPos;
              // Only the position from ContainsText is used.
              bool bDummy = CurrentLanrovelErrorList.ContainsText(node.Id, 0, out iPos);
              int selectedDeleteIndex = this.Model.Sentinel.GetIndex(node);

              RemoveLanrovelErrorListRowAction a = new RemoveLanrovelErrorListRowAction(this, null, iPos, selectedDeleteIndex );
              PerformUndoActions(new IUndoableAction[] { a }, true);
            }
          }

          if (this.GetSelectedNodes().Length == 0 && this.treeTableView.Nodes.Count > 0)
          {
            int deletedNodeindex = this.treeTableView.Nodes.Count - 1;
            this.treeTableView.Nodes[deletedNodeindex].Selected = true;
            this.treeTableView.Nodes[deletedNodeindex].Focus( 0);
          }
        }
      }
      finally
      {
        this.Model.EndUpdate();
        this.treeTableView.EndUpdate();
      }
    }

    /// <summary>
    /// Walks the visible nodes with NextVisibleNode and selects every one except the last.
    /// </summary>
    private void SelectAll()
    {
      try
      {
        this.treeTableView.BeginUpdate();
        for (TreeTableViewNode node = (this.treeTableView.Nodes.Count > 0) ? this.treeTableView.Nodes[0] : null; node != null; node = node.NextVisibleNode)
        {
          if (node.NextVisibleNode != null)
          {
            node.Selected = true;
          }
        }
      }
      finally
      {
        this.treeTableView.EndUpdate();
      }
    }

    #endregion

    #region Import Export

    /// <summary>
    /// Delegates to ImportExportDialogHelper with this editor's project handle and object GUID.
    /// </summary>
    internal void ImportExportFromFile(string stImportFileName, string stExportFileName, ImportExportCommon.ImportExportTypes type)
    {
      ImportExportDialogHelper.ImportExportFromFile(stImportFileName, stExportFileName, type, this.ProjectHandle, this.ObjectGuid);
    }

    #endregion

    #endregion

  }
}
