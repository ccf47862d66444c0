/*
 * Normalizes identifiers and namespaces, gives the global-context parameter text in declared and
 * cast form, its namespace, and the type name for a TypeClass.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IIdentifierGenerator
    {
        string GetNormalizedIdentifier(string stIdentifier, IdentifierType identifierType);
        string GetNormalizedNamespace(string stNamespace);

		string GlobalContextParameterDeclaration
		{
			get;
		}

		string GlobalContextParameterCasted
		{
			get;
		}

		string Namespace
		{
			get;
		}

        string GetDataType(TypeClass typeClass);
    }
}
