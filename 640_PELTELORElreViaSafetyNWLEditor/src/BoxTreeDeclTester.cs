namespace PELTELOR.ElreVia.SafetyNWLEditor {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.Safety.NWLObject;

    /// <summary>
    ///     Visitor that goes through the boxes and removes all variable declarations from a given hash set
    /// </summary>
    public class BoxTreeDeclTester : IBoxTreeVisitor {

        /// <summary>
        /// Hash set with all the known variables
        /// </summary>
        HashSet<string> _hsVarNames;

        /// <summary>
        /// Creates a new collector with a set of already found variables
        /// </summary>
        /// <param name="hsVarNames"> Hash set containing variable expressions </param>
        public BoxTreeDeclTester(HashSet<string> hsVarNames) {
            // The caller's set is reduced in place. After the walk, the names left in it are those
            // no operand in the tree uses.
            this._hsVarNames = hsVarNames;
        }

        /// <summary>
        /// Gets all the unmatched variables
        /// </summary>
        public HashSet<string> UnmatchedVars {
            get { return this._hsVarNames; }
        }

        /// <summary>
        ///     removes the variable from the hash set if the expression matches
        /// </summary>
        /// <param name="iop"> Box tree operand </param>
        private void RemoveMatchingOperands(IOperand iop) {
            if (iop == null) {
                return;
            }

            // Exact matches are tried first, so a full dotted name in the set is removed as a
            // whole. Only when that fails is the instance prefix tried.
            if (this._hsVarNames.Contains(iop.OperandExpr)) {
                // exact match
                // remove it 
                _hsVarNames.Remove(iop.OperandExpr);
            }

            else
            {
                // Check for instance
                if (!string.IsNullOrEmpty(iop.OperandExpr) && iop.OperandExpr.Contains(".")) {

                    // discard kind of parameter 
                    string stInstance = iop.OperandExpr.Split('.')[0];
                    // Only the part before the first dot is compared: "TON1.Q" removes "TON1" but
                    // not "TON1.Q".
                    if (_hsVarNames.Contains(stInstance)) {
                        _hsVarNames.Remove(stInstance);
                    }
                }

            }
        }

        /// <summary>
        ///     	Visit a Box Tree Operand
        /// </summary>
        /// <param name="ibto"> Box Tree operand </param>
        public void VisitOperand(IBoxTreeOperand ibto) {
            this.RemoveMatchingOperands(ibto.Operand);
        }

        /// <summary>
        /// Go through all box inputs and call children recursivly
        /// </summary>
        /// <param name="ibtb"> Box tree box </param>
        public void VisitBox(IBoxTreeBox ibtb) {

            // The visit order matches BoxTreeDeclCollector: outputs, then instance, then inputs
            // recursively.
            var inputs = ibtb.InputItemList;

            var outputs = ibtb.Outputs.List;

            for (int i = 0; i < outputs.Length; i++) {
                RemoveMatchingOperands(outputs[i]);
            }

            // The instance operand may be null for boxes without one, and RemoveMatchingOperands
            // ignores it.
            RemoveMatchingOperands(ibtb.Instance);

            for (int i = 0; i < inputs.Length; i++) {
                inputs[i].Visit(this);
            }
        }

        /// <summary>
        /// Go through all assigns  and call rvalue recursivly 
        /// </summary>
        /// <param name="ibta"> Box Tree assign </param>
        public void VisitAssign(IBoxTreeAssign ibta) {

            // The targets are removed before the right-hand side is walked. Since removal does not
            // depend on order, only the full traversal matters.
            var lvalues = ibta.Outputs.List;

            for (int i = 0; i < lvalues.Length; i++) {
                RemoveMatchingOperands(lvalues[i]);
            }

            // The right-hand side tree is walked recursively through its own Visit.
            ibta.RValue.Visit(this);
        }
    }
}
