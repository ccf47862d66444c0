// StylesNamedObjectsHelper's member that names the code generator's LanguageModelHelper (out for now in 164's build),
// moved here unchanged from StylesNamedObjectsHelper.cs; out for now with it.
using System.Diagnostics;
using LM = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal static partial class StylesNamedObjectsHelper
    {
        internal static LM.IExpression GetNamedObjectIdentifierExpr(string name, bool qualified, LanguageModelHelper lmHelp)
        {
            Debug.Assert(!string.IsNullOrEmpty(name), "!string.IsNullOrEmpty(name)");
            Debug.Assert(lmHelp != null, "lmHelp != null");

            // Here the prefix is escaped together with the name, while the string form above
            // escapes only the name, so the two can differ for names that escaping changes.
            string stIdentifier = Utilities.EscapeIdent(NamedObjectPrefix + name, false);
            if (qualified)
            {
                return ((LM.ILanguageModelBuilder)lmHelp.Builder).CreateCompoAccessExpression((LM.IExprementPosition)null, (LM.IExpression)lmHelp.CreateVarExpr(GVLName), lmHelp.CreateVarExpr(stIdentifier));
            }
            return lmHelp.CreateVarExpr(stIdentifier);
        }
    }
}
