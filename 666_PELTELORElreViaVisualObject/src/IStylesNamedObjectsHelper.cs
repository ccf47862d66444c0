// The named-styles helper's contract: in no part; written from its implementer (CodeGeneration/StylesNamedObjectsHelper.cs)
// and its callers (657's trend recording object, through its APEnvironment).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Provides the identifiers of the named style objects
    /// </summary>
    public interface IStylesNamedObjectsHelper
    {
        string GetNamedObjectIdentifier(string stName, bool bQualified);

        IExpression2 GetNamedObjectIdentifier(ILanguageModelBuilder lmbuilder, IExprementPosition pos, string stName, bool bQualified);
    }
}
