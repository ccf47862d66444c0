using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	/// <summary>
	/// Helper class that provides meta informations about predefined NWL operators.
	/// </summary>
	public class OperatorInfo
	{
        #region members

		private string  _stName;
		private bool    _bInfix;
		private int     _nMinInputPinCount;
		private int     _nMaxInputPinCount;

        /// <summary>
        /// The key is the spelling met in source and Name is the canonical form, so the key and the
        /// name can differ. For example "ADD", "+" and "&amp;" map to "+", "+" and "AND". Lookups
        /// must use the key.
        /// </summary>
        public static readonly LDictionary<string, OperatorInfo> OPERATORS = new LDictionary<string, OperatorInfo>();
        
		#endregion


		#region static constructor

		/// <summary>
		/// Add throws on a duplicate key if LDictionary follows the usual dictionary contract, so
		/// each spelling may be registered only once here.
		/// </summary>
		static OperatorInfo()
		{
			OPERATORS.Add("ADR", new OperatorInfo("ADR", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("BITADR", new OperatorInfo("BITADR", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("INDEXOF", new OperatorInfo("INDEXOF", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("SIZEOF", new OperatorInfo("SIZEOF", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("INI", new OperatorInfo("INI", false, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("ABS", new OperatorInfo("ABS", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("LIMIT", new OperatorInfo("LIMIT", false, 3, 3)); //$NON-NLS-1$ //$NON-NLS-2$
			// int.MaxValue as the maximum means no upper limit on the number of inputs. MIN with 2
			// to int.MaxValue accepts any count from two upward.
			OPERATORS.Add("MIN", new OperatorInfo("MIN", false, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("MAX", new OperatorInfo("MAX", false, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("TRUNC", new OperatorInfo("TRUNC", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("TRUNC_INT", new OperatorInfo("TRUNC_INT", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("MUX", new OperatorInfo("MUX", false, 3, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("SEL", new OperatorInfo("SEL", false, 3, 3)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("ROL", new OperatorInfo("ROL", false, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("ROR", new OperatorInfo("ROR", false, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("SHL", new OperatorInfo("SHL", false, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("SHR", new OperatorInfo("SHR", false, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("EXP", new OperatorInfo("EXP", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("EXPT", new OperatorInfo("EXPT", false, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("SQRT", new OperatorInfo("SQRT", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("LN", new OperatorInfo("LN", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("LOG", new OperatorInfo("LOG", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("SIN", new OperatorInfo("SIN", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("COS", new OperatorInfo("COS", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("TAN", new OperatorInfo("TAN", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("ASIN", new OperatorInfo("ASIN", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("ACOS", new OperatorInfo("ACOS", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("ATAN", new OperatorInfo("ATAN", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			// The word form and the symbol form share one canonical name and the same pin limits,
			// so changing one entry of a pair without the other makes the two spellings behave
			// differently.
			OPERATORS.Add("ADD", new OperatorInfo("+", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("+", new OperatorInfo("+", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			// Subtraction and division are fixed at exactly two inputs, while addition and
			// multiplication take two or more.
			OPERATORS.Add("SUB", new OperatorInfo("-", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("-", new OperatorInfo("-", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("MUL", new OperatorInfo("*", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("*", new OperatorInfo("*", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("**", new OperatorInfo("**", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("DIV", new OperatorInfo("/", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("/", new OperatorInfo("/", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("MOD", new OperatorInfo("MOD", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("AND", new OperatorInfo("AND", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("&", new OperatorInfo("AND", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			// ANDN, ORN and XORN are marked as not infix, unlike AND, OR and XOR, so they are
			// treated as function calls.
			OPERATORS.Add("ANDN", new OperatorInfo("ANDN", false, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("OR", new OperatorInfo("OR", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("|", new OperatorInfo("OR", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("ORN", new OperatorInfo("ORN", false, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("XOR", new OperatorInfo("XOR", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("XORN", new OperatorInfo("XORN", false, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("NOT", new OperatorInfo("NOT", false, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("EQ", new OperatorInfo("=", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("=", new OperatorInfo("=", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("NE", new OperatorInfo("<>", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("<>", new OperatorInfo("<>", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("GE", new OperatorInfo(">=", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add(">=", new OperatorInfo(">=", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("GT", new OperatorInfo(">", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add(">", new OperatorInfo(">", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("LE", new OperatorInfo("<=", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("<=", new OperatorInfo("<=", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("LT", new OperatorInfo("<", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("<", new OperatorInfo("<", true, 2, 2)); //$NON-NLS-1$ //$NON-NLS-2$
			// Assignment is the only infix entry with a single input pin, with the target not
			// counted as an input.
			OPERATORS.Add("MOVE", new OperatorInfo(":=", true, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add(":=", new OperatorInfo(":=", true, 1, 1)); //$NON-NLS-1$ //$NON-NLS-2$
            // These entries take no inputs, so a minimum and maximum of 0 means nothing may be
            // connected.
            OPERATORS.Add("TIME", new OperatorInfo("TIME", false, 0, 0)); //$NON-NLS-1$ //$NON-NLS-2$
            OPERATORS.Add("__ADRINST", new OperatorInfo("__ADRINST", false, 0, 0)); //$NON-NLS-1$ //$NON-NLS-2$
            OPERATORS.Add("SUPER^", new OperatorInfo("SUPER^", false, 0, 0)); //$NON-NLS-1$ //$NON-NLS-2$

			// These two are registered apart from the plain logical operators, with the same
			// limits of 2 to no upper bound.
			OPERATORS.Add("AND_THEN", new OperatorInfo("AND_THEN", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
			OPERATORS.Add("OR_ELSE", new OperatorInfo("OR_ELSE", true, 2, int.MaxValue)); //$NON-NLS-1$ //$NON-NLS-2$
		}

		#endregion


		#region construction

		/// <summary>
		/// Creates a new operator information.
		/// </summary>
		/// <param name="stName">The name of the operator.</param>
		/// <param name="bInfix">if set to <c>true</c> the operator is used infix.</param>
		/// <param name="nMinInputPinCount">Minimum input pin count.</param>
		/// <param name="nMaxInputPinCount">Maximum input pin count.</param>
		public OperatorInfo(string stName, bool bInfix, int nMinInputPinCount, int nMaxInputPinCount)
		{
            _stName = stName;
            _bInfix = bInfix;
            _nMinInputPinCount = nMinInputPinCount;
            _nMaxInputPinCount = nMaxInputPinCount;
		}

		#endregion


		#region properties

		/// <summary>
		/// The name of the operator
		/// </summary>
		public string Name
		{
			get
			{
				return _stName;
			}
		}

		/// <summary>
		/// True, if the operator is a operator with is used infix in IEC languages.
		/// Otherwise the operator is used as a function in IEC languages.
		/// </summary>
		public bool Infix
		{
			get
			{
				return _bInfix;
			}
		}

		/// <summary>
		/// The minimum number of input pins which can be connected to this operator.
		/// </summary>
		public int MinInputPinCount
		{
			get
			{
				return _nMinInputPinCount;
			}
		}

		/// <summary>
		/// The maximum number of input pins which can be connected to this operator.
		/// </summary>
		public int MaxInputPinCount
		{
			get
			{
				return _nMaxInputPinCount;
			}
		}

		#endregion
	}
}
