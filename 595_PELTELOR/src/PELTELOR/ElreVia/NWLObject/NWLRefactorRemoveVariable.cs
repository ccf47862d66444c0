using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NWLObject
{
  /// <summary>
  /// Handles to remove variables in NWL child items
  /// </summary>
  class NWLRefactorRemoveVariable : AbstractNWLRefactorer
  {
    private Guid _owningObjectGuid = Guid.Empty;
    /// <summary>
    /// Pairs of (network id, IL statement id) gathered while statements are visited. The lines are
    /// deleted only in ProcessFinal, so the IL line list stays unchanged during the visit.
    /// </summary>
    private IList<Tuple<long, long>> _networdIdToStatementId = new LList<Tuple<long, long>>();

    /// <summary>
    /// Constructor <see cref="NWLRefactorRemoveVariable"/>
    /// </summary>
    /// <param name="dict">Dictionary with the needed refactoring </param>
    /// <param name="owningObjectGuid">Guid of the owning object</param>
    /// <param name="idGenerator">UniqueIdGenerator instance to use to generate unique id's</param>
    internal NWLRefactorRemoveVariable(IDictionary<long, ICrossRefCollection> dict, Guid owningObjectGuid, IUniqueIdGenerator idGenerator)
      :base(dict, idGenerator)
    {
      _owningObjectGuid = owningObjectGuid;
    }

    /// <summary>
    /// Processes all needed final actions
    /// </summary>
    /// <param name="impl">The implementation object to change</param>
    protected override void ProcessFinal(INWLImplementationObject impl)
    {
      // Remove IL line if a call parameter should be removed
      foreach (var item in _networdIdToStatementId)
      {
        foreach (var network in impl.NetworkList)
        {
          // Only networks with an active IL view are searched. A network that is not
          // INetworkWithIL, or whose IL view is inactive, keeps its lines.
          if (network.Id == item.Item1 && network is INetworkWithIL && (network as INetworkWithIL).ILActive)
          {
            int i = (network as INetworkWithIL).ILLineCount;
            // Walking backwards keeps RemoveILLine(i) from shifting lines not yet checked. For
            // example, with 3 lines it visits 2, 1, 0. Every line with a matching id is removed,
            // not just the first.
            while (i-- > 0)
            {
              IILStatement il = (network as INetworkWithIL).GetILLine(i);
              if (il != null && il.Id == item.Item2)
              {
                (network as INetworkWithIL).RemoveILLine(i);
                _bModified = true;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles the operator of an IL line if is a call
    /// </summary>
    /// <param name="iILStatement">Operator to handle</param>
    protected override void Process(IILStatement iILStatement)
    {
      ICrossRefCollection crossRefs = null;

      INetworkWithIL network = _currentNetwork as INetworkWithIL;
      // Statements in networks whose IL view is inactive are left untouched here.
      if (network == null || !network.ILActive)
      {
        return;
      }

      // Handles if the call operator was changed
      if (_ilHeadStatement != null && (Common.IsValidIECIdentifier(iILStatement.Operator)) && _dict.TryGetValue(_ilHeadStatement.Operand.Id, out crossRefs))
      {
        HandleIlStatement(_ilHeadStatement, crossRefs, network);
      }
      // Handles if the call operand was changed which is not located in the head statement
      else if (!Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(iILStatement.Id, out crossRefs))
      {
        HandleIlStatement(iILStatement, crossRefs, network);
      }
      // Handles all other statements
      else if (_dict.TryGetValue(iILStatement.Id, out crossRefs))
      {
        HandleIlStatement(iILStatement, crossRefs, network);
      }
    }

    /// <summary>
    /// Handles the <see cref="IILStatement"/> if it is an call operator
    /// </summary>
    /// <param name="iILStatement">The in which the operator should be changed</param>
    /// <param name="crossRefs">The cross references to the call operator or parameter</param>
    /// <param name="ilNetwork">Current IL network</param>
    private void HandleIlStatement(IILStatement iILStatement, ICrossRefCollection crossRefs, INetworkWithIL ilNetwork)
    {
      foreach (ICrossReferenceNode crossRefNode in crossRefs)
      {
        // Every entry in the collection must be a remove operation. Any other type gives null here
        // and fails on the next access.
        IRefactoringRemoveVariableOperation op = crossRefs[crossRefNode] as IRefactoringRemoveVariableOperation;

        // The variable was an input
        if (op.Variable.HasFlag(VarFlag.Input))
        {
          // Only if it is the call name needs to be changed
          if (iILStatement.Operator.Equals(op.Name, StringComparison.InvariantCultureIgnoreCase))
          {
            // Check if the call parameter is the last one
            if (!string.IsNullOrEmpty(iILStatement.PostFix) && iILStatement.PostFix == ")")
            {
              iILStatement.Operand.OperandExpr = string.Empty;
              iILStatement.Operator = string.Empty;
              iILStatement.PreFix = string.Empty;
              _bModified = true;
            }
            else
            {
              // The complete IL line is removed in ProcessFinal
              _networdIdToStatementId.Add(new Tuple<long, long>(ilNetwork.Id, iILStatement.Id));
            }
          }
        }
        // Handle output and in-out parameter
        else if (op.Variable.HasFlag(VarFlag.Output) || op.Variable.HasFlag(VarFlag.Inout))
        {
          // Outputs and in-outs are not deleted. The operator becomes the placeholder, so the line
          // keeps its place and the call visibly needs attention.
          iILStatement.Operator = ST_REFACTOR;
          _bModified = true;
        }
      }
    }

    /// <summary>
    /// Handles the <see cref="IBoxTreeBox"/>
    /// </summary>
    /// <param name="ibtb">IBoxTreeBox to handle</param>
    protected override void Process(IBoxTreeBox ibtb)
    {
      ICrossRefCollection crossRefs = GetCrossReferencesByBox(ibtb);

      if (crossRefs != null)
      {
        foreach (ICrossReferenceNode crossRefNode in crossRefs)
        {
          int nIndex = -1;
          IRefactoringRemoveVariableOperation op = crossRefs[crossRefNode] as IRefactoringRemoveVariableOperation;

          // Inputs and in-outs are looked up among the input pins. Every other variable is looked
          // up among the outputs.
          if (op.Variable.HasFlag(VarFlag.Input) || op.Variable.HasFlag(VarFlag.Inout))
          {
            for (int j = 0; j < ibtb.InputParams.Names.Length; j++)
            {
              if (ibtb.InputParams.Names[j].Equals(op.Name, StringComparison.InvariantCultureIgnoreCase))
              {
                // An in-out pin whose operand is already the placeholder is skipped. Another cross
                // reference with the same name then matches the next pin instead of the one
                // already replaced.
                if (op.Variable.HasFlag(VarFlag.Inout) && ibtb.InputItemList[j] is IBoxTreeOperand && (ibtb.InputItemList[j] as IBoxTreeOperand).Operand.OperandExpr.Equals(ST_REFACTOR, StringComparison.InvariantCultureIgnoreCase))
                {
                  continue;
                }

                nIndex = j;
                break;
              }
            }

            // nIndex stays -1 when no pin matches, and RemoveInput then changes nothing.
            RemoveInput(ibtb, nIndex, op.Variable.HasFlag(VarFlag.Inout));
          }
          else
          {
            for (int j = 0; j < ibtb.OutputParams.Names.Length; j++)
            {
              if (ibtb.OutputParams.Names[j].Equals(op.Name, StringComparison.InvariantCultureIgnoreCase))
              {
                nIndex = j;
                break;
              }
            }

            // As with inputs, an unmatched name leaves nIndex at -1 and the box unchanged.
            RemoveOutput(ibtb, nIndex);
          }
        }
      }
    }

    /// <summary>
    /// Handles to remove the input at the relevant position
    /// </summary>
    /// <param name="ibtb">The relevant <see cref="IBoxTreeBox"/></param>
    /// <param name="nIndex">The position in the lists of where to remove the item</param>
    /// <param name="bUsePlaceholder">If true the input is called by reference</param>
    private void RemoveInput(IBoxTreeBox ibtb, int nIndex, bool bUsePlaceholder)
    {
      if (nIndex > -1)
      {
        _bModified = true;

        // The type is read before the parameter is removed, so a placeholder inserted at the same
        // index keeps the original type.
        string type = ibtb.InputParams.Types[nIndex];

        // E.g. F_TRIG
        if (!bUsePlaceholder)
        {
          // The wired item and its parameter are removed together at the same index. This keeps
          // InputItemList and InputParams aligned.
          ibtb.RemoveInputItem(nIndex);
          ibtb.InputParams.RemoveParam(nIndex);          
        }
        else
        {
          // For by-reference inputs, the wired item stays and only the parameter is renamed to the
          // placeholder.
          ibtb.InputParams.RemoveParam(nIndex);
          ibtb.InputParams.InsertParam(nIndex, ST_REFACTOR, type);
        }
      }
    }

    /// <summary>
    /// Handles to remove the output at the relevant position
    /// </summary>
    /// <param name="ibtb">The relevant <see cref="IBoxTreeBox"/></param>
    /// <param name="nIndex">The position in the lists of where to remove the item</param>
    private void RemoveOutput(IBoxTreeBox ibtb, int nIndex)
    {
      if (nIndex > -1)
      {
        _bModified = true;

        // An unconnected output (null item) becomes a placeholder parameter of the same type. A
        // connected output is removed together with its parameter.
        if (ibtb.Outputs.List[nIndex] == null)
        {
          string type = ibtb.OutputParams.Types[nIndex];

          ibtb.OutputParams.RemoveParam(nIndex);
          ibtb.OutputParams.InsertParam(nIndex, ST_REFACTOR, type);
        }
        else
        {
          ibtb.Outputs.RemoveOutputItem(nIndex);
          ibtb.OutputParams.RemoveParam(nIndex);
        }
      }
    }

    /// <summary>
    /// Handles the <see cref="IOperand"/>
    /// </summary>
    /// <param name="iop">Operand to handle</param>
    protected override void Process(IOperand iop)
    {
      ICrossRefCollection crossRefs = null;
      _dict.TryGetValue(iop.Id, out crossRefs);
      if (crossRefs != null)
      {
        foreach (ICrossReferenceNode crossRefNode in crossRefs)
        {
          IRefactoringRemoveVariableOperation op = crossRefs[crossRefNode] as IRefactoringRemoveVariableOperation;

          // Textual networks rewrite the operand text at the cross reference's offset and length.
          if (_bTextualLanguageModel)
          {
            string s = iop.OperandExpr;
            if (DoTextChangeIfPossible(ref s, ST_REFACTOR, op.Name, crossRefNode.PositionOffset, crossRefNode.Length, false))
            {
              iop.OperandExpr = s;
              _bModified = true;
            }
          }
          else
          {
            string s = iop.OperandExpr;

            IPreCompileContext ctxt;
            // The assignment expression at the source position is needed to test its right-hand
            // side for side effects.
            IAssignmentExpression expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(crossRefNode.AccessInfo.Position, WhatToFind.ExpressionDescriptor, out ctxt) as IAssignmentExpression;
            ISignature4 sig = ctxt.GetSignature(crossRefNode.AccessInfo.Position.ObjectGuid) as ISignature4;

            if (expr != null)
            {
              // Check for side effects
              if (Common.PreCompileUtilities7.ExpressionHasSideEffects(expr.RValue, sig, ctxt as IPreCompileContext9) || _bHasSideEffects)
              {
                if (DoTextChangeIfPossible(ref s, ST_REFACTOR, op.Name, crossRefNode.PositionOffset, crossRefNode.Length, false))
                {
                  iop.OperandExpr = s;
                  _bModified = true;
                }
                else
                {
                  RemoveOutputFromBox(iop);
                }
              }
              // No side effects -> Remove the complete Assign Box which has the variable as output
              else
              {
                // Assign boxes that write this operand are looked for first. Call boxes are
                // searched only when no assign box is found.
                var items = CollectItems((item) => 
                {
                  IBoxTreeAssign box = item as IBoxTreeAssign;
                  if (box == null)
                  {
                    return false;
                  }

                  // Handle output
                  if (box.Outputs.List != null && box.Outputs.List.Contains(iop))
                  {
                    return true;
                  }

                  return false;
                });

                // If it is a input parameter collect items again
                if (!items.Any())
                {
                  items = CollectItems((item) =>
                  {
                    IBoxTreeBox box = item as IBoxTreeBox;
                    if (box == null)
                    {
                      return false;
                    }

                    // Handle output
                    if (box.Outputs.List != null && box.Outputs.List.Contains(iop))
                    {
                      return true;
                    }

                    return false;
                  });
                }

                foreach (INWLItem item in items)
                {
                  // It is an out or in arg which has no further affects
                  if (item is IBoxTreeAssign)
                  {
                    IBoxTreeAssign box = (item as IBoxTreeAssign);
                    int index = -1;

                    // Is the variable also used in further places
                    if (box.Outputs.List.Length > 1)
                    {
                      for (int i = 0; i < box.Outputs.List.Length; i++)
                      {
                        if (box.Outputs.List[i] != null && box.Outputs.List[i].Equals(iop))
                        {
                          index = i;
                          break;
                        }
                      }

                      box.Outputs.RemoveOutputItem(index);
                    }
                    // Delete the complete <Assign> box and replace it by its own RValue
                    else
                    {
                      // Scanning backwards, the single-target assign box is located by id in the
                      // current network.
                      int i = _currentNetwork.NetworkItemCount;
                      while (i-- > 0)
                      {
                        if (_currentNetwork.GetTree(i).Id == box.Id)
                        {
                          if (box.RValue is IBoxTreeOperand)
                          {
                            // A plain operand on the right has no effect, so the whole network
                            // item goes.
                            _currentNetwork.RemoveNetworkItem(i);
                          }
                          else
                          {
                            // Otherwise the right-hand side is kept. It is inserted at the box's
                            // index, which moves the box to i + 1, where it is then removed. For
                            // example, a box at 2 becomes RValue at 2, and the box moves to 3 and
                            // is deleted.
                            _currentNetwork.InsertTree(i, box.RValue);
                            _currentNetwork.RemoveNetworkItem(i + 1);
                          }
                        }
                      }
                    }

                    _bModified = true;
                  }
                  else if (item is IBoxTreeBox)
                  {
                    IBoxTreeBox box = item as IBoxTreeBox;
                    int nIndex = -1;

                    for (int i = 0; i < box.Outputs.List.Length; i++)
                    {
                      if (box.Outputs.List[i] != null && box.Outputs.List[i].Equals(iop))
                      {
                        nIndex = i;
                        break;
                      }
                    }

                    RemoveOutput(box, nIndex);
                  }
                }
              }
            }
            else if (DoTextChangeIfPossible(ref s, ST_REFACTOR, op.Name, crossRefNode.PositionOffset, crossRefNode.Length, false))
            {
              iop.OperandExpr = s;
              _bModified = true;
            }
            else
            {
              RemoveOutputFromBox(iop);
            }
          }
        }
      }
    }

    /// <summary>
    /// Removes the <see cref="IOperand"/> from the IBoxTreeBox
    /// </summary>
    /// <param name="iop">The ouput which should be removed</param>
    private void RemoveOutputFromBox(IOperand iop)
    {
      // Only call boxes whose outputs contain this exact operand are affected.
      var items = CollectItems((item) =>
      {
        IBoxTreeBox box = item as IBoxTreeBox;
        if (box == null)
        {
          return false;
        }

        // Handle output
        if (box.Outputs.List != null && box.Outputs.List.Contains(iop))
        {
          return true;
        }

        return false;
      });

      foreach (INWLItem item in items)
      {
        // It is an out or in arg which has no further affects
        if (item is IBoxTreeBox)
        {
          IBoxTreeBox box = (item as IBoxTreeBox);
          int index = -1;

          for (int i = 0; i < box.Outputs.List.Length; i++)
          {
            if (box.Outputs.List[i] != null && box.Outputs.List[i].Equals(iop))
            {
              index = i;
              break;
            }
          }

          RemoveOutput(box, index);
        }
      }
    }

    /// <summary>
    /// Handles the <see cref="ISTSnippet"/>
    /// </summary>
    /// <param name="snippet">Snippet to handle</param>
    protected override void Process(ISTSnippet snippet)
    {
      ProcessSnippet(snippet, _owningObjectGuid);
    }

    /// <summary>
    /// Collects the items via the passed CollectItemsVisitor
    /// </summary>
    /// <param name="predicate">Predicate which decides which items are added to the collection</param>
    /// <returns>Collected items</returns>
    private IEnumerable<INWLItem> CollectItems(Predicate<INWLItem> predicate)
    {
      // Without a current network, the result is empty.
      CollectItemsVisitor visitor = new CollectItemsVisitor(predicate);

      if (_currentNetwork != null)
      {
        _currentNetwork.Accept(visitor);
      }

      return visitor.Result;
    }

    /// <summary>
    /// Handles the <see cref="IBoxTreeOperand"/>
    /// </summary>
    /// <param name="ibto">Operand to handle</param>
    protected override void Process(IBoxTreeOperand ibto)
    {
      ICrossRefCollection crossRefs = null;
      _dict.TryGetValue(ibto.Id, out crossRefs);
      if (crossRefs != null)
      {
        foreach (ICrossReferenceNode crossRefNode in crossRefs)
        {
          IRefactoringRemoveVariableOperation op = crossRefs[crossRefNode] as IRefactoringRemoveVariableOperation;

          // Collects all in and out box trees with this BoxTreeOperand as input
          var items = CollectItems((item) => 
          {
            IBoxTreeBox box = item as IBoxTreeBox;
            if (box == null)
            {
              return false;
            }

            // Handle input
            if (box.InputItemList != null && box.InputItemList.Contains(ibto))
            {
              return true;
            }

            return false;
          });

          // Handle input
          foreach (INWLItem item in items)
          {
            if (item is IBoxTreeBox)
            {
              IBoxTreeBox box = (item as IBoxTreeBox);
              int nIndex = -1;

              for (int i = 0; i < box.InputItemList.Length; i++)
              {
                if (box.InputItemList[i] != null && box.InputItemList[i].Equals(ibto))
                {
                  nIndex = i;
                  break;
                }
              }

              // In-out variables keep their wired item and get a placeholder parameter. Plain
              // inputs are removed.
              RemoveInput(box, nIndex, op.Variable.HasFlag(VarFlag.Inout));
            }
          }
        }
      }
    }
  }
}
