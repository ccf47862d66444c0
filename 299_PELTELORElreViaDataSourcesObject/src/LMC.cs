/*
 * Holds shared helpers for code generation. ValidateLMBuilder6 checks that a builder is there and
 * supports ILanguageModelBuilder6. LMC keeps the identifiers that generated code uses: namespaces,
 * program, GVL, instance and member names, and call slot numbers. Several of these must match
 * names written out as literals elsewhere.
 */
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    internal static class LanguageModelUtilities
    {
        /// <summary>
        /// Throws ArgumentNullException when lmbuilder is null, and ArgumentException when it is
        /// not an ILanguageModelBuilder6. caller is read only to name its type in that second
        /// message.
        /// </summary>
        internal static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder6 ValidateLMBuilder6(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder, object caller)
        {
            if (lmbuilder == null)
                throw new System.ArgumentNullException("lmBuilder");

            var lmb6 = lmbuilder as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder6;
            if ((lmbuilder as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder6) == null)
                throw new System.ArgumentException("Generation of Languagemodel for " + caller.GetType().Name + " expects at least an implementation of ILanguageModelBuilder6", "lmbuilder");

            return lmb6;
        }
    }

	/// <summary>
	/// These values become identifiers and type names in generated code, so changing one changes
	/// the code produced.
	/// </summary>
	internal static class LMC
	{
		internal const string DatasourcesNamespace = "Datasources";
		internal const string DatasourcesDiagnosisInterface = "IDatasourcesDiagnosis";
		internal const string DataSourceMonitoringState = "Datasources.DataSourceMonitoringState";
		internal const string DataSourceError = "Datasources.DataSourceError";
		/// <summary>
		/// Namespace name with a trailing dot, for building qualified names.
		/// </summary>
		private const string DatasourcesNamespacePre = DatasourcesNamespace + ".";
		internal const string DataSources_PRG = "DataSources_PRG";
	    internal const string DSMgrInLibPrgVar = "DSMgr";
		internal const string DatasourcesMgrInterface = "IDatasourcesMgr";
		/// <summary>
		/// Separator placed between the parts of generated names.
		/// </summary>
		internal const string NAMESEPARATOR = "__";
		internal const string DatasourcesItfNamespace = "IDatasources";
		internal const string SentinelGVLName = "SentinelOnly";

		internal const string SymbolicVarsBaseNamespace = "SymbolicVarsBase";
		internal const string RootDatasourceIndex = "RootDatasourceIndex";
		internal const string RootRenamedDatasourceIndex = "RootRenamedDatasourceIndex";
		internal const string IBaseTreeNode = "IBaseTreeNode";
		internal const string LeafTreeNode = "LeafTreeNode";
		internal const string TypeDesc_Struct_Remote = "DatasourceAppV3.SymbolicVarsBase.TypeDesc_Struct_Remote";
		internal const string SymbolsBaseNode = "SymbolsBaseNode";


		internal const string ProviderDriverItf = "IProviderDriver";
		internal const string ProviderDriverInitMethod = "Init";

		/// <summary>
		/// Combined with DatasourcesInstance as __datasourcesInstances.dsInst when the
		/// update-by-default program writes the datasource manager's default update items.
		/// </summary>
		internal const string DatasourcesInstancesProgram = "__datasourcesInstances";
		internal const string DatasourcesDiagnosisFB = "__datasourcesDiagnosisFB";
		internal const string DatasourcesInstance = "dsInst";
		internal const string DatasourcesInitMethod = "Init";
		internal const string DatasourcesInstanceType = "Datasources.DatasourcesMgr";
		internal const string DatasourceInstanceType = "Datasources.Datasource";
		internal const string DatasourceInitMethod = "Init";

		internal const string DataSourcesGVLMainName = "__GVL_Datasources";
		internal const string DataSourcesGVLConstantsName = "__GVL_Datasources_Constants";

		internal const string DatasourcesSymbolProgram = "__datasourcesSymbols";
		internal const string SymbolsRootInstsArr = "symbolsRootInstsArr";
		internal const string SymbolsRootRenamedInstsArr = "symbolsRootRenamedInstsArr";
		internal const string SymbolsRootArray = "symbolsRootArr";
		/// <summary>
		/// Element type of the default-update array declared in
		/// DatasourcesUpdateByDefaultLanguagemodel.
		/// </summary>
		internal const string UpdateByDefaultItem = "Datasources.UpdateByDefaultItem";
		/// <summary>
		/// AddUpdateByDefaultEntry writes this name as a literal for element access, so the two
		/// must match.
		/// </summary>
		internal const string UpdateByDefaultArray = "updateByDefaultArr";
		/// <summary>
		/// Declared as a UINT set to the number of emitted entries.
		/// </summary>
		internal const string UpdateByDefaultCount = "updateByDefaultCount";

		internal const string TypeDesc_Simple = "TypeDesc_Simple";
		internal const string TypeDesc_Struct = "TypeDesc_Struct";
		internal const string TypeDesc_Array = "TypeDesc_Array";

		internal const string DatasourceAppV3DriverLibNamespace = "DatasourceAppV3";
		internal const string ComponentAddress = "AddressLeafTreeNode";
		internal const string RootAddressDatasourceIndex = "RootAddressDatasourceIndex";

		internal const string ComponentSimple = "ComponentSimple";
		internal const string ComponentRenamed = "ComponentRenamed";
		internal const string ComponentPseudo = "ComponentPseudo";

		internal const string MappingDesc_ArraySubRange = "MappingDesc_ArraySubRange";
		internal const string MappingDesc_ArrayArbitrary = "MappingDesc_ArrayArbitrary";

		/// <summary>
		/// Member names of the generated type-description and tree-node structures, used as
		/// component identifiers.
		/// </summary>
		internal const string Member_TypeClass = "_typeClass";
		internal const string Member_Size = "_dwSize";
		internal const string Member_SwapSize = "_dwSwapSize";
		internal const string Member_NativeSize = "_dwNativeSize";

		internal const string Member_Father = "_Father";
		internal const string Member_Name = "_pstName";
		internal const string Member_TypeDesc = "_ITypeDesc";
		internal const string Member_Address = "_pAddress";
		internal const string Member_AccessRights = "_accessRights";
		internal const string Member_iComponents = "_iComponents";
		internal const string Member_Components = "_Components";
		internal const string Member_DataSourceIndex = "_dataSourceIndex";

		internal const string Member_BaseTypeDesc = "_IBaseTypeDesc";
		internal const string Member_Dimensions = "_iDimensions";
		internal const string Member_Dimension = "_Dimension";
		internal const string Member_MinRange = "MinRange";
		internal const string Member_MaxRange = "MaxRange";
		internal const string Member_ArrayStartOffsets = "_diArrayStartOffsets";

		internal const string Member_RemoteName = "_pstRemoteName";
		internal const string Member_IsMapped = "_xMapped";

	    internal const string Member_BitOffset = "_bitOffset";


		internal const string DatasourcesArray = "allDatasources";

		/// <summary>
		/// Appends "ProviderCFG" to the data source object's name; for example, "DS1" gives
		/// "DS1ProviderCFG".
		/// </summary>
		internal static string ProviderCFGInstance(IDataSourceObject datasource)
		{
			return ProviderNameBasedInst(datasource, "ProviderCFG");
		}

		/// <summary>
		/// Like ProviderCFGInstance, but with the suffix "ProviderInst", such as "DS1ProviderInst".
		/// </summary>
		internal static string ProviderInstance(IDataSourceObject datasource)
		{
			return ProviderNameBasedInst(datasource, "ProviderInst");
		}

		private static string ProviderNameBasedInst(IDataSourceObject datasource, string suffix)
		{
			return string.Format("{0}{1}", datasource.MetaObject.Name, suffix);
		}

		/// <summary>
		/// Fixed call slot numbers assigned to generated programs and GVLs. UpdateByDefaultProgram
		/// is the slot that DatasourcesUpdateByDefaultLanguagemodel returns as its
		/// GlobalInitCallSlot.
		/// </summary>
		internal static class CallSlots
		{
			internal const int PublicGVL = 58000;
			internal const int InstancesProgram = 57000;
			internal const int ConstantsGVL = 56500;
			internal const int SymbolsProgram = 56000;
			internal const int FrameVisualCallTreeProgram = 500;
			internal const int UpdateByDefaultProgram = 600;
		}
	}
}
