using System;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    ///  This class can be used for the creation of an instance of  
    ///  <see cref="PELTELOR.ElreVia.VisualElem.InputBoxInputAction">InputBoxInputAction</see>.
    /// </summary>
    class WriteVariableInputActionCreator : IWriteVariableInputActionCreator
    {
        /// <summary>
        /// Defaults to "Edit", and the setter restores this default for a null or empty value, so
        /// InputType is never empty.
        /// </summary>
        private string _inputType = "Edit";
        /// <summary>
        /// By default the action writes to the text output variable, so Variable matters only when
        /// this is switched off.
        /// </summary>
        private bool _useTextOutputVar = true;
        private string _variable;
        private string _minValue;
        private string _maxValue;
        private string _dialogTitle;
        private bool _passwordInput;

        #region IInputActionCreator Members

        /// <summary>
        /// Passed on as given with no check; null is allowed and is handed to the constructor
        /// unchanged.
        /// </summary>
        public string Variable
        {
            get
            {
                return _variable;
            }
            set
            {
                _variable = value;
            }
        }

        /// <summary>
        /// Type property of   <see cref="PELTELOR.ElreVia.VisualElem.InputBoxInputAction">InputBoxInputAction</see>.
        /// </summary>
        public string InputType
        {
            get
            {
                return _inputType;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    _inputType = "Edit";
                else
                    _inputType = value;
            }
        }

        /// <summary>
        /// MinValue property of   <see cref="PELTELOR.ElreVia.VisualElem.InputBoxInputAction">InputBoxInputAction</see>.
        /// </summary>
        public string MinimumValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
            }
        }

        /// <summary>
        /// MaxValue property of   <see cref="PELTELOR.ElreVia.VisualElem.InputBoxInputAction">InputBoxInputAction</see>.
        /// </summary>
        public string MaximumValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
            }
        }

        /// <summary>
        /// DialogTitle property of   <see cref="PELTELOR.ElreVia.VisualElem.InputBoxInputAction">InputBoxInputAction</see>.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                return _dialogTitle;
            }
            set
            {
                _dialogTitle = value;
            }
        }

        /// <summary>
        /// PasswordField property of   <see cref="PELTELOR.ElreVia.VisualElem.InputBoxInputAction">InputBoxInputAction</see>.
        /// </summary>
        public bool PasswordInput
        {
            get
            {
                return _passwordInput;
            }
            set
            {
                _passwordInput = value;
            }
        }

        /// <summary>
        /// UseTextOutputVariable property of   <see cref="PELTELOR.ElreVia.VisualElem.InputBoxInputAction">InputBoxInputAction</see>.
        /// </summary>
        public bool UseTextoutputVariable
        {
            get
            {
                return _useTextOutputVar;
            }
            set
            {
                _useTextOutputVar = value;
            }
        }

        /// <summary>
        /// Creates an instance of
        ///  <see cref="PELTELOR.ElreVia.VisualElem.InputBoxInputAction">InputBoxInputAction</see>.
        ///  using the parameters which have been set.         
        /// </summary>
        ///  <returns><see cref="PELTELOR.ElreVia.VisualElem.IInputAction">IInputAction</see> created</returns>
        public IInputAction CreateInputAction()
        {
            // Argument order must match the InputBoxInputAction constructor. The min, max and
            // title values are passed through as strings, unparsed.
            return new InputBoxInputAction(_useTextOutputVar, _variable, _inputType, _minValue, _maxValue, _dialogTitle, _passwordInput);
        }
        #endregion
    }
}
