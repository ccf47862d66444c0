/*
 * Finds the type string of the element at the current NWL selection by visiting the box tree that
 * contains it. The constructor stores the selection and the starting subnetwork index, and Type
 * stays null until a visit method sets it. Callers run the tree's Visit with this object and then
 * read Type. Boxes yield their instance type or the type of an input or output pin. Assign, demux
 * and parallel nodes forward the visit to the tree that supplies their value.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	internal class TypeAnalyzer : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
    {
        /// <summary>
        /// _nActualSubnetwork starts at the selection's network item and is moved by VisitDemux
        /// when it has to follow a branch to its source tree.
        /// </summary>
        public TypeAnalyzer(NWLCurrentSelection nwlCurSel)
        {
            Type = null;
            _nwlCurSel = nwlCurSel;
            _nActualSubnetwork = nwlCurSel.IndexNetworkItem;
        }

        public String Type { get; private set; }

        #region IBoxTreeVisitor Members
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            Type = ibto.Operand.Type;
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            // Three states: null when the work object is not an IOperand, false for a plain
            // IOperand, otherwise IOperand2.IsLValue.
            bool? isLValue = null;
            if (_nwlCurSel.WorkObject is IOperand)
            {
                if (_nwlCurSel.WorkObject is IOperand2)
                {
                    isLValue = (_nwlCurSel.WorkObject as IOperand2).IsLValue;
                }
                else
                {
                    isLValue = false;
                }
            }

            if (_nwlCurSel.PositionInBox == PositionInBox.Instance)
            {
                Type = ibtb.BoxType;
                if (ibtb.CallType == Operator.fbcall || ibtb.CallType == Operator.methodcall)
                {
                    String tmpType = Common.GetTypePrefix(Type, Common.NWLEditorInFront.ObjectGuid);
                    if (!String.IsNullOrEmpty(tmpType))
                    {
                        Type = tmpType;
                    }
                    else
                    {
                        // For a call with no prefix found, the last dotted segment is dropped,
                        // e.g. "A.B.M" becomes "A.B"; with no dot or only a leading one (ixLast <=
                        // 0), Type is left as is.
                        int ixLast = Type.LastIndexOf('.');
                        if (ixLast > 0)
                        {
                            Type = Type.Substring(0, ixLast);
                        }
                    }
                }
            }
            else
            {
                String[] inputTypes, outputTypes;
                Common.GetBoxTypes(ibtb, Guid.Empty, out inputTypes, out outputTypes);
                // True when isLValue is null or true, i.e. anything but a known false, and then
                // the output pin types are used.
                if (!isLValue.HasValue || (isLValue.HasValue && isLValue.Value))
                {
                    int index = -1;
                    // If this box is the selection's parent, the selected pin index is used;
                    // otherwise the box's main output index is used, and with none, index stays -1
                    // and Type is not set.
                    if (((INWLItem)ibtb).Id == ((INWLItem)_nwlCurSel.Parent).Id)
                    {
                        index = _nwlCurSel.IndexInParent;
                    }
                    else
                    {
                        int? mainOut = Common.GetBoxMainOutputIndex(ibtb);
                        if (mainOut.HasValue) index = mainOut.Value;
                    }
                    if (index != -1 && index < outputTypes.Length)
                    {
                        Type = outputTypes[index];
                    }
                }
                else
                {
                    if (_nwlCurSel.IndexInParent < inputTypes.Length)
                    {
                        Type = inputTypes[_nwlCurSel.IndexInParent];
                        // A pin type such as "INT[REF]" is cut to "INT"; a marker at position 0 is
                        // not cut.
                        int indexRef = Type.IndexOf("[REF]");
                        if (indexRef > 0)
                        {
                            Type = Type.Substring(0, indexRef);
                        }
                    }
                }
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            // An assignment takes its type from the RValue tree; the cast selects the base visitor
            // interface for the Visit overload.
            ibta.RValue.Visit((IBoxTreeVisitor)this);
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit((IBoxTreeVisitor)this);
            }
            else
            {
                // With no direct input, the demux's source is found from the network's branch
                // list: _nActualSubnetwork moves to that branch's Source, and the tree there is
                // visited instead.
                BranchExplorer bre = new BranchExplorer(_nwlCurSel.CurrentNetwork);
                BranchInformation bi = Common.GetInputBranchBySource(bre.Branches, _nActualSubnetwork);
                _nActualSubnetwork = bi.Source;
                IBoxTree iParent = _nwlCurSel.CurrentNetwork.GetTree(_nActualSubnetwork);
                iParent.Visit((IBoxTreeVisitor)this);
            }
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
            // we cannot have a mux as workobject
        }
        #endregion

        #region IBoxTreeVisitor2 Members
        public void Visit(IBoxTreeTerminator ibtt)
        {

        }
        #endregion

        #region IBoxTreeVisitor3 Members
        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp.Input != null)
            {
                ibtp.Input.Visit((IBoxTreeVisitor)this);
            }
            // Subtrees are tried only if the input left Type null; each subtree is visited, so a
            // later one that sets Type replaces an earlier value.
            if (Type == null)
            {
                foreach (IBoxTree ibt in ibtp.Trees)
                {
                    ibt.Visit((IBoxTreeVisitor)this);
                }
            }
        }
        #endregion

        #region member variables
        private NWLCurrentSelection _nwlCurSel;
        private int _nActualSubnetwork;
        #endregion
    }
}
