namespace PELTELOR.ElreVia.SafetyNWLEditor {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.Safety.NWLObject;

    /// <summary>
    ///     Visitor that goes through the boxes and assigns in order to collect variables for the declaration part
    /// </summary>
    public class BoxTreeDeclCollector : IBoxTreeVisitor {

        /// <summary>
        /// The hash set holding all found variable expressions
        /// </summary>
        private HashSet<string> _hsVarNames;

        /// <summary>
        /// Creates a new collector with a set of already found variables
        /// </summary>
        /// <param name="hsVarNames"> Hash set containing variable expressions </param>
        public BoxTreeDeclCollector(HashSet<string> hsVarNames) {
            // The set is shared, not copied, so every visit adds straight into the caller's set
            // and CollectedVars returns that same instance.
            this._hsVarNames = hsVarNames;
        }

        /// <summary>
        /// Gets all collected variable expressions
        /// </summary>
        public HashSet<string> CollectedVars {
            get { return this._hsVarNames; }
        }

        /// <summary>
        ///     extracts the variable information 
        /// </summary>
        /// <param name="iop"> Box tree operand </param>
        private void SearchOperandElements(IOperand iop) {
            // Boxes without an instance and missing outputs come in as null, so a missing operand
            // adds nothing.
            if (iop == null) {
                return;
            }

            // Empty expressions are never collected, and an expression already in the set is not
            // looked at again.
            if (!string.IsNullOrEmpty(iop.OperandExpr) && !this._hsVarNames.Contains(iop.OperandExpr)) {

                // A dotted expression names a member of an instance. Only the part before the
                // first dot is collected: "TON1.Q" adds "TON1".
                if (iop.OperandExpr.Contains(".")) {

                    // An instance needs to be defined

                    // discard kind of parameter 
                
                    string stInstance = iop.OperandExpr.Split('.')[0];

                    _hsVarNames.Add(stInstance);
                    
                }

                else if (!iop.Flags.Jump && !iop.Flags.Return) {
                    // Plain names are collected unless the operand is flagged as a jump or return
                    // target, so labels never become variables.
                    _hsVarNames.Add(iop.OperandExpr);
                }
            }

        }

        /// <summary>
        ///     	Visit a Box Tree Operand
        /// </summary>
        /// <param name="ibto"> Box Tree operand </param>
        public void VisitOperand(IBoxTreeOperand ibto) {
            this.SearchOperandElements(ibto.Operand);
        }

        /// <summary>
        /// Go through all box inputs and call children recursivly
        /// </summary>
        /// <param name="ibtb"> Box tree box </param>
        public void VisitBox(IBoxTreeBox ibtb) {

            // The outputs and the instance are collected before the inputs are walked, so names
            // found on this box go in ahead of those found in its subtrees.
            var inputs = ibtb.InputItemList;

            var outputs = ibtb.Outputs.List;

            for (int i = 0; i < outputs.Length; i++) {
                SearchOperandElements(outputs[i]);
            }

            SearchOperandElements(ibtb.Instance);

            for (int i = 0; i < inputs.Length; i++) {
                // Each input dispatches back to VisitOperand, VisitBox or VisitAssign, which walks
                // the whole subtree recursively.
                inputs[i].Visit(this);
            }
        }

        /// <summary>
        /// Go through all assigns  and call rvalue recursivly 
        /// </summary>
        /// <param name="ibta"> Box Tree assign </param>
        public void VisitAssign(IBoxTreeAssign ibta) {

            // The assigned targets are collected first and the right-hand side afterwards.
            var lvalues = ibta.Outputs.List;

            for (int i = 0; i < lvalues.Length; i++) {
                SearchOperandElements(lvalues[i]);
            }

            ibta.RValue.Visit(this);
        }
    }
}
