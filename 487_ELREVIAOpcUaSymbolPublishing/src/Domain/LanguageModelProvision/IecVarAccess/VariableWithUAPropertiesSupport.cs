/*
 * Singleton helper for IEC types marked with the attribute
 * "opcua.mapping.type.variable_with_ua_properties". It detects those types and resolves the
 * user-defined type of their "properties" member.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    internal class VariableWithUAPropertiesSupport
    {
        internal static VariableWithUAPropertiesSupport Instance { get; } = new VariableWithUAPropertiesSupport();

        internal bool IsIecTypeWithUAPropertiesSupport(ISignature sign)
        {
            // A null signature counts as not supported.
            return sign != null &&
                   sign.HasAttribute("opcua.mapping.type.variable_with_ua_properties");
        }

        /// <summary>
        /// Returns the signature of the user-defined type of the member named "properties". Returns
        /// null when IsUserDefType rejects that member.
        /// </summary>
        internal ISignature GetIecSignatureForPropertiesType(ISignature signOfWrapperDut, IScope5 scope)
        {
            const string propertyName = "properties";
            
            IVariable varProp = signOfWrapperDut[propertyName];

            if (IecLanguageModelService.Instance.IsUserDefType(varProp, scope, out ISignature signDutContainer))
            {
                return signDutContainer;
            }
            return null;
        }

        /// <summary>
        /// Private, so Instance is the only object.
        /// </summary>
        private VariableWithUAPropertiesSupport()
        {
        }
    }
}
