/*
 * Implements the editor's commands on networks of boxes, IL lines and branches, plus keyboard
 * navigation and paging in the graphical cell view. Most editing commands decode a string argument
 * array into an NWLCurrentSelection, change the selected network, commit it through PerformAction
 * with a ReplaceNetworkAction or an IL-line action, and then restore or set the selection. State
 * shared across calls includes _startPointSel, which holds the first point of a two-step branch
 * insertion, _stLastAutoName with _autoNameTextCell for auto-declaration, _undoMgr for grouping
 * several actions into one undo step, and _gfxEdControl for scrolling and cell selection.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Security.Permissions;

  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Commands;
  using PELTELOR.ElreVia.Core.Views;
  using PELTELOR.ElreVia.Core.Messages;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.OnlineHelp;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Compiler;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Safety.NWLObject;
  using PELTELOR.ElreVia.ToolBox;
  using PELTELOR.ElreVia.Controls;
  using PELTELOR.ElreVia.OnlineUI;
  using PELTELOR.ElreVia.ObjectsWin;
  using PELTELOR.ElreVia.AutoDeclare;
  using PELTELOR.ElreVia.DeviceObject;
  using PELTELOR.ElreVia.Bookmarks;
  using PELTELOR.ElreVia.MessageService;
  using PELTELOR.ElreVia.SafetyChecker;
  using PELTELOR.ElreVia.Safety;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Printing;
  using System.Linq;

  public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks, ISafetyNWLEditor2, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, IEditorView, IHasOnlineMode3
  {

    /// <summary>
    /// Forwards a command to the engine's command manager, passing the caller's arguments followed
    /// by the current selection as produced by GetSelectionAsArgument. Arguments are copied only up
    /// to the first null, so ("a", null, "b") sends just "a" plus the selection. The result is
    /// always true, whether or not the command ran.
    /// </summary>
    internal bool ExecuteCommand(Guid guidCommand, params string[] stArguments)
    {
      LList<string> llArguments = new LList<string>();
      ICommandManager2 commMgr = APEnvironment.Engine.CommandManager as ICommandManager2;
      Debug.Assert(commMgr != null);
      foreach(string st in stArguments)
      {
        if(st != null)
          llArguments.Add(st);
        else
          break;
      }
      // Any exception thrown while running the command is caught and discarded, so callers get no
      // sign of failure.
      try
      {
        commMgr.ExecuteCommand(guidCommand, GetSelectionAsArgument(llArguments, false));
      }
      catch(Exception)
      {
        //maybe no command available 
      }
      return true;
    }


    /// <summary>
    /// Re-inserts the selected box through InsertBox, building an argument array of box type, an
    /// empty string, "-2" and Pos.Inside, followed by the original arguments. For example, three
    /// incoming arguments give a seven-element array with the originals at indices 4 to 6. Nothing
    /// happens when there is no implementation object or the selection is not a box.
    /// </summary>
    internal void UpdateFBParams(string[] arguments)
    {
      INWLImplementationObject implObj = GetImplementationObject(false);
      if(implObj != null)
      {
        NWLCurrentSelection nwlCurrentSel = new NWLCurrentSelection(arguments, 0, implObj, false);
        IBoxTreeBox box = nwlCurrentSel.WorkObject as IBoxTreeBox;
        if (box != null)
        {
          string[] arrArguments = new string[arguments.Length + 4];
          arrArguments[0] = box.BoxType;
          arrArguments[1] = string.Empty;
          arrArguments[2] = "-2";
          arrArguments[3] = Pos.Inside.ToString();
          arguments.CopyTo(arrArguments, 4);
          InsertBox(arrArguments);
        }
      }
    }


    /// <summary>
    /// Removes the selected box's output and input pins whose expression is blank or "???", along
    /// with the matching parameter names, and then commits the whole network as one replace action.
    /// Both loops run from the last index down, so removing an item never shifts the index of an
    /// item still to be checked.
    /// </summary>
    internal void RemoveUnusedFBParams(string[] arguments)
    {
      INWLImplementationObject implObj = GetImplementationObject(false);
      if(implObj != null)
      {
        NWLCurrentSelection nwlCurrentSel = new NWLCurrentSelection(arguments, 0, implObj, true);
        IBoxTreeBox2 box = nwlCurrentSel.WorkObject as IBoxTreeBox2;
        if(box != null)
        {
          IOperand []outputs = box.Outputs.List;
          bool bEn = Common.GetEnByPropertyOrParam(box);
          bool bEno = Common.GetEnoByPropertyOrParam(box);

          // Inputs below iMinInputCount are never removed. For example, MinInputPinCount 2 with EN
          // enabled protects indices 0 to 2.
          int iMinInputCount = box.MinInputPinCount;
          int iEnoCount = 0;
          if(bEn)
            iMinInputCount++;
          // For every call type except these three, at least one output is kept, or two when ENO
          // is on. For these three call types iEnoCount stays 0, so all outputs may be removed.
          if(box.CallType != Operator.CallFcMethod &&
              box.CallType != Operator.CallFbMethod &&
              box.CallType != Operator.CallFc )
          {
            iEnoCount = 1;
            if(bEno)
              iEnoCount++;
          }
          //remove unused outputs and outputparams
          for(int i = outputs.Length -1; i >= 0 && box.Outputs.List.Length > iEnoCount; i--)
          {
            // A parameter name is removed only when the list is long enough to hold index i, which
            // keeps parameter names aligned with the remaining pins.
            if(outputs[i] != null &&
              (outputs[i].OperandExpr.Trim().Length == 0 || outputs[i].OperandExpr == "???"))
            {
              box.Outputs.RemoveOutputItem(i);
              if( box.OutputParams.Names.Length > i)
                box.OutputParams.RemoveParam(i);
            }
          }
          IBoxTree[] inputs = box.InputItemList;
          for(int i = inputs.Length - 1; i >= iMinInputCount && box.InputItemList.Length > iMinInputCount; i--)
          {
            // Only plain operand inputs are candidates. Nested trees such as sub-boxes are kept
            // even when empty.
            if(inputs[i] is IBoxTreeOperand &&
                ((((IBoxTreeOperand)inputs[i]).Operand.OperandExpr.Trim().Length == 0 || ((IBoxTreeOperand)inputs[i]).Operand.OperandExpr == "???")))  
            {
              box.RemoveInputItem(i);
              if(box.InputParams.Names.Length > i)
                box.InputParams.RemoveParam(i);
            }
          }

          // When the network item is an assignment whose right value is this box and whose single
          // target is "???" and is neither a jump nor a return, the assignment is replaced by the
          // bare box.
          IBoxTree tree = nwlCurrentSel.CurrentNetwork.GetTree(nwlCurrentSel.IndexNetworkItem);
          if(tree is IBoxTreeAssign)
          {
            IBoxTreeAssign assignBox = tree as IBoxTreeAssign;
            if(assignBox.RValue.Id == box.Id && assignBox.Outputs.List.Length == 1)
            {
              IOperand op = assignBox.Outputs.List[0];
              if(!op.Flags.Jump && !op.Flags.Return && op.OperandExpr == "???")
                nwlCurrentSel.CurrentNetwork.SetTree(nwlCurrentSel.IndexNetworkItem, box);
            }
          }
          //Unused Output check
          tree = nwlCurrentSel.CurrentNetwork.GetTree(nwlCurrentSel.IndexNetworkItem);
          // The tree is read again because the previous step may have replaced it. The main output
          // is removed only when the box itself is the network item, is not one of the two status
          // calls, has a box type for which Common.GetOperator yields NOP, and has no ENO.
          if(tree is IBoxTreeBox && tree.Id == box.Id)
          {
            if(box.CallType != Operator.CallFunGetEsrsStatus &&
              box.CallType != Operator.CallFunGetFailsafeValues &&
              Common.GetOperator(box.BoxType) == Operator.NOP &&
              !bEno)
            {
              // The main output index is nullable. When it has no value, nothing is removed.
              int? outputMainIndex = Common.GetBoxMainOutputIndex(box);
              if(outputMainIndex.HasValue)
              {
                box.Outputs.RemoveOutputItem(outputMainIndex.Value);
                if(box.OutputParams.Names.Length > outputMainIndex.Value)
                  box.OutputParams.RemoveParam(outputMainIndex.Value);
              }
            }
          }
          // All changes made above are committed through a single replace of the network at its
          // index. The box is then selected at a position built by combining its id with a fixed
          // constant.
          PerformAction(new ReplaceNetworkAction(this, nwlCurrentSel.IndexCurrentNetwork, nwlCurrentSel.CurrentNetwork));
          Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(box.Id, 105553116266496L), 0), -1);
        }
      }
    }


    /// <summary>
    /// Makes the selected operand the main output of its parent box, using the operand's index in
    /// that box. The method returns without change when no network is selected, nothing is
    /// selected, or the operand's parent is not a box.
    /// </summary>
    internal void SetOutput(string[] arguments)
    {
      INWLImplementationObject implObj = GetImplementationObject(false);
      if(implObj != null)
      {
        NWLCurrentSelection nwlCurrentSel = new NWLCurrentSelection(arguments, 0, implObj, true);
        if(nwlCurrentSel.IndexCurrentNetwork == -1 || nwlCurrentSel.WorkObject == null)
          return;
        IOperand operand = nwlCurrentSel.WorkObject as IOperand;
        
        if(operand != null)
        {
          IBoxTreeBox parentBox = nwlCurrentSel.Parent as IBoxTreeBox;
          if(parentBox != null)
          {
            Common.ChangeBoxMainOutputIndex(parentBox, operand, nwlCurrentSel.IndexInParent);
            PerformAction(new ReplaceNetworkAction(this, nwlCurrentSel.IndexCurrentNetwork, nwlCurrentSel.CurrentNetwork));
            RestoreSelection(arguments);
          }
        }
      }
    }


    /// <summary>
    /// Acts only when whole networks are selected, meaning no single work object but a valid
    /// network index. Each selected network is cloned, the clone is normalized and then written
    /// back at its index.
    /// </summary>
    internal void NormalizeNetworks(string[] arguments)
    {
      INWLImplementationObject implObj = GetImplementationObject(false);
      NWLCurrentSelection nwlCurrentSel = new NWLCurrentSelection(arguments, 0, implObj, false);
      if(nwlCurrentSel.WorkObject == null && nwlCurrentSel.IndexCurrentNetwork != -1)
      {
        INetwork[] networks = implObj.NetworkList;
        bool bSucceed = false;
        try
        {
          // All replacements are grouped into one compound action, so a single undo reverts every
          // normalized network together.
          _undoMgr.BeginCompoundAction(String.Empty);
          for(int j = 0; j < networks.Length; j++)
          {
            INetwork network = networks[j];
            INetwork networkClone = null;
            for(int i = 0; i < nwlCurrentSel.SelectedItems.Length; i++)
            {
              if(nwlCurrentSel.SelectedItems[i] is INetwork && network.Id == nwlCurrentSel.SelectedItems[i].Id)
              {
                ICloneable cl = network as ICloneable;
                if(cl != null)
                  networkClone = cl.Clone() as INetwork;
                NormalizeNetwork(networkClone);
                PerformAction(new ReplaceNetworkAction(this, j, networkClone));
              }
            }
          }
          bSucceed = true;
        }
        finally
        {
          // The compound action is always closed. If an exception escaped the loop, the partial
          // group is undone and the exception keeps propagating.
          _undoMgr.EndCompoundAction();
          if(!bSucceed)
            _undoMgr.Undo();
        }
        RestoreSelection(arguments);
      }
    }
    #region GetVisibleNetworks, Begin-, EndofDoc, PageUp-,PageDown

    /// <summary>
    /// Finds the first and last cells whose canvas bounds intersect the viewport shifted by
    /// pScrollOffset. The scan stops at the first non-intersecting cell after a visible one, so
    /// only one contiguous run is reported. Both outputs stay -1 when no cell is visible.
    /// </summary>
    private void GetVisibleNetworks(Point pScrollOffset, out int iStart, out int iEnd)
    {
      iStart = -1;
      iEnd = -1;
      GfxCellCollection gfxcells = _gfxEdControl.Cells;
      Rectangle rectView = _gfxEdControl.RectangleToCanvas(_gfxEdControl.ClientRectangle);
      rectView.Offset(pScrollOffset);
      for(int i = 0; i < gfxcells.Count; i++)
      {
        GfxCell cell = gfxcells[i];
        if(cell.AbsoluteBounds.IntersectsWith(rectView))
        {
          if(iStart == -1)
            iStart = i;
          iEnd = i;
        }
        else if(iStart != -1)
          break;
      }
    }

    /// <summary>
    /// Scrolls to the top and moves the selection and focus to the first cell, if there is one.
    /// </summary>
    internal void BeginOfDocument()
    {
      _gfxEdControl.AutoScrollPosition = new Point(0, 0);
      _gfxEdControl.DeselectAll();
      if(_gfxEdControl.Cells.Count != 0)
      {
        _gfxEdControl.Cells[0].Selected = true;
        _gfxEdControl.Cells[0].Focus();
      }
    }

    internal void EndOfDocument()
    {
      // Uses the full content height as the target. WinForms clamps AutoScrollPosition to the
      // largest valid offset, so this scrolls to the bottom.
      _gfxEdControl.AutoScrollPosition = new Point(0, _gfxEdControl.AutoScrollMinSize.Height);
      _gfxEdControl.DeselectAll();
      int count = _gfxEdControl.Cells.Count;
      if(count != 0)
      {
        _gfxEdControl.Cells[count - 1].Selected = true;
        _gfxEdControl.Cells[count - 1].Focus();
      }
    }

    internal void PageUp()
    {
      // A page is the client height minus two scroll-bar heights, so consecutive pages overlap.
      // For example, a client height of 600 with a 17-pixel bar gives 566.
      int iClient = _gfxEdControl.ClientSize.Height - 2 * SystemInformation.HorizontalScrollBarHeight;
      // AutoScrollPosition.Y is negative or zero when scrolled, so Abs gives the current offset.
      // For example, at offset 1000 the new target is 434.
      int iPos = Math.Abs(_gfxEdControl.AutoScrollPosition.Y) - iClient;
      
      int count = _gfxEdControl.Cells.Count;
      _gfxEdControl.DeselectAll();
      // Paging up past the top snaps to offset 0 and selects the first cell.
      if(iPos <= 0)
      {
        _gfxEdControl.AutoScrollPosition = new Point(0, 0);
        if(count != 0)
        {
          _gfxEdControl.Cells[0].Selected = true;
          _gfxEdControl.Cells[0].Focus();
        }
      }
      else
      {
        _gfxEdControl.AutoScrollPosition = new Point(0, iPos);
        GfxCellCollection gfxcells = _gfxEdControl.Cells;
        for(int i = 0; i < count; i++)
        {
          // Because && binds tighter than ||, this matches the first cell that either spans the
          // whole page or starts below the new offset.
          if(gfxcells[i].AbsoluteBounds.Top < iPos && gfxcells[i].AbsoluteBounds.Bottom > iPos + iClient
            || gfxcells[i].AbsoluteBounds.Top > iPos)
          {
            _gfxEdControl.Cells[i].Selected = true;
            _gfxEdControl.Cells[i].Focus();
            break;
          }
        }
      }

    }

    internal void PageDown()
    {
      int iClient = _gfxEdControl.ClientSize.Height - 2 * SystemInformation.HorizontalScrollBarHeight;
      int iPos = Math.Abs(_gfxEdControl.AutoScrollPosition.Y) + iClient;
     
      int count = _gfxEdControl.Cells.Count;
      _gfxEdControl.DeselectAll();
      // When the page after the new offset would reach the content end, the view jumps to the
      // bottom and selects the last cell. For example, offset 1000 with page 566 gives 1566, so
      // content up to 2132 high ends there.
      if(iPos + iClient >= _gfxEdControl.AutoScrollMinSize.Height)
      {
        iPos = _gfxEdControl.AutoScrollMinSize.Height;
        _gfxEdControl.AutoScrollPosition = new Point(0, iPos);
        if(count != 0)
        {
          _gfxEdControl.Cells[count - 1].Selected = true;
          _gfxEdControl.Cells[count - 1].Focus();
        }
      }
      else
      {
        _gfxEdControl.AutoScrollPosition = new Point(0, iPos);
        GfxCellCollection gfxcells = _gfxEdControl.Cells;
        for(int i = 0; i < count; i++)
        {
          if(gfxcells[i].AbsoluteBounds.Top < iPos && gfxcells[i].AbsoluteBounds.Bottom > iPos +  iClient
            || gfxcells[i].AbsoluteBounds.Top > iPos)
          {
            _gfxEdControl.Cells[i].Selected = true;
            _gfxEdControl.Cells[i].Focus();
            break;
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Maps keys to editor actions. Ctrl+Return inserts an IL line below through the adapter,
    /// arrows and Tab move between cells, and Home or End move within the focused network.
    /// Ctrl+Home and Ctrl+End go to the document ends, and Escape cancels a pending branch or
    /// reloads the content.
    /// </summary>
    private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if(e.KeyCode == Keys.Return && e.Control)
      {        
        GeneralActionsBeforeCommand();
        Focus();
        _adapter.ExecuteCommandInsertILLine(Pos.Down.ToString(), null);
        e.Handled = true;
        return;              
      }
      else if(e.KeyCode == Keys.Down)
      {        
        GeneralActionsBeforeCommand();
        MoveDown();
        e.Handled = true;
        return;              
      }
      else if(e.KeyCode == Keys.Up)
      {        
        GeneralActionsBeforeCommand();  
        MoveUp();   
        e.Handled = true;
        return;
      }
      else if(e.KeyCode == Keys.Tab && !e.Shift || e.KeyCode == Keys.Right)
      {        
        GeneralActionsBeforeCommand();
        MoveRight();   
        e.Handled = true;
        return;
      }
      else if(e.KeyCode == Keys.Tab && e.Shift || e.KeyCode == Keys.Left)
      {        
        GeneralActionsBeforeCommand();
        MoveLeft();   
        e.Handled = true;
        return;
      }
      else if(e.KeyCode == Keys.PageUp && !e.Shift && !e.Control)
      {
        PageUp();
        e.Handled = true;
      }
      else if(e.KeyCode == Keys.PageDown && !e.Shift && !e.Control)
      {
        PageDown();
        e.Handled = true;
      }
      else if(e.KeyCode == Keys.Home)
      {
        if(!e.Shift && !e.Control)
        {
          if(_gfxEdControl.FocusedCell != null)
          {
            if(_gfxEdControl.FocusedCell.TopLevelParent is NWLNetworkCell)
              MoveToCell((_gfxEdControl.FocusedCell.TopLevelParent as NWLNetworkCell).NavigationFirstCell);
          }
        }
        else if(!e.Shift && e.Control)
        {
          BeginOfDocument();
          e.Handled = true;
        }
      }
      else if(e.KeyCode == Keys.End)
      {
        if(!e.Shift && !e.Control)
        {
          if(_gfxEdControl.FocusedCell != null)
          {
            if(_gfxEdControl.FocusedCell.TopLevelParent is NWLNetworkCell)
              MoveToCell((_gfxEdControl.FocusedCell.TopLevelParent as NWLNetworkCell).NavigationLastCell);
          }
        }
        else if(!e.Shift && e.Control)
        {
          EndOfDocument();
          e.Handled = true;
        }
      }
      else if(e.KeyCode == Keys.Escape)
      {
        // In online mode Escape is consumed without changing anything.
        if(IsOnline)
          e.Handled = true;
        else
        {
          INWLImplementationObject implObj = GetImplementationObject(false);
          if(implObj!=null)
          {
            // A pending branch start is cleared, and its network is redrawn without it.
            if(_startPointSel != null)
            {
              int indexNetwork = _startPointSel.IndexCurrentNetwork;
              _startPointSel = null;
              UpdateNetwork(implObj, indexNetwork);
            }
            else
            {
              // With no pending branch, the selection is captured as arguments before the content
              // is rebuilt and then restored, so it survives the refresh.
              string[] arguments = GetSelectionAsArgument(new LList<string>(), false);
              UpdateEditorContent(-1, -1, NetworkOperation.None);
              RestoreSelection(arguments);
            }
            e.Handled = true;
          }
        }
      }
      else
        e.Handled = false;
    }
    /// <summary>
    /// The selection stored as the first branch point, or null when no branch insertion is in
    /// progress.
    /// </summary>
    public NWLCurrentSelection BranchStartPoint
    {
      get
      {
        return _startPointSel;
      }
    }
    /// <summary>
    /// Start/end the input for building branches
    /// </summary>
    internal long SetBranchPoint(string[] arguments)
    {
      // On the first call, stores the selection as the start point and redraws its network. On the
      // second call, inserts a parallel branch between the stored start and the current selection
      // and returns that call's position. The method returns -1 otherwise, including after storing
      // a start point.
      INWLImplementationObject implObj = GetImplementationObject(false);
      if(implObj != null)
      {
        // Offset 1 skips arguments[0], which holds the position.
        NWLCurrentSelection nwlCurrentSel = new NWLCurrentSelection(arguments, 1, implObj, true);
        if(nwlCurrentSel.IndexCurrentNetwork != -1 && nwlCurrentSel.WorkObject != null)
        {
          if(_startPointSel == null)
          {
            _startPointSel = nwlCurrentSel;
            UpdateNetwork(implObj, nwlCurrentSel.IndexCurrentNetwork);
          }
          else
            return InsertParallelBranch(_startPointSel, nwlCurrentSel, Pos.Down);
        }
      }
      return -1;
    }
    /// <summary>
    /// Calls SetBranchPoint with Pos.Down plus the current selection. When a position comes back,
    /// _bUpdate is set before navigating to it.
    /// </summary>
    public void FinishBranchInsertion()
    {
      LList<string> pos = new LList<string>();
      pos.Add(Pos.Down.ToString());
      string[] arguments = GetSelectionAsArgument(pos, false);
      long navigateTo = SetBranchPoint(arguments);
      if(navigateTo != -1)
      {
	      _bUpdate = true;        
        Select(navigateTo, -1);
      }
    }

    public string LastAutoName 
    {
      get
      {
        return _stLastAutoName;
      }
      // Setting an empty or null name also drops the cached _autoNameTextCell.
      set
      {
        _stLastAutoName = value;
        if(string.IsNullOrEmpty(_stLastAutoName))
        {
          _autoNameTextCell = null;
        }
      }
    }
    /// <summary>
    /// Runs auto-declaration for LastAutoName, using the list passed to GetSelectionAsArgument with
    /// the name inserted at index 0. If the declared name differs, the text is rewritten to it. If
    /// auto-declaration returns null, the text becomes "???" when a name existed, and ChangeText
    /// runs only outside the safety editor.
    /// </summary>
    public void DeclareAutoname()
    {
      LList<string> pos = new LList<string>();
      GetSelectionAsArgument(pos, false);
      pos.Insert(0, LastAutoName);
      string[] arguments = pos.ToArray();
      IAutoDeclare result = HandleAutoDeclare(arguments, LastAutoName);
      if(result != null)
      {
        if(result.Name != LastAutoName)
        {
          arguments[0] = result.Name;
          ChangeText(arguments, true);
        }

      }
      else
      {
        if(!string.IsNullOrEmpty(LastAutoName))
        {
          arguments[0] = "???";
        }
        if(!Ad.IsSafetyEditor)
          ChangeText(arguments, true);
      }
      // Always clears the name afterwards, which also clears the cached text cell through the
      // setter.
      LastAutoName = String.Empty;
    }

    /// <summary>
    /// Inserts one empty IL statement, but only in IL display mode and in a network with IL active.
    /// arguments[0] must exist and hold the position.
    /// </summary>
    internal void InsertILLine(string[] arguments)
    {
      if(_dmView != NWLDisplayMode.Mode_IL)
      {
        return;
      }
      Pos posParameter = Common.ToPosition(arguments[0]);
      bool bBelow = posParameter == Pos.Down;
      INWLImplementationObject implObj = GetImplementationObject(false);
      if(implObj != null)
      {
        NWLCurrentSelection nwlCurrentSel = new NWLCurrentSelection(arguments, 1, implObj, false);
        if(nwlCurrentSel.CurrentNetwork != null)
        {
          INetworkWithIL networkIL = nwlCurrentSel.CurrentNetwork as INetworkWithIL;

          if(networkIL != null && networkIL.ILActive)
          {
            int indexInParent = nwlCurrentSel.IndexInParent;
            if(indexInParent == -1 || indexInParent > networkIL.ILLineCount)
              indexInParent = networkIL.ILLineCount;
            else if(bBelow)
              indexInParent++;

            LList<IILStatement> newILLines = new LList<IILStatement>();
            IILStatement illine = APEnvironment.CreateILStatement();
            illine.Id = -1;
            illine.Operand = GetOperand();
            illine.Operand.OperandExpr = "";
            illine.PostFix = "";
            illine.PreFix = "";
            illine.Operator = "";
            newILLines.Add(illine);

            PerformAction(new InsertILLinesAction(this, nwlCurrentSel.IndexCurrentNetwork, indexInParent, newILLines));

            // Selects by illine.Id after the action has run, so it uses whatever Id the statement
            // holds once inserted.
            SelectILLine(nwlCurrentSel.IndexCurrentNetwork, illine.Id, true);
          }

        }
      }
    }
    /// <summary>
    /// Removes the selected IL line, or the last one when no line is selected. An empty IL list
    /// leaves nothing to remove.
    /// </summary>
    internal void DeleteILLine(string[] arguments)
    {
      INWLImplementationObject implObj = GetImplementationObject(false);
      if(implObj != null)
      {
        NWLCurrentSelection nwlCurrentSel = new NWLCurrentSelection(arguments, 0, implObj, false);
        if(nwlCurrentSel.CurrentNetwork != null)
        {
          INetworkWithIL networkIL = nwlCurrentSel.CurrentNetwork as INetworkWithIL;
          if(networkIL != null && networkIL.ILActive)
          {
            int indexLine = nwlCurrentSel.IndexInParent;
            if(indexLine == -1)
              indexLine = networkIL.ILLineCount - 1;
            if(indexLine == -1)
              return;
            PerformAction(new RemoveILLinesAction(this, nwlCurrentSel.IndexCurrentNetwork, indexLine, 1));
            if(networkIL.ILLineCount > indexLine)
              SelectILLine(nwlCurrentSel.IndexCurrentNetwork, networkIL.GetILLine(indexLine).Id, true);
            else if(networkIL.ILLineCount > 1)
              SelectILLine(nwlCurrentSel.IndexCurrentNetwork, networkIL.GetILLine(networkIL.ILLineCount - 1).Id, true);
          }
        }
      }
    }

    /// <summary>
    /// Reduces the position id to its item id and returns the first statement whose own id or
    /// operand id matches. When nothing matches, the outputs are null and -1.
    /// </summary>
    private void FindILLineById(INetworkWithIL inwil, long id, ref IILStatement illine, ref int iIndex)
    {
      illine = null;
      iIndex = -1;
      long lIdItem = NWLElementPosition.GetItemId(id);
      for(int i = 0; i < inwil.ILLineCount; i++)
      {
        IILStatement current = inwil.GetILLine(i);
        if(lIdItem == current.Id || (current.Operand != null && lIdItem == current.Operand.Id))
        {
          illine = current;
          iIndex = i;
          break;
        }
      }
    }


    /// <summary>
    /// Reports false when the editor has no object to read.
    /// </summary>
    internal bool IsExcludedFromBuild
    {
      get
      {
        IMetaObject thisEditorObject = GetObjectToRead();
        return thisEditorObject != null ? IsObjectExcludedFromBuild(thisEditorObject) : false;
      }
    }

    /// <summary>
    /// Queries the language model manager, through its ILanguageModelManager17 interface, using the
    /// object's project handle and GUID.
    /// </summary>
    private static bool IsObjectExcludedFromBuild(IMetaObject metaObject)
    {
      return ((ILanguageModelManager17)APEnvironment.LanguageModelMgr).IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);  
    }
  }
}
