using System.CodeDom.Compiler;
using System.Reflection;
using System.Resources;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel;

namespace ELREVIA.OpcUaDataModel
{
	/// <summary>
	/// Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings()
		{
		}

		/// <summary>
		/// Initialisiert die für diese stark typisierte Ressourcenklasse verwendete zwischengespeicherte ResourceManager-Instanz.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager => global::ELREVIA.OpcUaDataModel.Strings.resourceMan ?? (global::ELREVIA.OpcUaDataModel.Strings.resourceMan = new global::System.Resources.ResourceManager("ELREVIA.OpcUaDataModel.Strings", typeof(Strings).Assembly));

		/// <summary>
		/// The CultureInfo instance for the current culture (thread).
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string AddMemberForPlaceholderAction_Description
		{
			get
			{
				return ResourceManager.GetString("AddMemberForPlaceholderAction_Description", resourceCulture);
			}
		}

		internal static string AddRootNodeAction_Description
		{
			get
			{
				return ResourceManager.GetString("AddRootNodeAction_Description", resourceCulture);
			}
		}

		internal static string ChangeIecTypeAssociationAction_Description
		{
			get
			{
				return ResourceManager.GetString("ChangeIecTypeAssociationAction_Description", resourceCulture);
			}
		}

		internal static string ChangeNameTreeTableNodeAction_Description
		{
			get
			{
				return ResourceManager.GetString("ChangeNameTreeTableNodeAction_Description", resourceCulture);
			}
		}

		internal static string ChangeOptionalFlagAction_Description
		{
			get
			{
				return ResourceManager.GetString("ChangeOptionalFlagAction_Description", resourceCulture);
			}
		}

		internal static string CompoundAct_GenerateIecObjects
		{
			get
			{
				return ResourceManager.GetString("CompoundAct_GenerateIecObjects", resourceCulture);
			}
		}

		internal static string CreateNewInstanceDotDotDot
		{
			get
			{
				return ResourceManager.GetString("CreateNewInstanceDotDotDot", resourceCulture);
			}
		}

		internal static string DataType_Enum
		{
			get
			{
				return ResourceManager.GetString("DataType_Enum", resourceCulture);
			}
		}

		internal static string DataType_Struct
		{
			get
			{
				return ResourceManager.GetString("DataType_Struct", resourceCulture);
			}
		}

		internal static string DataType_Union
		{
			get
			{
				return ResourceManager.GetString("DataType_Union", resourceCulture);
			}
		}

		internal static string DeleteRootNodeAction_Description
		{
			get
			{
				return ResourceManager.GetString("DeleteRootNodeAction_Description", resourceCulture);
			}
		}

		internal static string Err_PreInstalledModelTooOld
		{
			get
			{
				return ResourceManager.GetString("Err_PreInstalledModelTooOld", resourceCulture);
			}
		}

		internal static string Errors_RequiredModelIsMissing
		{
			get
			{
				return ResourceManager.GetString("Errors_RequiredModelIsMissing", resourceCulture);
			}
		}

		internal static string FilterDisabled
		{
			get
			{
				return ResourceManager.GetString("FilterDisabled", resourceCulture);
			}
		}

		internal static string FilterName
		{
			get
			{
				return ResourceManager.GetString("FilterName", resourceCulture);
			}
		}

		internal static string FilterTextBoxHint
		{
			get
			{
				return ResourceManager.GetString("FilterTextBoxHint", resourceCulture);
			}
		}

		internal static string FilterUAType
		{
			get
			{
				return ResourceManager.GetString("FilterUAType", resourceCulture);
			}
		}

		internal static string GeneratedObjectProjectFolderName
		{
			get
			{
				return ResourceManager.GetString("GeneratedObjectProjectFolderName", resourceCulture);
			}
		}

		internal static string GenerateIecObjectsFailed
		{
			get
			{
				return ResourceManager.GetString("GenerateIecObjectsFailed", resourceCulture);
			}
		}

		internal static string IecTypeDeclarations_UnknownType
		{
			get
			{
				return ResourceManager.GetString("IecTypeDeclarations_UnknownType", resourceCulture);
			}
		}

		internal static string IecTypeDeclarations_UpperBorder
		{
			get
			{
				return ResourceManager.GetString("IecTypeDeclarations_UpperBorder", resourceCulture);
			}
		}

		internal static string InformationModelRepositoryEmpty
		{
			get
			{
				return ResourceManager.GetString("InformationModelRepositoryEmpty", resourceCulture);
			}
		}

		internal static string MenuCommandAll
		{
			get
			{
				return ResourceManager.GetString("MenuCommandAll", resourceCulture);
			}
		}

		internal static string MenuCommandName
		{
			get
			{
				return ResourceManager.GetString("MenuCommandName", resourceCulture);
			}
		}

		internal static string MenuCommandNone
		{
			get
			{
				return ResourceManager.GetString("MenuCommandNone", resourceCulture);
			}
		}

		internal static string MenuCommandUAType
		{
			get
			{
				return ResourceManager.GetString("MenuCommandUAType", resourceCulture);
			}
		}

		internal static string Message_TypeNameNotUnique
		{
			get
			{
				return ResourceManager.GetString("Message_TypeNameNotUnique", resourceCulture);
			}
		}

		internal static string MessageCategory_Name
		{
			get
			{
				return ResourceManager.GetString("MessageCategory_Name", resourceCulture);
			}
		}

		internal static string ModellingRule_Mandatory
		{
			get
			{
				return ResourceManager.GetString("ModellingRule_Mandatory", resourceCulture);
			}
		}

		internal static string ModellingRule_Mandatory_Placeholder
		{
			get
			{
				return ResourceManager.GetString("ModellingRule_Mandatory_Placeholder", resourceCulture);
			}
		}

		internal static string ModellingRule_Optional
		{
			get
			{
				return ResourceManager.GetString("ModellingRule_Optional", resourceCulture);
			}
		}

		internal static string ModellingRule_Optional_Placeholder
		{
			get
			{
				return ResourceManager.GetString("ModellingRule_Optional_Placeholder", resourceCulture);
			}
		}

		internal static string NodeSetConversion_Unsupported_MatrixValue
		{
			get
			{
				return ResourceManager.GetString("NodeSetConversion_Unsupported_MatrixValue", resourceCulture);
			}
		}

		internal static string NodeSetConversion_Unsupported_VariantType
		{
			get
			{
				return ResourceManager.GetString("NodeSetConversion_Unsupported_VariantType", resourceCulture);
			}
		}

		internal static string NodeSetConversion_UnsupportedIdType_Guid
		{
			get
			{
				return ResourceManager.GetString("NodeSetConversion_UnsupportedIdType_Guid", resourceCulture);
			}
		}

		internal static string NodeSetConversion_UnsupportedIdType_Opaque
		{
			get
			{
				return ResourceManager.GetString("NodeSetConversion_UnsupportedIdType_Opaque", resourceCulture);
			}
		}

		internal static string NumberOfInformationModelInstancesLicensedSoftwareMetricProvider_Description
		{
			get
			{
				return ResourceManager.GetString("NumberOfInformationModelInstancesLicensedSoftwareMetricProvider_Description", resourceCulture);
			}
		}

		internal static string ObjectType_Abstract
		{
			get
			{
				return ResourceManager.GetString("ObjectType_Abstract", resourceCulture);
			}
		}

		internal static string OpcUaDataModelEditor_FactoryName
		{
			get
			{
				return ResourceManager.GetString("OpcUaDataModelEditor_FactoryName", resourceCulture);
			}
		}

		internal static string OpcUaDataModelObject_BaseName
		{
			get
			{
				return ResourceManager.GetString("OpcUaDataModelObject_BaseName", resourceCulture);
			}
		}

		internal static string OpcUaDataModelObject_FactoryName
		{
			get
			{
				return ResourceManager.GetString("OpcUaDataModelObject_FactoryName", resourceCulture);
			}
		}

		internal static string OpcUaModelElement_BaseType
		{
			get
			{
				return ResourceManager.GetString("OpcUaModelElement_BaseType", resourceCulture);
			}
		}

		internal static string OpcUaModelElement_VariableType
		{
			get
			{
				return ResourceManager.GetString("OpcUaModelElement_VariableType", resourceCulture);
			}
		}

		internal static string OpcUaNodeTypeMethod
		{
			get
			{
				return ResourceManager.GetString("OpcUaNodeTypeMethod", resourceCulture);
			}
		}

		internal static string PlcModel_IecType_Unsupported
		{
			get
			{
				return ResourceManager.GetString("PlcModel_IecType_Unsupported", resourceCulture);
			}
		}

		internal static string PlcModelElement_HasVariableType
		{
			get
			{
				return ResourceManager.GetString("PlcModelElement_HasVariableType", resourceCulture);
			}
		}

		internal static string PlcModelElement_SpecialEventMember
		{
			get
			{
				return ResourceManager.GetString("PlcModelElement_SpecialEventMember", resourceCulture);
			}
		}

		internal static string RemoveMemberNodeAction_Description
		{
			get
			{
				return ResourceManager.GetString("RemoveMemberNodeAction_Description", resourceCulture);
			}
		}

		internal static string TreeTableObjectType_ModellingRuleCol
		{
			get
			{
				return ResourceManager.GetString("TreeTableObjectType_ModellingRuleCol", resourceCulture);
			}
		}

		internal static string TreeTableObjectType_NameCol
		{
			get
			{
				return ResourceManager.GetString("TreeTableObjectType_NameCol", resourceCulture);
			}
		}

		internal static string TreeTableObjectType_ReferenceTypeCol
		{
			get
			{
				return ResourceManager.GetString("TreeTableObjectType_ReferenceTypeCol", resourceCulture);
			}
		}

		internal static string TreeTableObjectType_TypeCol
		{
			get
			{
				return ResourceManager.GetString("TreeTableObjectType_TypeCol", resourceCulture);
			}
		}

		internal static string TreeTablePlcTypes_IecTypeCol
		{
			get
			{
				return ResourceManager.GetString("TreeTablePlcTypes_IecTypeCol", resourceCulture);
			}
		}

		internal static string TreeTablePlcTypes_NameCol
		{
			get
			{
				return ResourceManager.GetString("TreeTablePlcTypes_NameCol", resourceCulture);
			}
		}

		internal static string TreeTablePlcTypes_OptionalCol
		{
			get
			{
				return ResourceManager.GetString("TreeTablePlcTypes_OptionalCol", resourceCulture);
			}
		}

		internal static string TreeTablePlcTypes_UATypeCol
		{
			get
			{
				return ResourceManager.GetString("TreeTablePlcTypes_UATypeCol", resourceCulture);
			}
		}

		internal static string TypeData
		{
			get
			{
				return ResourceManager.GetString("TypeData", resourceCulture);
			}
		}

		internal static string TypeEvent
		{
			get
			{
				return ResourceManager.GetString("TypeEvent", resourceCulture);
			}
		}

		internal static string TypeNotFound_Error
		{
			get
			{
				return ResourceManager.GetString("TypeNotFound_Error", resourceCulture);
			}
		}

		internal static string TypeNotFound_ErrorDescription
		{
			get
			{
				return ResourceManager.GetString("TypeNotFound_ErrorDescription", resourceCulture);
			}
		}

		internal static string TypeObject
		{
			get
			{
				return ResourceManager.GetString("TypeObject", resourceCulture);
			}
		}

		internal static string TypeReference
		{
			get
			{
				return ResourceManager.GetString("TypeReference", resourceCulture);
			}
		}

		internal static string TypeVariable
		{
			get
			{
				return ResourceManager.GetString("TypeVariable", resourceCulture);
			}
		}

		internal static string TypeVariableType
		{
			get
			{
				return ResourceManager.GetString("TypeVariableType", resourceCulture);
			}
		}

		internal static string ValueRankDescription_Any
		{
			get
			{
				return ResourceManager.GetString("ValueRankDescription_Any", resourceCulture);
			}
		}

		internal static string ValueRankDescription_OneOrMoreDimensions
		{
			get
			{
				return ResourceManager.GetString("ValueRankDescription_OneOrMoreDimensions", resourceCulture);
			}
		}

		internal static string ValueRankDescription_ScalarOrOneDimension
		{
			get
			{
				return ResourceManager.GetString("ValueRankDescription_ScalarOrOneDimension", resourceCulture);
			}
		}

		internal static string ValueRankMoreDimensions_GenericType_Decl
		{
			get
			{
				return ResourceManager.GetString("ValueRankMoreDimensions_GenericType_Decl", resourceCulture);
			}
		}

		internal static string ValueRankMoreDimensions_GenericType_Dims
		{
			get
			{
				return ResourceManager.GetString("ValueRankMoreDimensions_GenericType_Dims", resourceCulture);
			}
		}
	}
}
