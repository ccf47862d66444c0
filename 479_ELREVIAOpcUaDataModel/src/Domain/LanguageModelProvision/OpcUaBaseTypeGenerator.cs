/*
 * Turns OPC UA base values into language-model expressions. Qualified names, localized texts, node
 * ids and expanded node ids become structure initialisations made of member assignments. Node
 * classes and identifier types become Type.Member accesses taken from lookup tables. String
 * overloads parse their input with the OPC UA stack and delegate to the typed overloads. Guid and
 * opaque identifiers produce an empty identifier and a conversion message instead of a value.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using Opc.Ua;
using System;
using System.Collections.Generic;

namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
	public partial class OpcUaBaseTypeGenerator : IOpcUaTypeToIecLmConverter
	{
		private readonly ILanguageModelBuilder _lmb;
		private readonly IExpandedNodeIdConverter _nodeIdCnv;
		private readonly IStringEncodingHelper _stringEncodingHelper;
		private readonly IStringTable _stringTable;
		/// <summary>
		/// A set, so a message repeated for many nodes is kept once, e.g. a hundred Guid ids yield
		/// a single unsupported-Guid message.
		/// </summary>
		private readonly HashSet<string> _conversionMessages = new HashSet<string>();
		private const string c_NodeClassEnumTypeName = "OpcUa_NodeClass";
		/// <summary>
		/// Every expanded node id is emitted with server index 0.
		/// </summary>
		private const int c_ServerIndex = 0;

		/// <summary>
		/// Indexing with a value missing from these tables throws KeyNotFoundException, e.g.
		/// NodeClass.Unspecified; node-description generation catches that per node.
		/// </summary>
		private readonly Dictionary<Opc.Ua.IdType, string> _identifierTypeToIecEnumLut = new Dictionary<Opc.Ua.IdType, string>
		{
			{Opc.Ua.IdType.Numeric, "OpcUa_IdentifierType_Numeric"},
			{Opc.Ua.IdType.String,  "OpcUa_IdentifierType_String"},
			{Opc.Ua.IdType.Guid,    "OpcUa_IdentifierType_Guid"},
			{Opc.Ua.IdType.Opaque,  "OpcUa_IdentifierType_Opaque"},
		};

		private readonly Dictionary<Opc.Ua.NodeClass, string> _nodeClassToIecEnumLut = new Dictionary<Opc.Ua.NodeClass, string>
		{
			{Opc.Ua.NodeClass.Object,        "OpcUa_NodeClass_Object"},
			{Opc.Ua.NodeClass.Variable,      "OpcUa_NodeClass_Variable"},
			{Opc.Ua.NodeClass.Method,        "OpcUa_NodeClass_Method"},
			{Opc.Ua.NodeClass.ObjectType,    "OpcUa_NodeClass_ObjectType"},
			{Opc.Ua.NodeClass.VariableType,  "OpcUa_NodeClass_VariableType"},
			{Opc.Ua.NodeClass.ReferenceType, "OpcUa_NodeClass_ReferenceType"},
			{Opc.Ua.NodeClass.DataType,      "OpcUa_NodeClass_DataType"},
			{Opc.Ua.NodeClass.View,          "OpcUa_NodeClass_View"}
		};

		internal IEnumerable<string> ConversionMessages => _conversionMessages;

		public OpcUaBaseTypeGenerator(ILanguageModelBuilder lmb, IExpandedNodeIdConverter nodeIdCnv, IStringTable stringTable)
		{
			_lmb = lmb;
			_nodeIdCnv = nodeIdCnv;
			_stringTable = stringTable;
			_stringEncodingHelper = new StringEncodingHelper();
		}

		internal IExpression ForQualifiedName(QualifiedName name)
		{
			return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>
			{
				CreateAssignment("Name", ForOpcUaString(name.Name)),
				CreateAssignment("NamespaceIndex", name.NamespaceIndex)
			});
		}

		public IExpression ForQualifiedName(string qualifiedName)
		{
			// The text is re-encoded before parsing, and the parsed namespace index and name are
			// then emitted.
			var qn = QualifiedName.Parse(_stringEncodingHelper.EncodeToSingleByteUTF8String(qualifiedName));
			return ForQualifiedName(qn);
		}

		internal IExpression ForLocalizedText(LocalizedText text)
		{
			return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>
			{
				CreateAssignment("Text", ForOpcUaString(text.Text)),
				CreateAssignment("Locale", ForOpcUaString(text.Locale))
			});
		}

		public IExpression ForLocalizedText(string localizedText)
		{
			var lt = LocalizedText.ToLocalizedText(_stringEncodingHelper.EncodeToSingleByteUTF8String(localizedText));
			return ForLocalizedText(lt);
		}

		public IExpression ForNodeId(NodeId nodeId)
		{
			return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>
			{
				CreateAssignment("IdentifierType", "OpcUa_IdentifierType", _identifierTypeToIecEnumLut[nodeId.IdType]),
				CreateAssignment("NamespaceIndex", nodeId.NamespaceIndex),
				CreateAssignment("Identifier", ForNodeIdValue(nodeId))
			});
		}

		public IExpression ForNodeId(string nodeIdFormatted)
		{
			return ForNodeId(NodeId.Parse(nodeIdFormatted));
		}

		public IExpression ForExpandedNodeId(ExpandedNodeId expandedNodeId)
		{
			return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>
			{
				CreateAssignment("NodeId", ForNodeId(_nodeIdCnv.ToNodeIdFormatted(expandedNodeId.Format()))),
				CreateAssignment("NamespaceUri", ForOpcUaString(expandedNodeId.NamespaceUri)),
				CreateAssignment("ServerIndex", _lmb.CreateLiteralExpression(null, c_ServerIndex))
			});
		}

		public IExpression ForNodeClass(NodeClass nodeClass)
		{
			return CreateCompoAccessExpression(c_NodeClassEnumTypeName, _nodeClassToIecEnumLut[nodeClass]);
		}

		public IExpression ForNodeClass(int nodeClass)
		{
			// The integer is cast to NodeClass; a value not listed in the table throws.
			return ForNodeClass((NodeClass)nodeClass);
		}

		/// <summary>
		/// Builds a union-like structure with at most one member set. Numeric ids become a uint
		/// literal and string ids a string expression. For Guid and opaque ids a message is
		/// recorded and an empty initialisation is returned.
		/// </summary>
		private IExpression ForNodeIdValue(NodeId nodeId)
		{
			var initialisations = new List<IAssignmentExpression>(1);

			switch (nodeId.IdType)
			{
				case Opc.Ua.IdType.Numeric:
					{
						initialisations.Add(CreateAssignment("Numeric", (uint)nodeId.Identifier));
					}
					break;
				case Opc.Ua.IdType.String:
					{
						initialisations.Add(CreateAssignment("String_fenvavel", ForOpcUaString((string)nodeId.Identifier)));
					}
					break;
				case Opc.Ua.IdType.Guid:
					{
						_conversionMessages.Add(Strings.NodeSetConversion_UnsupportedIdType_Guid);
					}
					break;
				case Opc.Ua.IdType.Opaque:
					{
						_conversionMessages.Add(Strings.NodeSetConversion_UnsupportedIdType_Opaque);
					}
					break;
			}

			return _lmb.CreateStructureInitialisation(null, initialisations);
		}

		internal IAssignmentExpression CreateAssignment(string structMember, IExpression value)
		{
			return _lmb.CreateAssignmentExpression(
				null,
				_lmb.CreateVariableExpression(null, structMember),
				value
				);
		}

		private IAssignmentExpression CreateAssignment(string structMember, uint value)
		{
			return _lmb.CreateAssignmentExpression(
				null,
				_lmb.CreateVariableExpression(null, structMember),
				_lmb.CreateLiteralExpression(null, value)
				);
		}

		/// <summary>
		/// Produces an assignment of the form member := valueQualifier.value, e.g. IdentifierType
		/// := OpcUa_IdentifierType.OpcUa_IdentifierType_Numeric.
		/// </summary>
		private IAssignmentExpression CreateAssignment(string structMember, string valueQualifier, string value)
		{
			return _lmb.CreateAssignmentExpression(
				null,
				_lmb.CreateVariableExpression(null, structMember),
				CreateCompoAccessExpression(valueQualifier, value));
		}

		private IExpression CreateCompoAccessExpression(string valueQualifier, string value)
		{
			return _lmb.CreateCompoAccessExpression(null, _lmb.CreateVariableExpression(null, valueQualifier),
				_lmb.CreateVariableExpression(null, value));
		}
	}
}
