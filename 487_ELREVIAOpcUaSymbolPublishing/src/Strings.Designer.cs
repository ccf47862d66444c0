namespace ELREVIA.OpcUaSymbolPublishing {
	/// <summary>
	///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
	/// </summary>
	// Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
	// -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
	// Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
	// mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings() {
		}
		
		/// <summary>
		///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ELREVIA.OpcUaSymbolPublishing.Strings", typeof(Strings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
		///   Ressourcenzuordnungen mithilfe dieser stark typisierten Ressourcenklasse.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string AddAlarmClassAction_Description {
			get {
				return ResourceManager.GetString("AddAlarmClassAction_Description", resourceCulture);
			}
		}
		
		internal static string AddAlarmConfigurationAction_Description {
			get {
				return ResourceManager.GetString("AddAlarmConfigurationAction_Description", resourceCulture);
			}
		}
		
		internal static string AddAlarmGroupAction_Description {
			get {
				return ResourceManager.GetString("AddAlarmGroupAction_Description", resourceCulture);
			}
		}
		
		internal static string AddEventsToAlarmGroupAction_Description {
			get {
				return ResourceManager.GetString("AddEventsToAlarmGroupAction_Description", resourceCulture);
			}
		}
		
		internal static string AddExistingSymbolsAction_Description {
			get {
				return ResourceManager.GetString("AddExistingSymbolsAction_Description", resourceCulture);
			}
		}
		
		internal static string AddNewEventsAction_Description {
			get {
				return ResourceManager.GetString("AddNewEventsAction_Description", resourceCulture);
			}
		}
		
		internal static string AddNewSymbolAction_Description {
			get {
				return ResourceManager.GetString("AddNewSymbolAction_Description", resourceCulture);
			}
		}
		
		internal static string AddTextListAction_Description {
			get {
				return ResourceManager.GetString("AddTextListAction_Description", resourceCulture);
			}
		}
		
		internal static string AlarmConfiguration {
			get {
				return ResourceManager.GetString("AlarmConfiguration", resourceCulture);
			}
		}
		
		internal static string ChangeEventIdAction_Description {
			get {
				return ResourceManager.GetString("ChangeEventIdAction_Description", resourceCulture);
			}
		}
		
		internal static string ChangeEventIdTreeTableNodeAction_Description {
			get {
				return ResourceManager.GetString("ChangeEventIdTreeTableNodeAction_Description", resourceCulture);
			}
		}
		
		internal static string ChangeNameTreeTableNodeAction_Description {
			get {
				return ResourceManager.GetString("ChangeNameTreeTableNodeAction_Description", resourceCulture);
			}
		}
		
		internal static string ChangeRootNodeAction_Description {
			get {
				return ResourceManager.GetString("ChangeRootNodeAction_Description", resourceCulture);
			}
		}
		
		internal static string ChangeTextListRowIDAction_Description {
			get {
				return ResourceManager.GetString("ChangeTextListRowIDAction_Description", resourceCulture);
			}
		}
		
		internal static string ChangeUseUserMgmtForAccessRightsAction_Description {
			get {
				return ResourceManager.GetString("ChangeUseUserMgmtForAccessRightsAction_Description", resourceCulture);
			}
		}
		
		internal static string CompoundAct_GenerateIecObjects {
			get {
				return ResourceManager.GetString("CompoundAct_GenerateIecObjects", resourceCulture);
			}
		}
		
		internal static string DeleteEventAction_Description {
			get {
				return ResourceManager.GetString("DeleteEventAction_Description", resourceCulture);
			}
		}
		
		internal static string DeleteSymbolAction_Description {
			get {
				return ResourceManager.GetString("DeleteSymbolAction_Description", resourceCulture);
			}
		}
		
		internal static string Error_NoRootNodeSelected {
			get {
				return ResourceManager.GetString("Error_NoRootNodeSelected", resourceCulture);
			}
		}
		
		internal static string GeneratedObjectProjectFolderName {
			get {
				return ResourceManager.GetString("GeneratedObjectProjectFolderName", resourceCulture);
			}
		}
		
		internal static string InformationModelRepositoryEmpty {
			get {
				return ResourceManager.GetString("InformationModelRepositoryEmpty", resourceCulture);
			}
		}
		
		internal static string LibResolutionBySymbolPublishing {
			get {
				return ResourceManager.GetString("LibResolutionBySymbolPublishing", resourceCulture);
			}
		}
		
		internal static string Message_MappedToExistingSymbolMissing {
			get {
				return ResourceManager.GetString("Message_MappedToExistingSymbolMissing", resourceCulture);
			}
		}
		
		internal static string MessageCategory_Name {
			get {
				return ResourceManager.GetString("MessageCategory_Name", resourceCulture);
			}
		}
		
		internal static string NoIecIdentifier_Error {
			get {
				return ResourceManager.GetString("NoIecIdentifier_Error", resourceCulture);
			}
		}
		
		internal static string NoMappedFunctionBlocksFound_Error {
			get {
				return ResourceManager.GetString("NoMappedFunctionBlocksFound_Error", resourceCulture);
			}
		}
		
		internal static string NoRootNodeSelected_Error {
			get {
				return ResourceManager.GetString("NoRootNodeSelected_Error", resourceCulture);
			}
		}
		
		internal static string NoUniqueName_Error {
			get {
				return ResourceManager.GetString("NoUniqueName_Error", resourceCulture);
			}
		}
		
		internal static string Object_BaseName {
			get {
				return ResourceManager.GetString("Object_BaseName", resourceCulture);
			}
		}
		
		internal static string ObjectFactory_Name {
			get {
				return ResourceManager.GetString("ObjectFactory_Name", resourceCulture);
			}
		}
		
		internal static string ObjectName_NotUnique {
			get {
				return ResourceManager.GetString("ObjectName_NotUnique", resourceCulture);
			}
		}
		
		internal static string ObjectName_NotValidIecIdentifier {
			get {
				return ResourceManager.GetString("ObjectName_NotValidIecIdentifier", resourceCulture);
			}
		}
		
		internal static string OpcUaServer_SupportedFeaturesMissing_ArrayWithProperties {
			get {
				return ResourceManager.GetString("OpcUaServer_SupportedFeaturesMissing_ArrayWithProperties", resourceCulture);
			}
		}
		
		internal static string OpcUaServer_SupportedFeaturesMissing_BuiltInTypes {
			get {
				return ResourceManager.GetString("OpcUaServer_SupportedFeaturesMissing_BuiltInTypes", resourceCulture);
			}
		}
		
		internal static string RemoveEventsFromAlarmGroupAction_Description {
			get {
				return ResourceManager.GetString("RemoveEventsFromAlarmGroupAction_Description", resourceCulture);
			}
		}
		
		internal static string RenameObjectAction_Description {
			get {
				return ResourceManager.GetString("RenameObjectAction_Description", resourceCulture);
			}
		}
		
		internal static string SymbolPublishingView_FactoryName {
			get {
				return ResourceManager.GetString("SymbolPublishingView_FactoryName", resourceCulture);
			}
		}
		
		internal static string SynchronizeTextListAction_Description {
			get {
				return ResourceManager.GetString("SynchronizeTextListAction_Description", resourceCulture);
			}
		}
		
		internal static string TreeTableView_AccessRightsCol {
			get {
				return ResourceManager.GetString("TreeTableView_AccessRightsCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_EnabledCol {
			get {
				return ResourceManager.GetString("TreeTableView_EnabledCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_EventIdCol {
			get {
				return ResourceManager.GetString("TreeTableView_EventIdCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_EventNameCol {
			get {
				return ResourceManager.GetString("TreeTableView_EventNameCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_IecTypeCol {
			get {
				return ResourceManager.GetString("TreeTableView_IecTypeCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_IecVariableCol {
			get {
				return ResourceManager.GetString("TreeTableView_IecVariableCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_MappingOptionCol {
			get {
				return ResourceManager.GetString("TreeTableView_MappingOptionCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_MaxAccessRightsCol {
			get {
				return ResourceManager.GetString("TreeTableView_MaxAccessRightsCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_SymbolNameCol {
			get {
				return ResourceManager.GetString("TreeTableView_SymbolNameCol", resourceCulture);
			}
		}
		
		internal static string TreeTableView_UaTypeCol {
			get {
				return ResourceManager.GetString("TreeTableView_UaTypeCol", resourceCulture);
			}
		}
		
		internal static string UnsupportedEnumBaseType_Warning {
			get {
				return ResourceManager.GetString("UnsupportedEnumBaseType_Warning", resourceCulture);
			}
		}
	}
}
