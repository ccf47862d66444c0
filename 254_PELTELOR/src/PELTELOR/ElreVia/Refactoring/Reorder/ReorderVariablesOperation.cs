/*
 * Sets up and describes a refactoring that reorders a signature's input, output and in-out
 * variables. The constructor checks the preconditions, records the original order of those
 * variables with their positions, reads an optional scope hint and, if given, applies a new order
 * at once. Otherwise the new order comes from ShowPreconfigurationDialog, which validates it and
 * raises ConfigurationUpdated. Index lookups by new position need a new order first. Cross
 * references are limited to parameter assignments and declarations of the signature, and the
 * operation clashes with rename, add-variable and remove-variable operations on the same
 * signature.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Common;
using System.Diagnostics;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia;
namespace PELTELOR.ElreVia.Refactoring.Reorder
{

  [System.Diagnostics.DebuggerDisplay("{ToolTip}")]
  internal sealed class ReorderVariablesOperation : IRefactoringReorderVariablesOperation2, MultiRefactoringOp.IRefactoringOperationEvents
  {
    /// <summary>
    /// Caller-given reason; when null, Reason falls back to Description.
    /// </summary>
    private string _reason;
    private readonly VarFlag _preselectedScopeHint;
    /// <summary>
    /// Only the input, output and in-out variables of the signature, in declaration order; other
    /// variables are never part of the reordering.
    /// </summary>
    private readonly ReadOnlyCollection<IVariable> _originalOrder;
    private ReadOnlyCollection<IVariable> _newOrder;
    /// <summary>
    /// Maps each reorderable variable to its position in _originalOrder.
    /// </summary>
    private readonly Dictionary<IVariable, int> _oldIndices = new Dictionary<IVariable, int>();
    /// <summary>
    /// Maps each variable to its position in _newOrder; filled by UpdateNewOrder.
    /// </summary>
    private readonly Dictionary<IVariable, int> _newIndices = new Dictionary<IVariable, int>();

    public ISignature Signature
    {
      get;
      private set;
    }

    private string QualifiedName
    {
      get;
      set;
    }

    private string ObjectPath
    {
      get;
      set;
    }

    public string Reason
    {
      get { return _reason ?? Description; }
      private set { _reason = value; }
    }

    public string Description
    {
      get
      {
        return string.Format(PELTELOR.ElreVia.Refactoring.Properties.Resources.ReorderVariableExplanation, QualifiedName);
      }
    }

    /// <summary>
    /// Throws before any state is set if the signature is null or fails ReorderVariablesIsPossible,
    /// so every constructed instance has a reorderable signature.
    /// </summary>
    internal ReorderVariablesOperation(ISignature signature, string stReason = null, IList<IVariable> newOrder = null, string scopeHint = null)

    {
      if (signature == null)
      {
        throw new ArgumentNullException("signature");
      }

      string stPrecondition;
      if (!ReorderVariablesIsPossible(signature, out stPrecondition))
      {
        throw new InvalidOperationException(stPrecondition);
      }

      Signature = signature;
      Reason = stReason;

      // zwischenspeichern -> schneller
      QualifiedName = APEnvironment.CrossReferenceService.GetQualifiedNameOfSignature(Signature);
      ObjectPath = Common.GetObjectPath(Signature);

      // shadow copy of the original order
      IVariable[] originalOrder = signature.All;
      List<IVariable> originalOrderMutable = new List<IVariable>(originalOrder.Length);
      foreach (var variable in originalOrder)
      {
        // Locals and other kinds are skipped, so indices count only kept variables: for All = [in
        // A, local L, out B], A gets 0 and B gets 1.
        if (variable.HasFlag(VarFlag.VarInput) || variable.HasFlag(VarFlag.VarOutput) || variable.HasFlag(VarFlag.VarInOut))
        {
          _oldIndices.Add(variable, originalOrderMutable.Count);
          originalOrderMutable.Add(variable);
        }
      }

      _originalOrder = new ReadOnlyCollection<IVariable>(originalOrderMutable.ToArray());

      _preselectedScopeHint = TryParseScopeHint(scopeHint, originalOrderMutable);

      if (newOrder != null)
      {
        UpdateNewOrder(newOrder);
      }
    }

    /// <summary>
    /// Accepts only a permutation of _originalOrder: the count must match, each entry must be a
    /// reorderable variable of this signature, and a repeated entry makes Dictionary.Add throw, so
    /// no variable can be missing either.
    /// </summary>
    private void UpdateNewOrder(IList<IVariable> newOrder)
    {
      if (newOrder.Count != _originalOrder.Count)
      {
        throw new InvalidOperationException(string.Format("Neworder count mismatch: {0} vs {1}", _originalOrder.Count, newOrder.Count));
      }

      Trace.Assert(newOrder.Count == _originalOrder.Count);

      for (int i = 0; i < newOrder.Count; ++i)
      {
        IVariable variable = newOrder[i];
        _newIndices.Add(variable, i);

        // The two messages separate a signature variable of the wrong kind from a variable that
        // belongs to another signature.
        if (!_oldIndices.ContainsKey(variable))
        {
          if (Signature.All.Contains(variable))
          {
            throw new InvalidOperationException(string.Format("neworder mismatch: Variable {0} of signature {1} is not valid for reordering operation.", variable.OrgName, Signature.OrgName));
          }
          else
          {
            throw new InvalidOperationException(string.Format("neworder mismatch: Variable {0} not found in signature {1}.", variable.OrgName, Signature.OrgName));
          }

        }
      }

      _newOrder = new ReadOnlyCollection<IVariable>(newOrder.ToArray());
    }

    /// <summary>
    /// Returns the hint as a kind when it names one of the three variable kinds; otherwise, when it
    /// matches a variable name ignoring case, that variable's kind, checked input first. Null,
    /// empty or unmatched hints give None.
    /// </summary>
    private static VarFlag TryParseScopeHint(string scopeHint, IEnumerable<IVariable> relevantVariables)
    {
      if (string.IsNullOrEmpty(scopeHint))
      {
        return VarFlag.None;
      }
      VarFlag varFlag;
      if (Enum.TryParse(scopeHint, out varFlag))
      {
        if (varFlag == VarFlag.VarInput || varFlag == VarFlag.VarOutput || varFlag == VarFlag.VarInOut)
        {
          return varFlag;
        }
      }
      foreach (var variable in relevantVariables)
      {
        if (scopeHint.Equals(variable.Name, StringComparison.OrdinalIgnoreCase))
        {
          if (variable.HasFlag(VarFlag.VarInput))
          {
            return VarFlag.VarInput;
          }
          if (variable.HasFlag(VarFlag.VarOutput))
          {
            return VarFlag.VarOutput;
          }
          if (variable.HasFlag(VarFlag.VarInOut))
          {
            return VarFlag.VarInOut;
          }
        }
      }
      return VarFlag.None;
    }

    /// <summary>
    /// Two passes: first, names of input, output and in-out variables must be unique ignoring case,
    /// else the duplicate error names the first repeat.
    /// </summary>
    internal static bool ReorderVariablesIsPossible(ISignature signature, out string stReason)
    {
      var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (IVariable v in signature.All)
      {
        if (v.HasFlag(VarFlag.VarInput) || v.HasFlag(VarFlag.VarOutput) || v.HasFlag(VarFlag.VarInOut))
        {
          if (! names.Add(v.Name))
            {
            stReason = string.Format(PELTELOR.ElreVia.Refactoring.Properties.Resources.RefactorReorderDuplicateVariablesError, v.OrgName);
            return false;
          }
        }
      }

      // Second pass: reordering needs at least two variables of one kind, so it returns true as
      // soon as a kind is seen a second time. Two inputs succeed at the second; one input plus one
      // output fails with the precondition message. The else-if chain counts a variable carrying
      // several flags only under the first matching kind.
      bool hasVarInput = false;
      bool hasVarOutput = false;
      bool hasVarInOut = false;

      foreach (IVariable v in signature.All)
      {
        if (v.HasFlag(VarFlag.VarInput))
        {
          if (hasVarInput)
          {
            // okay
            stReason = "";
            return true;
          }
          else
          {
            hasVarInput = true;
          }
        }
        else if (v.HasFlag(VarFlag.VarOutput))
        {
          if (hasVarOutput)
          {
            // okay
            stReason = "";
            return true;
          }
          else
          {
            hasVarOutput = true;
          }
        }
        else if (v.HasFlag(VarFlag.VarInOut))
        {
          if (hasVarInOut)
          {
            // okay
            stReason = "";
            return true;
          }
          else
          {
            hasVarInOut = true;
          }
        }
      }

      stReason = PELTELOR.ElreVia.Refactoring.Properties.Resources.ReorderVariablePrecondition;
      return false;
    }

    public IList<IVariable> OriginalOrder
    {
      get { return _originalOrder; }
    }

    public IList<IVariable> NewOrder
    {
      get { return _newOrder; }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a variable outside _originalOrder.
    /// </summary>
    public int OldIndexOf(IVariable variable)
    {
      return _oldIndices[variable];
    }

    public int NewIndexOf(IVariable variable)
    {
      if (_newOrder == null)
      {
        throw new InvalidOperationException("operation not configured yet");
      }
        
      return _newIndices[variable];
    }

    /// <summary>
    /// Translates an original position to its new one via the variable: with original [A, B] and
    /// new [B, A], old index 0 gives A, which maps to 1.
    /// </summary>
    public int NewIndexOf(int oldIndex)
    {
      if (_newOrder == null)
      {
        throw new InvalidOperationException("operation not configured yet");
      }

      return _newIndices[_originalOrder[oldIndex]];
    }

    public VarFlag PreselectedScopeHint
    {
      get { return _preselectedScopeHint; }
    }

    public string ToolTip
    {
      get { return string.Format(PELTELOR.ElreVia.Refactoring.Properties.Resources.ReorderVariablesToolTip, QualifiedName, ObjectPath); }
    }

    public bool IsPreconfigured
    {
      get { return _newOrder != null; }
    }

    public DialogResult ShowPreconfigurationDialog(IWin32Window parent)
    {
      using (var form = new ReorderVariablesPreconfigurationDialog(OriginalOrder, PreselectedScopeHint, Signature))
      {
        // Dialog size and position are restored and saved under STATEGUID, shared by every
        // instance of this operation.
        DialogHelper.RestoreStateWithPosition(form, STATEGUID);
        DialogResult res = form.ShowDialog(parent);
        DialogHelper.StoreState(form, STATEGUID);
        if (res == DialogResult.OK)
        {
          IList<IVariable> newOrder = form.NewOrder;
          // An unchanged order is reported as Cancel, yet _newOrder is still set, so
          // IsPreconfigured becomes true without raising ConfigurationUpdated.
          if (OriginalOrder.SequenceEqual(newOrder))
          {
            res = DialogResult.Cancel;
            _newOrder = _originalOrder;
          }
          else
          {
            // UpdateNewOrder may throw before the event is raised if the dialog returns an invalid
            // order.
            UpdateNewOrder(newOrder);
            OnConfigurationUpdated(EventArgs.Empty);
            Trace.Assert(IsPreconfigured);
          }
        }

        return res;
      }
    }

    public Control HeaderPanel
    {
      get { return null; }
    }

    /// <summary>
    /// The order can be set only once through preconfiguration; the reconfiguration dialog does
    /// nothing.
    /// </summary>
    public bool IsReconfigurable
    {
      get { return false; }
    }

    public void ShowReconfigurationDialog(IWin32Window parent)
    {
    }

    public event EventHandler ConfigurationUpdated;

    private void OnConfigurationUpdated(EventArgs args)
    {
      if (ConfigurationUpdated != null)
      {
        ConfigurationUpdated(this, args);
      }
    }

    private static Guid STATEGUID = new Guid("{320cda5b-6feb-44c2-8a4c-eac07532135b}");

    /// <summary>
    /// Fetches direct references to the signature by its precompile id and keeps those that pass
    /// the same flag test as IsCallOrDeclarative, parameter assignment or declaration, since those
    /// are the places where argument order matters.
    /// </summary>
    public void FindCrossReferences(out ICrossRefCollection crossReferences)
    {
      int id = ((ISignature6)Signature).PrecompileId;
      IList<ICrossReferenceNode> xrefs = APEnvironment.PrecompileCrossReferenceService.GetDirectSignatureCrossReferences(id);

      List<ICrossReferenceNode> relevantNodes = new List<ICrossReferenceNode>(xrefs.Count);
      foreach (ICrossReferenceNode node in xrefs)
      {
        AccessFlag a = node.AccessInfo.Access;
        if (a.HasFlag(AccessFlag.ParameterAssignment) || a.HasFlag(AccessFlag.Declarative))
        {
          relevantNodes.Add(node);
        }
      }

      crossReferences = Common.Helper.CreateCrossRefCollection(relevantNodes, this);
    }

    private static bool IsCallOrDeclarative(ICrossReferenceNode node)
    {
      AccessFlag access = node.AccessInfo.Access;
      if (access.HasFlag(AccessFlag.ParameterAssignment))
      {
        return true;
      }

      if (access.HasFlag(AccessFlag.Declarative))
      {
        return true;
      }

      return false;
    }

    public void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args)
    {
      // nothing to do
    }

    public void OnRefactoringPerformed(object sender, RefactoringExecutionEventArgs args)
    {
      // nothing to do
    }

    public void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs args)
    {
      // nothing to do
    }

    public void OnRefactoringAborted(object sender, RefactoringAbortedEventArgs args)
    {
      // nothing to do
    }

    /// <summary>
    /// Conflicts only with rename, add-variable and remove-variable operations whose signature
    /// equals this one; any other operation never conflicts.
    /// </summary>
    public bool Conflicts(IRefactoringOperation other)
    {
      IRefactoringRenameSignatureOperation renameVar = other as IRefactoringRenameSignatureOperation;
      if (renameVar != null && Signature.Equals(renameVar.Signature))
      {
        return true;
      }

      IRefactoringAddVariableOperation addVar = other as IRefactoringAddVariableOperation; 
      if (addVar != null && Signature.Equals(addVar.Signature))
      {
        return true;
      }

      IRefactoringRemoveVariableOperation removeVar = other as IRefactoringRemoveVariableOperation; 
      if (removeVar != null && Signature.Equals(removeVar.Signature))
      {
        return true;
      }

      return false;
    }

    public void Dispose()
    {
    }

  }
}
