/*
 * Collects the settings for a tap input in private fields. When configureComplexInput runs, it
 * copies them into the ComplexInput under the members pVariable, bTapFalse and
 * bTapOnEnterIfCaptured. The setters therefore have to be called before configuration for their
 * values to take effect.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.ComplexInputs
{
    /// <summary>
    /// Creator for ComplexInput "Visu_TapInput".
    /// </summary>
    internal sealed class TapCreator : AbstractComplexInputCreator, ITapCreator
    {
        #region members

        /// <summary>
        /// Target variable. Whether it holds text decides whether the configuration step writes
        /// anything at all.
        /// </summary>
        private string _stVariable;
        /// <summary>
        /// Both flags default to false and are written only together with a non-empty variable.
        /// </summary>
        private bool _bTapFalse;
        private bool _bTapOnEnterIfCaptured;

        #endregion

        #region IComplexInputCreator Members

        public override string ImplementationName
        {
            get
            {
                // Matches the name ComplexInputCreatorFactory uses to pick this creator.
                return "Visu_TapInput";
            }
        }

        #endregion

        #region ITapCreator Members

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

        public bool TapFalse
        {
            set
            {
                _bTapFalse = value;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }

        public bool TapOnEnterIfCaptured
        {
            set
            {
                _bTapOnEnterIfCaptured = value;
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
            // With a null or empty variable nothing is written, not even the two flags, so the
            // ComplexInput keeps its existing values.
            if (!string.IsNullOrEmpty(_stVariable))
            {
                SetVisualElemMember(complexInput, "pVariable", _stVariable);
                SetVisualElemMember(complexInput, "bTapFalse", _bTapFalse);
                SetVisualElemMember(complexInput, "bTapOnEnterIfCaptured", _bTapOnEnterIfCaptured);
            }
        }

        #endregion         
    }
}
