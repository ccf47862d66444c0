/*
 * Gives device code a language model that covers only three things: scanning an identifier at the
 * start of a text, parsing one type declaration, and reading integer literals. CreateScanner
 * stores its text and CreateParser parses that stored text. A parser therefore belongs to the
 * latest scanner, so calls must go scanner first, then parser, with no other scanner in between.
 * Types and literals are built from regular expressions and Moq objects.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ProfinetIO.Tests
{
    /// <summary>
    /// Test host: the language model manager of the IDE, whose compiler is not rebuilt. Its scanner reads IEC identifiers
    /// (no keywords), its parser the elementary IEC types in any case, strings of a literal length and arrays of literal
    /// borders: what the device description builder checks the identifiers and "std:" types of a description with.
    /// Its literal converter reads IEC integer literals (123, 16#7B, 2#1, 8#7): the values of device parameters.
    /// Nothing else compiles.
    /// </summary>
    [TypeGuid("{0D7E3A52-6C1B-4F29-8E4A-3B5F7C9D1E26}")]
    [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
    public class TestLanguageModel : ILanguageModelManager17, IConverterFromIEC
    {
        /// <summary>
        /// Compared after ToUpperInvariant, so case does not matter; STRING and WSTRING are matched
        /// by their own pattern, not by this list.
        /// </summary>
        private static readonly string[] ElementaryTypes =
        {
            "BOOL", "BIT", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "USINT", "INT", "UINT", "DINT", "UDINT", "LINT", "ULINT",
            "REAL", "LREAL", "TIME", "DATE", "DT", "TOD",
        };

        /// <summary>
        /// The text of the latest CreateScanner call, shared between scanner and parser; a second
        /// scanner made before the parser would give the parser the wrong text.
        /// </summary>
        private string _stScanned;

        public event SimulationModeChangedEventHandler AfterSimulationModeChanged { add { } remove { } }

        public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4)
        {
            _stScanned = stText;
            // Every GetNext call reports a TEXT token, whatever the text holds.
            IToken token = Mock.Of<IToken>(t => t.Type == TokenType.TEXT);
            var scanner = new Mock<IScanner>();
            scanner.Setup(s => s.GetNext(out token)).Returns(TokenType.TEXT);
            // The length of the leading identifier: "Var_1 := 3" gives 5 and "1abc" gives 0. A
            // null text counts as empty.
            int nLength = Regex.Match(stText ?? string.Empty, "^[A-Za-z_][A-Za-z0-9_]*").Length;
            // With no identifier, the out token is null and Match returns 0.
            IToken identifier = nLength == 0 ? null : Mock.Of<IToken>(t => t.Type == TokenType.Ident && t.Length == nLength);
            // Only a Match for Ident with false as its second argument is answered; any other call
            // gets Moq's default return of 0.
            scanner.Setup(s => s.Match(TokenType.Ident, false, out identifier)).Returns(nLength);
            return scanner.Object;
        }

        public IParser CreateParser(IScanner scanner)
        {
            // Parses the text saved by the latest CreateScanner, not anything read from the
            // scanner argument; text that cannot be parsed makes ParseTypeDeclaration return null.
            ICompiledType type = ParseType(_stScanned);
            return Mock.Of<IParser>(p => p.ParseTypeDeclaration() == type);
        }

        /// <summary>An elementary type, a string of a literal length or an array of literal borders over such a type; else none.</summary>
        private static ICompiledType ParseType(string stText)
        {
            stText = stText.Trim();
            // "ARRAY [0..3, 1..2] OF INT" gives the borders "0..3" and " 1..2" and the element
            // type "INT". The greedy group runs up to the last ']' before OF.
            System.Text.RegularExpressions.Match array = Regex.Match(stText, @"^ARRAY\s*\[(.*)\]\s*OF\s+(.+)$", RegexOptions.IgnoreCase);
            if (array.Success)
            {
                string[] borders = array.Groups[1].Value.Split(',');
                ICompiledType elementType = ParseType(array.Groups[2].Value);
                // Each border must be two integer literals, optionally negative, around "..". So
                // "0..N" or a bare number makes the whole type unparsable. An array as the element
                // type is parsed recursively.
                if (elementType == null || !borders.All(b => Regex.IsMatch(b, @"^\s*-?\d+\s*\.\.\s*-?\d+\s*$")))
                    return null;
                var arrayType = new Mock<ICompiledType>().As<IArrayType>();
                arrayType.Setup(t => t.Base).Returns(elementType);
                // Each dimension only reports literal lower and upper borders; their numeric
                // values are not kept.
                arrayType.Setup(t => t.Dimensions).Returns(borders.Select(b => Mock.Of<IArrayDimension>(d => d.LowerBorder == Literal() && d.UpperBorder == Literal())).ToArray());
                return (ICompiledType)arrayType.Object;
            }
            // Matches STRING or WSTRING, either bare or with a digit length in round or square
            // brackets, as in "STRING(80)" or "wstring[10]".
            System.Text.RegularExpressions.Match text = Regex.Match(stText, @"^W?STRING\s*(?:[\(\[]\s*\d+\s*[\)\]])?$", RegexOptions.IgnoreCase);
            if (text.Success)
            {
                var stringType = new Mock<ICompiledType>().As<IStringType>();
                // A bare STRING has no length expression; any bracket means a literal length.
                stringType.Setup(t => t.LengthExpression).Returns(stText.IndexOfAny(new[] { '(', '[' }) < 0 ? null : Literal());
                return (ICompiledType)stringType.Object;
            }
            // Anything else, such as a struct name or "STRING(N)", gives null.
            return ElementaryTypes.Contains(stText.ToUpperInvariant()) ? Mock.Of<ICompiledType>() : null;
        }

        private static IExpression Literal() => Mock.Of<IExpression>(e => e.IsLiteral);

        public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
        public IConverterFromIEC GetConverterFromIEC() => this;

        /// <summary>
        /// Underscores are dropped, then the base before '#' is read: "16#7B" gives 123, "2#1_0"
        /// gives 2 and "123" is read in base 10. Convert.ToUInt64 accepts only bases 2, 8, 10 and
        /// 16, so any other base throws, as does a value above the unsigned 64-bit range or a typed
        /// prefix such as "INT#5", which fails in int.Parse.
        /// </summary>
        public void GetInteger(string stLiteral, out object value, out TypeClass typeClass)
        {
            string st = stLiteral.Replace("_", string.Empty).Trim();
            int nHash = st.IndexOf('#');
            int nBase = nHash < 0 ? 10 : int.Parse(st.Substring(0, nHash));
            value = Convert.ToUInt64(st.Substring(nHash + 1), nBase);
            // The type class is ULINT whatever the literal's size.
            typeClass = TypeClass.T_ULINT;
        }

        /// <summary>
        /// Every literal is read as an integer.
        /// </summary>
        public void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass) => GetInteger(stLiteral, out value, out typeClass);
        /// <summary>
        /// Prints the value in the invariant culture and ignores the type class.
        /// </summary>
        public string GetLiteralText(object value, TypeClass typeClass) => Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        public string GetSingleByteString(string stLiteral) => throw new NotSupportedException();
        public string GetDoubleByteString(string stLiteral) => throw new NotSupportedException();
        /// <summary>
        /// This same object serves as the converter to IEC, whatever the flags and display mode.
        /// </summary>
        public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => this;
        public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
        public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
        public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
        public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
        public IPreCompileContext GetPrecompileContext(Guid guidApplication) => null;
        public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid) => false;
        public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
    }
}
