/*
 * A leaf node for one POU variable keeps its access per source: FromCompiler, MaximalAccess and
 * attribute export from the compiler, and FromObject and CurrentValue from the stored object.
 * PrepareForUpdate copies each value into an "Old" field and clears it, so UpdateSig can report
 * whether the new round brought a different value. After both sources are applied, AfterSigUpdate
 * derives check state, colour and type details. Checkbox and cell edits replace CurrentValue, and
 * WriteToIfConfigured writes it back unless it is Valid, which serves as the "not configured"
 * value throughout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>Node, der eine Variable der POU darstellt</summary>
    class SymbolConfigVariableTreeTableNode : AbstractSymbolConfigLeafTreeTableNode
    {
        /// <summary>
        /// Valid means "not configured": it unchecks the node and keeps it out of
        /// WriteToIfConfigured.
        /// </summary>
        private SymbolAccess CurrentValue = SymbolAccess.Valid;

        private string _stErrorToolTipText = string.Empty;
        private Operator _variableType;
        private string _stComment;
        /// <summary>
        /// Null when the compiler supplied no entry for this variable in the current round; the Old
        /// copy holds the previous round's value for change detection.
        /// </summary>
        private SymbolAccess? FromCompiler;
        private SymbolAccess? FromCompilerOld;
        private SymbolAccess? MaximalAccess;
        private SymbolAccess? MaximalAccessOld;

        private SymbolAccess? FromObject;
        private SymbolAccess? FromObjectOld;

        /// <summary>
        /// Set only by compiler updates for variables exported through an attribute;
        /// AttributeAccess is None between PrepareForUpdate and the next UpdateSig.
        /// </summary>
        private bool ExportedViaAttribute;
        private bool ExportedViaAttributeOld;
        private SymbolAccess AttributeAccess;
        private SymbolAccess AttributeAccessOld;

        /// <summary>
        /// Only ever set to Used, so it reports a change on this node's first compiler update only.
        /// </summary>
        private VariableUsingOrMappingState _mappingState;

        internal SymbolAccess CurrentAccessValue { get { return CurrentValue; } }
        internal IVariable4 CompilerVariable;
        /// <summary>
        /// Set for callable variables by the compiler update; the parent POU treats a "__Main()"
        /// child with this set as executable.
        /// </summary>
        internal ISignature6 CallableCompilerSignature;
        internal ISignature6 CallableCompilerSignatureOld;
        private readonly bool _bFromLibrary;

        internal SymbolConfigVariableTreeTableNode(SymbolConfigPouTreeTableNode parent, string stName)
            : base(parent, stName)
        {
            // Fixed from the parent's signature at creation; decides which "show unused" option
            // applies in IsVisible.
            _bFromLibrary = parent.Signature.LibraryId != null;
            TypeId = null;
            TypeLibraryId = null;
            TypeHasDetails = false;
        }

        internal string TypeId { get; private set; }
        internal string TypeLibraryId { get; private set; }
        internal string AliasType { get; private set; }
        internal string FullQualifiedBaseType { get; private set; }
        internal bool TypeHasDetails { get; private set; }

        internal override bool CheckStateAsWildCard
        {
            // The wildcard state is owned by the parent POU.
            get { return InternalParent.CheckStateAsWildCard; }
        }

        /// <summary>
        /// Editing needs the rights column, an up-to-date language model and a maximum access
        /// supplied by the compiler.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            // Access wird in core nur dann erlaubt, wenn ObjectModel aktuell ist.
            return nColumnIndex == 1 && Model.LanguageModelUpToDate && MaximalAccess.HasValue;
        }

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return new SymbolConfigSymbolData(this);
                case 1:
                    // Wenn in der Spalte "Max." stellung von "Read/Write" auf "Execute" kommt,
                    // also dann wenn man die Wildcard Einstellung auf "Execute" setzten möchte.
                    // Die angezeigte Einstellung in der Maximale Anzeige Spalte soll "Execute" bleiben.
                    // Siehe #59924.
                    if (this.CheckStateAsWildCard && this.MaximalAccess.HasValue
                        && this.MaximalAccess   != SymbolAccess.Execute)
                        return new SymbolAccessRightsData(this.MaximalAccess.Value & ~SymbolAccess.Execute, this.MaximalAccess.Value);
                    // Without a compiler maximum only the current access is shown.
                    if (this.MaximalAccess.HasValue)
                        return new SymbolAccessRightsData(this.CurrentValue, this.MaximalAccess.Value);
                    else
                        return new SymbolAccessRightsData(this.CurrentValue);

                case 2:
                    if (this.MaximalAccess.HasValue)
                        return new SymbolAccessRightsData(this.MaximalAccess.Value);
                    else
                        return "";

                case 3:
                    // wir zeigen hier nur ExportedForExecute an. Sonst findet das ganze seine Repräsentation im Tooltip.
                    if (this.ExportedViaAttribute)
                        return new SymbolAccessRightsData(this.AttributeAccess); 
                    else
                        return "";
                // Prefixes the alias when one exists, e.g. "A: T"; a missing type shows as empty.
                case 4:
                    if (string.IsNullOrEmpty(AliasType))
                        return TypeId ?? "";
                    else
                        return string.Format("{0}: {1}", AliasType, TypeId);
                case 5: //Need to return the node itself in order for the expand symbol to appear.
                    if (TypeHasDetails)
                        return this;
                    else
                        return "";
                case 6:
                    return this._stComment ?? "";
                default:
                    return "";
            }
        }

        public override string GetToolTipText(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 4:
                case 5:
                    // Appends the type's library in brackets, e.g. "Base [Lib]", when the type
                    // comes from a library.
                    if (string.IsNullOrEmpty(TypeLibraryId))
                        return FullQualifiedBaseType;
                    else
                        return string.Format("{0} [{1}]", FullQualifiedBaseType, TypeLibraryId);
                default:
                    // Other columns explain an invalid state; the text stays empty unless the
                    // access exceeds the maximum.
                    if (Color == NodeColor.Invalid)
                        return _stErrorToolTipText;
                    else
                        return "";
            }
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 1)
            {
                if (Model.SymbolConfigEditor.GetObjectToModify() == null)
                {// Darf nicht ausgeführt werden, wenn das Object nicht im Projekt ist, da sonst Crash. (#61709)
                    return;
                }
                // A null value casts to null, which SetAccessStateOriginal ignores.
                SetAccessStateOriginal((SymbolAccessRightsData)value);
                Model.SymbolConfigEditor?.UpdateSymbolSets();
            }
        }

        protected override bool IsVisible
        {
            get
            {
                if (this.Name == "__Main()")
                {
                    //ist '__Main()' der SigVarNode, gibt es im PouTreeTableNode die Icon with _Main()_ variante für Callable Programms .
                    //überschreibt __Main() ein normaler POU, wird er unabhängig von seinem usage status angezeigt, da er offensichtlich in das System injected werden soll.
                    //Dies würde nicht eintreten, falls er nicht angezeigt wird (im __Main IO Node)
                    return false;
                }
                // Checked or invalid variables are always shown, ahead of all filters.
                if (this.CheckState == CheckState.Checked)
                    return true;
                if (this.Color == NodeColor.Invalid)
                    return true;

                // After a compiler round that did not supply this variable, AttributeAccess stays
                // None from PrepareForUpdate, so the variable is hidden unless checked or invalid.
                if (this.AttributeAccess == SymbolAccess.None || MaximalAccess == SymbolAccess.None)
                    return false;
                // Unchecked variables that neither source knows are hidden.
                if (this.CheckState == CheckState.Unchecked && !FromCompiler.HasValue && !FromObject.HasValue)
                    return false;

                if (this.ExportedViaAttribute)//bug 47846: properties wieder an allen stellen im davon hängenden dialog setzen
                    return this.Model.ShowAttributeExported;
                else if (this._bFromLibrary)
                    return this.Model.ShowUnusedFromLibs;
                else
                    return this.Model.ShowUnusedFromProject;
            }
        }

        /// <summary>
        /// Applies one source's data and compares it against the Old copies, not the cleared
        /// fields, so a value that returns unchanged after PrepareForUpdate is not a change.
        /// Returns whether anything differed and raises a redraw if so.
        /// </summary>
        internal bool UpdateSig(SignatureType sigType, ISymbolConfigCompilerSignature sign, ISymbolConfigVariable variable)
        {
            bool bChanged = false;

            switch (sigType)
            {
                case SignatureType.FromCompiler:
                    if (this.FromCompilerOld != variable.Access)
                        bChanged = true;
                    FromCompiler = variable.Access;
                    if (this.MaximalAccessOld != variable.MaximalAccess)
                        bChanged = true;
                    MaximalAccess = variable.MaximalAccess;

                    // The type has no Old copy and is compared against the current value directly.
                    if (this.TypeId != variable.Type)
                    {
                        bChanged = true;
                        TypeId = variable.Type;
                    }
                    if (this._variableType != variable.VariableType)
                    {
                        bChanged = true;
                        this._variableType = variable.VariableType;
                    }

                    var varCompileSignature = variable as ISymbolConfigVariable2;
                    if (varCompileSignature != null && varCompileSignature.ExportedViaAttribute)
                    {
                        if (this.ExportedViaAttributeOld == false || this.AttributeAccessOld != varCompileSignature.AttributeAccess)
                            bChanged = true;

                        this.ExportedViaAttribute = true;
                        this.AttributeAccess = varCompileSignature.AttributeAccess;
                    }
                    else
                    {
                        if (this.ExportedViaAttributeOld)
                            bChanged = true;

                        this.ExportedViaAttribute = false;
                        // Non-exported variables get Valid rather than None, so IsVisible does not
                        // hide them for lack of an attribute.
                        this.AttributeAccess = SymbolAccess.Valid;
                    }
                    if (varCompileSignature != null && varCompileSignature.Comment != this._stComment)
                    {
                        bChanged = true;
                        // The stored comment is filtered and a null comment becomes empty.
                        _stComment = Common.FilterComments(varCompileSignature.Comment ?? string.Empty);
                    }
                    if (varCompileSignature != null && varCompileSignature.FullQualifiedBaseType != FullQualifiedBaseType)
                    {
                        FullQualifiedBaseType = varCompileSignature.FullQualifiedBaseType;
                        bChanged = true;
                    }
                    if (varCompileSignature != null && varCompileSignature.TypeLibraryId != this.TypeLibraryId)
                    {
                        this.TypeLibraryId = varCompileSignature.TypeLibraryId;
                        bChanged = true;
                    }
                    var varNameAlias = variable as ISymbolConfigVariable3;
                    if (varNameAlias != null && varNameAlias.AliasType != AliasType)
                    {
                        this.AliasType = varNameAlias.AliasType;
                        bChanged = true;
                    }
                    if (_mappingState != VariableUsingOrMappingState.Used)
                    {
                        _mappingState = VariableUsingOrMappingState.Used;
                        bChanged = true;
                    }

                    // Both references are reset on every compiler update. The compiler variable is
                    // kept only in the POU tree model and only for compiler signatures.
                    CompilerVariable = null;
                    CallableCompilerSignature = null;
                    if (sign != null && this.Model is SymbolConfigPouTreeModel)
                    {
                        ISymbolConfigCompilerVariable varCompiler = variable as ISymbolConfigCompilerVariable;
                        if(varCompiler != null)
                            CompilerVariable = varCompiler.CompilerVariable;
                    }

                    var varCallableCompiler = variable as ISymbolConfigCallableCompilerVariable;
                    if (varCallableCompiler != null)
                    {
                        CallableCompilerSignature = varCallableCompiler.CompilerSignature;
                    }

                    break;

                case SignatureType.FromObject:
                    if (this.FromObjectOld != variable.Access)
                        bChanged = true;
                    FromObject = variable.Access;

                    // The object's access becomes the current access, replacing the Valid set by
                    // PrepareForUpdate.
                    if (this.CurrentValue != variable.Access)
                    {
                        bChanged = true;
                        this.CurrentValue = variable.Access;
                    }

                    // The object supplies a type only when none is known, and such a type is never
                    // marked as having details.
                    if (TypeId == null && !string.IsNullOrEmpty(variable.Type))
                    {
                        bChanged = true;
                        TypeId = variable.Type;
                        TypeHasDetails = false;
                    }
                    if (this._variableType != variable.VariableType)
                    {
                        bChanged = true;
                        this._variableType = variable.VariableType;
                    }
                    break;

                default:
                    // Only the two signature sources are supported.
                    throw new InvalidOperationException();
            }

            if (bChanged)
            {
                this.RaiseNodeChanged();
            }
            return bChanged;
        }

        /// <summary>
        /// Recomputes check state and colour, then type details. Returns true and redraws if the
        /// check state, colour, detail flag or callable presence changed.
        /// </summary>
        internal bool AfterSigUpdate()
        {
            var oldState = this.CheckState;
            var oldColor = this.Color;
            UpdateCheckStateAndColor();

            var oldTypeHasDetails = this.TypeHasDetails;
            // Details exist when the compiler has a signature for the type and the name does not
            // end in "()", which excludes callables.
            TypeHasDetails = Model.GetTypeSignature(SignatureType.FromCompiler, TypeId, FullQualifiedBaseType) != null && !Name.EndsWith("()");

            // A variable the compiler knows but that is unchecked reports hidden existing
            // children.
            HasHiddenExistingChildren = FromCompiler != null && this.CheckState == CheckState.Unchecked;

            // Only the appearance or disappearance of a callable signature counts; a different
            // instance does not.
            bool callableSignatureChanged = this.CallableCompilerSignature == null && this.CallableCompilerSignatureOld != null ||
            this.CallableCompilerSignature != null && this.CallableCompilerSignatureOld == null;
            if (oldState != CheckState || callableSignatureChanged || oldTypeHasDetails != TypeHasDetails || oldColor != Color)
            {
                this.RaiseNodeChanged();
                return true;
            }
            return false;
        }


        /// <summary>
        /// Checked means access is configured and the maximum is not exactly Execute. An access
        /// without compiler data is invalid. An access beyond the maximum is invalid with an
        /// explanatory tooltip: for example Read|Write against a maximum of Read gives (Read|Write)
        /// &amp; Read = Read, which is not equal to Read|Write. An attribute-exported variable
        /// without its own access gets the Attribute colour.
        /// </summary>
        private void UpdateCheckStateAndColor()
        {
            _stErrorToolTipText = string.Empty;
            var isAccessSet = this.CurrentValue != SymbolAccess.Valid;
            // include execution as Wildcard
            if (isAccessSet && !(MaximalAccess == SymbolAccess.Execute))
                CheckState = CheckState.Checked;
            else
                CheckState = CheckState.Unchecked;

            if (!FromCompiler.HasValue && isAccessSet) //BUG 59795: != null ... BitAccess == .None is also set access...
                Color = NodeColor.Invalid;
            else if (MaximalAccess.HasValue && isAccessSet && ((this.CurrentValue & MaximalAccess.Value) != this.CurrentValue))
            {
                Color = NodeColor.Invalid;
                _stErrorToolTipText = Strings.ToolTipRightsHigherThanMaxmum;
            }
            else if (ExportedViaAttribute && !isAccessSet)
                Color = NodeColor.Attribute;
            else
                Color = NodeColor.Normal;
        }


        /// <summary>
        /// Moves the given source's values into the Old fields and clears them.
        /// CallableCompilerSignature is only copied here because UpdateSig resets it. An object
        /// round resets CurrentValue to Valid, so the object update must supply it again.
        /// </summary>
        internal void PrepareForUpdate(SignatureType type)
        {
            switch (type)
            {
                case SignatureType.FromCompiler:
                    FromCompilerOld = FromCompiler;
                    FromCompiler = null;

                    MaximalAccessOld = MaximalAccess;
                    MaximalAccess = null;

                    ExportedViaAttributeOld = ExportedViaAttribute;
                    ExportedViaAttribute = false;
                    AttributeAccessOld = AttributeAccess;
                    AttributeAccess = SymbolAccess.None;

                    this.CallableCompilerSignatureOld = CallableCompilerSignature;

                    break;
                case SignatureType.FromObject:
                    FromObjectOld = FromObject;
                    FromObject = null;

                    CurrentValue = SymbolAccess.Valid;
                    
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        internal override bool CheckBoxPresent
        {
            get { return true; }
        }

        internal override bool CheckBoxEnabled
        {
            get { return true; }
        }

        internal override Icon Icon
        {
            get { return CommonIcons.SmallVarIcon; }
        }

        /// <summary>
        /// Returns false when the state is already set, for an Execute-only maximum, or when the
        /// computed access equals the current one. Checking takes the object's access, else the
        /// attribute access, else Read|Write, then clips it to the maximum: Read|Write with a
        /// maximum of Read becomes Read.
        /// </summary>
        internal override bool SetCheckStateRecursively(CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup)
        {
            if (this.CheckState == newState)
                return false;

            var newStateVar = CurrentValue;

            if (this.MaximalAccess == SymbolAccess.Execute)
            {// Darf an wildcard nicht schreibend zugreifen
                return false;
            }

            if (newState == CheckState.Checked)
            {
                if (FromObject.HasValue)
                    newStateVar = FromObject.Value;
                else if (ExportedViaAttribute)
                    newStateVar = AttributeAccess;
                else
                    newStateVar = SymbolAccess.Read | SymbolAccess.Write;

                if (MaximalAccess.HasValue)
                    newStateVar &= MaximalAccess.Value;
            }
            else
                newStateVar = SymbolAccess.Valid;

            if (newStateVar == this.CurrentValue)
                return false;

            // The backup records old and new access, then the parent is queued for re-evaluation.
            oldStateBackup.Add(new SetCheckBoxBackup() { Node = this, OldAccess = this.CurrentValue, NewAccess = newStateVar });
            SetAccessStateReplay(newStateVar);

            notifiedParents.Add(InternalParent);
            return true;
        }

        /// <summary>
        /// Skips unconfigured variables and callables set to None. A missing maximum is written as
        /// Read|Write.
        /// </summary>
        internal void WriteToIfConfigured(IList<ISymbolConfigVariable> destList, ISymbolConfigSignature sig)
        {
            if (this.CurrentValue == SymbolAccess.Valid)
                return;
            if (Name.EndsWith("()") && this.CurrentValue == SymbolAccess.None)
                return;

            var newVar = sig.CreateVariable(Name, this.TypeId, this.CurrentValue, this.MaximalAccess ?? (SymbolAccess.Read | SymbolAccess.Write), this._variableType);
            destList.Add(newVar);
        }

        /// <summary>
        /// Records the change in the backup list before applying it, like the checkbox path.
        /// </summary>
        internal void SetAccessState(SymbolAccess newAccess, LList<SetCheckBoxBackup> oldStateBackup)
        {
            oldStateBackup.Add(new SetCheckBoxBackup() { Node = this, OldAccess = this.CurrentValue, NewAccess = newAccess });
            SetAccessStateReplay(newAccess);
        }

        /// <summary>
        /// Ignores null or unchanged values; otherwise the change goes through
        /// PerformSetAccessStateOperation, which is added to the model's undo manager.
        /// </summary>
        private void SetAccessStateOriginal(SymbolAccessRightsData symbolAccessRightsData)
        {
            if (symbolAccessRightsData == null || symbolAccessRightsData.Access == CurrentValue)
                return;

            PerformSetAccessStateOperation action = new PerformSetAccessStateOperation(Model.SymbolConfigEditor);
            action.PerformAndRecord(this, symbolAccessRightsData.Access);
            action.Redo();
            Model.UndoManager.AddAction(action);
        }

        /// <summary>
        /// Applies an access without recording it, then recomputes the check state and colour and
        /// redraws.
        /// </summary>
        internal void SetAccessStateReplay(SymbolAccess desiredAccessState)
        {
            this.CurrentValue = desiredAccessState;
            this.UpdateCheckStateAndColor();
            this.RaiseNodeChanged();
        }

        /// <summary>Gibt die Strings dieses VariablenNodes zur Verwendung in einem Tooltip zurück</summary>
        public override string ToString()
        {
            // Uses the parent's tooltip text, so library path notices appear before the variable
            // name, e.g. "Pou: LibA -> LibB.Var".
            return InternalParent.ToString() + "." + Name;
        }
    }
}
