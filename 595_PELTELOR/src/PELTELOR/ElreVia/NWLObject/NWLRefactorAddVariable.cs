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
  /// Handles to add a variable to a NWLImplementationObject from cross references
  /// </summary>
  internal class NWLRefactorAddVariable : AbstractNWLRefactorer
  {
    private Guid _owningObjectGuid = Guid.Empty;
    /// <summary>
    /// Items created during the visit are inserted in ProcessFinal, after all networks have been
    /// handled.
    /// </summary>
    private IList<NWLItemData> _networdIdToItemId = new LList<NWLItemData>();

    /// <summary>
    /// Pending (network id, item id) pairs. A pair is removed once its item has been inserted, so
    /// each item is added only once.
    /// </summary>
    private LHashSet<Tuple<long, long>> _affectedNetworks = new LHashSet<Tuple<long, long>>();

    /// <summary>
    /// Constructor <see cref="NWLRefactorAddVariable"/>
    /// </summary>
    /// <param name="dict">Dictionary with the needed refactoring operations</param>
    /// <param name="owningObjectGuid">Guid of the owning object</param>
    /// <param name="idGenerator">UniqueIdGenerator instance to use to generate unique id's</param>
    internal NWLRefactorAddVariable(IDictionary<long, ICrossRefCollection> dict, Guid owningObjectGuid, IUniqueIdGenerator idGenerator)
      :base(dict, idGenerator)
    {
      _owningObjectGuid = owningObjectGuid;
    }

    /// <summary>
    /// Process all relevant operations after all networks were handled, e.g. add a new IL line
    /// </summary>
    /// <param name="impl">Interface from where to add a item</param>
    protected override void ProcessFinal(INWLImplementationObject impl)
    {
      foreach (NWLItemData nwlItemToAdd in _networdIdToItemId)
      {
        bool bIsAdded = false;

        foreach (INetwork network in impl.NetworkList)
        {
          // Networks not recorded for this item are skipped.
          if (!_affectedNetworks.Any((p) => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id))
          {
            continue;
          }

          if (bIsAdded)
          {
            break;
          }

          // Add <IILStatement>
          if (nwlItemToAdd.Item is IILStatement && network is INetworkWithIL && (network as INetworkWithIL).ILActive)
          {
            INetworkWithIL ilNetwork = (network as INetworkWithIL);

            for (int i = 0; i < ilNetwork.ILLineCount; i++)
            {
              IILStatement ilHeadStatement = ilNetwork.GetILLine(i);

              // Add the statement at the end of the IL call
              if (!Common.IsValidIECIdentifier(ilHeadStatement.Operator) && ilNetwork.ILLineCount > i + 1 && ilHeadStatement.Id == nwlItemToAdd.NetworkId)
              {
                ilNetwork.InsertILLine(i + 1, nwlItemToAdd.Item as IILStatement);
                _bModified = true;

                bIsAdded = true;

                _affectedNetworks.RemoveWhere((p) => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id);

                break;
              }
            }
          }
          // Add /AssignBox
          else if (nwlItemToAdd.Item is IBoxTreeAssign)
          {
            // SetTree replaces the item at the recorded index with the new assign box, which
            // already holds the original box as its RValue.
            network.SetTree(nwlItemToAdd.NetworkItemIndex, nwlItemToAdd.Item as IBoxTreeAssign);

            _affectedNetworks.RemoveWhere((p) => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id);
            _bModified = true;
            bIsAdded = true;

            break;
          }
        }
      }
    }

    /// <summary>
    /// Handles the <see cref="IILStatement"/>
    /// </summary>
    /// <param name="iILStatement">IILStatement to handel</param>
    protected override void Process(IILStatement iILStatement)
    {
      ICrossRefCollection crossRefs = null;

      INetworkWithIL network = _currentNetwork as INetworkWithIL;
      if (network == null || !network.ILActive)
      {
        return;
      }

      if (_ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(_ilHeadStatement.Operand.Id, out crossRefs))
      {
        HandleIlStatement(crossRefs, network, null);
      }
      else if (!Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(iILStatement.Id, out crossRefs))
      {
        HandleIlStatement(crossRefs, network, iILStatement);
      }
      else if (_dict.TryGetValue(iILStatement.Id, out crossRefs))
      {
        HandleIlStatement(crossRefs, network, null);
      }
    }

    /// <summary>
    /// Handles the IOperand and adds the needed parameter
    /// </summary>
    /// <param name="crossRefs">Cross reference which should be changed</param>
    /// <param name="ilNetwork">Current network</param>
    /// <param name="iILStatement">IILStatement which is already created</param>
    private void HandleIlStatement(ICrossRefCollection crossRefs, INetworkWithIL ilNetwork, IILStatement iILStatement)
    {
      if (crossRefs == null)
      {
        return;
      }
      
      foreach (ICrossReferenceNode crossRefNode in crossRefs)
      {
        IRefactoringAddVariableOperation op = crossRefs[crossRefNode] as IRefactoringAddVariableOperation;

        // The new parameter gets either the placeholder or the declared default value, depending
        // on the call parameter mode.
        string pouSequence = op.CallParameterMode == AddCallParameterMode.UseStRefactor ? ST_REFACTOR : op.DefaultParameterValue;

        // For VAR_INPUT or VAR_IN_OUT
        if (iILStatement == null)
        {
          IILStatement head = new ILStatement();
          head.Operator = op.Name;
          head.PostFix = ",";
          AssignId(head);

          head.Operand = new Operand();
          head.Operand.OperandExpr = pouSequence;
          AssignId(head.Operand);

          // Inputs and in-outs use ":=" and outputs use "=>".
          if (op.VariableDeclaration.Scope == VarDeclarationScope.Input || op.VariableDeclaration.Scope == VarDeclarationScope.InOut)
          {
            head.PreFix = ":=";
          }
          else
          {
            head.PreFix = "=>";
          }

          // Only add the item once to the dictionary. Important by Cross referencing single POUs
          if (!_networdIdToItemId.Any((p) => p.NetworkId == _ilHeadStatement.Id))
          {
            _networdIdToItemId.Add(new NWLItemData(head, _ilHeadStatement.Id));
            _affectedNetworks.Add(new Tuple<long, long>(ilNetwork.Id, head.Id));
          }
        }
        // For VAR_OUTPUT
        else
        {
          // An empty output operand is filled in place, and no new line is needed.
          if (string.IsNullOrEmpty(iILStatement.Operand.OperandExpr))
          {
            iILStatement.Operand.OperandExpr = pouSequence;
            _bModified = true;
          }
          else
          {
            IILStatement add = new ILStatement();
            add.Operator = string.Empty;
            AssignId(add);

            add.Operand = new Operand();
            add.Operand.OperandExpr = pouSequence;
            AssignId(add.Operand);

            // Only add the item once to the dictionary. Important by Cross referencing single POUs
            if (!_networdIdToItemId.Any((p) => p.NetworkId == iILStatement.Id))
            {
              _networdIdToItemId.Add(new NWLItemData(add, iILStatement.Id));
              _affectedNetworks.Add(new Tuple<long, long>(ilNetwork.Id, add.Id));
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Handles the <see cref="IBoxTreeBox"/> and adds the needed parameter
    /// </summary>
    /// <param name="ibtb">IBoxTreeBox to handle</param>
    protected override void Process(IBoxTreeBox ibtb)
    {
      ICrossRefCollection crossRefs = GetCrossReferencesByBox(ibtb);

      if (crossRefs != null)
      {
        foreach (ICrossReferenceNode crossRefNode in crossRefs)
        {
          _bModified = true;

          IRefactoringAddVariableOperation op = crossRefs[crossRefNode] as IRefactoringAddVariableOperation;

          // VariablePosition counts from 1 and is converted to an index, clamped at 0. For
          // example, position 3 gives index 2, and index 3 if an EN input is shown, since EN takes
          // the first pin.
          int nVarListPosition = Math.Max(0, op.VariablePosition - 1);

          string pouSequence = op.CallParameterMode == AddCallParameterMode.UseStRefactor ? ST_REFACTOR : op.DefaultParameterValue;

          // For VAR_INPUT or VAR_IN_OUT
          if (op.VariableDeclaration.Scope == VarDeclarationScope.Input || op.VariableDeclaration.Scope == VarDeclarationScope.InOut)
          {
            // EN input declared
            if (ibtb is IBoxTreeBox6)
            {
              if (((IBoxTreeBox6)ibtb).En != null)
              {
                if (((IBoxTreeBox6)ibtb).En.Value)
                {
                  nVarListPosition++;
                }
              }
            }

            BoxTreeOperand operand = new BoxTreeOperand();
            operand.Operand.OperandExpr = pouSequence;

            AssignId(operand);
            AssignId(operand.Operand);

            // Positions past the last pin append; others insert, keeping items and parameters
            // aligned.
            if (nVarListPosition > ibtb.InputItemList.Length - 1)
            {
              ibtb.AppendInputItem(operand);
              ibtb.InputParams.AppendParam(op.Name, op.VariableDeclaration.Type);
            }
            else
            {
              ibtb.InsertInputItem(nVarListPosition, operand);
              ibtb.InputParams.InsertParam(nVarListPosition, op.Name, op.VariableDeclaration.Type);
            }
          }
          // For VAR_OUTPUT
          else
          {
            // ENO output declared
            if (ibtb is IBoxTreeBox6)
            {
              if (((IBoxTreeBox6)ibtb).Eno != null)
              {
                // A shown ENO output takes the first output pin, so the index moves one further.
                if (((IBoxTreeBox6)ibtb).Eno.Value)
                {
                  nVarListPosition++;
                }
              }
            }

            Operand operand = new Operand();
            operand.OperandExpr = pouSequence;

            AssignId(operand);

            // A box without outputs is wrapped in a new assign box. The assign box writes the new
            // operand, and the box's own output item stays null. The wrapper is put at the box's
            // network index in ProcessFinal.
            if(ibtb.OutputParams.Names.Length == 0)
            {
              BoxTreeAssign assign = new BoxTreeAssign();
              AssignId(assign);

              assign.Outputs.InsertOutputItem(0, operand);
              assign.RValue = ibtb;

              ibtb.OutputParams.AppendParam(op.Name, op.VariableDeclaration.Type);
              ibtb.Outputs.AppendOutputItem(null);

              INWLElementExplorer explorer = new ElementExplorer();
              explorer.Find(ibtb.Id, _currentNetwork);
              _networdIdToItemId.Add(new NWLItemData(assign, _currentNetwork.Id, explorer.NetworkItemIndex));
              _affectedNetworks.Add(new Tuple<long, long>(_currentNetwork.Id, assign.Id));
            }
            // Box has already at least one output
            else
            {
              if (nVarListPosition > ibtb.Outputs.List.Length - 1)
              {
                ibtb.OutputParams.AppendParam(op.Name, op.VariableDeclaration.Type);
                ibtb.Outputs.AppendOutputItem(operand);
              }
              else
              {
                ibtb.OutputParams.InsertParam(nVarListPosition, op.Name, op.VariableDeclaration.Type);
                ibtb.Outputs.InsertOutputItem(nVarListPosition, operand);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles the ISTSnippet
    /// </summary>
    /// <param name="snippet">Snippet to handle</param>
    protected override void Process(ISTSnippet snippet)
    {
      ProcessSnippet(snippet, _owningObjectGuid);
    }

    /// <summary>
    /// Assigned a unique id to the passed item
    /// </summary>
    /// <param name="item">Item to handle</param>
    private void AssignId(INWLItem item)
    {
      // -1 marks an item without an id. Items that already have an id keep it.
      if (item != null && item.Id == -1L)
      {
        item.Id = _idGenerator.GetNext(true);
      }
    }

    /// <summary>
    /// Helper class to encapsulate one NWL item
    /// </summary>
    private class NWLItemData
    {
      /// <summary>
      /// The item to add
      /// </summary>
      internal INWLItem Item
      {
        get;
        private set;
      }

      /// <summary>
      /// The id of the network/body where to add the item
      /// </summary>
      internal long NetworkId
      {
        get;
        private set;
      }
      
      /// <summary>
      /// The network item index to add the item
      /// </summary>
      internal int NetworkItemIndex
      {
        get;
        private set;
      }

      /// <summary>
      /// Constructor for <see cref="NWLItemData"/>
      /// </summary>
      /// <param name="item">The item to save</param>
      /// <param name="nNetworkId">The id of the network/body where to add the item</param>
      /// <param name="nNetworkItemIndex">The network item index where to add the item</param>
      internal NWLItemData(INWLItem item, long nNetworkId, int nNetworkItemIndex = -1)
      {
        Item = item;
        NetworkId = nNetworkId;
        NetworkItemIndex = nNetworkItemIndex;
      }
    }
  }
}
