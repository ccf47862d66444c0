/*
 * Tokens handed from PlcHandlerItemScanner to the expression parser: each pairs its source text
 * with a kind. An integer token also carries its parsed value, and its kind is always Integer.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
    [DebuggerDisplay("Generic-Token ({_type}): {_text}")]
    public class PlcHandlerItemToken
    {
        private readonly string _text;
        private readonly PlcHandlerItemTokenType _type;

        public PlcHandlerItemToken(string text, PlcHandlerItemTokenType type)
        {
            _text = text;
            _type = type;
        }

        public string TokenText
        {
            get { return _text; }
        }

        public PlcHandlerItemTokenType Type
        {
            get { return _type; }
        }
    }

    [DebuggerDisplay("Int-Token: {_int}")]
    public class PlcHandlerItemIntegerToken : PlcHandlerItemToken
    {
        /// <summary>
        /// Parsed value; the text keeps the source spelling, such as -3.
        /// </summary>
        private readonly int _int;

        public PlcHandlerItemIntegerToken(int integralValue, string text)
            : base(text, PlcHandlerItemTokenType.Integer)
        {
            _int = integralValue;
        }

        public int IntValue
        {
            get { return _int; }
        }
    }
}
