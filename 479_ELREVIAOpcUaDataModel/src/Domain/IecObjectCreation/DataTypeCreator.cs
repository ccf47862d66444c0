/*
 * Turns a PLC model type node into an IEC data unit type and adds it at the project root.
 * CreateFrom asks the type mapping service for the node's kind and keeps only structured and
 * enumeration kinds. It builds the declaration text with one of two builders and passes that text
 * to the object factory obtained in the constructor. Both builders first write mapping attributes
 * from the shared declaration creator and use the escaped node name as the type name.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
	internal class DataTypeCreator
	{
		private readonly IecIdentifierCreator _iecNameCreator = new IecIdentifierCreator();
		private readonly IObjectFactory dutFactory;

		private readonly IecTypeDeclarationCreator _iecTypeDeclarationCreator;
		private readonly ProjectModifier _projectModifier;

		internal DataTypeCreator(InformationModel uaModel, IecTypeDeclarationCreator iecTypeDeclarationCreator, ProjectModifier projectModifier)
		{
			UaModel = uaModel;
			_iecTypeDeclarationCreator = iecTypeDeclarationCreator;
			_projectModifier = projectModifier;
			dutFactory = APEnvironment.CreateDUTObjectFactory();
		}

		internal void CreateFrom(PlcModelTypeNode dut)
		{
			var kind = IecTypeMappingService.Instance.KindOf(UaModel, dut);
			// Function block, method and simple kinds return here without creating anything.
			if (kind != KindOfIecType.DUT && kind != KindOfIecType.Enum)
				return;
			string name;
			string declarationText;
			if (KindOfIecType.Enum != kind)
				(name, declarationText) = TypeNodeToDataTypeDeclaration(dut);
			else
				(name, declarationText) = TypeNodeToEnumDeclaration(dut);
			// The factory receives an empty GUID string followed by the full declaration text. The
			// resulting object is added under the escaped type name.
			var creationParameters = new string[] { Guid.Empty.ToString(), declarationText };
			var iecDut = (IDUTObject)dutFactory.Create(creationParameters);
			_projectModifier.AddIecObjectToRoot(iecDut, name);
		}

		private (string, string) TypeNodeToDataTypeDeclaration(PlcModelTypeNode node)
		{
			var name = _iecNameCreator.EscapedIdentifier(node.Name);
			var declaration = new LStringBuilder();
			_iecTypeDeclarationCreator.AttributesForUaTypeMapping(node, declaration);
			var type_node = UaModel.NodeForId(node.TypeNodeId);
			// The referenced UA type decides the keyword: a union structure yields UNION and any
			// other yields STRUCT. The same keyword closes the block, e.g. TYPE Foo : STRUCT ...
			// END_STRUCT END_TYPE.
			var type_declaration = NodeTypeService.Instance.IsUnionStructure(UaModel, type_node) ? "UNION" : "STRUCT";
			declaration.AppendLine($"TYPE {name} : {type_declaration}");
			var list1 = _iecTypeDeclarationCreator.CreateVarDeclarationList(node);
			list1.AppendTo(declaration);
			declaration.AppendLine($"END_{type_declaration}\nEND_TYPE");
			return (name, declaration.ToString());
		}

		private static bool IsValidINT(long lValue)
		{
			return Int16.MinValue <= lValue && lValue < Int16.MaxValue;
		}

		private static bool IsValidDINT(long lValue)
		{
			return Int32.MinValue <= lValue && lValue < Int32.MaxValue;
		}

		internal (string, string) TypeNodeToEnumDeclaration(PlcModelTypeNode node)
		{
			var name = _iecNameCreator.EscapedIdentifier(node.Name);
			var declaration = new LStringBuilder();
			_iecTypeDeclarationCreator.AttributesForUaTypeMapping(node, declaration);
			var type_node = UaModel.NodeForId(node.TypeNodeId);
			var values = NodeExpansionService.Instance.ValuesOfEnum(UaModel, type_node);
			// Without enum values both extremes stay 0, which fits DINT.
			long minValue = 0, maxValue = 0;
			if (values.Any())
			{
				minValue = values.Min(v => v.Value);
				maxValue = values.Max(v => v.Value);
			}
			// DINT is chosen only when both extremes pass the 32-bit check. For example, values
			// 0..5 give DINT, while a value of 5000000000 forces LINT.
			var type = IsValidDINT(minValue) && IsValidDINT(maxValue) ? "DINT" : "LINT";
			declaration.AppendLine($"TYPE {name} :\r\n(");
			// Value names use a separate creator instance, so whatever it keeps between calls
			// starts fresh for each enum.
			var iecIdentifierCreator = new IecIdentifierCreator();
			// The flag turns true once a value line is written, so each later value line starts
			// with a comma.
			var first = false;
			foreach (var value in values)
			{
				var enumValueName = iecIdentifierCreator.EscapedUniqueIdentifier(value.Name);
				var comma = first ? "," : string.Empty;
				declaration.AppendLine($"{comma}\t{enumValueName} := {value.Value}");
				first = true;
			}
			// The closing line joins the parenthesis and the base type, e.g. ")DINT;", followed by
			// END_TYPE.
			declaration.AppendLine($")"
				+ $"{type};\r\nEND_TYPE");
			return (name, declaration.ToString());
		}

		private InformationModel UaModel { get; }
	}
}
