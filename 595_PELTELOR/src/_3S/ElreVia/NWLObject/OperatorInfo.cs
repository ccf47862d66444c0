/*
 * Holds a fixed lookup table that maps operator mnemonics and symbols to their display name,
 * whether they are written infix, and how many input pins they accept. The table is filled once by
 * the static constructor and exposed through the static OPERATORS dictionary. Callers look up an
 * operator by its text and read the four read-only properties of the returned entry.
 */
using PELTELOR.ElreVia.Utilities;
using System;
namespace _3S.ElreVia.NWLObject
{
    /// <summary>
    /// Each entry is immutable after construction because all four fields are set only in the
    /// constructor and exposed through getters without setters.
    /// </summary>
    public class OperatorInfo
    {
        /// <summary>
        /// Name stored for output, which can differ from the dictionary key it is filed under, as
        /// with "ADD" whose name is "+".
        /// </summary>
        string _stName;
        bool _bInfix;
        int _nMinInputPinCount;
        /// <summary>
        /// Upper bound of accepted input pins; int.MaxValue is used throughout the table as the
        /// mark for an operator with no fixed upper limit.
        /// </summary>
        int _nMaxInputPinCount;
        /// <summary>
        /// Initializes a new OperatorInfo.
        /// </summary>
        /// <param name="stName">Name of operator</param>
        /// <param name="bInfix">If operator mapps to infix operator</param>
        /// <param name="nMinInputPinCount">min number of input pins (necessary for computing insertion box)</param>
        /// <param name="nMaxInputPinCount">max number of input pins (necessary for computing insertion box)</param>
        public OperatorInfo(string stName, bool bInfix, int nMinInputPinCount, int nMaxInputPinCount)
        {
            _stName = stName;
            _bInfix = bInfix;
            _nMinInputPinCount = nMinInputPinCount;
            _nMaxInputPinCount = nMaxInputPinCount;
        }
        /// <summary>
        /// Provides standard operations as 
        /// declared in IEC 61131-3.
        /// </summary>
        public static readonly LDictionary<string, OperatorInfo> OPERATORS;
        /// <summary>
        /// Runs once, before OPERATORS is first read, so every lookup sees the complete table.
        /// Several operators are added twice, once under a mnemonic and once under a symbol, each
        /// time as a separate OperatorInfo object with the same name and pin range.
        /// </summary>
        static OperatorInfo()
        {
            OPERATORS = new LDictionary<string, OperatorInfo>();
            // 2.5.1.5.4 - Table 41
            // 2.5.1.5.4.1 - Numerical functions
            OPERATORS.Add("ADR", new OperatorInfo("ADR", false, 1, 1));
            OPERATORS.Add("BITADR", new OperatorInfo("BITADR", false, 1, 1));
            OPERATORS.Add("INDEXOF", new OperatorInfo("INDEXOF", false, 1, 1));
            OPERATORS.Add("SIZEOF", new OperatorInfo("SIZEOF", false, 1, 1));
            OPERATORS.Add("XSIZEOF", new OperatorInfo("XSIZEOF", false, 1, 1));
            OPERATORS.Add("INI", new OperatorInfo("INI", false, 2, 2));
            // Single-argument functions use 1..1, so exactly one input pin is allowed.
            OPERATORS.Add("ABS", new OperatorInfo("ABS", false, 1, 1));
            OPERATORS.Add("LIMIT", new OperatorInfo("LIMIT", false, 3, 3));
            // MIN and MAX take at least two inputs and have no upper bound, so a box with 5 inputs
            // satisfies 2 <= 5 <= int.MaxValue.
            OPERATORS.Add("MIN", new OperatorInfo("MIN", false, 2, int.MaxValue));
            OPERATORS.Add("MAX", new OperatorInfo("MAX", false, 2, int.MaxValue));
            OPERATORS.Add("TRUNC", new OperatorInfo("TRUNC", false, 1, 1));
            OPERATORS.Add("TRUNC_INT", new OperatorInfo("TRUNC_INT", false, 1, 1));
            // MUX needs at least three inputs and has no upper bound, while SEL just below takes
            // exactly three.
            OPERATORS.Add("MUX", new OperatorInfo("MUX", false, 3, int.MaxValue));
            OPERATORS.Add("SEL", new OperatorInfo("SEL", false, 3, 3));

            // 2.5.1.5.4.2 - Bit shift functions
            OPERATORS.Add("ROL", new OperatorInfo("ROL", false, 2, 2));
            OPERATORS.Add("ROR", new OperatorInfo("ROR", false, 2, 2));
            OPERATORS.Add("SHL", new OperatorInfo("SHL", false, 2, 2));
            OPERATORS.Add("SHR", new OperatorInfo("SHR", false, 2, 2));

            // 2.5.1.5.4.3 Trigonometric functions
            OPERATORS.Add("EXP", new OperatorInfo("EXP", false, 1, 1));
            OPERATORS.Add("EXPT", new OperatorInfo("EXPT", false, 2, 2));
            OPERATORS.Add("SQRT", new OperatorInfo("SQRT", false, 1, 1));
            OPERATORS.Add("LN", new OperatorInfo("LN", false, 1, 1));
            OPERATORS.Add("LOG", new OperatorInfo("LOG", false, 1, 1));
            OPERATORS.Add("SIN", new OperatorInfo("SIN", false, 1, 1));
            OPERATORS.Add("COS", new OperatorInfo("COS", false, 1, 1));
            OPERATORS.Add("TAN", new OperatorInfo("TAN", false, 1, 1));
            OPERATORS.Add("ASIN", new OperatorInfo("ASIN", false, 1, 1));
            OPERATORS.Add("ACOS", new OperatorInfo("ACOS", false, 1, 1));
            OPERATORS.Add("ATAN", new OperatorInfo("ATAN", false, 1, 1));

            // 2.5.1.5.4.7 - Table 42
            // 2.5.1.5.4.7.1 - Arithmetics
            OPERATORS.Add("ADD", new OperatorInfo("+", true, 2, int.MaxValue));
            // "ADD" and "+" both yield an entry named "+", so a lookup by either key gives the
            // same output name, infix flag and pin range.
            OPERATORS.Add("+", new OperatorInfo("+", true, 2, int.MaxValue));
            // Subtraction, like division, allows exactly two inputs, unlike ADD and MUL, which
            // accept any number from two upward.
            OPERATORS.Add("SUB", new OperatorInfo("-", true, 2, 2));
            OPERATORS.Add("-", new OperatorInfo("-", true, 2, 2));
            OPERATORS.Add("MUL", new OperatorInfo("*", true, 2, int.MaxValue));
            OPERATORS.Add("*", new OperatorInfo("*", true, 2, int.MaxValue));
            OPERATORS.Add("**", new OperatorInfo("**", true, 2, 2));
            OPERATORS.Add("DIV", new OperatorInfo("/", true, 2, 2));
            OPERATORS.Add("/", new OperatorInfo("/", true, 2, 2));
            // MOD is flagged infix even though it is written with letters, so the infix flag does
            // not depend on whether the key is a symbol.
            OPERATORS.Add("MOD", new OperatorInfo("MOD", true, 2, 2));

            // 2.5.1.5.4.7.1 Logical operators
            OPERATORS.Add("AND", new OperatorInfo("AND", true, 2, int.MaxValue));
            // The symbol keys "&" and "|" map to entries named "AND" and "OR", so looking up a
            // symbol can return a word name.
            OPERATORS.Add("&", new OperatorInfo("AND", true, 2, int.MaxValue));
            // The negated forms ANDN, ORN and XORN are not infix, unlike AND, OR and XOR, though
            // they share the same 2..int.MaxValue pin range.
            OPERATORS.Add("ANDN", new OperatorInfo("ANDN", false, 2, int.MaxValue));
            OPERATORS.Add("OR", new OperatorInfo("OR", true, 2, int.MaxValue));
            OPERATORS.Add("|", new OperatorInfo("OR", true, 2, int.MaxValue));
            OPERATORS.Add("ORN", new OperatorInfo("ORN", false, 2, int.MaxValue));
            OPERATORS.Add("XOR", new OperatorInfo("XOR", true, 2, int.MaxValue));
            OPERATORS.Add("XORN", new OperatorInfo("XORN", false, 2, int.MaxValue));
            OPERATORS.Add("NOT", new OperatorInfo("NOT", false, 1, 1));

            // 2.5.1.5.4.7.2 Comparison/Selection
            OPERATORS.Add("EQ", new OperatorInfo("=", true, 2, 2));
            OPERATORS.Add("=", new OperatorInfo("=", true, 2, 2));
            OPERATORS.Add("NE", new OperatorInfo("<>", true, 2, 2));
            OPERATORS.Add("<>", new OperatorInfo("<>", true, 2, 2));
            OPERATORS.Add("GE", new OperatorInfo(">=", true, 2, 2));
            OPERATORS.Add(">=", new OperatorInfo(">=", true, 2, 2));
            OPERATORS.Add("GT", new OperatorInfo(">", true, 2, 2));
            OPERATORS.Add(">", new OperatorInfo(">", true, 2, 2));
            OPERATORS.Add("LE", new OperatorInfo("<=", true, 2, 2));
            OPERATORS.Add("<=", new OperatorInfo("<=", true, 2, 2));
            OPERATORS.Add("LT", new OperatorInfo("<", true, 2, 2));
            OPERATORS.Add("<", new OperatorInfo("<", true, 2, 2));
            // MOVE and ":=" both map to ":=" with exactly one input pin.
            OPERATORS.Add("MOVE", new OperatorInfo(":=", true, 1, 1));
            OPERATORS.Add(":=", new OperatorInfo(":=", true, 1, 1));

            // Constants
            OPERATORS.Add("TIME", new OperatorInfo("TIME", false, 0, 0));
            OPERATORS.Add("LTIME", new OperatorInfo("LTIME", false, 0, 0));

            OPERATORS.Add("__ADRINST", new OperatorInfo("__ADRINST", false, 0, 0));
            OPERATORS.Add("SUPER^", new OperatorInfo("SUPER^", false, 0, 0));

            // AND_THEN and OR_ELSE share the infix flag and open-ended pin range of AND and OR.
            OPERATORS.Add("AND_THEN", new OperatorInfo("AND_THEN", true, 2, int.MaxValue));
            OPERATORS.Add("OR_ELSE", new OperatorInfo("OR_ELSE", true, 2, int.MaxValue));
            // These two entries are not infix and take exactly two inputs.
            OPERATORS.Add("__QUERYINTERFACE", new OperatorInfo("__QUERYINTERFACE", false, 2, 2));
            OPERATORS.Add("__QUERYPOINTER", new OperatorInfo("__QUERYPOINTER", false, 2, 2));
        }

        /// <summary>
        /// Gets name of operator
        /// </summary>
        public string Name { get { return _stName; } }
        /// <summary>
        /// Checks if operator maps to infix operator
        /// </summary>
        public bool Infix { get { return _bInfix; } }
        /// <summary>
        /// Minimal number of input pins. Necessary for computing insertion box.
        /// </summary>
        public int MinInputPinCount { get { return _nMinInputPinCount; } }
        /// <summary>
        /// Max number of input pins. necessary for computing insertion box.
        /// </summary>
        public int MaxInputPinCount { get { return _nMaxInputPinCount; } }
    }
}
