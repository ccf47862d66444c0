/*
 * Holds a toggle input's variable and capture flag and copies them into a ComplexInput when
 * configureComplexInput is called. It follows the same pattern as TapCreator, with one flag
 * instead of two.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.ComplexInputs
{
    /// <summary>
    /// Creator for ComplexInput "Visu_ToggleInput".
    /// </summary>
    internal sealed class ToggleCreator : AbstractComplexInputCreator, IToggleCreator
    {
        #region members

        private string _stVariable;
        /// <summary>
        /// Defaults to false. It is written to the member bToggleOnCapturedUp, whose word order
        /// differs from this field's name.
        /// </summary>
        private bool _bToggleOnUpIfCaptured;

        #endregion

        #region IComplexInputCreator Members

        public override string ImplementationName
        {
            get 
            {
                // The same name the factory matches when it constructs this creator.
                return "Visu_ToggleInput";
            }
        }
        
        #endregion

        #region IToggleCreator Members

        public string Variable
        {
            set 
            {
                _stVariable = value;
            }
            get 
            {
                throw new Exception("Not yet implemented.");
            }
        }

        public bool ToggleOnUpIfCaptured
        {
            set
            {
                _bToggleOnUpIfCaptured = value;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }

        #endregion

        #region Creation

        internal override void configureComplexInput(ComplexInput complexInput)
        {
            // A null or empty variable skips both writes and leaves the ComplexInput untouched.
            if (!string.IsNullOrEmpty(_stVariable))
            {
                SetVisualElemMember(complexInput, "pVariable", _stVariable);
                SetVisualElemMember(complexInput, "bToggleOnCapturedUp", _bToggleOnUpIfCaptured);
            }
        }

        #endregion        
    }
}
