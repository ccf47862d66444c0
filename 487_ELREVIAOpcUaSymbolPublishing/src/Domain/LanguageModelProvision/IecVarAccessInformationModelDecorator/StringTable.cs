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
            // The value is inserted between quotes, with '$' and single quotes written as
            // IEC escape sequences so the literal keeps its content.
            return _lmb.ParseExpression($"ADR('{value.Replace("$", "$$").Replace("'", "$'")}')");
        }
    }
}
