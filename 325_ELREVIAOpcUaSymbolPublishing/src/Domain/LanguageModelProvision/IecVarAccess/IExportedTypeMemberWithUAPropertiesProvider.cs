/*
 * Declares a provider that splits one exported member into a value part and a properties part,
 * each with its own type provider for a scope and its own IEC variable.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[ReleasedInterface]
	public interface IExportedTypeMemberWithUAPropertiesProvider
	{
		IExportedTypeMemberProvider ProviderForValueType( IScope5 scope );

		IVariable IecVariableOfValue();

		IExportedTypeMemberProvider ProviderForPropertiesType( IScope5 scope );

		IVariable IecVariableOfProperties();
	}
}
