namespace PELTELOR.ElreVia.SafetyNWLEditor {

    using System;

    using PELTELOR.ElreVia.Safety.NWLObject;

    /// Class that guesses the output type of an assignment from the parameter data types of the block whose output is assigned
    public class BoxTreeTypeGuesser : IBoxTreeVisitor {


        /// <summary>
        /// The name of the variable for which we want to guess the type
        /// </summary>
        private string _stVarName;
        /// <summary>
        /// the guessed type
        /// </summary>
        private string _stGuessedVarType;


        /// <summary>
        /// stVarName is matched as a prefix of operand expressions, so "x" also matches "x1" and
        /// "x.Q".
        /// </summary>
        public BoxTreeTypeGuesser(string stVarName) {
            this._stVarName = stVarName;
        }


        /// <summary>
        /// The guessed type of the variable
        /// </summary>
        public string GuessedType {
            get {
                // If no box instance matched, the guess falls back to the safe boolean type. The
                // fallback is stored, so later visits that find a box type will overwrite it.
                if (string.IsNullOrEmpty(_stGuessedVarType)) {
                    _stGuessedVarType = SafetyTypes.stSAFEBOOL;
                }

                return _stGuessedVarType;

            }
        }
        /// <summary>
        ///     extracts the variable information
        /// </summary>
        /// <param name="iop"></param>
        private void GuessTypeOfOperand(IOperand iop, string boxType = null) {
            if (iop == null) {
                return;
            }

            // A type is only taken when a box type is passed in. Outputs and assign targets pass
            // none, so only box instances can set the guess.
            if (!string.IsNullOrEmpty(iop.OperandExpr) && iop.OperandExpr.StartsWith(_stVarName)) {
                // We have identified the output operand of the box. Now, determine the type
                if (!string.IsNullOrEmpty(boxType)) {
                    // Later matches overwrite earlier ones, so the last matching box visited
                    // decides the type.
                    _stGuessedVarType = boxType; 
                }
            }

            return;
        }



        public void VisitOperand(IBoxTreeOperand ibto) {
            this.GuessTypeOfOperand(ibto.Operand);
        }

        public void VisitBox(IBoxTreeBox ibtb) {
            var inputs = ibtb.InputItemList;
            var outputs = ibtb.Outputs.List;

            for (int i = 0; i < outputs.Length; i++) {
                GuessTypeOfOperand(outputs[i]);
            }

            // The instance is the only operand checked together with the box's type name.
            this.GuessTypeOfOperand(ibtb.Instance, ibtb.BoxType);

            for (int i = 0; i < inputs.Length; i++) {
                // Inputs are visited after this box, so a matching box deeper in the tree
                // overrides this one.
                inputs[i].Visit(this);
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta) {

            var lvalues = ibta.Outputs.List;

            for (int i = 0; i < lvalues.Length; i++) {
                GuessTypeOfOperand(lvalues[i]);
            }

            // The right-hand side is visited after the targets, so a box feeding the assignment is
            // reached and can set the type.
            ibta.RValue.Visit(this);
        }
    }
}
