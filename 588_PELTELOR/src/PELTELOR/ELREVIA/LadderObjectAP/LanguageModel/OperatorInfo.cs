/*
 * Maps operator spellings from source text to a canonical operator name plus a flag telling
 * whether the operator is written between its operands. A static table, filled once in the type
 * initializer, holds both keyword and symbol spellings, so aliases such as "ADD" and "+" resolve
 * to the same canonical name. GetOperator checks that table first. Only when the spelling is
 * absent does it accept a conversion spelling, building a fresh non-infix entry; anything else
 * yields null.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
    /// <summary>
    /// Instances cannot change after construction, and table entries are handed out to every
    /// caller, so their values hold for the life of the process.
    /// </summary>
    public class OperatorInfo
    {
        /// <summary>
        /// Canonical name, upper-cased and trimmed by the constructor, so table entries and
        /// on-demand conversion entries follow the same form.
        /// </summary>
        readonly string _stName;
        /// <summary>
        /// True when the operator sits between two operands, e.g. + or AND; false for
        /// function-style and unary operators such as ABS, MIN and NOT.
        /// </summary>
        readonly bool _isInfix;

        /// <summary>
        /// Keyed by exact spelling with the default comparer, so lookups are case-sensitive: "ADD"
        /// is found, "add" is not. Several keys map to entries with the same canonical name.
        /// </summary>
        static readonly Dictionary<string, OperatorInfo> OPERATORS;

        static OperatorInfo()
        {
            // Every key added below must be unique: a repeated Add throws ArgumentException, which
            // surfaces as a TypeInitializationException and leaves the whole type unusable.
            OPERATORS = new Dictionary<string, OperatorInfo>();
            OPERATORS.Add("ADR", new OperatorInfo("ADR", false));
            OPERATORS.Add("BITADR", new OperatorInfo("BITADR", false));
            OPERATORS.Add("INDEXOF", new OperatorInfo("INDEXOF", false));
            OPERATORS.Add("SIZEOF", new OperatorInfo("SIZEOF", false));
            OPERATORS.Add("XSIZEOF", new OperatorInfo("XSIZEOF", false));
            OPERATORS.Add("INI", new OperatorInfo("INI", false));
            OPERATORS.Add("ABS", new OperatorInfo("ABS", false));
            OPERATORS.Add("LIMIT", new OperatorInfo("LIMIT", false));
            OPERATORS.Add("MIN", new OperatorInfo("MIN", false));
            OPERATORS.Add("MAX", new OperatorInfo("MAX", false));
            OPERATORS.Add("TRUNC", new OperatorInfo("TRUNC", false));
            OPERATORS.Add("TRUNC_INT", new OperatorInfo("TRUNC_INT", false));
            OPERATORS.Add("MUX", new OperatorInfo("MUX", false));
            OPERATORS.Add("SEL", new OperatorInfo("SEL", false));
            OPERATORS.Add("ROL", new OperatorInfo("ROL", false));
            OPERATORS.Add("ROR", new OperatorInfo("ROR", false));
            OPERATORS.Add("SHL", new OperatorInfo("SHL", false));
            OPERATORS.Add("SHR", new OperatorInfo("SHR", false));
            OPERATORS.Add("EXP", new OperatorInfo("EXP", false));
            OPERATORS.Add("EXPT", new OperatorInfo("EXPT", false));
            // The symbol ** is an alias of EXPT and, like EXPT, is marked non-infix here.
            OPERATORS.Add("**", new OperatorInfo("EXPT", false));
            OPERATORS.Add("SQRT", new OperatorInfo("SQRT", false));
            OPERATORS.Add("LN", new OperatorInfo("LN", false));
            OPERATORS.Add("LOG", new OperatorInfo("LOG", false));
            OPERATORS.Add("SIN", new OperatorInfo("SIN", false));
            OPERATORS.Add("COS", new OperatorInfo("COS", false));
            OPERATORS.Add("TAN", new OperatorInfo("TAN", false));
            OPERATORS.Add("ASIN", new OperatorInfo("ASIN", false));
            OPERATORS.Add("ACOS", new OperatorInfo("ACOS", false));
            OPERATORS.Add("ATAN", new OperatorInfo("ATAN", false));
            // binary numeric operator
            OPERATORS.Add("ADD", new OperatorInfo("+", true));
            // Keyword and symbol spellings map to the same canonical symbol, so
            // GetOperator("ADD").Name and GetOperator("+").Name are both "+", though they are
            // separate instances.
            OPERATORS.Add("+", new OperatorInfo("+", true));
            OPERATORS.Add("SUB", new OperatorInfo("-", true));
            OPERATORS.Add("-", new OperatorInfo("-", true));
            OPERATORS.Add("MUL", new OperatorInfo("*", true));
            OPERATORS.Add("*", new OperatorInfo("*", true));
            OPERATORS.Add("DIV", new OperatorInfo("/", true));
            OPERATORS.Add("/", new OperatorInfo("/", true));
            // MOD has no symbol alias; its canonical name is the keyword itself.
            OPERATORS.Add("MOD", new OperatorInfo("MOD", true));
            // binary boolean operator
            OPERATORS.Add("AND", new OperatorInfo("AND", true));
            // Here the symbols & and | resolve to the keyword names AND and OR, whereas for
            // arithmetic and comparison aliases the symbol is the canonical name.
            OPERATORS.Add("&", new OperatorInfo("AND", true));
            OPERATORS.Add("OR", new OperatorInfo("OR", true));
            OPERATORS.Add("|", new OperatorInfo("OR", true));
            OPERATORS.Add("XOR", new OperatorInfo("XOR", true));
            // unary boolean operator
            OPERATORS.Add("NOT", new OperatorInfo("NOT", false));
            // evaluation control operator
            OPERATORS.Add("AND_THEN", new OperatorInfo("AND_THEN", true));
            OPERATORS.Add("OR_ELSE", new OperatorInfo("OR_ELSE", true));
            // binary, logical operator
            OPERATORS.Add("EQ", new OperatorInfo("=", true));
            OPERATORS.Add("=", new OperatorInfo("=", true));
            OPERATORS.Add("NE", new OperatorInfo("<>", true));
            OPERATORS.Add("<>", new OperatorInfo("<>", true));
            OPERATORS.Add("GE", new OperatorInfo(">=", true));
            OPERATORS.Add(">=", new OperatorInfo(">=", true));
            OPERATORS.Add("GT", new OperatorInfo(">", true));
            OPERATORS.Add(">", new OperatorInfo(">", true));
            OPERATORS.Add("LE", new OperatorInfo("<=", true));
            OPERATORS.Add("<=", new OperatorInfo("<=", true));
            OPERATORS.Add("LT", new OperatorInfo("<", true));
            OPERATORS.Add("<", new OperatorInfo("<", true));
            // MOVE and := both yield the assignment symbol as an infix operator.
            OPERATORS.Add("MOVE", new OperatorInfo(":=", true));
            OPERATORS.Add(":=", new OperatorInfo(":=", true));
            OPERATORS.Add("TEST_AND_SET", new OperatorInfo("TEST_AND_SET", false));
            OPERATORS.Add("TIME", new OperatorInfo("TIME", false));
            OPERATORS.Add("LTIME", new OperatorInfo("LTIME", false));
            // reference
            OPERATORS.Add("SUPER^", new OperatorInfo("SUPER^", false));
            OPERATORS.Add("THIS^", new OperatorInfo("THIS^", false));
            // Double-underscore entries keep their own spelling as canonical name, each non-infix.
            OPERATORS.Add("__ADRINST", new OperatorInfo("__ADRINST", false));
            OPERATORS.Add("__QUERYINTERFACE", new OperatorInfo("__QUERYINTERFACE", false));
            OPERATORS.Add("__QUERYPOINTER", new OperatorInfo("__QUERYPOINTER", false));
            OPERATORS.Add("__BITOFFSET", new OperatorInfo("__BITOFFSET", false));
            OPERATORS.Add("__THROW", new OperatorInfo("__THROW", false));
            OPERATORS.Add("__RELOC", new OperatorInfo("__RELOC", false));
            OPERATORS.Add("__XADD", new OperatorInfo("__XADD", false));
            OPERATORS.Add("__COMPAREANDSWAP", new OperatorInfo("__COMPAREANDSWAP", false));
            OPERATORS.Add("__MEMORYBARRIER", new OperatorInfo("__MEMORYBARRIER", false));
            OPERATORS.Add("__REFADR", new OperatorInfo("__REFADR", false));
            OPERATORS.Add("__MEMORYSET", new OperatorInfo("__MEMORYSET", false));
            OPERATORS.Add("__MAXOFFSET", new OperatorInfo("__MAXOFFSET", false));
            OPERATORS.Add("__CRC", new OperatorInfo("__CRC", false));
            OPERATORS.Add("__INIT", new OperatorInfo("__INIT", false));
            OPERATORS.Add("__FCALL", new OperatorInfo("__FCALL", false));
            OPERATORS.Add("__PROPERTYINFO", new OperatorInfo("__PROPERTYINFO", false));
            OPERATORS.Add("__DELETE", new OperatorInfo("__DELETE", false));
            OPERATORS.Add("__GETLTICK", new OperatorInfo("__GETLTICK", false));
            OPERATORS.Add("__CHECKLICENSE", new OperatorInfo("__CHECKLICENSE", false));
            OPERATORS.Add("__CHECKLICENSEBIT", new OperatorInfo("__CHECKLICENSEBIT", false));
            OPERATORS.Add("__TYPEOF", new OperatorInfo("__TYPEOF", false));
            OPERATORS.Add("__CALLINITFUNCTION", new OperatorInfo("__CALLINITFUNCTION", false));
            OPERATORS.Add("__LATECOMPILEDEXPR", new OperatorInfo("__LATECOMPILEDEXPR", false));
            OPERATORS.Add("__CURRENTTASK", new OperatorInfo("__CURRENTTASK", false));
            OPERATORS.Add("__VCSETLREAL", new OperatorInfo("__VCSETLREAL", false));
            OPERATORS.Add("__VCSETREAL", new OperatorInfo("__VCSETREAL", false));
            OPERATORS.Add("__VCLOADLREAL", new OperatorInfo("__VCLOADLREAL", false));
            OPERATORS.Add("__VCLOADREAL", new OperatorInfo("__VCLOADREAL", false));
            OPERATORS.Add("__VCSTORE", new OperatorInfo("__VCSTORE", false));
            OPERATORS.Add("__ISVALIDREF", new OperatorInfo("__ISVALIDREF", false));
        }

        /// <summary>
        /// Applies invariant upper-casing before trimming surrounding whitespace; a null name
        /// throws NullReferenceException. Example: " int_to_real " becomes "INT_TO_REAL".
        /// </summary>
        public OperatorInfo(string iecName, bool isInfix)
        {
            _stName = iecName.ToUpperInvariant().Trim();
            _isInfix = isInfix;
        }

        public string Name { get { return _stName; } }
        public bool Infix { get { return _isInfix; } }

        /// <summary>
        /// Resolves a spelling in two steps. Example: "GT" hits the table and returns the stored
        /// entry with Name "&gt;" and Infix true; "INT_TO_REAL" misses the table, passes the
        /// conversion check and gets a new entry; "FOO" returns null. A null op reaches TryGetValue
        /// first, which throws ArgumentNullException.
        /// </summary>
        public static OperatorInfo GetOperator(string op)
        {
            OperatorInfo info;
            // A hit returns the stored instance, so repeated lookups of one key give the same
            // object.
            if (OPERATORS.TryGetValue(op, out info))
                return info;

            // Conversion spellings are not listed in the table but built on each call, so two
            // results for the same conversion are equal in value but not the same reference.
            if (IsConversionOperator(op))
                return new OperatorInfo(op, false);

            return null;
        }

        /// <summary>
        /// Treats any string containing TO_ at any position as a conversion, e.g. "TO_BOOL" (found
        /// at index 0) and "DINT_TO_LREAL" (found at index 5). The match is case-sensitive, so
        /// "int_to_real" returns false; null returns false without throwing.
        /// </summary>
        internal static bool IsConversionOperator(string op)
        {
            return op != null && op.IndexOf("TO_") >= 0;
        }
    }     // class OperatorInfo
}     // namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
