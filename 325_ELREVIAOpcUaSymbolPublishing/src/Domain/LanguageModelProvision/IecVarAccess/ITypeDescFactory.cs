using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Components;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[ReleasedInterface]
	public interface ITypeDescFactory
	{
		/// <summary>
		/// Builds descriptions for the type and everything it holds, and keeps them in
		/// TypeDescriptions.
		/// </summary>
		IIecVarAccessTypeDesc CreateTypeDescriptionsFromRoot( ICompiledType type, IExportedTypeMemberProvider exportedTypeMemberProv );

		IEnumerable<IIecVarAccessTypeDesc> TypeDescriptions { get; }
	}
}
