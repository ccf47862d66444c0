/*
 * Cleans up, reorders and edits the items of a network, which are box trees and split points, and
 * decides which standard edit commands apply to the current selection. NormalizeNetwork removes
 * stray operand and terminator items, uses LegacyBranchExplorer twice to drop dangling branches
 * and fold single-use branches back into their destination, trims the outputs of the last box and
 * then hands over to Common.NormalizeNetwork. ProcessNetworkCut uses BranchExplorer with the
 * recursive CollectDestinations and CollectSources to gather the indexes of subnetworks a cut also
 * takes away. SortBranches reorders split points and trees depending on the display mode, and
 * AddEN toggles a box's EN input and ENO output before committing the network through
 * ReplaceNetworkAction. CanExecuteStandardCommand builds the current selection on first use and
 * checks it against each command.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  #region Using directives

  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;

  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.OnlineUI;
  using PELTELOR.ElreVia.Controls;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Safety;
  using PELTELOR.ElreVia.Safety.NWLObject;
  using PELTELOR.ElreVia.Core.Commands;
  using PELTELOR.ElreVia.CompilerInterface;
  using PELTELOR.ElreVia.Online;
  using PELTELOR.ElreVia.Core.Printing;

  #endregion

  public partial class NWLEditor
  {
    #region internal methods

    /// <summary>
    /// Changes the network in place, and the order of the passes matters: later passes rely on
    /// items already removed by earlier ones.
    /// </summary>
    internal void NormalizeNetwork(INetwork inw)
    {
      // Walking from the last item down keeps the indexes of items not yet visited valid after a
      // removal. Terminators are removed wherever they occur. An operand item is removed in any
      // view but StructuredText, and in StructuredText only if its expression is BOOL. The break
      // means at most one operand item, the last one, is removed per call.
      for (int i = inw.NetworkItemCount - 1; i >= 0; i--)
      {
        IBoxTree ibt = inw.GetTree(i);
        if (ibt is IBoxTreeOperand)
        {
          if (_dmView != NWLDisplayMode.StructuredText || ((IBoxTreeOperand)ibt).Operand.OperandExpr == "BOOL")
          {
            // WaR ST 404: We remove a subnetwork that is an operand.
            //             This operand is only allowed in linear view.
            inw.RemoveNetworkItem(i);
            break;
          }
        }
        else if (ibt is IBoxTreeTerminator)
        {
          inw.RemoveNetworkItem(i);
        }
      }
      DanglingBranchRemover dbrm = new DanglingBranchRemover(inw);

      // BranchInfo holds one entry per branch with its item index, its target operand and its
      // source operands. UpdateIndexes has to follow every removal so the Index values of the
      // remaining entries still point at the right items.
      LegacyBranchExplorer le = new LegacyBranchExplorer(inw);
      if (le.BranchInfo != null)
      {
        // Runs backwards over the branches with three cases: a branch without a target operand is
        // removed and each source operand is set to ???, a branch with a replacement name is
        // removed and each source operand takes that name, and a branch without sources is removed
        // and its target is set to ???. Any other branch is kept.
        for (int i = le.BranchInfo.Length - 1; i >= 0; i--)
        {
          if (le.BranchInfo[i].OpTo == null)
          {
            inw.RemoveNetworkItem(le.BranchInfo[i].Index);
            le.UpdateIndexes(le.BranchInfo[i].Index);
            for (int j = 0; j < le.BranchInfo[i].OpFrom.Count; j++)
            {
              IOperand op = le.BranchInfo[i].OpFrom[j];
              op.OperandExpr = "???";
            }
          }
          else if (le.BranchInfo[i].ReplaceOperandName != null)
          {
            inw.RemoveNetworkItem(le.BranchInfo[i].Index);
            le.UpdateIndexes(le.BranchInfo[i].Index);
            for (int j = 0; j < le.BranchInfo[i].OpFrom.Count; j++)
            {
              IOperand op = le.BranchInfo[i].OpFrom[j];
              op.OperandExpr = le.BranchInfo[i].ReplaceOperandName;
            }
          }
          else if (le.BranchInfo[i].OpFrom.Count == 0)
          {
            inw.RemoveNetworkItem(le.BranchInfo[i].Index);
            le.UpdateIndexes(le.BranchInfo[i].Index);
            le.BranchInfo[i].OpTo.OperandExpr = "???";
          }
        }
        // For each branch that has a replacement name, the first assignment whose only output
        // matches the branch target is removed as well. The break limits this to one assignment
        // per branch.
        for (int i = 0; i < le.BranchInfo.Length; i++)
        {
          if (le.BranchInfo[i].ReplaceOperandName != null)
          {
            for (int j = 0; j < inw.NetworkItemCount; j++)
            {

              IBoxTreeAssign iBTA = inw.GetTree(j) as IBoxTreeAssign;
              if (iBTA != null && iBTA.Outputs.List.Length == 1 && iBTA.Outputs.List[0] != null &&
                  iBTA.Outputs.List[0].OperandExpr == le.BranchInfo[i].OpTo.OperandExpr)
              {
                // branch contains only nothing but a single assignment: remove it
                inw.RemoveNetworkItem(j);
                le.UpdateIndexes(j);
                break;
              }
            }
          }
        }
      }
      // Now that network items that stem from dangling branches have been removed
      //    we can utilize LegacyBranchExplorer to remove dangling return values
      le = new LegacyBranchExplorer(inw);
      // A new explorer is built because the network has changed, so the branch data from the first
      // pass no longer fits.
      if (le.BranchInfo != null)
      {

        for (int i = 0; i < le.BranchInfo.Length; i++)
        {
          // A branch with exactly one source operand and one destination tree is folded away. Its
          // item is removed, the source tree is plugged straight into the destination, and the
          // standalone source item is then removed.
          if (le.BranchInfo[i].OpFrom.Count == 1 && le.BranchInfo[i].BoxTreeDestinations.Count == 1)
          {
            IBoxTree src = le.BranchInfo[i].BoxTreeSource;
            IBoxTree dst = le.BranchInfo[i].BoxTreeDestinations[0];
            if (src != null && dst != null)
            {
              inw.RemoveNetworkItem(le.BranchInfo[i].Index);
              le.UpdateIndexes(le.BranchInfo[i].Index);
              // For a box destination, the input whose operand expression equals the branch name
              // receives the source. For example, inputs [x, b, y] with branch name b give index
              // 1. Other destinations take the source at input 0. A box without a matching input
              // is left as it is.
              int inputIndex = -1;
              if (dst is IBoxTreeBox)
              {
                IBoxTree[] iItemList = ((IBoxTreeBox)dst).InputItemList;
                for (int j = 0; j < iItemList.Length; j++)
                {
                  IBoxTreeOperand bto = iItemList[j] as IBoxTreeOperand;
                  if (bto != null)
                  {
                    IOperand op = bto.Operand;
                    if (op != null)
                    {
                      if (op.OperandExpr == le.BranchInfo[i].Name)
                      {
                        inputIndex = j;
                        break;
                      }
                    }
                  }
                }
              }
              else
              {
                inputIndex = 0;
              }
              if (inputIndex != -1)
              {
                ((IBoxTree)dst).SetInputTree(inputIndex, src);
              }
              // The source item is found by Id rather than by index, because the earlier removals
              // have shifted the indexes. Only the first item with that Id is removed.
              for (int j = 0; j < inw.NetworkItemCount; j++)
              {
                IBoxTree ibt = inw.GetTree(j);
                if (ibt != null && ibt.Id == le.BranchInfo[i].SourceNetworkItemId)
                {
                  inw.RemoveNetworkItem(j);
                  le.UpdateIndexes(j);
                  break; // already removed this source via .Id comparison
                }
              }
            }
          }
        }
      }


      // remove excess outputs from the last box
      if (inw.NetworkItemCount > 0)
      {
        // Only the last item of the network is checked, and only if it is a box with more than one
        // output.
        IBoxTreeBox iBTB = inw.GetTree(inw.NetworkItemCount - 1) as IBoxTreeBox;
        if (iBTB != null && iBTB.Outputs.List.Length > 1)
        {
          // conditions:
          // * first output is not null
          // * some other outputs are named expression
          // * some of the remaining outputs are null or empty/??? expressions
          int indexOfFirstNamedExpression = -1;
          bool bHasNullOutputs = false;
          // Any null output stops the scan and leaves the outputs unchanged. Otherwise the scan
          // records the first output whose expression is null, empty or ???.
          for (int i = 0; i < iBTB.Outputs.List.Length; i++)
          {
            IOperand op = iBTB.Outputs.List[i];
            if (op == null)
            {
              bHasNullOutputs = true;
              break;
            }
            if (indexOfFirstNamedExpression == -1 &&
                (op.OperandExpr == null || op.OperandExpr == "" || op.OperandExpr == "???"))
            {
              indexOfFirstNamedExpression = i;
            }
          }
          if (!bHasNullOutputs && indexOfFirstNamedExpression != -1)
          {
            // Inserting null and removing the next slot replaces that output with null and keeps
            // the length. For example, [A, "", C] gives index 1, then [A, null, "", C], then [A,
            // null, C].
            iBTB.Outputs.InsertOutputItem(indexOfFirstNamedExpression, null);
            iBTB.Outputs.RemoveOutputItem(indexOfFirstNamedExpression + 1);
          }
        }
      }

      // The shared normalization runs last, on the already reduced network.
      Common.NormalizeNetwork(inw);
    }

    /// <summary>
    /// Adds to nSubnetworksToRemove the indexes of the other subnetworks that a cut of this box
    /// also removes. The list is shared by both collectors, so no index is added twice.
    /// </summary>
    internal void ProcessNetworkCut(NWLCurrentSelection nwlcursel, IBoxTreeBox ibtb, LList<int> nSubnetworksToRemove, bool bBoxLosesMainOutput)
    {
      bool bSourceWasRemoved = false;
      bool bDestWasRemoved = false;
      // A box without input parameters and without input items counts as having its source
      // removed. A box without output parameters counts as having its destination removed.
      if (ibtb.InputParams.Names.Length == 0 && ibtb.InputItemList.Length == 0)
      {
        // has no inputs, so cut will remove network that provides input value(s)
        bSourceWasRemoved = true;
      }
      if (ibtb.OutputParams.Names.Length == 0)
      {
        // has no outputs, so cut will remove network that provides output value(s)
        bDestWasRemoved = true;
      }
      if (!bSourceWasRemoved && !bDestWasRemoved && !bBoxLosesMainOutput)
      {
        // cut doesn't affect other networks, so do nothing
        return;
      }
      // The selected item index is where the branch walk starts.
      int indexOfSource = nwlcursel.IndexNetworkItem;
      IBoxTree ibtThisBox = nwlcursel.CurrentNetwork.GetTree(indexOfSource);
      BranchExplorer be = new BranchExplorer(nwlcursel.CurrentNetwork);
      LDictionary<int, BranchInformation> dlb = be.Branches;
      if (dlb != null)
      {
        // Destinations are collected when the box has no outputs or loses its main output, and
        // sources when it has no inputs. Both can run for the same box.
        if (bDestWasRemoved || bBoxLosesMainOutput)
        {
          CollectDestinations(dlb, indexOfSource, nSubnetworksToRemove);
        }
        if (bSourceWasRemoved)
        {
          CollectSources(dlb, indexOfSource, nSubnetworksToRemove);
        }
      }
    }

    /// <summary>
    /// Finds the branch fed by nNetwork, adds each destination not yet listed and recurses from it.
    /// For example, branches 2→[4, 5] and 4→[6], starting at 2, give [4, 6, 5].
    /// </summary>
    private void CollectDestinations(LDictionary<int, BranchInformation> branches, int nNetwork, LList<int> destinations)
    {
      if (branches != null)
      {
        BranchInformation bi = Common.GetOutputBranchBySource(branches, nNetwork);
        if (bi != null)
        {
          foreach (int dIndex in bi.Destinations)
          {
            if (!destinations.Contains(dIndex))
            {
              destinations.Add(dIndex);
            }
            BranchInformation bi2 = Common.GetOutputBranchBySource(branches, dIndex);
            CollectDestinations(branches, dIndex, destinations);
          }
        }
      }
    }

    /// <summary>
    /// Finds the branch for nNetwork through GetInputBranchBySource. It adds the branch's other
    /// destinations together with everything downstream of them, then adds the branch source and
    /// walks further upstream from it.
    /// </summary>
    private void CollectSources(LDictionary<int, BranchInformation> branches, int nNetwork, LList<int> sources)
    {
      if (branches != null)
      {
        BranchInformation bi = Common.GetInputBranchBySource(branches, nNetwork);
        if (bi != null)
        {
          foreach (int dIndex in bi.Destinations)
          {
            // The network being cut is skipped so it is not listed as one of its own sources.
            if (dIndex == nNetwork)
            {
              continue;
            }
            if (!sources.Contains(dIndex))
            {
              sources.Add(dIndex);
            }
            CollectDestinations(branches, dIndex, sources);
          }
          if (!sources.Contains(bi.Source))
          {
            sources.Add(bi.Source);
          }
          CollectSources(branches, bi.Source, sources);
        }
      }
    }

    /// <summary>
    /// Returns whatever SubnetworkSorter yields for inw.
    /// </summary>
    internal INetwork SortSubnetworks(INetwork inw)
    {
      SubnetworkSorter ss = new SubnetworkSorter(inw);
      INetwork retnw = ss.GetSortedNetwork();
      return retnw;
    }

    /// <summary>
    /// Reorders the network in place. Full view runs two passes and StructuredText runs one. Other
    /// views are left unchanged.
    /// </summary>
    internal void SortBranches(INetwork inw)
    {
      // sort subnetworks in the same order as they refer other subnetworks. 
      if (View == NWLDisplayMode.Full)
      {
        // i walks over the trees, and j marks the split point slot to fill next. Null trees are
        // split points and are skipped as i.
        for (int i = 0, j = 0; i < inw.NetworkItemCount; i++)
        {
          IBoxTree ibt = inw.GetTree(i);
          if (ibt == null)
          {
            continue;
          }
          // Moves j past i and past any items that are not split points, so it lands on the first
          // split point after i. If no split point follows, sorting stops.
          while (j <= i || (j < inw.NetworkItemCount && inw.GetSplitPoint(j) == null))
          {
            j++;
          }
          if (j >= inw.NetworkItemCount)
          {
            break;
          }
          IOperand[] ioOuts = null;
          IBoxTreeBox ibtb = ibt as IBoxTreeBox;
          if (ibtb != null)
          {
            ioOuts = ibtb.Outputs.List;
          }
          else
          {
            IBoxTreeAssign ibta = ibt as IBoxTreeAssign;
            if (ibta != null)
            {
              ioOuts = ibta.Outputs.List;
            }
          }
          if (ioOuts != null)
          {
            // For each non-null output, the run of split points starting at j is searched for a
            // matching expression. A match is moved to j and j advances, so split points end up in
            // output order. For example, outputs [a, b] with split points [b, a] become [a, b].
            for (int k = 0; k < ioOuts.Length; k++)
            {
              if (ioOuts[k] != null)
              {
                for (int l = j; l < inw.NetworkItemCount && inw.GetSplitPoint(l) != null; l++)
                {
                  IOperand iop = inw.GetSplitPoint(l);
                  if (ioOuts[k].OperandExpr == iop.OperandExpr)
                  {
                    if (l != j)
                    {
                      inw.RemoveNetworkItem(l);
                      inw.InsertSplitPoint(j, iop);
                    }
                    j++;
                    break;
                  }
                }
              }
            }
          }
        }
      }

      // sort most recently referred network as the first branch.
      if(View == NWLDisplayMode.Full)
      {
        // LegacyBranchReferenceFinder reports the highest index of a branch the tree refers to. If
        // that index comes after i, the tree is moved behind the run of split points that starts
        // there.
        for (int i = 0; i < inw.NetworkItemCount; i++)
        {
          IBoxTree ibt = inw.GetTree(i);
          if (ibt != null)
          {
            LegacyBranchReferenceFinder lbrf = new LegacyBranchReferenceFinder(inw);
            ibt.Visit(lbrf);
            if (lbrf.HighestBranchIndex <= i || lbrf.HighestBranchIndex == -1)
            {
              continue;
            }
            int indexInsertPoint = lbrf.HighestBranchIndex;
            while (indexInsertPoint < inw.NetworkItemCount && inw.GetSplitPoint(indexInsertPoint) != null)
            {
              indexInsertPoint++;
            }
            // Because i lies before indexInsertPoint, removing it first shifts the later items
            // down by one. Inserting at indexInsertPoint then puts the tree just after the item
            // that first stood at that index.
            inw.RemoveNetworkItem(i);
            if (indexInsertPoint < inw.NetworkItemCount)
            {
              inw.InsertTree(indexInsertPoint, ibt);
            }
            else
            {
              inw.AppendTree(ibt);
            }
          }
        }
      }



      if (View == NWLDisplayMode.StructuredText)
      {
        int lastRecentlyCalledIndex;
        int RemovedNetworks = 0;
        // search from bottom for function/function block call that contains no output branch/split point
        for (lastRecentlyCalledIndex = inw.NetworkItemCount - 1 ; lastRecentlyCalledIndex >= 0; lastRecentlyCalledIndex--)
        {
          // The scan from the bottom stops at the last null tree, and the increment places the
          // index just after it. With no null tree the index becomes 0 and the move loop does not
          // run.
          if (inw.GetTree(lastRecentlyCalledIndex) == null)
          {
            break;
          }
        }
        lastRecentlyCalledIndex++;

        // Assignments above that index are moved down to it unless their first output expression
        // has at least five characters and starts with _B. The insert happens before the removal,
        // so i-- revisits the slot that the removal refilled, and RemovedNetworks lowers the bound
        // by the items already moved past.
        for (int i = 0; i < lastRecentlyCalledIndex - RemovedNetworks; i++)
        {
          IBoxTreeAssign iBTA = inw.GetTree(i) as IBoxTreeAssign;
          if (iBTA != null)
          {
            IOperand[] iops = iBTA.Outputs.List;
            if (iops.Length > 0)
            {
              if (iops[0].OperandExpr.Length < 5 || iops[0].OperandExpr.Substring(0, 2) != "_B")
              {
                if (lastRecentlyCalledIndex < inw.NetworkItemCount)
                {
                  inw.InsertTree(lastRecentlyCalledIndex, iBTA);
                }
                else
                {
                  inw.AppendTree(iBTA);
                }
                inw.RemoveNetworkItem(i);
                i--;
                RemovedNetworks++;
              }
            }
          }
        }
      }
    }
      /// <summary>
      /// Adds EN and ENO to the selected box if it has no EN, and otherwise removes them. Nothing
      /// happens unless the selection's work object is a box.
      /// </summary>
      internal void AddEN(string[] arguments)
      {
          INWLImplementationObject nwlio = GetImplementationObject(false);
          if (nwlio != null)
          {
              NWLCurrentSelection nwlcursel = new NWLCurrentSelection(arguments, 0, nwlio, true);
              IBoxTreeBox iBTB = nwlcursel.WorkObject as IBoxTreeBox;
              if (iBTB != null)
              {
                  IOperand[] iOuts = iBTB.Outputs.List;
                  bool bEnPresent = Common.GetEnByPropertyOrParam(iBTB);
                  bool bEnoPresent = Common.GetEnoByPropertyOrParam(iBTB);

                  if (!bEnPresent)
                  {
                      // insert and update parameter lists
                      if (View == NWLDisplayMode.Full)
                      {
                          // spacey display: insert new input at front if
                          // a) first input is a box and does not have EN input
                          IBoxTreeBox firstInput = null;
                          // In Full view, a first input that is a box with ENO stays first, and
                          // the new EN operand goes to index 1. Otherwise it goes to index 0.
                          if (iBTB.InputItemList.Length > 0)
                          {
                              firstInput = iBTB.InputItemList[0] as IBoxTreeBox;
                              if (firstInput != null && !Common.GetEnoByPropertyOrParam(firstInput))
                              {
                                  firstInput = null;
                              }
                          }
                          if (firstInput != null)
                          {
                              iBTB.InsertInputItem(1, GetBoxTreeOperand());
                          }
                          else
                          {
                              iBTB.InsertInputItem(0, GetBoxTreeOperand());
                          }
                          iBTB.InputParams.InsertParam(0, "EN", "BOOL");

                          // A box without outputs that is not a break, script or jump call gets an
                          // unnamed output parameter and an empty operand at index 0.
                          if (iOuts.Length == 0 && iBTB.CallType != Operator.BreakCall && iBTB.CallType != Operator.ScriptCall &&
                              iBTB.CallType != Operator.JumpCall)
                          {
                              // insert ENO as first output, but only if CallType is not BreakCall or ScriptCall
                              iBTB.OutputParams.InsertParam(0, "", "");
                              iBTB.Outputs.InsertOutputItem(0, GetOperand());
                          }
                      }
                      else
                      {
                          // compact display: insert new input at front
                          if (iBTB.InputItemList.Length > 0)
                          {
                              // The first input is duplicated at the front, then the copy at index
                              // 0 is replaced by an empty operand if it is an operand, and index 1
                              // otherwise. For example, [x, y] becomes [x, x, y] and then [empty,
                              // x, y]. A parameterless break, script, jump, return or check-return
                              // box instead drops the duplicate at index 1.
                              iBTB.InsertInputItem(0, iBTB.InputItemList[0]);
                              if (iBTB.InputParams.Names.Length != 0 || (iBTB.CallType != Operator.BreakCall && iBTB.CallType != Operator.ScriptCall && 
                                  iBTB.CallType != Operator.JumpCall && iBTB.CallType != Operator.Return && iBTB.CallType != Operator.CheckReturnValue))
                              {
                                  if (iBTB.InputItemList[0] is IBoxTreeOperand)
                                  {
                                      iBTB.SetInputTree(0, GetBoxTreeOperand());
                                  }
                                  else
                                  {
                                      iBTB.SetInputTree(1, GetBoxTreeOperand());
                                  }
                              }
                              else
                              {
                                  iBTB.RemoveInputItem(1);
                              }
                          }
                          else
                          {
                              iBTB.InsertInputItem(0, GetBoxTreeOperand());
                          }
                          iBTB.InputParams.InsertParam(0, "EN", "BOOL");
                      }

                      // Inserting the first output at index 0 and removing index 1 leaves the list
                      // as it was: [o0, o1] becomes [o0, o0, o1] and then [o0, o1]. When output
                      // parameters exist, an empty operand is then placed at index 1.
                      if (iBTB.Outputs.List.Length > 0)
                      {
                          // insert ENO output: move former first output to second
                          iBTB.Outputs.InsertOutputItem(0, iBTB.Outputs.List[0]);
                          iBTB.Outputs.RemoveOutputItem(1);
                          if (iBTB.OutputParams.Names.Length > 0)
                          {
                              // insert new dummy operand at the end
                              iBTB.Outputs.InsertOutputItem(1, GetOperand());
                          }
                      }
                      else
                      {
                          // With no outputs, only boxes other than break, script and jump calls
                          // get an unnamed output. Null is then inserted at index 0 in every case,
                          // as the slot matching the ENO parameter added below.
                          if (iBTB.CallType != Operator.BreakCall && iBTB.CallType != Operator.ScriptCall && iBTB.CallType != Operator.JumpCall)
                          {
                              // only do this, if ccCallType is not BreakCall or ScriptCall
                              iBTB.OutputParams.InsertParam(0, "", "");
                              iBTB.Outputs.InsertOutputItem(0, GetOperand());
                          }
                          iBTB.Outputs.InsertOutputItem(0, null);
                      }
                      iBTB.OutputParams.InsertParam(0, "ENO", "BOOL");
                      // The En and Eno flags of IBoxTreeBox5 are set to match the parameter lists.
                      if (iBTB is IBoxTreeBox5)
                      {
                          (iBTB as IBoxTreeBox5).En = true;
                          (iBTB as IBoxTreeBox5).Eno = true;
                      }
                  }
                  else
                  {
                      // In StructuredText view with more than one input, EN sits at index 0 if
                      // that input is an operand, and at index 1 otherwise.
                      if (View == NWLDisplayMode.StructuredText && iBTB.InputItemList.Length > 1)
                      {
                          // spacey display: remove EN from first box
                          if (iBTB.InputItemList[0] is IBoxTreeOperand)
                          {
                              iBTB.RemoveInputItem(0);
                          }
                          else
                          {
                              iBTB.RemoveInputItem(1);
                          }
                      }
                      else
                      {
                          // compact display: remove EN from first input
                          IBoxTree ibtFirstInput = iBTB.InputItemList[0];
                          // Otherwise input 0 is removed. If it was a box and inputs remain, it is
                          // put back at index 0 through Common.ReplaceBoxInput.
                          iBTB.RemoveInputItem(0);
                          if (ibtFirstInput != null && ibtFirstInput is IBoxTreeBox && iBTB.InputItemList.Length >= 1)
                          {
                              Common.ReplaceBoxInput(iBTB, 0, ibtFirstInput);
                          }
                      }
                      iBTB.InputParams.RemoveParam(0);
                      // remove ENO output
                      iBTB.Outputs.RemoveOutputItem(0);
                      // After the ENO output is removed, the new first output is replaced by null.
                      // For example, [eno, o1, o2] becomes [o1, o2], then [o2], then [null, o2].
                      if (iBTB.Outputs.List.Length > 0)
                      {
                          // set first output item to the former second 
                          iBTB.Outputs.RemoveOutputItem(0);
                          // add new ""-operand
                          iBTB.Outputs.InsertOutputItem(0, null);
                      }
                      iBTB.OutputParams.RemoveParam(0);
                      if (iBTB is IBoxTreeBox5)
                      {
                          (iBTB as IBoxTreeBox5).En = false;
                          (iBTB as IBoxTreeBox5).Eno = false;
                      }
                  }
                  //replace network for nwlio
                  this.PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                  // The selection moves to the input position of the edited box.
                  Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(iBTB.Id, NWLElementPosition.Input), 0), -1);
              }
          }
      }

      /// <summary>
      /// A null from the adapter stays null. A non-null object of another type makes the cast throw
      /// InvalidCastException.
      /// </summary>
      internal ISafetyNWLImplementationObject GetImplementationObject(bool bToModify)
      {
          object o = this.Adapter.GetImplementationObject(bToModify);
          if (o != null)
              return (ISafetyNWLImplementationObject)o;
          return null;
      }

      public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      INWLImplementationObject nwlio = GetImplementationObject(false);
      if (nwlio != null)
      {
        bool bClipboard = false;

        // Delete, cut and copy need a focused cell of type AbstractNWLCell. A navigation connector
        // cell blocks them but marks the selection for the clipboard for the commands that follow.
        AbstractNWLCell nwlc = _gfxEdControl.FocusedCell as AbstractNWLCell;
        if (nwlc == null && (commandGuid == Common.GUID_EDITDELETE || commandGuid == Common.GUID_EDITCUT || commandGuid == Common.GUID_EDITCOPY))
          return false;
        if (nwlc is NWLNavigationConnectorCell)
        {
          if (commandGuid == Common.GUID_EDITDELETE || commandGuid == Common.GUID_EDITCUT || commandGuid == Common.GUID_EDITCOPY)
            return false;
          bClipboard = true;
        }
        // The selection is built only when none exists, so an existing _curSel is reused.
        if (_curSel == null)
        {
          string[] items = GetSelectionAsArgument(new LList<string>(), bClipboard);
          _curSel = new NWLCurrentSelection(items, 0, nwlio, false);
        }
        // Delete and cut apply offline only. Connector cells defer to CanDelete, and connector
        // fields are refused. An operand in a box with no instance expression is refused unless
        // the box is a break, jump, check-return or return call. A box focused as a whole is
        // refused.
        if ((commandGuid == Common.GUID_EDITDELETE || commandGuid == Common.GUID_EDITCUT) && !this.IsOnline &&
          _curSel.CurrentNetwork != null)
        {
          if (nwlc is AbstractNWLConnectorCell)
          {
            return ((AbstractNWLConnectorCell)nwlc).CanDelete;
          }
          if (_curSel.TypeOfFocusedElement == (long)NWLPosition.TopConnectorField || _curSel.TypeOfFocusedElement == (long)NWLPosition.BottomConnectorField)
          {
            return false;
          }
          else if (_curSel.TypeOfFocusedElement == (long)NWLPosition.None && _curSel.WorkObject is IOperand && _curSel.Parent is IBoxTreeBox)
          {
            IBoxTreeBox ibtb = (IBoxTreeBox)_curSel.Parent;
            if (ibtb.Instance.OperandExpr == null && ibtb.CallType != Operator.BreakCall && ibtb.CallType != Operator.JumpCall &&
              ibtb.CallType != Operator.CheckReturnValue && ibtb.CallType != Operator.Return)
            {
              return false;
            }
          }
          if (_curSel.WorkObject is IBoxTreeBox && _curSel.TypeOfFocusedElement == (long)NWLPosition.None)
          {
            return false;
          }
          return true;
        }
        else if (commandGuid == Common.GUID_EDITCOPY && _curSel.CurrentNetwork != null)
        {
          // Copy is refused for a demux, for a box focused at a connector field and for a
          // terminator.
          if (_curSel.WorkObject is IBoxTreeDemux)
            return false;

          if (_curSel.WorkObject is IBoxTreeBox && (_curSel.TypeOfFocusedElement == (long)NWLPosition.BottomConnectorField ||
                  _curSel.TypeOfFocusedElement == (long)NWLPosition.TopConnectorField))
            return false;
          
          if (_curSel.WorkObject is IBoxTreeTerminator)
          {
            return false;
          }
          return true;
        }
        else if (commandGuid == Common.GUID_EDITPASTE && !this.IsOnline)
        {
          // Paste, undo and redo apply offline only. Every case not handled above, including a
          // missing implementation object, ends in false.
          return Adapter.CanPaste(_curSel);
        }
        else if (commandGuid == Common.GUID_EDITUNDO && !this.IsOnline)
        {
          return _undoMgr.CanUndo;
        }
        else if (commandGuid == Common.GUID_EDITREDO && !this.IsOnline)
        {
          return _undoMgr.CanRedo;
        }
      }

      return false;
    }
    #endregion // internal methods
  }
}
