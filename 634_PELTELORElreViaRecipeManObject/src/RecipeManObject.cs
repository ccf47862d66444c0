namespace PELTELOR.ElreVia.RecipeManObject
{
	#region usings

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using System.Diagnostics;
	using System.Text;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using Checksums = PELTELOR.ElreVia.Compression.Checksums;
	using PELTELOR.ElreVia.ApplicationObject;

	#endregion

	/// <summary>
	/// Project object whose accepted children are recipe definitions; its language model is built
	/// from those children, its storage settings and RecipesInPlc.
	/// </summary>
	[TypeGuid("{09ECC42E-586D-4A08-932F-5BDCAC20BB55}")]
	[StorageVersion("3.3.0.0")]
	public class RecipeManObject : GenericObject2, IRecipeManObject3, ILanguageModelProviderWithDependencies, IHasLocalizedDisplayName, IApplicationChildObject
							
	{
		#region nested classes

		/// <summary>
		/// Fixed identifiers used both as names in the generated code and as seeds for name-based
		/// GUIDs in GetLanguageModel, so changing one also changes the GUID of the element written
		/// for it.
		/// </summary>
		internal static class Names
		{
			public const string RecipeFactoryFb = "RecipeFactory";
			public const string FactoryCreate	= "CreateRecipe";
			public const string FactoryFree		= "FreeRecipe";

			public const string InitFb			= "RecipeManagementInit";
			public const string InitFbInit		= "FB_Init";
			public const string InitFbReinit	= "FB_Reinit";
			public const string InitFbMyInit	= "Initialize";

			/// <summary>
			/// The GVL written under this name gets the object's own GUID and the signature flag;
			/// the one under GVL_3300 gets a GUID derived from its name.
			/// </summary>
			public const string GVL				= "GVL_RecipeManagement";
			public const string GVL_3300		= "GVL_RecipeManagement_3300";
		}

		/// <summary>
		/// Produces the text of each generated declaration and body. Properties built with
		/// string.Format return at once and leave the buffers untouched. The others append to
		/// _sbTemp (and InitFbMyInitBody also to _sbTemp2) and end in GetReturnValue, which empties
		/// both buffers, so interleaving two such reads would mix their output.
		/// </summary>
		private class LanguageModelHelper
		{
			/// <summary>
			/// Name of the INT constant declared in FactoryInterface; CreateRecipe and FreeRecipe
			/// use it as their loop bound instead of a literal.
			/// </summary>
			public const string BUFFERSIZE	= "BUFFERSIZE";
			
			/// <summary>
			/// _sbTemp holds the text a property returns; _sbTemp2 is filled only by
			/// InitFbMyInitBody with the inner init code, which is later wrapped into _sbTemp.
			/// </summary>
			StringBuilder				_sbTemp		= new StringBuilder();
			StringBuilder				_sbTemp2	= new StringBuilder();
			RecipeManObject				_obj; 
			/// <summary>
			/// Parallel arrays: entry i of _stsDefinitions is the name of _rdoChildren[i], and i is
			/// also the index of that definition's pool, flag array and g__RecipeDefinitions
			/// element in the generated code.
			/// </summary>
			string 						[] _stsDefinitions;
			IRecipeDefinitionObject 	[] _rdoChildren;
			ILibraryIdentifiers			_identifiers;

			/// <summary>
			/// Reads every sub-object of the meta object and keeps those whose object implements
			/// IRecipeDefinitionObject. If two children share a name, the dictionary keeps the
			/// later one and both entries in the name list resolve to that object.
			/// </summary>
			public LanguageModelHelper(RecipeManObject obj)
			{
				Debug.Assert(obj != null && obj.MetaObject != null);
				_obj = obj;
				List<string> definitions = new List<string>();
				Dictionary<string, IRecipeDefinitionObject> dictDefinitions = new Dictionary<string, IRecipeDefinitionObject>() ;
				_identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(obj.MetaObject);
				
				foreach (Guid gd in obj.MetaObject.SubObjectGuids)
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(obj.MetaObject.ProjectHandle, gd);
					if (typeof(IRecipeDefinitionObject).IsAssignableFrom(mo.Object.GetType()))
					{ 
						dictDefinitions[mo.Name] = (IRecipeDefinitionObject) mo.Object;
						definitions.Add(mo.Name); 
					}
				}
				// Sorting by name only from compiler 3.4.1. Otherwise sub-object order is kept.
				// The order fixes every index used in the generated code, so switching it
				// renumbers the pools and arrays.
				if (CompilerVersions.GE_34_1)
				{
					definitions.Sort();
				}
				_stsDefinitions = definitions.ToArray();
				// Children are rebuilt from the name list, not from the enumeration, so that after
				// sorting _rdoChildren[i] still matches _stsDefinitions[i].
				var children = new List<IRecipeDefinitionObject>();
				foreach (string def in definitions)
				{
					IRecipeDefinitionObject rdoChild = dictDefinitions[def];
					children.Add(rdoChild); 
				}
				_rdoChildren = children.ToArray();
				Debug.Assert(_stsDefinitions.Length == _rdoChildren.Length);
			}

			/// <summary>
			/// Without definitions only an empty VAR_GLOBAL block is returned, hidden from 3.3.2.
			/// Otherwise g_VisuRecipeCommands is declared and constructed with the manager instance
			/// that GlobalVariables declares as its init argument.
			/// </summary>
			public string GlobalVariables3300
			{
				get
				{
					if (!HasRecipeDefinitions)					 
					{
						if (CompilerVersions.GE_33_2)
						{ 
							return
	"{attribute 'hide'}\r\n" + 
	"VAR_GLOBAL\r\n" +
	"END_VAR"; 
						}
						return 
	"VAR_GLOBAL\r\n" +
	"END_VAR";
					}

					string globalInitSlotPragma = string.Empty;
					string strVisuRecipeCommandsDeclaration = string.Format("{0} : {1}({2});", "g_VisuRecipeCommands", _identifiers.Visu_RecipeCommands, "g__RecipeManager__inst");
					if (Common.CompilerVersionIncludesDataSourcesAwareness)
					{
						globalInitSlotPragma = GLOBALINIT_150000;
					} 
					if (CompilerVersions.GE_33_1)
					{
						string strNewLine = "\r\n";
						_sbTemp.AppendFormat(
@"{{attribute 'hide'}}{2}{{implicit on}}
{0}
VAR_GLOBAL
    {1}
{{implicit off}}
END_VAR
", globalInitSlotPragma, strVisuRecipeCommandsDeclaration, strNewLine);
					}
					else
					{ 
						_sbTemp.AppendFormat( 
@"{{implicit on}}
{0}
VAR_GLOBAL
    {1}
{{implicit off}}
END_VAR
", globalInitSlotPragma, strVisuRecipeCommandsDeclaration);
					}
					return GetReturnValue();
				}
			}
			
			

			/// <summary>
			/// With definitions, declares the factory and manager instances, one interface slot per
			/// definition, the value array, the persistency helper and the description array.
			/// Example: three definitions with 2, 0 and 4 variables give count 6, g__IRecipeDefs
			/// ARRAY[0..2], g__RecipeDefs ARRAY[0..11] (two halves per definition) and
			/// g__RecipeVariableDescriptions ARRAY[0..5]; InitFbMyInitBody fills exactly these
			/// offsets.
			/// </summary>
			public string GlobalVariables
			{
				get
				{
					if (!HasRecipeDefinitions)					 
					{ 
						if (CompilerVersions.GE_33_2)
						{ 
							return
	"{attribute 'hide'}\r\n" + 
	"VAR_GLOBAL\r\n" +
	"END_VAR"; 
						}
						return 
	"VAR_GLOBAL\r\n" +
	"END_VAR";
					}

					int iRecipeVariablesCount = RecipeVariablesCount;
					string globalInitSlotPragma = string.Empty;
					// The textual helper type is the default. From 3.3 binary storage switches to
					// the binary helper; before 3.3 the textual type is used whatever the storage
					// type.
					string gVariableString = _identifiers.TxtManyFilesPersistantRecipeHelper;
					string stRecipeManagerFbDeclaration = string.Empty;
					string stRecipeFactoryFbDeclaration = string.Empty;
					if (CompilerVersions.GE_33)
					{
						if (_obj.StorageSettings.StorageType == RecipeManagerStorageType.Binary)
						{
							gVariableString = _identifiers.BinaryManyFilesPersistantRecipeHelper;
						}
						// Interface-typed references to the two instances exist only from 3.3;
						// before that {20} and {21} expand to empty strings.
						stRecipeManagerFbDeclaration = string.Format("{0} : {1} := {2};", "g_RecipeManager", _identifiers.IRecipeManager, "g__RecipeManager__inst");
						stRecipeFactoryFbDeclaration = string.Format("{0} : {1} := {2};", "g_RecipeFactory", _identifiers.IRecipeFactory, "g__RecipeFactory__inst");
						
					}
					if (Common.CompilerVersionIncludesDataSourcesAwareness)
					{
						globalInitSlotPragma = GLOBALINIT_150000;
					} 
					if (CompilerVersions.GE_33_1)
					{
						string strNewLine = "\r\n";
						// Apart from the hide attribute and the newline placed by {22}, this
						// format matches the one in the else branch; index 4 is the upper bound of
						// both definition-sized arrays.
						_sbTemp.AppendFormat("{{attribute 'hide'}}{22}{{implicit on}}\r\n{12}\r\nVAR_GLOBAL\r\n\t{0} : {1};\r\n\t{2} : {14};\r\n\t{3} : ARRAY[0..{4}] OF {15};\r\n\t{5} : ARRAY[0..{6}] OF {16};\r\n{7} : {13};\r\n\t{8} : {17};\t\t\t// this variable is needed because we cannot assign the ADR(g_PersistentHelper) TO a Pointer TO IPersistentHelper directly\r\n\t{9} : ARRAY[0..{4}] OF {18};\r\n    {10} : ARRAY[0..{11}] OF {19};\r\n    {20}\r\n    {21}\r\n",
						"g__RecipeFactory__inst", // 0
						Names.RecipeFactoryFb, // 1
						"g__RecipeManager__inst", // 2
						"g__IRecipeDefs", // 3
						_stsDefinitions.Length - 1, // 4
						"g__RecipeDefs", // 5
						iRecipeVariablesCount * 2 - 1, // 6
						"g__RecipePersistencyHelper", // 7
						"g__tempPersistencyHelperInterface", // 8
						"g__RecipeDefinitions", // 9
						"g__RecipeVariableDescriptions", // 10
						iRecipeVariablesCount - 1, // 11
						globalInitSlotPragma, // 12
						gVariableString, // 13
						_identifiers.RecipeManager, // 14
						_identifiers.IRecipeDefinition, // 15
						_identifiers.RecipeDataValue, // 16
						_identifiers.IPersistentRecipeHelper, // 17
						_identifiers.RecipeDefinition, // 18
						_identifiers.RecipeVariableDescription, // 19 
						stRecipeManagerFbDeclaration, // 20 
						stRecipeFactoryFbDeclaration, // 21
						strNewLine); // 22
					}
					else
					{ 
						_sbTemp.AppendFormat("{{implicit on}}\r\n{12}\r\nVAR_GLOBAL\r\n\t{0} : {1};\r\n\t{2} : {14};\r\n\t{3} : ARRAY[0..{4}] OF {15};\r\n\t{5} : ARRAY[0..{6}] OF {16};\r\n{7} : {13};\r\n\t{8} : {17};\t\t\t// this variable is needed because we cannot assign the ADR(g_PersistentHelper) TO a Pointer TO IPersistentHelper directly\r\n\t{9} : ARRAY[0..{4}] OF {18};\r\n    {10} : ARRAY[0..{11}] OF {19};\r\n    {20}\r\n    {21}\r\n",
						"g__RecipeFactory__inst", // 0
						Names.RecipeFactoryFb, // 1
						"g__RecipeManager__inst", // 2
						"g__IRecipeDefs", // 3
						_stsDefinitions.Length - 1, // 4
						"g__RecipeDefs", // 5
						iRecipeVariablesCount * 2 - 1, // 6
						"g__RecipePersistencyHelper", // 7
						"g__tempPersistencyHelperInterface", // 8
						"g__RecipeDefinitions", // 9
						"g__RecipeVariableDescriptions", // 10
						iRecipeVariablesCount - 1, // 11
						globalInitSlotPragma, // 12
						gVariableString, // 13
						_identifiers.RecipeManager, // 14
						_identifiers.IRecipeDefinition, // 15
						_identifiers.RecipeDataValue, // 16
						_identifiers.IPersistentRecipeHelper, // 17
						_identifiers.RecipeDefinition, // 18
						_identifiers.RecipeVariableDescription, // 19 
						stRecipeManagerFbDeclaration, // 20 
						stRecipeFactoryFbDeclaration); // 21	
					}
					// Before 3.5.5 the init function block is instantiated here. From 3.5.5
					// initialization runs through the slot functions written in GetLanguageModel,
					// so no instance is needed.
					if(!CompilerVersions.GE_35_5)
						_sbTemp.AppendFormat("g__ImplRecipeInit : {0};\r\n", Names.InitFb);
					_sbTemp.Append("{implicit off}\r\n");
					_sbTemp.Append("END_VAR\r\n");
					return GetReturnValue();
				}
			}

			const string BOOLARRAY = "boolPool_";

			const string POOLNAME = "defPool_";
			/// <summary>
			/// For each definition i, declares a pool of RecipeBufferCount instances of its recipe
			/// function block type and a parallel BOOL array marking used slots. Example: a buffer
			/// count of 50 gives ARRAY[0..49] and BUFFERSIZE := 50; with autosave from 3.5.9 the
			/// count is 1, giving ARRAY[0..0].
			/// </summary>
			public string FactoryInterface
			{
				get
				{
					if (CompilerVersions.GE_33_2)
					{
						// The hide attribute is appended with no newline, so it sits directly
						// before {implicit on} on the same line.
						_sbTemp.Append("{attribute 'hide'}");
					}
					_sbTemp.Append("{implicit on}\r\n");
					_sbTemp.AppendFormat("FUNCTION_BLOCK {0} IMPLEMENTS {1}\r\n",
						Names.RecipeFactoryFb, _identifiers.IRecipeFactory);
					_sbTemp.Append("//The factory is created as a buffer of recipes, could be changed to dynamic memory too, if it will work\r\n");
					
					_sbTemp.Append("VAR\r\n");
					for (int i=0; i<_stsDefinitions.Length; i++)
					{
						_sbTemp.AppendFormat("{0} : ARRAY[0..{1}] OF {2};\r\n", 
							PoolName(i), _obj.RecipeBufferCount - 1, _stsDefinitions[i] + Common.RECIPEDEF_FB_EXTENSION);
						_sbTemp.AppendFormat("{0} : ARRAY[0..{1}] OF BOOL;\r\n", 
							BoolArray(i), _obj.RecipeBufferCount - 1);
					}
					_sbTemp.Append("END_VAR\r\n");
					_sbTemp.AppendFormat(@"VAR CONSTANT
{0} : INT := {1};
END_VAR", BUFFERSIZE, _obj.RecipeBufferCount);
					_sbTemp.Append("{implicit off}\r\n");
					return GetReturnValue();
				}
			}

			public string FactoryBody
			{
				get 
				{
					// only local variables
					return string.Empty;
				}
			}

			public string FactoryFBInitBody
			{
				get
				{
					return string.Format
(
@"{{IF defined(variable:{2})}}
	{0} := THIS^;
{{ELSE}}
    {1} := THIS^;
{{END_IF}}", "g_RecipeFactory", _identifiers.G_RecipeFactory, _identifiers.RecipeManager_Version_AtLeast_3_3_0_0
); 
				}
			}

			public string FactoryCreateInterface
			{
				get 
				{
					return string.Format
(@"METHOD CreateRecipe : {0}
VAR_INPUT
	stDefinitionName : STRING;
	stRecipeName : STRING;
END_VAR

VAR
	i: INT;
END_VAR
", _identifiers.IRecipe);
				}
			}


			/// <summary>
			/// One IF block per definition name. The block claims the first free slot of that
			/// definition's pool, marks it used, sets its _stName and returns it. Example: for a
			/// definition named Def with a buffer size of 50, slots 0..49 are scanned. An unknown
			/// name, or a full pool, falls through to the log output at the end.
			/// </summary>
			public string FactoryCreateBody
			{
				get 
				{
					_sbTemp.Append("{implicit on}");
					for (int i=0; i<_stsDefinitions.Length; i++)
					{
						_sbTemp.AppendFormat
						( 
@"IF stDefinitionName = '{0}' THEN
	FOR i := 0 TO {1} - 1 DO
		IF NOT {2}[i] THEN
			{2}[i] := TRUE;
			CreateRecipe := {3}[i];
			{3}[i].{4} := stRecipeName;
			RETURN;
		END_IF
	END_FOR
END_IF
",  
							_stsDefinitions[i], // 0
							BUFFERSIZE, // 1
							BoolArray(i), // 2
							PoolName(i), // 3
							"_stName" // 4
						);
					}
					// Reached only when no IF block returned, that is the name matched no
					// definition or all of its slots were in use.
					_sbTemp.Append(LanguageModelUtilities.GetOptionalLogOutput("RecipeManObject", "No Recipe created! -> Possible crash afterwards, maybe the maximal number of recipes has been exceeded"));
					_sbTemp.Append("{implicit off}");
					return GetReturnValue();
				}
			}

			public string FactoryFreeInterface
			{
				get 
				{
					return string.Format
(@"METHOD FreeRecipe : BOOL
VAR_INPUT
	stDefinitionName : STRING;
	rec : {0};
END_VAR
VAR
	i: INT;
END_VAR
", _identifiers.IRecipe);
				}
			}
			/// <summary>
			/// Mirrors FactoryCreateBody: in the pool of the named definition, the first used slot
			/// whose name equals rec.Name is marked free again and the method returns.
			/// </summary>
			public string FactoryFreeBody
			{
				get 
				{
					for (int i=0; i<_stsDefinitions.Length; i++)
					{
						_sbTemp.AppendFormat
						( 
@"IF stDefinitionName = '{0}' THEN
	FOR i := 0 TO {1} - 1 DO
		IF {2}[i] THEN
			IF {3}[i].{4} = rec.Name THEN
				{2}[i] := FALSE;
				RETURN;
			END_IF
		END_IF
	END_FOR
END_IF

", 
							_stsDefinitions[i], // 0
							BUFFERSIZE, // 1
							BoolArray(i), // 2
							PoolName(i), // 3
							"Name" // 4
						);
					}
					return GetReturnValue();
				}
			}

			/// <summary>
			/// Used only before 3.5.5, when initialization runs in a function block with FB_Init,
			/// FB_Reinit and Initialize methods.
			/// </summary>
			public string InitFbInterface
			{
				get 
				{
					return string.Format("FUNCTION_BLOCK {0}\r\n", 
						Names.InitFb );
				}
			}

			public string InitFbBody
			{
				get { return string.Empty; }
			}

			public string InitFbInitInterface
			{
				get
				{
					return
@"METHOD FB_Init: BOOL
VAR_INPUT
	bInitRetains,bInCopyCode: BOOL;
END_VAR
";
				}
			}

			/// <summary>
			/// FB_Init only forwards its two inputs to Initialize, so all init logic lives in
			/// InitFbMyInitBody.
			/// </summary>
			public string InitFbInitBody
			{
				get
				{
					return string.Format("{0}(bInitRetains,bInCopyCode);\r\n",
						Names.InitFbMyInit );
				}
			}

			public string InitFbMyInitInterface
			{
				get 
				{
					string strCreateRecipesVarDeclaration = string.Empty;
					if (CompilerVersions.GE_33_0_20)
					{
						strCreateRecipesVarDeclaration = 
@"bCreateRecipes : BOOL;
";
					}
					if (CompilerVersions.GE_35_5)
					{

						StringBuilder sbVarDeclarations = new StringBuilder();
						// From 3.5.11 a BOOL local named definition name, underscore and a CRC32
						// is declared per definition. The checksum covers each variable's names,
						// type, comment and bounds and every recipe value, so editing any of them
						// changes the declaration text of this function.
						if(CompilerVersions.GE_V35_11)
						{
							for (int i = 0; i < _rdoChildren.Length; i++)
							{
								Checksums.Crc32 c = new Checksums.Crc32();
								IRecipeDefinitionObject definition = _rdoChildren[i];
								foreach (IRecipeVariable2 rdVar in definition.Variables)
								{
									// Strings are turned into bytes with the platform default
									// encoding before hashing, so the checksum depends on that
									// encoding as well as on the text.
									c.Update(System.Text.Encoding.Default.GetBytes(rdVar.VariableName));
									c.Update(System.Text.Encoding.Default.GetBytes(rdVar.Name));
									c.Update(System.Text.Encoding.Default.GetBytes(rdVar.TypeAsString));
									c.Update(System.Text.Encoding.Default.GetBytes(rdVar.Comment));
									if (rdVar.Boundaries != null)
									{
										// In these versions each bound is hashed only when it is
										// non-null. The other branch passes both bounds to
										// GetBytes unchecked.
										if (CompilerVersions.GE_V35_13_10 || CompilerVersions.GE_V35_12_50 && CompilerVersions.LT_V35_13)
										{
											if (rdVar.Boundaries.LowerBound != null)
											{
												c.Update(System.Text.Encoding.Default.GetBytes(rdVar.Boundaries.LowerBound));
											}
											if (rdVar.Boundaries.UpperBound != null)
											{
												c.Update(System.Text.Encoding.Default.GetBytes(rdVar.Boundaries.UpperBound));
											}
										}
										else
										{
											c.Update(System.Text.Encoding.Default.GetBytes(rdVar.Boundaries.LowerBound));
											c.Update(System.Text.Encoding.Default.GetBytes(rdVar.Boundaries.UpperBound));
										}
									}
								}
								foreach (IRecipe recipe in definition.Recipes)
								{
									foreach (IRecipeValue value in recipe.RecipeValues)
									{
										c.Update(System.Text.Encoding.Default.GetBytes(value.Value));
									}
								}

								sbVarDeclarations.AppendFormat("\t{0}_{1} : BOOL;", definition.MetaObject.Name, c.Value);
							}
							if(CompilerVersions.GE_V35_17)
							{
								IRecipeManagerStorageSettings6 storageSettings = _obj.StorageSettings as IRecipeManagerStorageSettings6; 
								// The initial value is TRUE only when the settings implement the
								// sixth settings interface, OverwriteOnDownload is set and storage
								// is textual. The body tests this flag in its bInitRetains
								// condition.
								sbVarDeclarations.AppendFormat("\tbOverwriteOnDownload : BOOL := {0};\r\n", storageSettings != null && storageSettings.OverwriteOnDownload && storageSettings.StorageType == RecipeManagerStorageType.Textual ? "TRUE" : "FALSE");
								// recipeCheckOnStart is the target of the __QUERYINTERFACE call
								// that InitFbMyInitBody emits for textual autosave from 3.5.17.
								sbVarDeclarations.AppendFormat("\trecipeCheckOnStart : {0};", _identifiers.IRecipeCheckOnStart);
							}
						}

						string strAfterOnlineChangeConcurrentPragma = "{attribute 'call_after_online_change_concurrent_slot' := '1000'}";
						// Same signature flag attribute and value as SignatureFlagTopLevel; from
						// 3.5.11 the prevent-fastonlinechange attribute is appended on the next
						// line.
						string signatureFlag = string.Format
						(
							"{{attribute '{0}' := '{1}'}}",
							CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 
							1073741824L
						);
						if(CompilerVersions.GE_V35_11)
							signatureFlag += string.Format("\r\n{{attribute '{0}'}}", "prevent-fastonlinechange");
						return string.Format
						(
							"{4}\r\n{5}\r\n{{attribute 'no-analysis'}}\r\nFUNCTION {0} : BOOL\r\nVAR_INPUT\r\n    bInitRetains: BOOL;\r\n    bOnlyCodeChanged:BOOL;\r\nEND_VAR\r\nVAR\r\n    pColl:POINTER TO {1};\r\n    cur : {2};\r\n    {3};\r\n    {6}\r\nEND_VAR\r\n",
							"RecipeManagementInitAfterOnlineChange", _identifiers.RecipeCollection, _identifiers.IRecipeSelection, strCreateRecipesVarDeclaration, strAfterOnlineChangeConcurrentPragma, signatureFlag, sbVarDeclarations.ToString());
					}
					// Pre-3.5.5 form: an Initialize method with the locals the body uses; {3}
					// either adds the bCreateRecipes line or nothing.
					return string.Format
(
@"METHOD {0} : BOOL
VAR_INPUT
	bInitRetains,bInCopyCode: BOOL;
END_VAR
VAR
pColl:POINTER TO {1};
cur : {2};
{3}END_VAR
",  Names.InitFbMyInit, _identifiers.RecipeCollection, _identifiers.IRecipeSelection, strCreateRecipesVarDeclaration);
				}
			}

			private string GenerateRecipeManInstanceAssignments(bool assignNull)
			{
				string toAssign = "g__RecipeManager__inst";
				if (assignNull)
				{
					toAssign = "0";
				}
				string recPersistencyRecipeManager = string.Empty;
				if (HasRecipeDefinitions)
				{	
					recPersistencyRecipeManager = "g__RecipePersistencyHelper.SetRecipeManager(" + toAssign + ");";
				}
				return string.Format
				(
@"{{IF defined(variable:{4})}}
{0}
{{IF defined(variable:{2})}}
    {2}.SetRecipeManager({1});
{{END_IF}}
{3} := {1};
{{END_IF}}", recPersistencyRecipeManager, toAssign, "g_VisuRecipeCommands", _identifiers.G_RecipeManagerHelp, _identifiers.RecipeManager_Version_AtLeast_3_3_0_0);
			}

			/// <summary>
			/// Builds the init code. The definition setup goes into _sbTemp2 and is then wrapped in
			/// a check that the library's RecipeDefinition POU exists; visualisation registration,
			/// library version errors and the final unlock follow in _sbTemp. From 3.5.5 a call
			/// with only a code change just unlocks the manager and returns.
			/// </summary>
			public string InitFbMyInitBody
			{
				get 
				{
					// Running offsets into the global arrays. iRecipeArraysSize grows twice per
					// definition, once for the external and once for the internal descriptor;
					// iRecipeDefsSize grows once. Example: 2 then 3 variables give data offsets 0
					// and 2 for the first definition and 4 and 7 for the second, description
					// offsets 0 and 2, and finals 10 and 5.
					int iRecipeArraysSize = 0;
					int iRecipeDefsSize = 0;
				
					if (CompilerVersions.GE_35_5)
						_sbTemp.AppendFormat("IF bOnlyCodeChanged THEN\r\n{0}.g_bRecipeManagerLocked := FALSE;\r\nRETURN;\r\nEND_IF", _identifiers.GVL_RecipeManCommands_Intern);

					if (HasRecipeDefinitions)
					{
						_sbTemp2.Append("{implicit on}\r\n");
						// The manager gets the address of the interface array and the definition
						// count, matching the g__IRecipeDefs bounds in GlobalVariables.
						_sbTemp2.AppendFormat("{0}.Initialize(ADR({1}), {2});\r\n", "g__RecipeManager__inst", 
							"g__IRecipeDefs", _rdoChildren.Length);

						string fileExtension =  _obj.StorageSettings.FileExtension;
						string strFilePath = _obj.StorageSettings.FilePath;
						// A missing leading dot is added, so an extension "txt" becomes ".txt" and
						// ".txt" is left as it is.
						if (!fileExtension.StartsWith("."))
							fileExtension = "." + fileExtension;
						if (CompilerVersions.GE_34_0_0 && strFilePath.Contains("\\"))
							strFilePath = strFilePath.Replace('\\', '/');
						if (strFilePath.Contains("\\") && !strFilePath.EndsWith("\\"))
							strFilePath += "\\";
						else if (strFilePath.Contains("/") && !strFilePath.EndsWith("/"))
							strFilePath += "/";
						string strLoadType = string.Empty;
						// The matching-by-name load type is only set for textual storage with
						// MatchingVariableNames. Binary storage never sets _loadType.
						if (_obj.StorageSettings is IRecipeManagerStorageSettings3 && _obj.StorageSettings.StorageType == RecipeManagerStorageType.Textual &&
							((IRecipeManagerStorageSettings3)_obj.StorageSettings).LoadType == RecipeManagerLoadType.MatchingVariableNames)
						{
							strLoadType = string.Format("{0}._loadType := {1};", "g__RecipePersistencyHelper", _identifiers.PersistantLoadType_LOAD_MATCHING_VARIABLES_BY_VARIABLENAME);
						}
						string strMessageGuidPragma = string.Format("{{messageguid '{0}'}}" + 
																	"{{warning '{1}' show_compile}}\r\n", _obj.MetaObject.ObjectGuid, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"Incompatible3300LibraryVersion_Error"));
						_sbTemp2.AppendLine("\r\n    " +
string.Format("{{IF (defined(variable:{0}) AND defined(variable:VisuElems._VISUELEMFCT_VERSION_LARGEROREQUAL_3_0_2_1_) AND NOT defined(variable:VisuElems._VISUELEMBASE_VERSION_LARGEROREQUAL_3_3_0_0_)) OR\r\n    (defined(variable:VisuElems._VISUELEMBASE_VERSION_LARGEROREQUAL_3_3_0_0_) AND NOT defined(variable:{0}))}}\r\n\t    {1};\r\n    {{END_IF}}", _identifiers.RecipeManager_Version_AtLeast_3_3_0_0, strMessageGuidPragma));


						if(_obj.StorageSettings.StorageType == RecipeManagerStorageType.Binary)
						{
							_sbTemp2.AppendFormat("{{IF defined(variable:{3})}}\r\n    {0}._stExtension := '{1}';\r\n    {0}._stPath := '{2}';\r\n    {{END_IF}}",
							"g__RecipePersistencyHelper", // 0
							fileExtension, // 1
							strFilePath, // 2
							_identifiers.RecipeManager_Version_AtLeast_3_2_0_2);	// 3
						}
						else
						{
							_sbTemp2.AppendFormat
							(
								"{{IF defined(variable:{5})}}\r\n    {0}._stExtension := '{1}';\r\n    {0}._stPath := '{2}';\r\n    {0}._stSeparator := '{3}';\r\n    {0}._stColumns := '{4}';\r\n    {6}\r\n    {{END_IF}}",
							"g__RecipePersistencyHelper",			//0
							fileExtension,							//1
							strFilePath,							//2
							_obj.StorageSettings.TokenSeparator,	//3
							_obj.StorageSettings.ColumnList,		//4
							_identifiers.RecipeManager_Version_AtLeast_3_2_0_2,	// 5
							strLoadType								// 6
							);	
						}
						
						_sbTemp2.Append(GenerateRecipeManInstanceAssignments(false));

						// From 3.5.1 a device without recipe manager support turns into a compile
						// error located at this object.
						if(CompilerVersions.GE_35_1 && !Common.SupportsRecipeManagerByDevice(_obj.MetaObject))
						{
							strMessageGuidPragma = string.Format("{{messageguid '{0}'}}" + 
																		"{{error '{1}' show_compile}}\r\n", _obj.MetaObject.ObjectGuid, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RecipeManagementNotSupported_Error"));
							_sbTemp2.AppendLine(string.Format("{0};", strMessageGuidPragma));

						}
						// Copies the helper into the interface variable whose address each
						// definition receives below; the GVL comment explains why this indirection
						// exists.
						_sbTemp2.AppendFormat("{0} := {1};\r\n", 
							"g__tempPersistencyHelperInterface", "g__RecipePersistencyHelper");

						for (int iDefIndex=0; iDefIndex<_rdoChildren.Length; iDefIndex++)
						{
							IRecipeDefinitionObject child = _rdoChildren[iDefIndex];
							int iRecipeVariablesCount = ((ICollection)child.Variables).Count;
							IRecipeVariableList variables = child.Variables;
							for (int i = 0; i < ((ICollection)variables).Count; i++)
							{
								IRecipeVariable recVar = variables[i];
								if (CompilerVersions.GE_33)
								{
									if (recVar.Name.Contains(_obj.StorageSettings.TokenSeparator) && _obj.StorageSettings.ColumnList.IndexOf('3') >= 0)
									{
										SourcePositionTool posTool = SourcePositionTool.CreateForVariable(recVar, VariablePositionInfo.Name);
										strMessageGuidPragma = string.Format("{{messageguid '{0}'}}" + 
																			 "{{error '{1}' show_compile}}\r\n", child.MetaObject.ObjectGuid, Strings.SeparatorInName_Error);
										_sbTemp2.AppendFormat("{0}{1}\r\n", posTool.PositionPragma, strMessageGuidPragma);
									}
									if ((recVar is IRecipeVariable2) && ((IRecipeVariable2)recVar).Comment.Contains(_obj.StorageSettings.TokenSeparator) && _obj.StorageSettings.ColumnList.IndexOf('4') >= 0)
									{
										SourcePositionTool posTool = SourcePositionTool.CreateForVariable(recVar, VariablePositionInfo.Name);
										strMessageGuidPragma = string.Format("{{messageguid '{0}'}}" + 
																			"{{error '{1}' show_compile}}\r\n", child.MetaObject.ObjectGuid, Strings.SeparatorInComment_Error);
										_sbTemp2.AppendFormat("{0}{1}\r\n", posTool.PositionPragma, strMessageGuidPragma);
									}
								}						
							}
							

							// Definition instances are indexed by iDefIndex, the same index as the
							// pools and the g__IRecipeDefs slot filled by AddRecipeDefinition.
							string strRecipeDefinitionInstance = string.Format
							("{0}[{1}]", "g__RecipeDefinitions", iDefIndex);
							if (CompilerVersions.GE_V35_6_40)
							{
								_sbTemp2.AppendFormat("{0}.FB_Exit(TRUE);\r\n", strRecipeDefinitionInstance);
							}
							_sbTemp2.AppendFormat("{0}.{1} := '{2}';\r\n", 
								strRecipeDefinitionInstance, "_stName", child.MetaObject.Name);

							string strDefsAdress;
							string strVariablesAdress;
							// A definition without variables gets null addresses, since its offset
							// would point at a slot owned by the next definition or past the array
							// end.
							if (iRecipeVariablesCount > 0) 
							{
								strDefsAdress = string.Format("ADR({0}[{1}])", "g__RecipeDefs", iRecipeArraysSize);
								strVariablesAdress = string.Format("ADR({0}[{1}])", "g__RecipeVariableDescriptions", iRecipeDefsSize);
							}
							else 
							{
								strDefsAdress = "0";
								strVariablesAdress = "0";
							}
							if (CompilerVersions.GE_33)
							{
								_sbTemp2.AppendLine(string.Format
								(
									"{{IF defined(variable:{3})}}\r\n\t{0}._RecipeManager := {1};\r\n    {0}._RecipeFactory := {2};\r\n{{END_IF}}",
									strRecipeDefinitionInstance,	//0
									"g__RecipeManager__inst", //1
									"g__RecipeFactory__inst", //2
									_identifiers.RecipeManager_Version_AtLeast_3_3_0_0 // 3
								)
								);
							}
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n",	
								strRecipeDefinitionInstance, "_recDesc", "data.pData", strDefsAdress);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n",	
								strRecipeDefinitionInstance, "_recDesc", "data.iDataCount", iRecipeVariablesCount);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n",
								strRecipeDefinitionInstance, "_recDesc", "descData.pData", strVariablesAdress);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n",	
								strRecipeDefinitionInstance, "_recDesc", "descData.iCount", iRecipeVariablesCount);

							// Moves to the second half of this definition's value area. The
							// internal descriptor's data points there, while both descriptors
							// share the same description address.
							iRecipeArraysSize += iRecipeVariablesCount;						
							if (iRecipeVariablesCount > 0)
							{
								strDefsAdress = string.Format("ADR({0}[{1}])", "g__RecipeDefs", iRecipeArraysSize);
							}
							else
							{
								strDefsAdress = "0";
							}
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n",	
								strRecipeDefinitionInstance, "_internalRecDesc", "data.pData", strDefsAdress);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n",	
								strRecipeDefinitionInstance, "_internalRecDesc", "data.iDataCount", iRecipeVariablesCount);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n",
								strRecipeDefinitionInstance, "_internalRecDesc", "descData.pData", strVariablesAdress);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n",	
								strRecipeDefinitionInstance, "_internalRecDesc", "descData.iCount", iRecipeVariablesCount);
							
							_sbTemp2.AppendFormat("{0}.{1} := ADR({2});\r\n",	
								strRecipeDefinitionInstance, "_ppersistencyHelper", "g__tempPersistencyHelperInterface");
							_sbTemp2.AppendFormat("{0}.AddRecipeDefinition({1});\r\n", "g__RecipeManager__inst", strRecipeDefinitionInstance);

							iRecipeArraysSize += iRecipeVariablesCount;

							iRecipeDefsSize += ((ICollection)child.Variables).Count;
							// The cast always succeeds because StorageSettings only ever returns
							// this concrete type, creating it if needed.
							RecipeManagerStorageSettings rmss = (RecipeManagerStorageSettings) _obj.StorageSettings;
							bool autosave = rmss.AutoSaveRecipes;
						
							if (CompilerVersions.GE_33_0_20)
							{
								string disableAutoSaveUntilRecipesLoaded = string.Empty;
								if (!autosave)
								{
									disableAutoSaveUntilRecipesLoaded = string.Format("{0}._bAutoSave := FALSE;\r\n", _identifiers.G_RecipeStore);
								}
								_sbTemp2.AppendLine(string.Format
                                (
									"{{IF defined(variable:{3})}}\r\n\t    {0}\r\n        {1}._stPath := '{2}';\r\n    {{END_IF}}",
									disableAutoSaveUntilRecipesLoaded,	//0
									_identifiers.G_RecipeStore,			//1
									strFilePath,						//2
									_identifiers.RecipeManager_Version_AtLeast_3_3_0_20 // 3
								)
								);
								if (!autosave)
								{
									_sbTemp2.AppendFormat("{0}._bAutoSave := FALSE;\r\n",
										strRecipeDefinitionInstance);
								}
							}
						
							StringBuilder sbCreateRecipes = new StringBuilder();
							IRecipeList rl = child.Recipes;
							for (int i = 0; i < ((ICollection)rl).Count; i++)
							{
								IRecipe rec = rl[i];
								var strAutoSaveOnCreate = "FALSE";
								if (CompilerVersions.GE_33_1_10 & autosave)
								{
									strAutoSaveOnCreate = "TRUE";
								}
								sbCreateRecipes.AppendFormat(
@"IF NOT {0}.CreateRecipe('{1}', FALSE (*read current*), {3} (* save only in autosave mode *)) THEN
{2}
END_IF
", 
									strRecipeDefinitionInstance, // 0
									rec.Name, // 1
									LanguageModelUtilities.GetOptionalLogOutput(child.MetaObject.Name, 
									string.Format("Could not create predefined recipe <{0}>.", rec.Name)), // 2
									strAutoSaveOnCreate); // 3
							}

							// From 3.4.2, with autosave and no predefined recipes, a recipe named
							// Dummy is created and all recipes are loaded without reading current
							// values.
							if (((ICollection)rl).Count == 0 & autosave && CompilerVersions.GE_34_2)
							{
								sbCreateRecipes.AppendFormat(
@"IF NOT {0}.CreateRecipe('{1}', FALSE (*read current*), FALSE (* save only in autosave mode *)) THEN
{2}
END_IF
{0}.LoadAll(FALSE);
", 
									strRecipeDefinitionInstance,
									"Dummy",
									LanguageModelUtilities.GetOptionalLogOutput(child.MetaObject.Name,
									"Could not create predefined recipe <Dummy>."));
							}

							sbCreateRecipes.AppendFormat("{0}();\r\n", RecipeDefinitionObject.LanguageModelHelper.ValueInitFunction(child.MetaObject.Name));
							// In these versions recipes are reloaded right after creation unless
							// the project defines PREVENT_RELOAD_OF_RECIPES_DURING_DOWNLOAD.
							if (CompilerVersions.GE_V35_13_10 || CompilerVersions.GE_V35_12_50 && CompilerVersions.LT_V35_13)
							{
								sbCreateRecipes.Append("{IF NOT defined(PREVENT_RELOAD_OF_RECIPES_DURING_DOWNLOAD)}\r\n");
								sbCreateRecipes.AppendFormat("{0}.LoadAll(FALSE);\r\n", strRecipeDefinitionInstance);
								sbCreateRecipes.Append("{END_IF}\r\n");
							}

							// Autosave counts here only with textual storage; only then does the
							// first branch also require bOverwriteOnDownload.
							bool realAutosave = autosave && rmss.StorageType == RecipeManagerStorageType.Textual;
							if(CompilerVersions.GE_V35_17 && realAutosave)
								_sbTemp2.AppendFormat("IF bInitRetains AND bOverwriteOnDownload THEN\r\n");
							else
								_sbTemp2.AppendFormat("IF bInitRetains THEN\r\n");
							if (CompilerVersions.GE_33_0_20)
							{
								_sbTemp2.Append("bCreateRecipes := TRUE;\r\n");
							}
							else
							{
								_sbTemp2.Append(sbCreateRecipes.ToString());
							}
							_sbTemp2.Append("ELSE\r\n");
							if(CompilerVersions.GE_V35_17 && realAutosave)
								
							{ 
								// Reached when retains are initialised but overwrite is off. If
								// the definition offers recipeCheckOnStart, existing recipes are
								// checked, all are loaded and recipes are created anyway;
								// otherwise they are created only when LoadAll(TRUE) reports
								// FALSE.
								_sbTemp2.AppendFormat("IF bInitRetains AND_THEN __QUERYINTERFACE({0}, recipeCheckOnStart) THEN\r\n\trecipeCheckOnStart.GetAlreadyExistingRecipes();\r\n\t{0}.LoadAll(TRUE);\r\n\tbCreateRecipes := TRUE;\r\n", strRecipeDefinitionInstance);
								_sbTemp2.AppendFormat("ELSE\r\n\tbCreateRecipes := NOT({0}.LoadAll(TRUE));\r\nEND_IF\r\n", strRecipeDefinitionInstance);
							}
							else if(CompilerVersions.GE_33_0_20 || CompilerVersions.GE_V35_17 && !autosave)
							{ // Check if recipes were downloaded online, if not call LoadAll to check for changes of the recipe data (e. g. corrupt recipes)
								_sbTemp2.AppendFormat("bCreateRecipes := NOT({0}.LoadAll(TRUE));\r\n", strRecipeDefinitionInstance);
							}
							else
							{
								_sbTemp2.AppendFormat("{0}.LoadAll(TRUE);\r\n", strRecipeDefinitionInstance);
							}
							_sbTemp2.Append("END_IF\r\n");
							// The creation calls gathered above run only when one of the branches
							// set bCreateRecipes.
							if (CompilerVersions.GE_33_0_20)
							{
								_sbTemp2.AppendFormat
								( 
@"IF bCreateRecipes THEN
", strRecipeDefinitionInstance);
								_sbTemp2.Append(sbCreateRecipes.ToString());
								_sbTemp2.Append("END_IF\r\n");
							}
						}

						// Both offsets must equal the array sizes that GlobalVariables declared
						// from RecipeVariablesCount, 2*n for values and n for descriptions.
						Debug.Assert(iRecipeArraysSize == 2*RecipeVariablesCount);
						Debug.Assert(iRecipeDefsSize == RecipeVariablesCount);

						_sbTemp2.Append("{implicit off}\r\n");
					}
					else
					{
						// Without definitions only the null assignments are emitted, so the
						// library globals do not keep a manager reference.
						_sbTemp2.Append(GenerateRecipeManInstanceAssignments(true));
					}
					string strError = string.Format("{{error '{0}' show_compile}}\r\n", Strings.LibNotAvailable_Error);
					// Emits the setup code if the library's RecipeDefinition POU exists, and the
					// library-missing compile error otherwise.
					_sbTemp.AppendFormat("{{IF defined(pou:{2})}}\r\n{0}\r\n{{ELSE}}\r\n{1}\r\n{{END_IF}}\r\n", _sbTemp2.ToString(), strError, _identifiers.RecipeDefinition); 
					string strVisuCommandManager = "VisuElems.VisuElemBase.Visu_Interfaces.g_VisuCommandManager";
					if (CompilerVersions.GE_35_5)
					{
						strVisuCommandManager = "VisuElems.VisuElemBase.Visu_Interfaces.g_VisuCommandManager2";
					}
					if (CompilerVersions.GE_32_0_4)
					{
						_sbTemp.Append("{implicit on} {IF defined(pou:Visu__VisualManager__InitializationProgram)} {implicit off}\r\n");
					}
					else
					{
						_sbTemp.Append("{IF defined(pou:Visu_PRG)}\r\n");
					}
					if (CompilerVersions.GE_33)
					{
						if (CompilerVersions.GE_35_5)
						{
							_sbTemp.AppendLine(string.Format("{{IF defined(variable:{0})}}", "g_VisuRecipeCommands"));
						}
						_sbTemp.Append( string.Format
						(@"{{IF defined(variable:{4})}}
	{0}.{1}({2});
{{ELSE}}
    {3}();
{{END_IF}}
", 
						"g_VisuRecipeCommands", //0
						"RegisterCommands", // 1
						strVisuCommandManager, // 2
						_identifiers.Visu_RecipeCommands, // 3
						_identifiers.RecipeManager_Version_AtLeast_3_3_0_0 //4
						)
						);
						if(CompilerVersions.GE_35_5)
						{
							_sbTemp.Append("{END_IF}");
						}
					}
					else
					{
						_sbTemp.AppendFormat("{0}();\r\n\r\n", _identifiers.Visu_RecipeCommands);
					}
					_sbTemp.AppendLine("{END_IF}");
					// Library version markers that are missing produce compile errors naming the
					// minimum version.
					if(CompilerVersions.GE_35_5)
					{
						_sbTemp.AppendFormat("{{IF NOT defined(variable:{0})}}\r\n\t{{error '{1}' show_compile}}\r\n{{END_IF}}", 
							_identifiers.RecipeManager_Version_AtLeast_3_5_5, string.Format(Strings.WrongLibraryVersion_Error, "3.5.5"));
					}
					if (CompilerVersions.GE_V35_9)
					{
						_sbTemp.AppendFormat("{{IF NOT defined(variable:{0})}}\r\n\t{{error '{1}' show_compile}}\r\n{{END_IF}}", 
							_identifiers.RecipeManager_Version_AtLeast_3_5_9, string.Format(Strings.WrongLibraryVersion_Error, "3.5.9"));
					}
					if(CompilerVersions.GE_35_1)
					{
						_sbTemp.AppendLine("{IF defined(pou:Visu__VisualManager__InitializationProgram)}");
					}
					string ifNotVisuDialogsVersionAtLeast_3_5_5 = "";
					if(CompilerVersions.GE_35_5)
					{
						ifNotVisuDialogsVersionAtLeast_3_5_5 = "{IF NOT defined(variable:VisuDialogs.Dialog_Constants.VISUDIALOGS_VERSION_ATLEAST_3_5_5)}\r\n\t{error 'Please update the library VisuDialogs to versions of at least 3.5.5' show_compile}\r\n{END_IF}";
					}
					if(CompilerVersions.GE_34_0_0)
					{
						_sbTemp.Append( string.Format
						(
@"{{IF defined(variable:{0})}}
	{0}.{1}({2});{3}
{{END_IF}}
", 
							"VisuDialogs.Dialog_Variables.g_VisuDialogsCommands", //0
							"RegisterCommands", // 1
							strVisuCommandManager, // 2
							ifNotVisuDialogsVersionAtLeast_3_5_5 // 3
						)
						);
					}
					if(CompilerVersions.GE_35_1)
					{
						_sbTemp.AppendLine("{END_IF}");
					}
					if (Common.CompilerVersionIncludesDataSourcesAwareness)
					{
						if (CompilerVersions.GE_33)
						{ 
							_sbTemp.AppendLine(string.Format(
@"{{IF defined(variable:g_DataServer) AND defined(variable:{1}) AND NOT defined(variable:{2})}}
{0} := g_DataServer;
{{END_IF}}",
								_identifiers.G_ObsoleteRecipeManagerDataServerReference, //0
								_identifiers.RecipeManager_Version_AtLeast_3_2_0_0, // 1
								_identifiers.RecipeManager_Version_AtLeast_3_3_0_0)); // 2
						}
						else
						{
							_sbTemp.AppendLine(string.Format(
@"{{IF defined(variable:g_DataServer) AND defined(variable:{1})}}
{0} := g_DataServer;
{{END_IF}}",
									_identifiers.G_ObsoleteRecipeManagerDataServerReference, //0
									_identifiers.RecipeManager_Version_AtLeast_3_2_0_0)); // 1
						}
					}
					// The last statement always unlocks the manager, after any locking done before
					// an online change.
					_sbTemp.AppendFormat("{0}.g_bRecipeManagerLocked := FALSE;\r\n", _identifiers.GVL_RecipeManCommands_Intern);

					return GetReturnValue();
				}
			}

			public string InitFbReInitInterface
			{
				get
				{
					return
@"METHOD FB_Reinit: BOOL
";
				}
			}

			/// <summary>
			/// FB_Reinit calls Initialize with both inputs FALSE, so neither retain initialisation
			/// nor the create branch runs.
			/// </summary>
			public string InitFbReInitBody
			{
				get
				{
					return string.Format("{0}(FALSE,FALSE);\r\n", 
						Names.InitFbMyInit );
				}
			}


			/// <summary>
			/// Pool and flag array names differ only in prefix, so definition 0 gets defPool_0 and
			/// boolPool_0.
			/// </summary>
			string PoolName(int iDefIndex)
			{
				return POOLNAME + iDefIndex.ToString();
			}
			string BoolArray(int iIndex)
			{
				return BOOLARRAY + iIndex.ToString(); 
			}
			/// <summary>
			/// Builds an element reference such as g__recipeInstances_2[5] from a definition index
			/// and recipe number.
			/// </summary>
			string RecipeInstance(int iRecipeDefIndex, int iRecipeNr)
			{
				return RecipeArray(iRecipeDefIndex) + "[" + iRecipeNr +"]";
			}
			const string RECIPEARRAYS = "g__recipeInstances_";
			string RecipeArray(int iRecipeDefIndex)
			{
				return RECIPEARRAYS + iRecipeDefIndex;
			}

			/// <summary>
			/// Sum of the variable counts of all snapshot children, computed again on each read;
			/// GlobalVariables sizes its arrays with it.
			/// </summary>
			int RecipeVariablesCount
			{
				get
				{
					int count = 0;
					foreach (IRecipeDefinitionObject rdoRecipe in _rdoChildren)
					{
						count += ((ICollection)rdoRecipe.Variables).Count;
					}
					return count;
				}
			}

			bool HasRecipeDefinitions
			{
				get { return _stsDefinitions.Length != 0; }
			}
			/// <summary>
			/// Takes the accumulated text and empties both buffers, so the next property starts
			/// from empty builders.
			/// </summary>
			string GetReturnValue()
			{
				string strRetVal = _sbTemp.ToString();
				Clear();
				return strRetVal;
			}

			void Clear()
			{
				_sbTemp.Remove(0, _sbTemp.Length);
				_sbTemp2.Remove(0, _sbTemp2.Length);
			}

		}

		/// <summary>
		/// Obsolete GUID set, still serialised; its stored values are passed to
		/// CleanObsoleteLanguageModel before each generation.
		/// </summary>
		[Obsolete("No longer in use, use name based guid instead")]
		[DefaultSerialization("LMGuids")]
		[DefaultDuplication(DuplicationMethod.DeepCopy)]
		[StorageVersion("3.3.0.0")]
		LanguageModelGuidHelper _lmGuids =  new LanguageModelGuidHelper();

		#endregion

		#region Helper methods

		private void CreatePou(XmlWriter writer, string stName, Guid gd, string stInterface, string stBody)
		{
			writer.WriteStartElement("pou");
			writer.WriteAttributeString("id", XmlConvert.ToString(gd));
			writer.WriteAttributeString("name", stName);

			writer.WriteElementString("interface", stInterface);
			writer.WriteElementString("body", stBody);

			writer.WriteEndElement();
		}
		
		private void CreateMethod(XmlWriter writer, Guid gdPou, Guid gdMethod, string stName, string stInterface, string stBody)
		{
			writer.WriteStartElement("method");
			writer.WriteAttributeString("id", XmlConvert.ToString(gdMethod));
			writer.WriteAttributeString("pou-id", XmlConvert.ToString(gdPou));
			writer.WriteAttributeString("name", stName);

			writer.WriteElementString("interface", MessageGuidPragma + stInterface);
			writer.WriteElementString("body", MessageGuidPragma + stBody);

			writer.WriteEndElement();
		}

		/// <summary>
		/// The GUID derives from the object GUID and the name, so it is the same on every
		/// generation and equals the pou-id that GetLanguageModel passes for methods of a block
		/// with that name.
		/// </summary>
		private void CreateFunctionBlock(XmlWriter writer, string stName, string stInterface, string stBody)
		{
			writer.WriteStartElement("pou");
			writer.WriteAttributeString("id", XmlConvert.ToString(LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, stName)));
			writer.WriteAttributeString("name", stName);

			writer.WriteElementString("interface", MessageGuidPragma + stInterface);
			writer.WriteElementString("body", MessageGuidPragma + stBody);

			writer.WriteEndElement();
		}

		/// <summary>
		/// A top-level list takes the object's own GUID and gets the signature flag; others get a
		/// name-based GUID.
		/// </summary>
		private void CreateGVL(XmlWriter writer, string stName, string stInterface, bool bTopLevel)
		{
			writer.WriteStartElement("global-interface");
			if (bTopLevel)
			{
				writer.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
			}
			else
			{
				writer.WriteAttributeString("id", XmlConvert.ToString(LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, stName)));
			}
			writer.WriteAttributeString("name", stName);
			writer.WriteElementString("interface", (bTopLevel ? SignatureFlagTopLevel : "") + MessageGuidPragma + stInterface);
			writer.WriteEndElement();
		}

		private string SignatureFlagTopLevel
		{ 
			get
			{
				return String.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L);
			}
		}

		private string MessageGuidPragma
		{ 
			get 
			{
				Guid gdObject = Guid.Empty;
				if(_metaObject != null)
					gdObject = _metaObject.ObjectGuid;
				return GetMessageGuidPragma(gdObject);
			}
		}

		private static string GetMessageGuidPragma(Guid gdObject)
		{
			return String.Format("{{messageguid '{0}'}}\n", gdObject);
		}

		#endregion

		/// <summary>
		/// Created on first read by StorageSettings and serialised under StorageSettings.
		/// </summary>
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("StorageSettings")]	
		[DefaultDuplication(DuplicationMethod.DeepCopy )]
		RecipeManagerStorageSettings _storageSettings;

		#region IRecipeManObject Members

		/// <summary>
		/// Value used by RecipesInPlc only after an explicit assignment, and only when the target
		/// setting does not fix it.
		/// </summary>
		[StorageVersion("3.4.1.0")]
		[DefaultSerialization("RecipesInPlc")]	
		[DefaultDuplication(DuplicationMethod.UseDefault)]
		[StorageDefaultValue(true)]
		bool _bRecipesInPlc = true;


		/// <summary>
		/// Set by the RecipesInPlc setter; while false the getter always takes the target setting's
		/// value.
		/// </summary>
		[StorageVersion("3.4.1.0")]
		[DefaultSerialization("RecipesInPlcAssigned")]	
		[DefaultDuplication(DuplicationMethod.UseDefault)]
		[StorageDefaultValue(false)]
		bool _bRecipesInPlcExplicitlyAssigned = false;

		#endregion
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationShipRecipeMan(parentObject, childObjects);
		}
		
		public bool CanRename
		{
			get { return false; }			
		}

		/// <summary>
		/// Accepts the same kind of child that LanguageModelHelper filters for, so every accepted
		/// child appears in the model.
		/// </summary>
		public bool AcceptsChildObject(System.Type childObjectType)
		{
			return typeof(IRecipeDefinitionObject).IsAssignableFrom(childObjectType);
		}

		public Guid Namespace
		{
			get { return Guid.Empty; }
		}

		public void HandleRenamed()
		{
			
		}

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		private IMetaObject _metaObject;
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set 
			{
				_metaObject = value; 
			}
		}

		public bool CheckName(string stName)
		{
			return true;
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return _idGen; }
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObjectRecipeMan(parentObject, true);
		}

		#region ILanguageModelProvider Members

		/// <summary>
		/// Throws without a meta object, and through ApplicationGuid without an application, before
		/// anything is written. From 3.4.1 it returns an empty model when recipes are not in the
		/// PLC. One helper serves the whole call, and each buffer-based property is read exactly
		/// once as an argument.
		/// </summary>
		public string GetLanguageModel()
		{
			if (_metaObject == null)
			{
				throw new System.InvalidOperationException("This object does not belong to a meta object.");
			}
			if (CompilerVersions.GE_34_1)
			{
				if (!RecipesInPlc)
				{
					return string.Empty;
				}
			}
			System.Guid gdApplicationGuid = ApplicationGuid;

			// delete old language model in the device in case it has been renamed
			LanguageModelUtilities.CleanObsoleteLanguageModel(_lmGuids.GuidValues, _metaObject.ProjectHandle);
		
			StringWriter writer = new StringWriter();

			XmlTextWriter xmlwriter =new XmlTextWriter(writer);
			xmlwriter.WriteStartElement("language-model");
			xmlwriter.WriteAttributeString("application-id", gdApplicationGuid.ToString()); 
			xmlwriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString()); 
			LanguageModelHelper lmHelper = new LanguageModelHelper(this);
			CreateFunctionBlock(xmlwriter, Names.RecipeFactoryFb, lmHelper.FactoryInterface, lmHelper.FactoryBody);
			// Method GUIDs come from concatenated names, for example RecipeFactory plus FB_Init
			// gives RecipeFactoryFB_Init, while pou-id repeats the GUID CreateFunctionBlock used
			// for RecipeFactory.
			CreateMethod(xmlwriter, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.RecipeFactoryFb), LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.RecipeFactoryFb + Names.InitFbInit), Names.InitFbInit, 
				lmHelper.InitFbInitInterface, lmHelper.FactoryFBInitBody);
			CreateMethod(xmlwriter, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.RecipeFactoryFb), LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.RecipeFactoryFb + Names.FactoryCreate), Names.FactoryCreate, lmHelper.FactoryCreateInterface, 
				lmHelper.FactoryCreateBody);
			CreateMethod(xmlwriter, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.RecipeFactoryFb), LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.RecipeFactoryFb + Names.FactoryFree), Names.FactoryFree, lmHelper.FactoryFreeInterface, 
				lmHelper.FactoryFreeBody);

			// From 3.5.5 three functions replace the init block: one locks the manager before an
			// online change, one runs after global init and calls the third with bOnlyCodeChanged
			// FALSE, and the third holds the generated init body. They reuse the GUID seeds of the
			// old block and its methods.
			if (CompilerVersions.GE_35_5)
			{
				ILibraryIdentifiers identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(this.MetaObject);
				string funValue =
					"\r\n{attribute 'call_before_online_change_concurrent_slot' := '1000'}" +
					"\r\n{attribute 'signature_flag' := '1073741824'}" +
					"\r\n{attribute 'no-analysis'}" +
					"\r\nFUNCTION RecipeManagementInitBeforeOnlineChange : BOOL\r\nVAR\r\nEND_VAR";

				string varValue;
				// The path of the lock flag depends on the compiler: the internal commands GVL
				// from 3.5.17, the command helper reference before that.
				if (CompilerVersions.GE_V35_17)
					varValue = "Recipe_Management.GVL_RecipeManCommands_Intern.g_bRecipeManagerLocked := TRUE;";
				else
					varValue = "Recipe_Management.g_RecipeManCommandsHelp^.s_bRecipeManagerLocked := TRUE;";
				CreatePou(xmlwriter, "RecipeManagementInitBeforeOnlineChange", LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb), funValue, varValue);

				string collDeclaration = "bCreateRecipes : BOOL;\r\n";
				string strAfterGlobalInitPragma = "{attribute 'call_after_global_init_slot' := '151000'}";
				string strAfterOnlineChangeConcurrentPragma = "{attribute 'call_after_online_change_concurrent_slot' := '1000'}";
				string signatureFlag = string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L);
				funValue = string.Format
				(
					"{4}\r\n{5}\r\n{6}\r\n{{attribute 'no-analysis'}}\r\nFUNCTION {0} : BOOL\r\nVAR_INPUT\r\n    bInitRetains: BOOL;\r\nEND_VAR\r\nVAR\r\n    pColl:POINTER TO {1};\r\n    cur : {2};\r\n    {3}\r\nEND_VAR\r\n",
					"RecipeManagementInitAfterGlobalInit", identifiers.RecipeCollection, identifiers.IRecipeSelection, collDeclaration, strAfterGlobalInitPragma,
					CompilerVersions.GE_V35_12_30 ? "" : strAfterOnlineChangeConcurrentPragma, signatureFlag);
				// calls the other FB only with the argument "bInitRetains" because we had only care about the retain
				varValue = string.Format("{0}(bInitRetains:=bInitRetains, bOnlyCodeChanged:=FALSE);", "RecipeManagementInitAfterOnlineChange");
				CreatePou(xmlwriter, "RecipeManagementInitAfterGlobalInit", LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb + Names.InitFbInit), funValue, varValue);


				// The interface is read before the body, and the interface uses no buffer, so
				// reading the body starts from empty builders.
				CreatePou(xmlwriter, "RecipeManagementInitAfterOnlineChange", 
					LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb + Names.InitFbMyInit), lmHelper.InitFbMyInitInterface, 
					lmHelper.InitFbMyInitBody);
			}
			else
			{
				CreateFunctionBlock(xmlwriter, Names.InitFb, lmHelper.InitFbInterface, lmHelper.InitFbBody);
				CreateMethod(xmlwriter, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb), LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb + Names.InitFbInit), Names.InitFbInit, 
					lmHelper.InitFbInitInterface, lmHelper.InitFbInitBody);
				CreateMethod(xmlwriter, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb), LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb + Names.InitFbReinit), Names.InitFbReinit, 
					lmHelper.InitFbReInitInterface, lmHelper.InitFbReInitBody);
				CreateMethod(xmlwriter, LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb), LanguageModelUtilities.CreateNameBasedGuid(_metaObject.ObjectGuid, Names.InitFb + Names.InitFbMyInit), 
					Names.InitFbMyInit, lmHelper.InitFbMyInitInterface, lmHelper.InitFbMyInitBody);
			}
			
			CreateGVL(xmlwriter, Names.GVL, lmHelper.GlobalVariables, true); 
			// The 3.3 list with the visualisation commands instance is written only from 3.3.
			if (CompilerVersions.GE_33)
			{
				CreateGVL(xmlwriter, Names.GVL_3300, lmHelper.GlobalVariables3300, false);
			}

			xmlwriter.WriteEndElement();
			// The writer is closed so the closing element reaches the StringWriter before its text
			// is read.
			xmlwriter.Close();
			return writer.ToString(); 
		}

		#endregion
		#region IRecipeManObject Members

		const string GLOBALINIT_150000 = "{attribute 'global_init_slot' := '150000'}";

		#endregion

		public Guid[] ObjectsToUpdate
		{
			get {return _metaObject.SubObjectGuids;	}
		}
		
		#region interal properties
		/// <summary>
		/// Fixed pool size of the generated factory: 1 from 3.5.9 when autosave is on, otherwise
		/// 50.
		/// </summary>
		public int RecipeBufferCount
		{
			get
			{
				if(CompilerVersions.GE_V35_9)
				{
					IRecipeManagerStorageSettings2 settings = StorageSettings as IRecipeManagerStorageSettings2;
					if (settings != null && settings.AutoSaveRecipes)
						return 1;
					else
						return 50;
				}
				else
					return 50;
			}
		}

		/// <summary>
		/// Throws if there is no meta object or no owning application is found, so a model is never
		/// written without an application-id.
		/// </summary>
		Guid ApplicationGuid
		{
			get
			{
				if(_metaObject == null)
				{
					throw new System.InvalidOperationException("This object does not belong to a meta object.");
				}
				System.Guid gdAppGuid = Common.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				if (gdAppGuid == Guid.Empty)
				{
					throw new InvalidOperationException("RecipeManager.ApplicationGuid, Application not found");
				}
				return gdAppGuid;
			}
		}
		#endregion

		#region IRecipeManObject Members


		public string LocalizedDisplayName
		{
			get { return Strings.RecipeManObject_Name; }
		}

		/// <summary>
		/// Creates settings bound to this object on first access, so the getter never returns null.
		/// </summary>
		public IRecipeManagerStorageSettings StorageSettings
		{
			get
			{
				if(_storageSettings == null)
				{
					_storageSettings = new RecipeManagerStorageSettings(this);
				}
				return _storageSettings;
			}
		}


		/// <summary>
		/// The target setting wins when its access is Application or Device, or when no explicit
		/// value was assigned; the stored value is used only when both conditions fail.
		/// </summary>
		public bool RecipesInPlc
		{
			get
			{
				RecipeManagerTargetsettings targetsettings = new RecipeManagerTargetsettings(this);
				bool useTargetsettingsValue = ((targetsettings.RecipesInPlcAccess == TargetSettingAccess.Application) ||
											   (targetsettings.RecipesInPlcAccess == TargetSettingAccess.Device) ||
											   _bRecipesInPlcExplicitlyAssigned == false);

				if (useTargetsettingsValue)
				{
					return targetsettings.RecipesInPlc;
				}
				else
				{
					return _bRecipesInPlc;
				}
			}
			// Any assignment marks the value as explicit. Setting true with a meta object also
			// tries to insert the recipe library into the project.
			set
			{
				_bRecipesInPlc = value;
				_bRecipesInPlcExplicitlyAssigned = true;

				if (value == true && _metaObject != null)
				{
					Common.TryToInsertRecipeLibrary(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				}
			}
		}

		#endregion
	}
}
