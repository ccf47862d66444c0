/*
 * Applies rename and remove-variable refactorings to the text fields of a trace object. Supports
 * accepts only trace objects and five operation kinds. Perform walks the cross references and
 * decodes each source position into a variable index, an input field and an offset. It then edits
 * that field through get/set delegates. Renames put the new name at the first match of the old
 * name from the offset. Removals clear the field, or drop the variable, when the reference runs to
 * the field's end, and otherwise swap the reference for a marker. Variable removals are collected
 * and applied after every edit, highest index first.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TraceObject.Refactoring {
  [TypeGuid("{236C06C9-1A57-4DAE-9C94-C6F240CD3BD9}")]
  class TraceRefactoring : ISupportExternalRefactoring {
    /// <summary>
    /// True only when the object is a TraceObject and the operation type implements one of the five
    /// listed rename or remove interfaces; embeddedObjectTypes is not consulted.
    /// </summary>
    public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes) {
      return objectType == typeof(TraceObject) &&
        (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation)
        || typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation)
        || typeof(IRefactoringRenamePropertyOperation).IsAssignableFrom(operation)
        || typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation)
        || typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation));
    }

    public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences) {
      // Filled by RemoveTraceXRef and applied only after the loop, so variable indices decoded
      // from later positions still match the list.
      List<int> varsToRemove = new List<int>();
      // Copying into a set means a node yielded more than once by the collection is edited only
      // once.
      HashSet<ICrossReferenceNode> refs = new HashSet<ICrossReferenceNode>();
      foreach (ICrossReferenceNode node in crossReferences) {
        refs.Add(node);
      }
      foreach (ICrossReferenceNode node in refs) {
        IRefactoringOperation op = crossReferences.GetOperationFor(node);
        IRefactoringRenameOperation rename = op as IRefactoringRenameOperation;
        // Stays Guid.Empty for remove operations and for rename kinds not listed below.
        Guid refChanged = Guid.Empty;
        if (rename is IRefactoringRenameVariableOperation || rename is IRefactoringRenameSignatureOperation || rename is IRefactoringRenamePropertyOperation)
          refChanged = rename.Signature.ObjectGuid;
        else if (rename is IRefactoringRenameLanguageModelProvidingObjectOperation)
          refChanged = ((IRefactoringRenameLanguageModelProvidingObjectOperation)rename).ObjectGuid;
        // A rename is rewritten into the trace text only when its target is not this trace object
        // itself.
        if (rename != null && refChanged != mo.ObjectGuid) {
          RenameTraceXRef(mo, node, rename.OldName, rename.NewName);
        }
        // Independent of the rename check, so a node is tested for both operation kinds.
        if (op is IRefactoringRemoveVariableOperation) {
          RemoveTraceXRef(mo, node, (IRefactoringRemoveVariableOperation)op, varsToRemove);
        }
      }
      ITraceRecord rec = ((TraceObject)mo.Object).Record;
      // Ascending sort then removal from the end: for indices [1, 3], index 3 goes first, so index
      // 1 still points at the intended variable.
      varsToRemove.Sort();
      for (int i = varsToRemove.Count - 1; i >= 0; i--) {
        rec.VariableList.RemoveAt(varsToRemove[i]);
      }
      return true;
    }

    private void RemoveTraceXRef(IMetaObject mo, ICrossReferenceNode node, IRefactoringRemoveVariableOperation removeOP, IList<int> varsToRemove) {
      int nVar;
      Debug.Assert(mo != null && mo.IsToModify);
      // The code treats a decoded variable index of -1 as one of the record-level trigger
      // variable, trigger level or condition fields.
      ISourcePosition position = node.AccessInfo.Position;
      InputPosition eInput;
      short nInputOffset;
      if (!TraceObject.DecodePosition(position.Position, out nVar, out eInput, out nInputOffset)) {
        throw new ArgumentException("Invalid source position");
      }
      TraceObject tr = (TraceObject)mo.Object;
      ITraceRecord rec = tr.Record;
      // Upper bound for the variable-index check below.
      int nCountSave = rec.VariableList.Count;
      Func<string> get;
      Action<string> set;
      Action remove;
      // Each branch binds get, set and remove to one field so RemoveXRef can stay field-agnostic;
      // for a variable name, remove only records the index because deleting now would shift later
      // indices.
      if (nVar == -1 && eInput == InputPosition.eTriggerVariable) {
        get = () => ((ITraceMgrPacket)rec).stTriggerVariable;
        set = s => ((ITraceMgrPacket)rec).stTriggerVariable = s;
        remove = () => ((ITraceMgrPacket)rec).stTriggerVariable = "";
      }
      else if (nVar == -1 && eInput == InputPosition.eTriggerLevel) {
        get = () => rec.stTriggerLevel;
        set = s => rec.stTriggerLevel = s;
        remove = () => rec.stTriggerLevel = "";
      }
      else if (nVar == -1 && eInput == InputPosition.eCondition) {
        get = () => ((ITraceMgrPacket)rec).stCondition;
        set = s => ((ITraceMgrPacket)rec).stCondition = s;
        remove = () => ((ITraceMgrPacket)rec).stCondition = "";
      }
      else if (0 <= nVar && nVar < nCountSave && eInput == InputPosition.eSymbolName) {
        get = () => rec.VariableList[nVar].stVariableName;
        set = s => rec.VariableList[nVar].stVariableName = s;
        remove = () => varsToRemove.Add(nVar);
      }
      else {
        throw new ArgumentException("Remove not suported for this position");
      }
      // The position within the field is the decoded field offset plus the reference offset,
      // narrowed to short.
      RemoveXRef(get, set, remove, (short)(nInputOffset + position.PositionOffset), position.Length);
    }

    private static void RemoveXRef(Func<string> get, Action<string> set, Action remove, short nOffset, short nLength) {
      string stValue = get();
      // Only the end of the span is checked: in "x + y", offset 4 and length 1 give 5, equal to
      // the length, so the whole field is removed.
      if (nOffset + nLength == stValue.Length) {
        remove();
        return;
      }
      set(Prefix(stValue, nOffset) + "_REFACTOR_" + Suffix(stValue, nOffset + nLength));
    }

    private void RenameTraceXRef(IMetaObject mo, ICrossReferenceNode crn, String stOldName, String stNewName) {
      int nVar;
      Debug.Assert(mo != null && mo.IsToModify);
      ISourcePosition position = crn.AccessInfo.Position;
      InputPosition eInput;
      short nInputOffset;
      if (!TraceObject.DecodePosition(position.Position, out nVar, out eInput, out nInputOffset)) {
        throw new ArgumentException("Invalid source position");
      }
      TraceObject tr = (TraceObject)mo.Object;
      ITraceRecord rec = tr.Record;
      int nCountSave = rec.VariableList.Count;
      Func<string> get;
      Action<string> set;
      if (nVar == -1 && eInput == InputPosition.eTriggerVariable) {
        get = () => ((ITraceMgrPacket)rec).stTriggerVariable;
        set = s => ((ITraceMgrPacket)rec).stTriggerVariable = s;
      }
      else if (nVar == -1 && eInput == InputPosition.eTriggerLevel) {
        get = () => rec.stTriggerLevel;
        set = s => rec.stTriggerLevel = s;
      }
      else if (nVar == -1 && eInput == InputPosition.eCondition) {
        get = () => ((ITraceMgrPacket)rec).stCondition;
        set = s => ((ITraceMgrPacket)rec).stCondition = s;
      }
      else if (0 <= nVar && nVar < nCountSave && eInput == InputPosition.eSymbolName) {
        get = () => rec.VariableList[nVar].stVariableName;
        set = s => rec.VariableList[nVar].stVariableName = s;
      }
      else {
        throw new ArgumentException("Rename not suported for this position");
      }
      // Same absolute offset computation as in RemoveTraceXRef.
      RenameXRef(get, set, (short)(nInputOffset + position.PositionOffset), position.Length, stOldName, stNewName);
    }

    private static void RenameXRef(Func<string> get, Action<string> set, short nOffset, short nLength, string stOldName, string stNewName) {
      String stValue = get();
      // The search starts at the offset, and the cut length is the reference length rather than
      // the old name's length: "A.B + 1" with old name "A.B", offset 0, length 3 and new name "C"
      // gives "C + 1"; no match leaves the field unchanged.
      int nStart = stValue.IndexOf(stOldName, nOffset);
      if (0 <= nStart) {
        int nStartSuffix = nStart + nLength;
        set(Prefix(stValue, nStart) + stNewName + Suffix(stValue, nStartSuffix));
      }
    }

    /// <summary>
    /// Substring throws ArgumentOutOfRangeException if nLength exceeds the string length.
    /// </summary>
    private static string Prefix(string st, int nLength) {
      return st.Substring(0, nLength);
    }
    /// <summary>
    /// Returns everything from nStartPos to the end; nStartPos equal to the length yields an empty
    /// string.
    /// </summary>
    private static string Suffix(string st, int nStartPos) {
      return st.Substring(nStartPos, st.Length - nStartPos);
    }
  }
}
