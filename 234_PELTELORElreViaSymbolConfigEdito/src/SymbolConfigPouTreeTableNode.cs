/*
 * Groups the variable nodes of one POU and merges two signature sources for it: one from the
 * stored object and one from the compiler. An update round runs PrepareForUpdate for one source,
 * then UpdateSignature for each signature of that source, then AfterUpdateSignature once. The flag
 * _bChangedDuringLastUpdate collects changes across these calls and is reset only in
 * PrepareForUpdate. A "__Main()" child that carries a callable compiler signature makes the POU
 * executable, and its rights cell then mirrors and forwards to that child. After an update the
 * node registers itself in the model's missing-context or changed-path lists, which drive its
 * colour and tooltip text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>Die Variablen eines POUs, der zu einer Bibliothek gehört, werden in diesem TreeTableNode zusammengefaßt.</summary>
    class SymbolConfigPouTreeTableNode : AbstractSymbolConfigContainerTreeTableNode
    {
        /// <summary>
        /// Fixed from the first signature; null marks a project POU, and IsVisible uses that to
        /// pick between the project and library display options.
        /// </summary>
        private readonly string _stLibraryId;
        private readonly int _nProjectHandle;
        /// <summary>
        /// Signature used by WriteTo; only a non-null object signature replaces it, so compiler
        /// signatures never change the library ID or GUID that gets written.
        /// </summary>
        internal ISymbolConfigSignature Signature;
        internal ISymbolConfigSignature SignatureFromCompiler;
        internal ISymbolConfigSignature SignatureFromObject;
        /// <summary>
        /// Children keyed by variable name using the shared comparer; entries are created in
        /// GetOrCreateVarNode and are not removed here, so a variable that disappears keeps its
        /// node with cleared source values.
        /// </summary>
        private readonly LDictionary<string, SymbolConfigVariableTreeTableNode> _variables = new LDictionary<string, SymbolConfigVariableTreeTableNode>(Common.CommonStringComparer);

        internal SymbolConfigPouTreeTableNode(SignatureType type, ISymbolConfigSignature sign, int nProjectHandle, AbstractSymbolConfigPouContainerTreeTableNode parent)
            : base(parent, sign.Name)
        {
            _nProjectHandle = nProjectHandle;
            _stLibraryId = sign.LibraryId;
            this.Signature = sign;
            // Creates a child for every variable of the first signature. Because the previous
            // signature of that source is null, CheckSignatureChange reports a change and the flag
            // starts out true.
            UpdateSignature(type, sign);
        }

        internal string LibraryId
        {
            get { return _stLibraryId; }
        }

        /// <summary>
        /// Must run before the UpdateSignature calls of a round: it clears this source's signature
        /// and every child's values from it, so anything not supplied again stays null when
        /// AfterUpdateSignature evaluates.
        /// </summary>
        internal void PrepareForUpdate(SignatureType sigType)
        {
            foreach (var varNode in _variables.Values)
            {
                varNode.PrepareForUpdate(sigType);
            }
            if (sigType == SignatureType.FromObject)
                SignatureFromObject = null;
            else
                SignatureFromCompiler = null;
            // Starts a fresh change accumulation; every later step only ORs into this flag.
            _bChangedDuringLastUpdate = false;
        }

        /// <summary>
        /// Only the rights column can be edited, and only while a callable "__Main()" child exists;
        /// the edit is forwarded by SetValue.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            if (this.Executable && nColumnIndex == 1)
                return true;
            else
                return false;
        }

        internal override bool CheckBoxEnabled
        {
            get
            {
                // An executable POU needs an enabled checkbox even when the base rules would
                // disable it.
                return base.CheckBoxEnabled || Executable || ExecutionConfigured;
            }
        }

        /// <summary>
        /// True only when a "__Main()" child exists and its last compiler update supplied a
        /// callable signature; UpdateSig resets that signature on every compiler update.
        /// </summary>
        private bool Executable
        {
            get
            {
                SymbolConfigVariableTreeTableNode varCallableNode;
                if (_variables.TryGetValue("__Main()", out varCallableNode) && varCallableNode.CallableCompilerSignature != null)
                    return true;
                else
                    return false;
            }
        }

        private bool ExecutionConfigured
        {
            get
            {
                SymbolConfigVariableTreeTableNode varCallableNode;
                // Same test as Executable, plus the child's current access must include the
                // Execute flag.
                if (_variables.TryGetValue("__Main()", out varCallableNode) && varCallableNode.CallableCompilerSignature != null && varCallableNode.CurrentAccessValue.HasFlag(SymbolAccess.Execute))
                    return true;
                else
                    return false;
            }
        }

        internal override System.Drawing.Icon Icon
        {
            get { return CommonIcons.SmallSignatureIcon; }
        }

        /// <summary>
        /// Cached "unchecked in the type editor" state; child variable nodes read it through their
        /// own CheckStateAsWildCard.
        /// </summary>
        private bool _checkStateAsWildCard;
        internal override bool CheckStateAsWildCard
        {
            get { return _checkStateAsWildCard; }
        }

        internal override void EvaluateChangedChildren(ChildFirstUpdateSet notifiedParents)
        {
            base.EvaluateChangedChildren(notifiedParents);
            UpdateWildCardState();
        }

        /// <summary>Sorgt dafür, das der WildCardEmulationState dieser und aller Kindknoten dem aktuellen CheckState der Datastructure entspricht. Nur im TypeEditor möglich/nötig.</summary>
        internal void UpdateWildCardState()
        {
            //Nur im TypeEditor müssen Variablen der WildCard entsprechend ihren Callstate EmulationsState bekommen.
            if (!(this.Model is SymbolConfigTypeEditorModel))
                return;
            // True when this POU is unchecked; only that state counts as a wildcard.
            var newStateHasState = this.CheckState == System.Windows.Forms.CheckState.Unchecked;
            // Returns early when nothing changed, so repeated evaluations raise no extra redraws.
            if (newStateHasState == this._checkStateAsWildCard)
                return;
            
            _checkStateAsWildCard = newStateHasState;
            RaiseNodeChanged();
            // Children must redraw because their rights cell display depends on the parent's
            // wildcard state.
            foreach (var item in this.AllChildren.OfType<SymbolConfigVariableTreeTableNode>() )
            {
                item.RaiseNodeChanged();
            }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (Executable)
            {
                if (nColumnIndex == 1)
                {
                    // A configured POU shows Execute of maximum Execute; an unconfigured one shows
                    // None of maximum Execute.
                    var rightsCell = ExecutionConfigured ? new SymbolAccessRightsData(SymbolAccess.Execute, SymbolAccess.Execute) : new SymbolAccessRightsData(SymbolAccess.None, SymbolAccess.Execute);
                    return rightsCell;
                }
                else if(nColumnIndex == 2)
                {
                    //Exporttyp wird anderweitig gehandhabt ("Valid" durch Mitlintern der AttributeAccess Property) und in MaximalAccess Spalte schreiben wir stattdessen Interface Call rein.
                    return new SymbolAccessRightsData(SymbolAccess.Execute);
                }
            }
            return base.GetValue(nColumnIndex);
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            // Only the rights column is writable; any other column is ignored.
            if (nColumnIndex != 1)
                return;

            SymbolConfigVariableTreeTableNode varCallableNode;
            // The edit goes to the "__Main()" child, so the POU's own access state is that child's
            // access state.
            if (_variables.TryGetValue("__Main()", out varCallableNode) && varCallableNode.CallableCompilerSignature != null)
            {
                varCallableNode.SetValue(nColumnIndex, value);
            }
        }

        /// <summary>
        /// Linear scan with case-sensitive string equality, unlike the dictionary's comparer.
        /// </summary>
        private static bool HasMainCallable(ISymbolConfigSignature sign)
        {
            foreach (var item in sign.Variables)
            {
                if (item.Name == "__Main()")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reports a change when one side appears or disappears, when "__Main()" presence differs,
        /// or when name, library ID (both case-insensitive) or GUID differ. For example, the same
        /// name and library with a new GUID returns true.
        /// </summary>
        private bool CheckSignatureChange(ISymbolConfigSignature a, ISymbolConfigSignature b)
        {
            if (a == null && b == null)
                return false;
            if (a == null || b == null)
                return true;

            if (HasMainCallable(a) != HasMainCallable(b))
                return true;

            if (StringComparer.OrdinalIgnoreCase.Equals(a.Name, b.Name) && StringComparer.OrdinalIgnoreCase.Equals(a.LibraryId, b.LibraryId))
                if (a.SignatureGuid.Equals(b.SignatureGuid))
                    return false;
            return true;
        }

        private bool _bChangedDuringLastUpdate;
        internal void UpdateSignature(SignatureType sigType, ISymbolConfigSignature sign)
        {
            if (sigType == SignatureType.FromObject)
            {
                // OR keeps any change already found earlier in this round.
                _bChangedDuringLastUpdate |= CheckSignatureChange(SignatureFromObject, sign);
                SignatureFromObject = sign;
                if (sign != null)
                    Signature = sign;
            }
            else
            {
                // A second compiler signature in the same round with the same library ID but a
                // different instance means two signatures share one path. It is appended to the
                // model's parse error text rather than thrown.
                if (_bChangedDuringLastUpdate && SignatureFromCompiler != null && StringComparer.OrdinalIgnoreCase.Equals(sign.LibraryId, SignatureFromCompiler.LibraryId) && SignatureFromCompiler != sign)
                {
                    //found two signatures with same path, BUG 60647
                    var stCurPath = GetSignaturePathForErrorMessage(sign);
                    var stPrevPath = GetSignaturePathForErrorMessage(SignatureFromCompiler);
                    var stError = string.Format(Strings.DuplicateSignaturesX0X1WithNameX2, stCurPath, stPrevPath, sign.Name);
                    Model.CompileContextParsingErrorMessage += stError + System.Environment.NewLine;
                }
                // The compiler signature never replaces Signature, so writing keeps the object's
                // identity.
                _bChangedDuringLastUpdate |= CheckSignatureChange(SignatureFromCompiler, sign);
                SignatureFromCompiler = sign;
            }

            // Null for signatures that are not compiler signatures; children then skip
            // compiler-only data.
            var csSign = sign as ISymbolConfigCompilerSignature;
            foreach (var varInSign in sign.Variables)
            {
                // Passing the flag by ref marks the round as changed whenever a new child is
                // created.
                var varNode = GetOrCreateVarNode(varInSign.Name, ref _bChangedDuringLastUpdate);
                _bChangedDuringLastUpdate |= varNode.UpdateSig(sigType, csSign, varInSign);
            }
        }

        /// <summary>
        /// Picks the most descriptive path: the library ID if present, else the object's full name
        /// when the project is open and the object exists, else the plain name. Any exception also
        /// falls back to the name.
        /// </summary>
        private string GetSignaturePathForErrorMessage(ISymbolConfigSignature si)
        {
            try
            {
                if (!string.IsNullOrEmpty(si.LibraryId))
                    return si.LibraryId;
                //im Projekt? Alte Signaturen im Projekt bekommen u.U. keinen Pfad.
                if (APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle) != null && APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, si.SignatureGuid))
                    return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, si.SignatureGuid);
                else
                    return si.Name;
            }
            catch (Exception)
            {
                return si.Name;
            }
        }

        /// <summary>
        /// Runs once after both sources are applied. Each child first recomputes its check state
        /// and colour, and any change there also sets the round's flag.
        /// </summary>
        internal void AfterUpdateSignature()
        {
            foreach (var varNode in _variables.Values)
            {
                _bChangedDuringLastUpdate |= varNode.AfterSigUpdate();
            }
            // An object signature without a compiler signature marks the POU as absent from the
            // compile context. If both exist with library IDs that differ ignoring case, it is
            // marked as moved. Both lists are cleared only by later visibility or uncheck
            // handling.
            if (SignatureFromObject != null)
            {
                if (SignatureFromCompiler == null)
                    Model.NodesNotPresentInCompileContext.Add(this);
                else if(!StringComparer.OrdinalIgnoreCase.Equals(SignatureFromCompiler.LibraryId, SignatureFromObject.LibraryId))
                    Model.NodesWithChangedLibraryPath.Add(this);
            }

            // Visibility, wildcard state and redraw are refreshed only when something changed in
            // this round.
            if (_bChangedDuringLastUpdate)
            {
                this.SynchronizeVisibleChildren();
                this.UpdateWildCardState();
                this.RaiseNodeChanged();
            }
        }

        /// <summary>
        /// Returns true if the base reported a change or this node's colour changed during the
        /// call.
        /// </summary>
        internal override bool SynchronizeVisibleChildren()
        {
            Color oldColor = this.Color;
            bool bBase = base.SynchronizeVisibleChildren();
            // A hidden POU leaves both marker lists, so it no longer shows the outdated or missing
            // notice.
            if (!IsVisible)
            {
                Model.NodesNotPresentInCompileContext.Remove(this);
                Model.NodesWithChangedLibraryPath.Remove(this);
            }

            //Wenn base.SynchronizeVisibleChildren false lieferte, und schon eine falsche Invalid-Farbe für diesen POU gesetzt war (alte Liste),
            //dann muß die Outdated-Farbe auch gesetzt werden, was hier via erweiterter Bedingung geschieht.
            if(this.Color != NodeColor.Invalid && this.HasUpdatedLibraryId)
            {
                this.Color = NodeColor.Outdated;
                this.RaiseNodeChanged();
            }

            // A colour change alone also counts as a change for the caller.
            if (this.Color != oldColor)
                bBase = true;

            return bBase;
        }

        /// <summary>
        /// Unchecking counts as a user decision, so the library path and missing-context markers
        /// are dropped.
        /// </summary>
        internal override bool SetCheckStateRecursively(System.Windows.Forms.CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup)
        {
            if (newState == CheckState.Unchecked)
            {
                //UI changed -> Marker entfernen
                Model.NodesNotPresentInCompileContext.Remove(this);
                Model.NodesWithChangedLibraryPath.Remove(this);
            }
            // In the type editor the wildcard display of all children depends on this check state,
            // so everything redraws before the base applies the new state.
            if (this.Model is SymbolConfigTypeEditorModel)
            {
                this.RaiseNodeChanged();
                foreach (var item in AllChildren)
                {
                    item.RaiseNodeChanged();
                }
            }
            return base.SetCheckStateRecursively(newState, notifiedParents, oldStateBackup);
        }

        internal bool HasUpdatedLibraryId
        {
            get
            {
                return this.Model.NodesWithChangedLibraryPath.Contains(this);
            }
        }

        internal bool IsNotPresentInCompileContext
        {
            get
            {
                return this.Model.NodesNotPresentInCompileContext.Contains(this);
            }
        }

        /// <summary>Gibt die Strings dieses POUNodes zur Verwendung in einem Tooltip zurück</summary>
        /// <remarks>Hier wird die Kompilerbibliothek mit angezeigt</remarks>
        public override string ToString()
        {
            // Shows the library move, e.g. "Pou: LibA -> LibB". Registration in that list happened
            // only while both signatures were set.
            if(HasUpdatedLibraryId)
            {
                var formatString = "{0}: {1} -> {2}";//LibPath LibPathOld -> LibPathNew
                return string.Format(formatString, this.Name, this.SignatureFromObject.LibraryId, this.SignatureFromCompiler.LibraryId);
            }
            else if (IsNotPresentInCompileContext)
            {
                // Names the library the object still refers to when the compiler no longer
                // supplies this POU.
                var formatString = "{0}: {1}";//LibPath - nod present anymore
                return string.Format(formatString, this.Name, this.SignatureFromObject.LibraryId);
            }
            return this.Name;
        }

        /// <summary>Schreibt den aktuellen Zustand des Knoten in Form eines ISymbolConfigSignature* ins übergebene Objekt.</summary>
        internal void WriteTo(IList<ISymbolConfigSignature> destList, ISymbolConfigObject factory)
        {
            // Builds a fresh signature from the node's name and the stored signature's library ID
            // and GUID.
            var newSign = factory.CreateSignature(Name, Signature.LibraryId, Signature.SignatureGuid);
            var varList = newSign.Variables;
            WriteConfiguredChildrenToList(newSign, varList);

            // A POU with no configured variable is left out of the written list entirely.
            if (varList.Count > 0)
            {
                destList.Add(newSign);
            }
        }

        internal void WriteConfiguredChildrenToList(ISymbolConfigSignature sig, IList<ISymbolConfigVariable> sigVariables)
        {
            foreach (var varNode in _variables.Values)
            {
                varNode.WriteToIfConfigured(sigVariables, sig);
            }
         }

        /// <summary>
        /// Sets bCreated only when a node is created and never clears it, so the caller's
        /// accumulated flag survives.
        /// </summary>
        private SymbolConfigVariableTreeTableNode GetOrCreateVarNode(string stName, ref bool bCreated)
        {
            SymbolConfigVariableTreeTableNode varNode;
            if (!_variables.TryGetValue(stName, out varNode))
            {
                bCreated = true;
                varNode = new SymbolConfigVariableTreeTableNode(this, stName);
                _variables[stName] = varNode;
            }
            return varNode;
        }

        /// <summary>
        /// Checks run in order: an executable POU is always shown, a POU without children never is,
        /// and a checked, partly checked or invalid one always is. Otherwise the model's "show
        /// unused" option for project or library POUs decides.
        /// </summary>
        protected override bool IsVisible
        {
            get 
            {
                if( Executable || ExecutionConfigured )
                {
                    return true;
                }

                if (!HasChildren)
                    return false;
                if (CheckState != CheckState.Unchecked)
                    return true;
                if (Color == NodeColor.Invalid)
                    return true;

                if (_stLibraryId == null)
                    return Model.ShowUnusedFromProject;
                else
                    return Model.ShowUnusedFromLibs;
            }
        }

        internal void UpdateVisibility()
        {
            SynchronizeVisibleChildren();
        }

        protected override IEnumerable<AbstractSymbolConfigTreeTableNode> AllChildren
        {
            get
            {
                return _variables.Values;
            }
        }

        /// <summary>
        /// The tooltip shows the library ID, or the base tooltip for project POUs.
        /// </summary>
        public override string GetToolTipText(int nColumnIndex)
        {
            if (!string.IsNullOrEmpty(this._stLibraryId) )
            {
                return this._stLibraryId;
            }

            return base.GetToolTipText(nColumnIndex);
        }

        /// <summary>
        /// The base comparison decides first; ties are broken by library ID, ignoring case. The
        /// cast requires that nodes the base ranks equal are POU nodes too.
        /// </summary>
        public override int CompareTo(AbstractSymbolConfigTreeTableNode other)
        {
            //Performance TreeNode Begin
            if (this == other)
                return 0;
            //Performance TreeNode End

            int nDiff = base.CompareTo(other);
            if (nDiff != 0)
            {
                return nDiff;
            }

            SymbolConfigPouTreeTableNode otherNode = (SymbolConfigPouTreeTableNode)other;
            return StringComparer.OrdinalIgnoreCase.Compare(this.LibraryId, otherNode.LibraryId);
        }
    }
}
