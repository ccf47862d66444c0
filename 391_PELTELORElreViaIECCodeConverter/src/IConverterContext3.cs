/*
 * Adds name qualification of an interface, either relative to a visual element signature or to a
 * given namespace.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[ReleasedInterface]
	public interface IConverterContext3 : IConverterContext2
	{
		string GetFullyQualifiedName(ISignature signVisuElement, string stInterface);
		string GetFullyQualifiedName(string stNamespace, string stInterface);
	}
}
