using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator
{
    public class StringTable : IStringTable
    {
        private readonly ILanguageModelBuilder _lmb;

        public StringTable(ILanguageModelBuilder lmb)
        {
            _lmb = lmb;
        }
        
        /// <inheritdoc />
        public IExpression ReferenceToString(string value)
        {
            // The value is inserted between quotes without escaping, so a single quote inside it
            // changes the parsed expression.
            return _lmb.ParseExpression($"ADR('{value}')");
        }
    }
}
