/*
 * Kinds of token in an item path, with Error for bad input and Eof for end of input.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
        public enum PlcHandlerItemTokenType
    {
                Identifier,

                Integer,

        Dot,

        Comma,

        LeftBracket,

        RightBracket,

                Error,

        Eof
    }
}
