using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A class for the declaration of an anonymous variable
    /// </summary>
    public class InputVariableToDeclare : IVariableToDeclare2
    {
        private string _stType;
        private int _iCount;
        private bool _bImplicit;
        private string[] _stVariableNames;
        private string[] _stInitialValues;
        private object _tag;
        /// <summary>
        /// The array declaration and tag are optional and never checked.
        /// </summary>
        private IArrayDeclaration _arrayDecl;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stType">Type of the variable.</param>
        public InputVariableToDeclare(string stType) : this(stType,1)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stType">Type of the variable.</param>
        /// <param name="iCount">Number of variables that should be declared with the type.</param>
        public InputVariableToDeclare(string stType, int iCount) : this(stType, iCount, null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stType">Type of the variable.</param>
        /// <param name="iCount">Number of variables.</param>
        /// <param name="stInitial">Array of initial values for the variables. May be null.</param>
        public InputVariableToDeclare(string stType, int iCount, string[] stInitial)
        {
            // A null or empty type is rejected. The count must be at least 1, and any initial
            // values must match the count one to one. For example, a count of 3 needs exactly 3
            // initial values or null.
            if(stType == null)
                throw new ArgumentNullException("stType");
            if(stType == string.Empty)
                throw new ArgumentException("stType");
            if(iCount < 1)
                throw new ArgumentException("iCount");
            if(stInitial != null && stInitial.Length != iCount)
                throw new ArgumentException("Invalid length of array with initial values", "stInitial");

            _stType = stType;
            _iCount = iCount;
            _stInitialValues = stInitial;
        }

        #region IVariableToDeclare Members

        /// <summary>
        /// Gets the variable type.
        /// </summary>
        public string Type
        {
            get{return _stType;}
            // The setter applies the same null and empty rules as the constructor.
            set
            {
                if(value == null)
                    throw new ArgumentNullException("value");
                if(value == string.Empty)
                    throw new ArgumentException("value");
                _stType = value;
            }
        }

        /// <summary>
        /// Gets the number of variables of this type.
        /// </summary>
        public int Count
        {
            get{return _iCount;}
            // Locked once names are assigned, because the names array length has to stay equal to
            // Count.
            set
            {
                if(value < 1)
                    throw new ArgumentException("value");
                // Changing Count later would break the names/count pairing that VariableNames
                // enforces.
                if(_stVariableNames != null)
                    throw new InvalidOperationException("InputVariableToDeclare.set_Count must not be called after the variablenames have been assigned");

                // Changing Count does not recheck the initial values, so they can then differ in
                // length from Count.
                _iCount = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variable shuld be declared implicit.
        /// </summary>
        public bool Implicit
        {
            get{return _bImplicit;}
            set{_bImplicit = value;}
        }

        /// <summary>
        /// Gets or sets an array of variable names.
        /// </summary>
        public string[] VariableNames
        {
            // Reading before the names are assigned throws, so callers must assign names first.
            get
            {
                if(_stVariableNames == null)
                    throw new InvalidOperationException("InputVariableToDeclare.get_VariableNames called before assignment");
                return _stVariableNames;
            }
            set
            {
                if(value == null)
                    throw new ArgumentNullException("value");
                // Exactly one name per declared variable. With Count 2, the array must have length
                // 2.
                if(value.Length != this.Count)
                    throw new ArgumentException("Invalid length of array", "value");

                _stVariableNames = value;
            }
        }

        /// <summary>
        /// Gets the array of initial values for the variable.
        /// </summary>
        public string[] InitialValues
        {
            // May be null when no initial values were given.
            get{return _stInitialValues;}
        }

        /// <summary>
        /// Gets or sets the array declaration.
        /// </summary>
        public IArrayDeclaration ArrayDeclaration
        {
            get{return _arrayDecl;}
            set{_arrayDecl = value;}
        }

        /// <summary>
        /// Gets or sets an optional tag.
        /// </summary>
        /// <remarks>
        /// This tag is used by the generator to describe for which element the variable is declared.
        /// </remarks>
        public object Tag
        {
            get{return _tag;}
            set { _tag = value; }
        }

        /// <summary>
        /// Gets or sets flag if it is a temporary variable
        /// </summary>
        public bool IsTemporaryVariable
        {
            get;
            set;
        }

        #endregion
    }
}
