/*
 * Parses the type names STRING, WSTRING and INT into compiled types once, when the class is
 * initialized. The string-function type table shares these objects.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls
{
    internal static class TypeUtilities
    {
        #region Members for internal usage
        internal static readonly ICompiledType StringType = ParseType("STRING");
        internal static readonly ICompiledType WStringType = ParseType("WSTRING");
        internal static readonly ICompiledType IntType = ParseType("INT");


        #endregion

        private static ICompiledType ParseType(string stType)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            // Each name is scanned and then parsed as a type declaration rather than as an
            // expression.
            return parser.ParseTypeDeclaration();
        }
    }
}
