/*
 * Declares a factory that builds type descriptions from a compiled root type, asking the given
 * provider which members are exported, and exposes the collected descriptions.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[ReleasedInterface]
	public interface ITypeDescFactory
	{
		IIecVarAccessTypeDesc CreateTypeDescriptionsFromRoot( ICompiledType type, IExportedTypeMemberProvider exportedTypeMemberProv );

		IEnumerable<IIecVarAccessTypeDesc> TypeDescriptions { get; }
	}
}
