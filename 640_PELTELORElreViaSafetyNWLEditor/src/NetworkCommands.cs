/*
 * Defines the editor commands that insert networks, boxes, assignments, inputs, output settings
 * and jumps into the focused NWL editor, plus their shared base class. Calling the base Enabled
 * getter reads the focused editor and caches its focused cell and display mode in the base fields,
 * and the Cell, Mode, Name and position overrides read those cached values afterwards, so they
 * reflect the most recent Enabled call. Batch runs go through two steps: CreateBatchArguments
 * builds a string list that the editor merges with its current selection. ExecuteBatch then runs
 * the editor's common pre-command actions before the subclass's ExecuteBatchSpecific forwards the
 * arguments to the matching editor insert method. Each command also exposes a static two-word
 * batch command that starts with "network".
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  #region command base

  /// <summary>
  /// Base for the network commands: holds the cell and mode cached by Enabled and provides the
  /// default argument building, execution, visibility and icon behaviour that subclasses override.
  /// </summary>
  public abstract class NetworkCommandBase
  {
    /// <summary>
    /// Written only inside the Enabled getter, so it keeps the cell from the last Enabled call and
    /// stays null until Enabled has run with a focused editor.
    /// </summary>
    private GfxCell _cell = null;
    /// <summary>
    /// Gets the currently selected graphic cell.
    /// </summary>
    public GfxCell Cell
    {
      get { return _cell; }
    }

    /// <summary>
    /// Starts as Singleline and is replaced by the editor's view only when Enabled finds a focused
    /// editor.
    /// </summary>
    NWLDisplayMode _displayMode = NWLDisplayMode.Singleline;
    /// <summary>
    /// Gets the display mode of the focused editor.
    /// </summary>
    public NWLDisplayMode Mode
    {
      get { return _displayMode; }
    }

    NWLEditor _editor = null;
    /// <summary>
    /// Gets the currently focused NWL editor.
    /// </summary>
    public NWLEditor Editor
    {
      // Re-reads the focused editor on every access; unlike Enabled, this does not refresh Cell or
      // Mode.
      get { return _editor = Common.FocusedNWLEditor; }
    }

    public virtual string Name
    {
      get { return string.Empty; }
    }

    /// <summary>
    /// Arguments are added in a fixed order: modifier, then name, then position, each only when
    /// set; for the assignment command this gives "assign", an empty name and the End position.
    /// Without a focused editor an empty array comes back, while some overrides return null
    /// instead.
    /// </summary>
    public virtual string[] CreateBatchArguments()
    {
      NWLEditor editor = Common.FocusedNWLEditor;
      if (editor != null)
      {
        LList<string> argList = new LList<string>();
        if (OptionalModifierArgument != null)
          argList.Add(OptionalModifierArgument);
        if (OptionalNameArgument != null)
          argList.Add(OptionalNameArgument);
        // Pos.None means no position, so nothing is appended and the editor receives only modifier
        // and name.
        if ((int)OptionalPositionArgument != (int)Pos.None)
          argList.Add(OptionalPositionArgument.ToString());
        // The editor combines the list with its current selection; the false flag is passed
        // unchanged for every command built here.
        return editor.GetSelectionAsArgument(argList, false);
      }
      else
        return new string[0];
    }

    /// <summary>
    /// Does nothing if no editor has focus. The pre-command actions must run before the specific
    /// insert so the editor is prepared when the arguments are applied.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      NWLEditor editor = Common.FocusedNWLEditor;
      if (editor != null)
      {
        editor.GeneralActionsBeforeCommand();
        ExecuteBatchSpecific(editor, arguments);
      }
    }


    /// <summary>
    /// Empty by default, so a subclass that does not override it executes nothing after the
    /// pre-command actions.
    /// </summary>
    public virtual void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
    }

    /// <summary>
    /// Null means no modifier; an empty string is still added as an argument.
    /// </summary>
    public virtual string OptionalModifierArgument
    {
      get { return null; }
    }

    /// <summary>
    /// Null means no name argument; overrides returning an empty string still add a blank entry.
    /// </summary>
    public virtual string OptionalNameArgument
    {
      get { return null; }
    }

    /// <summary>
    /// Pos.None keeps the position out of the batch arguments.
    /// </summary>
    public virtual Pos OptionalPositionArgument
    {
      get { return Pos.None; }
    }

    public string ToolTipText
    {
      get { return Name; }
    }

    /// <summary>
    /// The context menu needs a focused editor and an enabled command; the main menu only checks
    /// whether an NWL object is being edited.
    /// </summary>
    public virtual bool IsVisible(bool bContextMenu)
    {
      if (bContextMenu)
      /* Context menu: Only show, if active and cell focused. */
        return (Common.FocusedNWLEditor != null) && this.Enabled;
      else
      /* Main menu: Hide if no NWL editor exists. */
        return (Common.IsEditingNWLObject);
    }

    public System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    /// <summary>
    /// Has side effects: refreshes the cached cell and display mode that subclasses inspect right
    /// after calling it. The command is disabled when no editor has focus or the editor is online.
    /// </summary>
    public virtual bool Enabled
    {
      get
      {
        NWLEditor editor = this.Editor;
        if (editor != null)
        {
          _cell = editor.FocusedCell;
          // Navigation cell which are fundamentally FBDConnectorCells are exceptions and must get the attributes of their surrounding cell.
          if (_cell is NWLNavigationConnectorCell)
            _cell = (_cell as NWLNavigationConnectorCell).MainCell;
          // Mode must be cached here because the subclass rules and the position overrides branch
          // on it.
          _displayMode = editor.View;
          // Online editors allow no structural edits, so every command built on this getter is
          // disabled while online.
          return (!editor.IsOnline);
        }
        else
        {
          // Clearing the cell keeps subclasses from matching against a cell of an editor that no
          // longer has focus.
          _cell = null;
          return false;
        }
      }
    }

    public void AddedToUI()
    {
    }

    public void RemovedFromUI()
    {
    }

    public virtual System.Drawing.Icon SmallIcon
    {
      get { return null; }
    }

    public Guid Category
    {
      get { return NWLCommandCategory.TypeGuid; }
    }
  }

  #endregion

  #region Network

  /// <summary>
  /// Command to insert a network in the network.
  /// </summary>
  [TypeGuid("{691E66E7-68A8-4318-BB74-5FE40CA3251B}")]
  [StorageVersion("3.4.4.70")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.NWLEditor.FBDLD.chm::/Insert_Network.htm")]
  public class InsertNetworkCommand : NetworkCommandBase, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[]
        {
            "network",
            "insertnetwork"
        };

    public InsertNetworkCommand()
    {
    }

    public string Description
    {
      get { return Strings.InsertNetworkCommand_Description; }
    }

    public override string Name
    {
      get { return Strings.InsertNetworkCommand_Name; }
    }

    public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
      // The Up position from OptionalPositionArgument reaches the editor through the inherited
      // CreateBatchArguments, which tells it to insert above.
      editor.InsertNetwork(arguments);
    }

    public override Pos OptionalPositionArgument
    {
      // Inherited CreateBatchArguments appends this because it is not Pos.None.
      get { return Pos.Up; }
    }

    public override System.Drawing.Icon SmallIcon
    {
      get { return Resources.NWLInsertNetworkSmall; }
    }

    public override bool Enabled
    {
      // Allowed on a network cell, with no cell focused (for example an empty body), or anywhere
      // in ELLine mode.
      get { return base.Enabled && (Cell is NWLNetworkCell || Cell == null || this.Mode == NWLDisplayMode.ELLine); }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }

  /// <summary>
  /// Command to insert a network below the existing network.
  /// </summary>
  [TypeGuid("{E47F586B-3BB2-4399-9B10-5BD6795708CD}")]
  [StorageVersion("3.4.4.70")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.NWLEditor.FBDLD.chm::/Insert_Network_below.htm")]
  public class InsertNetworkBelowCommand : NetworkCommandBase, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[]
        {
            "network",
            "insertnetworkbelow"
        };

    public InsertNetworkBelowCommand()
    {
    }

    public string Description
    {
      get { return Strings.InsertNetworkAfterCommand_Description; }
    }

    public override string Name
    {
      get { return Strings.InsertNetworkAfterCommand_Name; }
    }

    public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
      // Uses the same editor call as inserting above; only the Down position from
      // OptionalPositionArgument differs.
      editor.InsertNetwork(arguments);
    }

    public override Pos OptionalPositionArgument
    {
      get { return Pos.Down; }
    }

    public override System.Drawing.Icon SmallIcon
    {
      get { return Resources.NWLInsertNetworkAfterSmall; }
    }

    public override bool Enabled
    {
      // Unlike inserting above, a null cell does not enable this, so there must be a network to
      // insert below unless in ELLine mode.
      get { return base.Enabled && (Cell is NWLNetworkCell || this.Mode == NWLDisplayMode.ELLine); }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }
  #endregion

  #region Box

  [TypeGuid("{B3DDD0E3-57F3-4544-BB8A-E5D0062B4DB3}")]
  [StorageVersion("3.4.4.70")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_insertfb.htm")]
  public class InsertFBDBoxCommand : NetworkCommandBase, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[]
        {
            "network",
            "insertbox"
        };

    public InsertFBDBoxCommand()
    {
    }

    /// <summary>
    /// Replaces the base arguments with the result of an input assistant dialog. Returns null when
    /// no editor has focus or the dialog yields no text, so callers must treat null as a cancelled
    /// insertion.
    /// </summary>
    public override string[] CreateBatchArguments()
    {
      NWLEditor editor = Common.FocusedNWLEditor;
      if (editor != null)
      {
        LList<string> argList = new LList<string>();
        InputAssistant.IInputAssistantService inputAssistant = APEnvironment.CreateInputAssistantService();
        System.Diagnostics.Debug.Assert(inputAssistant != null);

        // create a category for function blocks
        LList<InputAssistant.IInputAssistantCategory> categories = new LList<InputAssistant.IInputAssistantCategory>();
        // The first category offers structured types, with the POU-only flag off and namespace use
        // and type filter taken from the editor's adapter.
        InputAssistant.IStructuredTypesInputAssistantCategory cat3 = APEnvironment.CreateStructuredTypesInputAssistantCategory();
        cat3.Name = Strings.Functionblocks;
        cat3.SetFlag(InputAssistant.CategoryFlags.OnlyPOUObjects, false);
        cat3.SetFlag(InputAssistant.CategoryFlags.EnableNamespace, editor.Adapter.InputAssistantEnableWithNamespace);
        cat3.POUTypes = editor.Adapter.InputAssistantTypes;
        categories.Add(cat3);

        // Further categories depend on the adapter: POUs only on request, keywords always, and
        // conversion operators only outside safety basic POU objects.
        if (editor.Adapter.InputAssistantAddPOUsCategory)
          categories.Add(APEnvironment.CreatePOUsInputAssistantCategory());
        categories.Add(editor.Adapter.InputAssistantKeywordsCategory);
        if (!editor.Adapter.IsSafetyBasicPOUObject)
          categories.Add(editor.Adapter.InputAssistantConversionOperatorsCategory);
        
        // The optional parameters stay null; the project handle, object guid and editor give the
        // dialog its context.
        string text = inputAssistant.Invoke(categories.ToArray(), null, null, null, null, null, editor.ProjectHandle, editor.ObjectGuid, editor);
        if (text != null)
        {
          // The layout is: chosen name, empty second entry, -1 as text, then the position, which
          // this override adds directly instead of via the base.
          argList.Add(text);
          argList.Add(string.Empty);
          argList.Add((-1L).ToString());
          argList.Add(OptionalPositionArgument.ToString());
          return editor.GetSelectionAsArgument(argList, false);
        }
      }
      return null;
    }

    public string Description
    {
      get { return Strings.InsertBoxCommand_Description; }
    }

    public override string Name
    {
      get
      {
        return Strings.InsertBoxCommand_Name;
      }
    }

    public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
      editor.InsertBox(arguments);
    }

    /// <summary>
    /// Reads the cached Mode, so it depends on the last Enabled call. In Multiline offline with a
    /// navigation connector focused, the box goes to that connector's position; every other case
    /// gives Left.
    /// </summary>
    public override Pos OptionalPositionArgument
    {
      get
      {
        NWLEditor editor = Common.FocusedNWLEditor;
        if (editor != null && !editor.IsOnline && (this.Mode == NWLDisplayMode.Multiline))
        {
          // for multiline locate box on angle connector position at default, by reason of repacement direct box insertion options
          GfxCell cell = editor.FocusedCell;
          // Navigation cell which are fundamentally FBDConnectorCells are exceptions and must get the attributes of their surrounding cell.
          if (cell is NWLNavigationConnectorCell)
            return (cell as NWLNavigationConnectorCell).Position;
        }
        return Pos.Left;
      }
    }

    public override System.Drawing.Icon SmallIcon
    {
      get { return Resources.NWLBoxSmall; }
    }

    /// <summary>
    /// Relies on base.Enabled refreshing Cell and Mode before the switch reads them; modes not
    /// listed fall through to false.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        // Box can only be inserted on certain cells: ...
        if (base.Enabled)
          switch (this.Mode)
          {
            case NWLDisplayMode.Multiline:
            case NWLDisplayMode.Singleline:
              // ... either on rails, but not on Box or Assign rail ends (which start an endless edit mode)...
              if (((Cell is NWLNetworkCell) && ((((NWLNetworkCell)Cell).HiddenInsertion & Pos.End) == 0)) ||
                  // ... or on any cell but Box, Assign and Jump
                  ((Cell is NWLContactCell) && !((NWLContactCell)Cell).NoDropBoxes) ||
                  this.Cell is AbstractNWLConnectorCell && ((AbstractNWLConnectorCell)this.Cell).AcceptsBox)
              {
                return true;
              }
              break;
            case NWLDisplayMode.ELLine:
              // In ELLine mode a box is allowed only on a text cell that is an IL line.
              if (this.Cell is NWLTextCell && ((NWLTextCell)this.Cell).IsILLine)
              {
                return true;
              }
              break;
          }
        return false;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }

  [TypeGuid("{C19BB65B-A7BD-4187-9B91-B1CBCE4738B9}")]
  [StorageVersion("3.4.4.70")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.nwleditor.fbdld.chm::/insert_empty_box.htm")]
  public class InsertEmptyFBDBoxCommand : NetworkCommandBase, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[]
        {
            "network",
            "insertemptybox"
        };

    public InsertEmptyFBDBoxCommand()
    {

    }

    /// <summary>
    /// Skips the input assistant and sends fixed entries ("???", "???", "2") before the position,
    /// so the editor gets a box without a chosen type. Returns null without a focused editor.
    /// </summary>
    public override string[] CreateBatchArguments()
    {
      NWLEditor editor = Common.FocusedNWLEditor;
      if (editor != null)
      {
        LList<string> argList = new LList<string>();
        argList.Add("???");
        argList.Add("???");
        argList.Add("2");
        argList.Add(OptionalPositionArgument.ToString());
        return editor.GetSelectionAsArgument(argList, false);
      }
      else
        return null;
    }

    public string Description
    {
      get { return Strings.InsertBoxEmptyCommand_Description; }
    }

    public override string Name
    {
      get { return Strings.InsertBoxEmptyCommand_Name; }
    }

    public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
      editor.InsertBox(arguments);
    }

    public override Pos OptionalPositionArgument
    {
      get
      {
        NWLEditor editor = Common.FocusedNWLEditor;
        if (editor != null && !editor.IsOnline && (this.Mode == NWLDisplayMode.Multiline))
        {
          // for multiline locate box on angle connector position at default, by reason of repacement direct box insertion options
          GfxCell cell = editor.FocusedCell;
          // Navigation cell which are fundamentally FBDConnectorCells are exceptions and must get the attributes of their surrounding cell.
          if (cell is NWLNavigationConnectorCell)
            return (cell as NWLNavigationConnectorCell).Position;
        }
        return Pos.Left;
      }
    }

    public override System.Drawing.Icon SmallIcon
    {
      get { return Resources.NWLBoxEmptySmall; }
    }

    /// <summary>
    /// Same cell rules as the typed box, but with no ELLine case, so ELLine mode always gives false
    /// here.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        // Box can only be inserted on certain cells: ...
        if (base.Enabled)
          switch (this.Mode)
          {
            case NWLDisplayMode.Multiline:
            case NWLDisplayMode.Singleline:
              // ... either on rails, but not on Box or Assign rail ends (which start an endless edit mode)...
              if (((Cell is NWLNetworkCell) && ((((NWLNetworkCell)Cell).HiddenInsertion & Pos.End) == 0)) ||
                  // ... or on any cell but Box, Assign and Jump
                  ((Cell is NWLContactCell) && !((NWLContactCell)Cell).NoDropBoxes) ||
                  this.Cell is AbstractNWLConnectorCell && ((AbstractNWLConnectorCell)this.Cell).AcceptsBox)
              {
                return true;
              }
              break;
          }
        return false;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }
  #endregion

  #region Assignment

  /// <summary>
  /// Command to insert an assign.
  /// </summary>
  [TypeGuid("{44E94D52-F3A4-4dbe-9620-ACA648DFBC39}")]
  [StorageVersion("3.4.4.70")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_insert_assign.htm")]
  public class InsertFBDAssignmentCommand : NetworkCommandBase, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[]
        {
            "network",
            "insertassign"
        };

    public InsertFBDAssignmentCommand()
    {
    }

    public string Description
    {
      get { return Strings.InsertAssignCommand_Description; }
    }

    public override string Name
    {
      get { return Strings.InsertAssignCommand_Name; }
    }

    /// <summary>
    /// The modifier is what InsertAssign receives first; the jump command sends "jump" through the
    /// same editor call.
    /// </summary>
    public override string OptionalModifierArgument
    {
      get { return "assign"; }
    }

    public override string OptionalNameArgument
    {
      // An empty string rather than null, so a blank name entry is still added to the batch
      // arguments.
      get { return string.Empty; }
    }

    public override Pos OptionalPositionArgument
    {
      // End places the assignment at the end of the selected element.
      get { return Pos.End; }
    }

    public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
      editor.InsertAssign(arguments);
    }

    public override System.Drawing.Icon SmallIcon
    {
      get { return Resources.NWLAssignSmall; }
    }

    /// <summary>
    /// Hidden in ELLine mode whenever an editor is in front, using the Mode cached by the last
    /// Enabled call; otherwise the base visibility rules decide.
    /// </summary>
    public override bool IsVisible(bool bContextMenu)
    {
      NWLEditor editor = Common.NWLEditorInFront;
      if (editor != null && (this.Mode == NWLDisplayMode.ELLine))
      {
        // no assign supported on EL line
        return false;
      }
      return base.IsVisible(bContextMenu);
    }

    /// <summary>
    /// Checks run in order, and the first cell type that matches decides: connector, coil contact,
    /// IL line, rail end, execution control.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        // An assignment can only be inserted on certain cells: ...
        if (base.Enabled)
        {
          // either on a boolean connector...
          AbstractNWLConnectorCell boolConnectorCell = this.Cell as AbstractNWLConnectorCell;
          if (boolConnectorCell != null)
          {
            // In Multiline a connector qualifies only when IsBoolean is known and false and the
            // connector accepts an assignment; a null IsBoolean disables the command.
            if (this.Mode == NWLDisplayMode.Multiline)
            {
              return boolConnectorCell.IsBoolean != null && !(bool)boolConnectorCell.IsBoolean && boolConnectorCell.AcceptsAssignment;
            }
            else
            {
              return boolConnectorCell.AcceptsAssignment;
            }
          }

          // ... on a contact...
          NWLContactCell contactCell = this.Cell as NWLContactCell;
          if (contactCell != null && contactCell.Coil)
          {
            return true;
          }

          // ... or on an EL line...
          NWLTextCell textCell = this.Cell as NWLTextCell;
          if (this.Mode == NWLDisplayMode.ELLine && textCell != null && textCell.IsILLine)
          {
            return true;
          }
          // ... or peer on a rail end (start an endless edit mode), exclusive FBD.
          if ((this.Cell is NWLNetworkCell) && (this.Mode != NWLDisplayMode.Multiline) && ((((NWLNetworkCell)Cell).HiddenInsertion & Pos.End) == 0))
          {
            return true;
          }
          // ... or on execution control, only as single.
          if (this.Cell is NWLExecutionControlCell)
          {
            return true;
          }
        }
        return false;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }
  #endregion
    
  #region Input

  [TypeGuid("{7C512851-7A0B-47dd-9B1C-1B885C13CD47}")]
  [StorageVersion("3.4.4.70")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_insert_fbinput.htm")]
  public class InsertFBDInputCommand : NetworkCommandBase, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[]
        {
            "network",
            "insertinput"
        };

    public InsertFBDInputCommand()
    {
    }

    /// <summary>
    /// With an editor in front the command is hidden in ELLine mode. In the context menu it also
    /// needs a focused editor and Enabled; the main menu shows it regardless. Mode is read before
    /// Enabled runs in this expression, so it is the value from the previous refresh.
    /// </summary>
    public override bool IsVisible(bool bContextMenu)
    {
      NWLEditor editor = Common.NWLEditorInFront;
      if (editor != null)
      {
        return ((this.Mode != NWLDisplayMode.ELLine) && (!bContextMenu || Common.FocusedNWLEditor != null) && (!bContextMenu || Enabled));
      }
      else
      {
        return base.IsVisible(bContextMenu);
      }
    }

    public string Description
    {
      get { return Strings.InsertInputCommand_Description; }
    }

    /// <summary>
    /// Uses the cell cached by the last Enabled call: a focused box gets the append wording,
    /// anything else the plain insert wording.
    /// </summary>
    public override string Name
    {
      get
      {
        NWLEditor editor = Common.FocusedNWLEditor;
        if (editor != null)
        {
          NWLBoxCell cell = this.Cell as NWLBoxCell;
          if (cell != null)
          {
            return Strings.InsertInputAppendCommand_Name;
          }
        }
        return Strings.InsertInputCommand_Name;
      }

    }

    public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
      editor.InsertInput(arguments);
    }

    public override System.Drawing.Icon SmallIcon
    {
      get { return Resources.NWLInsertInputSmall; }
    }

    public override bool Enabled
    {
      get
      {
        // An input can only be inserted on a box or a box connector...
        if (base.Enabled)
        {
          // A box cell decides through Extensible alone; if the cell is not a box, a box connector
          // decides through AllowInputBefore.
          NWLBoxCell boxCell = this.Cell as NWLBoxCell;
          if (boxCell != null)
          {
            return boxCell.Extensible;
          }

          NWLBoxConnectorCell boxConnectorCell = this.Cell as NWLBoxConnectorCell;
          if (boxConnectorCell != null)
          {
            return boxConnectorCell.AllowInputBefore;
          }
        }

        return false;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }
  #endregion

  #region Setoutput

  [TypeGuid("{9E117863-27B3-48c3-B679-E84AB7F3D1C3}")]
  [StorageVersion("3.4.4.70")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_setoutputconnect.htm")]
  public class SetFBDOutputCommand : NetworkCommandBase, IStandardCommand
  {
    public SetFBDOutputCommand()
    {
    }

    /// <summary>
    /// Same visibility rules as the input command: hidden in ELLine and, in the context menu, tied
    /// to a focused editor and Enabled.
    /// </summary>
    public override bool IsVisible(bool bContextMenu)
    {
      NWLEditor editor = Common.NWLEditorInFront;
      if (editor != null)
      {
        return ((this.Mode != NWLDisplayMode.ELLine) && (!bContextMenu || Common.FocusedNWLEditor != null) && (!bContextMenu || Enabled));
      }
      else
      {
        return base.IsVisible(bContextMenu);
      }
    }

    public string Description
    {
      get { return Strings.SetOutputCommand_Description; }
    }

    public override string Name
    {
      get { return Strings.SetOutputCommand_Name; }
    }

    public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
      editor.SetOutput(arguments);
    }

    public override System.Drawing.Icon SmallIcon
    {
      get { return Resources.NWLSetOutputSmall; }
    }

    public override bool Enabled
    {
      get
      {
        // A setoutput can only be inserted on a box cell...
        return base.Enabled && this.Cell is NWLBoxConnectorCell && ((NWLBoxConnectorCell)this.Cell).AllowSetOutput;
      }
    }

    static readonly string[] BATCH_COMMAND = new string[]
        {
            "network",
            "setoutput"
        };

    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }
  #endregion

  #region jump
  /// <summary>
  /// Command to insert an jump.
  /// </summary>
  [TypeGuid("{8AF784EC-43A1-4e91-B0FB-9CE3231AA737}")]
  [StorageVersion("3.4.4.70")]
  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_insert_jmp.htm")]
  public class InsertJump : NetworkCommandBase, IStandardCommand
  {
    static readonly string[] BATCH_COMMAND = new string[]
        {
            "network",
            "insertjump"
        };

    public InsertJump()
    {
    }

    public string Description
    {
      get { return Strings.InsertJumpCommand_Description; }
    }

    public override string Name
    {
      get { return Strings.InsertJumpCommand_Name; }
    }

    public override string OptionalModifierArgument
    {
      get { return "jump"; }
    }

    public override string OptionalNameArgument
    {
      get { return string.Empty; }
    }

    public override Pos OptionalPositionArgument
    {
      get { return Pos.End; }
    }

    /// <summary>
    /// Jumps go through the same editor call as assignments; the "jump" modifier in the arguments
    /// is what distinguishes them.
    /// </summary>
    public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
    {
      editor.InsertAssign(arguments);
    }

    public override System.Drawing.Icon SmallIcon
    {
      get { return Resources.NWLJumpSmall; }
    }

    public override bool Enabled
    {
      get
      {
        if (base.Enabled)
        {
          // base.Enabled returned true, so a focused editor existed when Editor is read again
          // here. Safety basic POU objects never allow jumps.
          if (Editor.Adapter.IsSafetyBasicPOUObject)
            return false;
          // A jump can only be inserted on certain cells: ...

          // either on a boolean connector...
          AbstractNWLConnectorCell boolConnectorCell = this.Cell as AbstractNWLConnectorCell;
          if (boolConnectorCell != null)
          {
            // Connectors decide through AcceptsJump alone, with no boolean or mode check as in the
            // assignment command.
            return boolConnectorCell.AcceptsJump;
          }

          // ... on a contact...
          NWLContactCell contactCell = this.Cell as NWLContactCell;
          if (contactCell != null && contactCell.Coil)
          {
            return true;
          }

          // ... or on an EL line...
          NWLTextCell textCell = this.Cell as NWLTextCell;
          if (this.Mode == NWLDisplayMode.ELLine && textCell != null && textCell.IsILLine)
          {
            return true;
          }
          // ... or peer on a rail end (start an endless edit mode)
          if ((this.Cell is NWLNetworkCell) && ((((NWLNetworkCell)Cell).HiddenInsertion & Pos.End) == 0))
          {
            return true;
          }
          // ... or on execution control
          if (this.Cell is NWLExecutionControlCell)
          {
            return true;
          }
        }
        return false;
      }
    }
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }
  }
  #endregion
}
