/*
 * Builds the declaration and code text that a visualization manager contributes to generated PLC
 * code. It adds quoted STRING constants (image extensions, root directory, project and
 * style-repository paths) to a caller's DeclarationHelper, writes a default hotkeys function block
 * and its FB_Init and Init methods to an XmlWriter, and emits global variable lists for settings,
 * image pools, named styles, license, client manager, textlist info and overlay state. Many steps
 * depend on compiler or visualization profile version flags, so the same object produces different
 * output per version. Path values go through CanonicalizeAndQuotePath first, and
 * GetPathVariableTypeByInitValue then sizes their STRING type from the quoted text.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	using System;
	using System.IO;
	using System.Text;
	using System.Xml;
	using System.Collections.Generic;
    using System.Diagnostics;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.TextList;

	using PELTELOR.ElreVia.VisualStyles;

	using PELTELOR.ElreVia.VisualObject.CodeGeneration;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
    using PELTELOR.ElreVia.VisualObject.Hotkeys;
    using PELTELOR.ElreVia.VisualObject.Hotkeys.Obsolete;

	using PELTELOR.ElreVia.DataSourcesObject;
	using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

    using VariableNameTypeTuple = PELTELOR.ElreVia.VisualObject.Hotkeys.VariableNameTypeTuple;

	/// <summary>
	/// Visualization manager object
	/// </summary>
	public partial class VisualManagerObject : GenericObject2, IVisualManagerObject11
	{
		/// <summary>
		/// Picks image extensions for SVG and other images. Defaults are svg, svg and bmp. With a
		/// target visualization they come from its formats: native but not full SVG support changes
		/// only the normal SVG extension, so the tiny one stays svg. Without native SVG support,
		/// both SVG extensions take the replacement extension. The image replacement extension
		/// always follows the target formats once a target visualization is present.
		/// </summary>
		private void DeclareImageHelpVars(DeclarationHelper superGlobalVars, bool containsTargetVisu)
		{
			// The extension and root-directory block and the path block below are gated
			// separately, so either can run without the other.
			if (CompilerVersions.GE_V35_3)
			{
				Debug.Assert(superGlobalVars != null, "superGlobalVars != null");
				
				string extension = "svg";
				string extensionTiny = "svg";
				string normalReplacement = "bmp";

				if (containsTargetVisu)
				{
					TargetVisualizationImageFormats availableFormats = new TargetVisualizationImageFormats(MetaObject);
					if (availableFormats.NativeSVGSupport)
					{
						if (!availableFormats.FullSVGSupport)
						{
							extension = availableFormats.SVGReplacementExtension;
						}
						// Else do nothing, as extension is already set to svg, which fits to the fullsvg-Tag of the target visualization.
					}
					else
					{
						// Example: if the target reports replacement extension png, both
						// __VISU_SVGFILE_EXTENSION and __VISU_SVGFILE_EXTENSION_TINY become 'png'.
						extensionTiny = extension = availableFormats.SVGReplacementExtension;
					}
					normalReplacement = availableFormats.ImageReplacementExtension;
				}

				// Values are wrapped in single quotes so they appear as string literals in the
				// generated declaration, e.g. 'svg'.
				superGlobalVars.AddVariable(Operator.Assign, "STRING", "__VISU_SVGFILE_EXTENSION", string.Format("'{0}'", extension), true);
				superGlobalVars.AddVariable(Operator.Assign, "STRING", "__VISU_SVGFILE_EXTENSION_TINY", string.Format("'{0}'", extensionTiny), true);
				if (CompilerVersions.GE_V35_5)
				{
					superGlobalVars.AddVariable(Operator.Assign, "STRING", "__VISU_IMAGE_REPLACEMENT_EXTENSION", string.Format("'{0}'", normalReplacement), true);
				}
				
				if (CompilerVersions.GE_V35_7)
				{
					// Root directory resolution: plain visu/ by default, $$PlcLogic$$/visu/ when
					// synchronized files are supported, and the $$visu$$ form from 3.5.8 on.
					string valRootDir = "visu/";
					if (_features.SupportsSyncronizedFiles(this))
					{
						valRootDir = "$$PlcLogic$$/visu/";
						if (CompilerVersions.GE_V35_8)
						{
							// Hide visu folder in file transfer dialog
							valRootDir = "$$PlcLogic$$/$$visu$$/";
						}
					}
					superGlobalVars.AddVariable(Operator.Assign, "STRING", "__VISU_ROOT_DIRECTORY", string.Format("'{0}'", valRootDir), true);
				}
			}

			// Development-side paths are declared only when files are not transferred to the PLC.
			if (CompilerVersions.GE_V35_4 && TransferFilesToPlc == false)
			{
				// The project path is the directory that holds the project file of the project
				// this object belongs to.
				string sPrimProjectPath = Path.GetDirectoryName(APEnvironment.Engine.Projects.GetProjectByHandle(this._metaObject.ProjectHandle).Path);
				string valProjPath = CanonicalizeAndQuotePath(sPrimProjectPath);
				superGlobalVars.AddVariable(
					Operator.Assign,
					GetPathVariableTypeByInitValue(valProjPath),
					"__VISU_PROJECTPATH",
					valProjPath,
					true);

				if (_ViewSettings.VisualizationStyle == null)
				{
					// For default visu style images, we need to put the standard image folder also to the visu styles repository, because the visu will search there first.
					valProjPath = CanonicalizeAndQuotePath(StylesInitialization.Singleton.TemporaryDirectory);
					superGlobalVars.AddVariable(
						Operator.Assign,
						GetPathVariableTypeByInitValue(valProjPath),
						"__VISU_DEFAULTSTYLEIMAGEPATH",
						valProjPath,
						true);
				}

				// One variable per repository source, named by its position, e.g.
				// __VISU_STYLEREPOSPATH_0 and __VISU_STYLEREPOSPATH_1, so the suffix follows the
				// order of the Sources list.
				for (int i = 0; i < APEnvironment.VisualizationStylesRepository.Sources.Count; i++)
				{
					IRepositorySource source = APEnvironment.VisualizationStylesRepository.Sources[i];

					// Style repository path
					valProjPath = CanonicalizeAndQuotePath(source.RootFolder);
					superGlobalVars.AddVariable(
						Operator.Assign,
						GetPathVariableTypeByInitValue(valProjPath),
						string.Format("__VISU_STYLEREPOSPATH_{0}", i),
						valProjPath,
						true);
				}
			}
		}

		private string GetPathVariableTypeByInitValue(string pathInitValue)
		{
			if (CompilerVersions.GE_V35_11_40)
			{
				Debug.Assert(pathInitValue != null, "pathInitValue != null");
				Debug.Assert(pathInitValue.Length >= 2, "pathInitValue.Length >= 2");
				Debug.Assert(pathInitValue[0] == '\'', "pathInitValue[0] == '\''");
				Debug.Assert(pathInitValue[pathInitValue.Length - 1] == '\'', "pathInitValue[pathInitValue.Length - 1] == '\''");
				return string.Format("STRING({0})", pathInitValue.Length - 2);
			}
			else
			{
				return "STRING";
			}
		}

		/// <summary>
		/// Example: C:\Proj\Images becomes 'c:/proj/images/'. The lowercasing also changes the case
		/// of every path character, and an empty input yields '/'.
		/// </summary>
		private string CanonicalizeAndQuotePath(string path)
		{
			// '/' is used as the separator and the path always ends with one.
			path = path.ToLowerInvariant().Replace('\\', '/');
			if (!path.EndsWith("/"))
			{
				path += "/";
			}

			return "\'" + path + "\'";
		}

		/// <summary>
		/// Writes the default key-handling function block. An InputsFbUtil is configured, the
		/// hotkey generator fills it, and CreateLanguageModel writes it. A temporary helper then
		/// collects FB_Init and Init methods, adapts them to _fbDescDefaultInputHandler and writes
		/// them after it to the same writer. The Init body depends on the variable list gathered
		/// during hotkey generation, so GenerateCode must run before it.
		/// </summary>
		private void WriteDefaultHotkeysPou(XmlWriter xmlwriter, string stTypeName, GenericFbDescription fbDesc, ILibraryIdentifiers idents)
		{
			Debug.Assert(xmlwriter != null);
			Debug.Assert(stTypeName != null);
			Debug.Assert(fbDesc != null);
			Debug.Assert(idents != null);

			// The flag passed in is true only when CheckHotkeysForAccessRights finds hotkeys with
			// access rights.
			InputsFbUtil iu = new InputsFbUtil(CheckHotkeysForAccessRights());
			if (CompilerVersions.GE_V35_7)
			{
				iu.AdditionalDeclarations = "VAR m_stNamespace : STRING(1); END_VAR";
			}
			// Adds a call that forwards Initialize to the base implementation with the parent visu
			// parameter.
			iu["Initialize"].AddMethodCode(-1, string.Format("SUPER^.Initialize({0});", InputsFbUtil.ParentVisuParameterVariable));
            List<string> lstVariablesToDefine = new List<string>();
			// lstVariablesToDefine is handed to the generator and read afterwards to build the
			// Init method body.
			STHotkeysCodeGeneration hotkeyGenerator = new STHotkeysCodeGeneration(
                _hotkeys, _metaObject, iu, null, new VarInfo[0], 
                lstVariablesToDefine, 1, idents);
			hotkeyGenerator.GenerateCode(true);
			if (CompilerVersions.GE_V35_8)
			{
				// From 3.5.8 the variables reported for "Open Dialog" become a VAR_INPUT block
				// appended to the extra declarations. A tuple (x, INT) yields " VAR_INPUT x : INT;
				// END_VAR". This has to happen before CreateLanguageModel, which receives iu.
				List<VariableNameTypeTuple> varList = hotkeyGenerator.GetListOfVariablesToDefine("Open Dialog");
				iu.AdditionalDeclarations += " VAR_INPUT ";
				foreach (VariableNameTypeTuple v in varList)
				{
					iu.AdditionalDeclarations += v.Name + " : " + v.Type + "; ";
				}
				iu.AdditionalDeclarations += "END_VAR";
			}

            string messageGuidPragma = this.MessageGuidPragma;
			InputHandlingVariableDeclarationTable_Base declarationTable = null;
			// The generator's declaration table is passed only from profile 3.5.18; older profiles
			// pass null.
			if (VisualizationProfileVersions.GE_V35_18)
			{
				declarationTable = hotkeyGenerator.InputHandlingVariableDeclaration;
			}
			iu.CreateLanguageModel(xmlwriter, _metaObject.ProjectHandle, stTypeName, idents.ICallOnInitialize,
				_fbDescDefaultInputHandler, messageGuidPragma, declarationTable);

			// The helper only collects methods: its methods are generated below, and the helper
			// itself is never written.
			FbHelper tempFbHelper = new FbHelper("Dummy");
			MethodHelper fbInit = new MethodHelper("FB_Init", "BOOL");
			fbInit.Declaration.AddVariable(Operator.InOut, "BOOL", "bInitRetains");
			fbInit.Declaration.AddVariable(Operator.InOut, "BOOL", "bInCopyCode");
			string stmnt = string.Format(
				"{{IF defined(variable:{0})}}\r\n\t{0} := THIS^;\r\n\t{1}.Register(THIS^);\r\n{{ELSE}}\r\n\t{{error '{2}' show_compile}}\r\n{{END_IF}}",
				idents.DefaultKeyhandlerItf, idents.InitOnStartupInstance, Strings.Error_LibVersion_NoHotkeySupport);
			fbInit.Statements = new Statement(stmnt);
			tempFbHelper.AddMethod(fbInit);

			// Both builders return an empty string when there are no variables, which gives Init
			// an empty body.
			if (VisualizationProfileVersions.GE_V35_10)
			{
				MethodHelper MethodInit = new MethodHelper("Init", "BOOL");
				stmnt = BuildDatasourcesActivationCode(lstVariablesToDefine, idents);
				MethodInit.Statements = new Statement(stmnt);
				tempFbHelper.AddMethod(MethodInit);	
			}
			else
			{
				MethodHelper MethodInit = new MethodHelper("Init", "BOOL");
				stmnt = BuildDataserverActivationCode_Obsolete(lstVariablesToDefine, idents);
				MethodInit.Statements = new Statement(stmnt);
				tempFbHelper.AddMethod(MethodInit);	
			}
			
			// Adaptation happens before generation so the emitted methods match the default input
			// handler description.
			GenericFbGenerator.AdaptFbToDescription(tempFbHelper, _fbDescDefaultInputHandler);


			LanguageModelGenerator generator = new LanguageModelGenerator(xmlwriter);
			generator.MessageGuidPragma = messageGuidPragma;
			foreach (MethodHelper mh in tempFbHelper.Methods)
			{
				mh.Generate(generator);
			}
		}

		/// <summary>
		/// Returns true as soon as an IHotkeyInput2 with a nonempty AccessRights collection is
		/// found. It returns false at the first hotkey that is not an IHotkeyInput2, without
		/// looking at later ones, and false when no hotkeys are configured.
		/// </summary>
		private bool CheckHotkeysForAccessRights()
		{
			bool bRet = false;
            foreach (IHotkeyInput hki in _hotkeys.ConfiguredHotkeys )
            {
				if (hki is IHotkeyInput2)
				{
					IHotkeyInput2 hki2 = (hki as IHotkeyInput2);
					if (hki2.AccessRights != null && hki2.AccessRights.Count > 0)
					{
						return true;
					}
					continue;
				}
				return false;
            }
			return bRet;
		}

		/// <summary>
		/// Produces an activation block guarded by a defined check on the datasources global.
		/// Example: expressions "a . b" and "c" give BeginDataConfiguration(TRUE), then one call
		/// each with ADR('a.b') and ADR('c'), then EndDataConfiguration(), all inside IF and
		/// END_IF.
		/// </summary>
		private string BuildDatasourcesActivationCode(List<string> lstVariablesToUse, PELTELOR.ElreVia.VisualObject.CodeGeneration.ILibraryIdentifiers idents)
		{
			Debug.Assert(lstVariablesToUse != null);
			Debug.Assert(idents != null);
			if (lstVariablesToUse.Count == 0)
			{
				return string.Empty;
			}

			VariableExpressionCollector coll = new VariableExpressionCollector(lstVariablesToUse);
			coll.Collect();
		
			// Capacity is a sizing estimate of 250 characters plus 200 per expression.
			StringBuilder afterwards = new System.Text.StringBuilder(250 + coll.CollectedExpressions.Length * 200);
			string stFullName = Common.GVL_DATASOURCESINTERN + ".g_Datasources";
			

			afterwards.AppendLine(string.Format("{{IF defined(variable:{0})}}", stFullName));
            afterwards.AppendLine(string.Format("{0}.BeginDataConfiguration(TRUE);", stFullName));
			foreach (string s in coll.CollectedExpressions)
			{
				// prepare the given variable name
				// 1) simplest case: no prefix at all
				string stVarName = s.Replace(" ", "");

				// send the expression to the datasource
				afterwards.AppendLine(
					string.Format("{0}(ADR('{1}'), TRUE);", idents.Visu_FctActivateDataSourcesVar, stVarName));
			}
            afterwards.AppendLine(string.Format("{0}.EndDataConfiguration();", stFullName));
			afterwards.AppendLine(@"{END_IF}");
			return afterwards.ToString();
		}

        /// <summary>
        /// Same structure as the datasources variant, but the guard also requires the
        /// DataServerInstance attribute on the data server variable, and each expression goes to
        /// the data server activation function.
        /// </summary>
        [Obsolete("Use BuildDatasourcesActivationCode() instead.")]
		private string BuildDataserverActivationCode_Obsolete(List<string> lstVariablesToUse, PELTELOR.ElreVia.VisualObject.CodeGeneration.ILibraryIdentifiers idents)
		{
            Debug.Assert(lstVariablesToUse != null);
            Debug.Assert(idents != null);
			if (lstVariablesToUse.Count == 0)
			{
				return string.Empty;
			}

            
			VariableExpressionCollector coll = new VariableExpressionCollector(lstVariablesToUse);
			coll.Collect();

            StringBuilder afterwards = new System.Text.StringBuilder(250 + coll.CollectedExpressions.Length * 200);
            string dataServerAttributeName = "DataServerInstance";
            string stDataServerVar = Common.GVL_DATASERVERINTERN + ".g_DataServer";
            afterwards.AppendLine(string.Format("{{IF defined(variable:{0}) AND hasattribute(variable:{0}, '{1}')}}", stDataServerVar, dataServerAttributeName));
            afterwards.AppendLine(string.Format("{0}.BeginDataConfiguration(TRUE);", stDataServerVar));

            foreach (string s in coll.CollectedExpressions)
            {
                // prepare the given variable name
                // 1) simplest case: no prefix at all
                string stVarName = s.Replace(" ", "");

                // send the expression to datasource
                afterwards.AppendLine(
					string.Format("{0}(ADR('{1}'), TRUE);", idents.Visu_FctActivateDataServerVar, stVarName));
            }
            afterwards.AppendLine(string.Format("{0}.EndDataConfiguration();", stDataServerVar));
			afterwards.AppendLine(@"{END_IF}");
			return afterwards.ToString();
		}

		/// <summary>
		/// Declares the settings instance as a variable named __Inst_ plus the type name. For a POU
		/// named Visu this is __Inst___VisuSettings_Visu of type __VisuSettings_Visu. Image pools,
		/// textlists and style instances are then added to the same GVL.
		/// </summary>
		[Obsolete("This method is only necessary for compilerversions < 3.5.7")]
		private void FillBothStandardAndBeforeCompile_Obsolete(LanguageModelMixture lmmixture, ILibraryIdentifiers idents)
		{
			Debug.Assert(lmmixture != null, "lmmixture != null");
			Debug.Assert(idents != null, "idents != null");

			string settingsGlobalInst = string.Format("__VisuSettings_{0}", this.GetPOUName());
			DeclarationHelper globalHelper = new DeclarationHelper(true);
			globalHelper.AddVariable(Operator.Assign, settingsGlobalInst, string.Format("__Inst_{0}", settingsGlobalInst));
			InstantiateImagePoolsAndTextlists(globalHelper, null, null, null, false, null, null, null);

            if (!CompilerVersions.GE_V35_6
				&& CompilerVersions.GE_V33_0_20
				&& _viewSettings is IVisualManagerViewSettings4
				&& TransferFilesToPlc)
			{
				globalHelper.AddVariable(Operator.Assign, "BOOL", "g_bTransferFilesToPlc");
			}

            // Style declarations must go into globalHelper before it is written below. The
            // named-styles GVL is written to the writer first, inside DeclareStyleInstances.
            DeclareStyleInstances(lmmixture, globalHelper, idents);

			TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter, _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL, "Visu__VisualManager__GVL__0", globalHelper, MessageGuidPragma, string.Empty /* just used for name space creation for std lib*/, VisuSignatureFlag.LinkAlways);
		}

		/// <summary>
		/// From compiler 3.4.4, style function block variables go into the caller's GVL helper.
		/// Named style objects get a separate super-global GVL that is written immediately. Older
		/// compilers declare nothing here.
		/// </summary>
		private void DeclareStyleInstances(LanguageModelMixture lmmixture, DeclarationHelper dhGvlForMainInstances, ILibraryIdentifiers idents)
		{
			Debug.Assert(lmmixture != null, "lmmixture != null");
			Debug.Assert(dhGvlForMainInstances != null, "dhGvlForMainInstances != null");
			Debug.Assert(idents != null, "idents != null");

            if (CompilerVersions.GE_V34_4)
            {
				// create styles code generator and declare global vars for the styles
				CodeGenerationStyles styles = new CodeGenerationStyles(this, idents);

				styles.DeclareStyleFBVariables(dhGvlForMainInstances);
				
				// named styles get their own GVL
				DeclarationHelper dhGvlForNamedStyles = new DeclarationHelper(true);
                styles.DeclareNamedObjects(dhGvlForNamedStyles);

                 
                TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter, 
					_guidNamedStyles, 
					"Visu__NamedStyles", 
					dhGvlForNamedStyles,
					MessageGuidPragma, 
					string.Empty /* just used for name space creation for std lib */, 
					VisuSignatureFlag.LinkAlways|VisuSignatureFlag.SuperGlobal|VisuSignatureFlag.CheckEvenIfSuperGlobal);
            }
		}

		/// <summary>
		/// Current counterpart of FillBothStandardAndBeforeCompile_Obsolete. It declares the
		/// settings instance, adds a frame path manager when the application holds a datasources
		/// object, and adds image pools and textlists. The GVL is written with priority 50000 from
		/// profile 3.5.15 and an empty priority before that.
		/// </summary>
		private void DoInstantiateImagePoolsTextListsAndSettings(LanguageModelMixture lmmixture, ILibraryIdentifiers idents)
		{
			Debug.Assert(lmmixture != null, "lmmixture != null");
			Debug.Assert(idents != null, "idents != null");

			string settingsGlobalInst = string.Format("__VisuSettings_{0}", this.GetPOUName());
			DeclarationHelper globalHelper = new DeclarationHelper(true);
			globalHelper.AddVariable(Operator.Assign, settingsGlobalInst, string.Format("__Inst_{0}", settingsGlobalInst));
			if (IsDatasourceManagerInApplication())
			{
				// Instantiation of Datasource editor framepath switcher 
				globalHelper.AddVariable(
					Operator.Assign, 
					"VisuElems.VisuFbDatasourceFramePathManager", 
					"g_DatasourcesFramePathManager");
			}
			InstantiateImagePoolsAndTextlists(globalHelper, null, null, null, false, null, null, null);

			string optPriority = VisualizationProfileVersions.GE_V35_15 ? "50000" : string.Empty;

			TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter, _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL, "Visu__VisualManager__GVL__0", globalHelper, MessageGuidPragma, optPriority, VisuSignatureFlag.Generated | VisuSignatureFlag.LinkAlways);
		}

        /// <summary>
        /// Checks only the direct sub-objects of the application object; nested objects are not
        /// searched.
        /// </summary>
        private bool IsDatasourceManagerInApplication()
        {
			foreach (Guid guidObject in APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, ApplicationGuid).SubObjectGuids)
			{
				IMetaObjectStub objSub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, guidObject);
				if (typeof(IDataSourcesObject).IsAssignableFrom(objSub.ObjectType))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes a fixed GVL holding a single license manager instance, marked qualified-only and
		/// hidden.
		/// </summary>
		private void CreateLicenseGVL(
            XmlWriter xmlwriter,
            string stMessageGuidPragma)
		{
			StringBuilder content = new StringBuilder(2000);
			content.AppendLine("{attribute 'qualified_only'}");
			content.AppendLine("{attribute 'hide'}");
			content.AppendLine("VAR_GLOBAL");
			content.AppendLine("\tVisual_OLM : OLM_OnlineLicenseManager;");
			content.AppendLine("END_VAR");

			VisuSignatureFlag codeFlags = VisuSignatureFlag.LinkAlways;
			codeFlags |= VisuSignatureFlag.Generated;

			TextualLanguageModelUtils.WriteGlobalVarList(xmlwriter, _guidLicenseGVL, LicenseGVLName, content.ToString(), stMessageGuidPragma, string.Empty, codeFlags, false);
		}

		/// <summary>
		/// Requires _viewSettings to implement IVisualManagerViewSettings6; the cast throws
		/// otherwise. A nonempty namespace gets a trailing dot to qualify the type names. Example:
		/// MaxNumOfClients 4 gives ARRAY[0..3] and iMaxNumOfClients := 4, with the manager pointing
		/// at that array.
		/// </summary>
		private void CreateGlobalClientManagerGVL(XmlWriter xmlwriter, string stMessageGuidPragma, bool bAddInitCodeForTargetClients, List<string> alInitCodes, ILibraryIdentifiers idents, string stNamespace)
		{
			if (!String.IsNullOrEmpty(stNamespace))
				stNamespace += ".";
			
			IVisualManagerViewSettings6 settings = (IVisualManagerViewSettings6)_viewSettings;

			StringBuilder content = new StringBuilder(2000);
			content.AppendLine("{attribute 'qualified_only'}");
			content.AppendLine("{attribute 'hide'}");
			content.AppendLine("VAR_GLOBAL");
			content.AppendLine(String.Format("\tavci : ARRAY[0..{0}] OF {1}VisualClientInfo;", settings.MaxNumOfClients - 1, stNamespace));
			content.AppendLine(String.Format("\tg_GlobalClientManager_Inst : {1}VisuFbGlobalClientManager := (pavciVisualClients := ADR(avci), iMaxNumOfClients := {0});", settings.MaxNumOfClients, stNamespace));
			content.AppendLine("END_VAR");

			VisuSignatureFlag codeFlags = VisuSignatureFlag.LinkAlways;
			codeFlags |= VisuSignatureFlag.Generated;

			TextualLanguageModelUtils.WriteGlobalVarList(xmlwriter, _guidGlobalClientManagerGVL, GlobalClientManagerGVLName, content.ToString(), stMessageGuidPragma, string.Empty, codeFlags, false);
		}

		/// <summary>
		/// Writes the GVL only when there are textlist infos to register or namespace variables to
		/// declare; otherwise no GVL is written. When a cache is given, its infos count as present
		/// whenever they are non-null, and AddTextlistInfo then still declares the singleton.
		/// </summary>
		private void CreateCommonVisuManagerGVL(XmlWriter xmlwriter, string stMessageGuidPragma, 
			VisualConstraintCheckerCache constraintCheckerCache, 
			INamespacesMappingTable optNamespacesMapping, 
			ILibraryIdentifiers idents)
		{
			Debug.Assert(idents != null, "idents != null");

			IEnumerable<IComboboxTextlistInfo> textlistInfosToRegister = null;
			if(constraintCheckerCache != null && constraintCheckerCache != null)
			{
				// Requires the cache to implement IVisualConstraintCheckerCache4; the cast throws
				// otherwise.
				textlistInfosToRegister = ((IVisualConstraintCheckerCache4)constraintCheckerCache).GetTextlistInfos;
			}

			INamespacesLanguageModelInfo namespaceLMInfo = optNamespacesMapping != null ? optNamespacesMapping.GetLMInfoForAmbigousLibs() : null;
			if (textlistInfosToRegister != null || (namespaceLMInfo != null && namespaceLMInfo.SomethingToDeclare))
			{
				StringBuilder content = new StringBuilder(2000);
				content.AppendLine("{attribute 'qualified_only'}");
				content.AppendLine("{attribute 'hide'}");
				content.AppendLine("VAR_GLOBAL");
				AddTextlistInfo( textlistInfosToRegister, content);
				if (namespaceLMInfo != null)
				{
					namespaceLMInfo.DeclareVariables(content, idents);
				}

				content.AppendLine("END_VAR");
				
				VisuSignatureFlag codeFlags = VisuSignatureFlag.LinkAlways;
				codeFlags |= VisuSignatureFlag.Generated;
				string optPriority = VisualizationProfileVersions.GE_V35_15 ? "51000" : string.Empty;

				TextualLanguageModelUtils.WriteGlobalVarList(xmlwriter, _guidBeforeCompileCommonGVL, BeforeCompileCommonGVLName, content.ToString(), stMessageGuidPragma, optPriority, codeFlags, false);
			}
		}

		/// <summary>
		/// Declares overlayActive or legacyActive as an INT, depending on overlayActive.
		/// </summary>
		private void CreateOverlayGVL(XmlWriter xmlwriter, string stMessageGuidPragma, bool overlayActive)
		{
			StringBuilder content = new StringBuilder(2000);
			content.AppendLine("{attribute 'hide'}"); // don't show in the POU choice lists 
            content.AppendLine("{attribute 'qualified_only'}");
			content.AppendLine("VAR_GLOBAL");
			if (overlayActive)
			{
				content.AppendLine("\toverlayActive : INT;");
			}
			else
			{
				content.AppendLine("\tlegacyActive : INT;");
			}
			content.AppendLine("END_VAR");

			VisuSignatureFlag codeFlags = VisuSignatureFlag.LinkAlways;

			// id is different for different vm objects, to handle multiple visu managers in the same application
			Guid guidOverlayGVL = GuidHelper.CreateNameBasedGuid(MyPluginGuid, _metaObject.ObjectGuid, OverlayGVLName, GuidHelper.UUIDVersion.Version5);
			TextualLanguageModelUtils.WriteGlobalVarList(xmlwriter, guidOverlayGVL, OverlayGVLName, content.ToString(), stMessageGuidPragma, string.Empty, codeFlags, true);
		}

		/// <summary>
		/// Resolves each info's text list object and passes it to
		/// AddExpressionToFilterIdsWithoutTextListEntry, which receives the expression list. The
		/// collected expressions are then declared as one array plus a singleton instance pointing
		/// at it.
		/// </summary>
		private void AddTextlistInfo(IEnumerable<IComboboxTextlistInfo> infosTextlist, StringBuilder sb)
		{
            List<string> expressions = new List<string>();
            
			if (infosTextlist != null)
			{
				int hProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				Dictionary<string, int> dict = new Dictionary<string, int>();
				foreach (IComboboxTextlistInfo info in infosTextlist)
				{
					IMetaObject metaObj = null;
					if (info is IComboboxTextlistInfo2)
					{
						// If no project matches ProjectId, the handle stays 0 and the existence
						// check below decides whether anything is read.
						int projectHandle = 0;
						var info2 = info as IComboboxTextlistInfo2;
						if (string.IsNullOrEmpty(info2.ProjectId))
						{
							projectHandle = hProj;
						}
						else
						{
							// dict caches project id to handle, but only after a successful match,
							// so unmatched ids are searched again for each info.
							if (dict.ContainsKey(info2.ProjectId))
							{
								projectHandle = dict[info2.ProjectId];
							}
							else
							{
								foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
								{
									if (String.Compare(proj.Id, info2.ProjectId, StringComparison.OrdinalIgnoreCase) == 0)
									{
										if (APEnvironment.ObjectMgr.ExistsObject(proj.Handle, info.TextlistGuid))
										{
											IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, info.TextlistGuid);
											projectHandle = stub.ProjectHandle;
											dict.Add(proj.Id, stub.ProjectHandle);
											break;
										}
									}
								}
							}
						}

						if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, info.TextlistGuid))
						{
							metaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, info.TextlistGuid);
						}
					}
					else
					{
						// Infos without a project id are read from the primary project without an
						// existence check.
						metaObj = APEnvironment.ObjectMgr.GetObjectToRead(hProj, info.TextlistGuid);
					}
					if (metaObj != null)
					{
						ITextListObjectContainer container = metaObj.Object as  ITextListObjectContainer;
						if (container != null)
						{
							// A container contributes one entry per implementation; a single text
							// list object contributes one.
							foreach (ITextListObjectImplementation implementation in container.TextListObjectImplementations)
							{
								AddExpressionToFilterIdsWithoutTextListEntry(sb, expressions, info, implementation.TextListObject as ITextListObject2);
							}
						}
						else if (metaObj.Object is ITextListObject2)
						{
							ITextListObject2 txt = metaObj.Object as ITextListObject2;
							AddExpressionToFilterIdsWithoutTextListEntry(sb, expressions, info, txt);
						}
					}
				}
			}

            // Example: two expressions give ARRAY[0..1] and iNumberEntries:=2. The array is
            // written with Append, so it shares a line with the instance declaration.
            if (expressions.Count > 0)
            {
                sb.Append(String.Format("compactInfo : ARRAY[0..{0}] OF VisuElems.Visu_StructTextlistInfos := [", expressions.Count - 1));
                for (int i = 0; i < expressions.Count; i++)
                {
                    sb.Append(expressions[i]);
                    if (i < expressions.Count - 1)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append("];");
                sb.AppendLine(String.Format("InstTextlistInfo : VisuElems.VisuFb_CompactTextListInfoSingleton := (pTextListinfo:=ADR(compactInfo),iNumberEntries:={0});", expressions.Count));
            }
            else
            {
                // With no expressions the singleton is still declared, with a zero pointer and
                // zero entries.
                sb.AppendLine("InstTextlistInfo : VisuElems.VisuFb_CompactTextListInfoSingleton := (pTextListinfo:=0,iNumberEntries:=0);");

            }
		}

	}
}
