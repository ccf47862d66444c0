/*
 * Builds the variable declarations that the Add All Instance Paths command adds to a persistent
 * global variable list, one for each public variable reachable through an instance path of each
 * compile unit or declared type. CreateBatchArguments packs the selected object's project handle
 * and GUID into batch arguments, and ValidateBatchArgumentsAndDetermineObjectToModify turns them
 * back into a target, with the focused editor taking precedence. CollectVariableDeclarations first
 * gathers the list's own map_to targets, then walks every signature in the compile context and
 * emits a MyVarDeclaration per unmapped path. CheckInitialValue decides whether each emitted
 * declaration keeps its initial value.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.GVLEditor
{
	/// <summary>
	/// Represents the <em>Add All Instance Paths</em> command. 
	/// </summary>
	[TypeGuidAttribute("{76FAD7FD-C8AB-417e-9A60-67FCA40BAEDA}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class AddAllInstancePaths : CommonAddAllInstancePathsCommand
	{
		//--Static----------------------------------------------------
		private static readonly string[] BATCH_COMMAND = new string[] { "var_persistent", "addallinstpaths" };
		public override Guid Category => GVLCommands.TheGuid;
		public override string Name => Strings.Command_AddAllInstancePaths_Name;
		public override string Description => Strings.Command_AddAllInstancePaths_Desc;
		
		/// <summary>
		/// Returns the project handle and object GUID only when exactly one existing node is
		/// selected and its type implements IPersistentGVLObject; every other case defers to the
		/// base implementation.
		/// </summary>
		public override string[] CreateBatchArguments()
		{
			IProject activeProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (activeProject?.SelectedSVNodes == null)
			  return base.CreateBatchArguments();
			var nodes = activeProject.SelectedSVNodes;
			if (nodes == null)
			  return base.CreateBatchArguments();
			if (1 != nodes.Length)
			  return base.CreateBatchArguments();
			var node = nodes[0];
			if (!APEnvironment.ObjectMgr.ExistsObject(node.ProjectHandle, node.ObjectGuid))
			  return base.CreateBatchArguments();
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
			if (typeof(IPersistentGVLObject).IsAssignableFrom(stub.ObjectType))
			  return new string[] { node.ProjectHandle.ToString(), node.ObjectGuid.ToString() };
			return base.CreateBatchArguments();
		}

		protected override bool IsValidEditor(GVLEditor editor)
		{
			return Common.IsPersistentObjectEditor(editor);
		}

		protected override bool ValidateBatchArgumentsAndDetermineObjectToModify(string[] arguments, out GVLEditor editor, out int iProjectHandle, out Guid gdObject)
		{
			iProjectHandle = -1;
			gdObject = Guid.Empty;
			if (arguments == null)
				throw new ArgumentNullException(nameof(arguments));
			// Guid.ToString() yields the hyphenated form without braces, so wrapping it in braces
			// gives a parseable braced GUID; args is true only for exactly two arguments that both
			// parse.
			bool args = (2 == arguments.Length) && int.TryParse(arguments[0], out iProjectHandle) && Guid.TryParse("{"+arguments[1]+"}", out gdObject);
			// An empty argument list is accepted and falls back to the focused editor, while any
			// non-empty list that fails to parse throws.
			if (arguments.Length != 0 && !args) throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			editor = Common.FocusedGVLEditor;
			if (editor == null && !args)
				return false;
			// A focused editor overrides handle and GUID parsed from the arguments.
			if (editor != null)
			{
			  iProjectHandle = editor.ProjectHandle;
			  gdObject = editor.ObjectGuid;
			}
			return true;
		}

		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND;	}
		}

		// ---- Common code ----
		public override List<IVarDeclaration> CollectVariableDeclarations(ICompileContext comcon, IPreCompileContext precom, ISignature signGvl)
		{
			List<IVarDeclaration> vardeclAll = new List<IVarDeclaration>();
			// Keys are uppercased map_to values mapped to the declaring variable's name;
			// Dictionary.Add throws if two variables share a map_to value differing only in case.
			Dictionary<string, string> mappedInstancePathHashtable = new Dictionary<string, string>();
			foreach (IVariable var in signGvl.All)
			{
				if (var.HasAttribute("map_to"))
				{
					mappedInstancePathHashtable.Add(var.GetAttributeValue("map_to").ToUpper(), var.Name);
				}
			}
			// For a list named Gvl1 the prefix is "GVL1.", and instance paths starting with it are
			// skipped below so the list's own variables are not added to it.
			string stLookUpInstPath = signGvl.Name.ToUpperInvariant() + ".";
			foreach (ISignature sign in comcon.AllSignatures)
			{
				// most references are to types and I cannot analyze effectively those.
				// however, we want to analyze declared types that somehow are referenced
				// furthermore FB useable is completely wrong (PRG that is declared is not available even though it has the flag set)			
				if (sign.GetFlag(SignatureFlag.CompileUnitOrDeclaredType))
				{
					IVariable[] vars = sign.All;
					IVariable[] varsHelp;
					ISignature[] signaturesHelp;
					string[] arrstInstPatHelp = null;
					// Uses the extended InstancePaths overload when the context supports
					// ICompileContext8, otherwise the basic overload.
					if (comcon is ICompileContext8)
					{   
						arrstInstPatHelp = (comcon as ICompileContext8).InstancePaths(sign, out varsHelp, out signaturesHelp, true, false, true);
					}
					else
					{
						arrstInstPatHelp = comcon.InstancePaths(sign, out varsHelp, out signaturesHelp);
					}
					foreach (IVariable var in vars)
					{
						if (var.GetFlag(VarFlag.Public))
						{
							// Each public variable yields one candidate per instance path, for
							// example path "PLC_PRG.fb1" and variable "x" give "PLC_PRG.fb1.x".
							for (int p = 0; p < arrstInstPatHelp.Length; p++)
							{
								if(!arrstInstPatHelp[p].ToUpperInvariant().StartsWith(stLookUpInstPath))
								{
								string stHelp = arrstInstPatHelp[p] + "." + var.OrgName;
								// The path rewrite depends on whether the compiler version is at
								// least 3.5.16.0.
								if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,16,0))
								{
									stHelp = CheckForOrCreateMappedInstancePath(mappedInstancePathHashtable, stHelp, sign);
								}
								else
								{
									stHelp = CreateMappedInstancePathBeforeCV35160(stHelp, sign, var);
								}
								// A path already named as a map_to target in the list is not
								// emitted again; the lookup uses the same uppercasing as the keys.
								if (!mappedInstancePathHashtable.ContainsKey(stHelp.ToUpper()))
								{
									bool use = true;
									// The initial value is dropped when the check fails, and is
									// only checked when the precompile context supports
									// IPreCompileContext9.
									if(precom is IPreCompileContext9 && var.Initial != null && !CheckInitialValue.DoCheck(precom as IPreCompileContext9, signGvl as ISignature4, var.Initial))
									{
										use = false;
									}
									string type = var.Type.ToString();
									// For library signatures the type text is qualified against
									// the library's precompile context; if that context is
									// unavailable the plain type text is kept.
									if (!string.IsNullOrEmpty(sign.LibraryPath))
									{
										// fix for VBTEST-1464
										IPreCompileContext3 preLib = APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(sign.LibraryPath) as IPreCompileContext3;
										if (preLib != null)
											type = APEnvironment.MethodImplementationService.GetQualifiedTypeText(var.Type, preLib, precom as IPreCompileContext3);   
									}
									vardeclAll.Add(new MyVarDeclaration(stHelp, var, type, use));
								}
								}
							}
						}
					}
				}
			}
			return vardeclAll;
		}

		/// <summary>
		/// Leaves a mapped path unchanged; otherwise a global-scope PRG outside any library gets
		/// "__POOL." prepended, so "Prg1.x" becomes "__POOL.Prg1.x".
		/// </summary>
		private string CheckForOrCreateMappedInstancePath(Dictionary<string, string> lMappedInstancePaths, string stHelp, ISignature sign)
		{
			if (lMappedInstancePaths.ContainsKey(stHelp.ToUpper()))
				return stHelp;
			// Pool part of map_to for library only at global scope GVLs
			// local library POU run-time objects are not singletons
			if (sign.POUType == Operator.PRG
				&& sign.GetFlag(SignatureFlag.GlobalScope)
				&& string.IsNullOrEmpty(sign.LibraryPath))
			{
				stHelp = "__POOL." + stHelp;
			}
			return stHelp;
		}

		/// <summary>
		/// For a global-scope PRG outside a library and without the qualified-only attribute, the
		/// whole path is replaced by "." plus the variable name, so "Prg1.x" becomes ".x".
		/// </summary>
		private string CreateMappedInstancePathBeforeCV35160(string stHelp, ISignature sign, IVariable var)
		{
			if (sign.POUType == Operator.PRG
				&& !sign.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY)
				&& sign.GetFlag(SignatureFlag.GlobalScope)
				&& string.IsNullOrEmpty(sign.LibraryPath))
			{
				stHelp = "." + var.OrgName;
			}
			return stHelp;
		}
	}

	/// <summary>
	/// Visitor that clears its flag when any variable in an initial-value expression cannot be
	/// resolved or resolves inside a signature named like the target list.
	/// </summary>
	class CheckInitialValue : IVariableVisitor
	{
		private readonly ISignature4 _signlocal;
		private bool _bOK = true;
		private CheckInitialValue(ISignature4 signlocal)
		{
			_signlocal = signlocal;
		}

		internal static bool DoCheck(IPreCompileContext9 precom, ISignature4 signlocal, IExpression expInitialValue)
		{
			CheckInitialValue visitor = new CheckInitialValue(signlocal);
			// If the utilities do not support IPreCompileUtilities6, no variables are visited and
			// the check passes.
			if(APEnvironment.LanguageModelUtilities.PreCompileUtils is IPreCompileUtilities6)
				((APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6)).VisitAllVariables(visitor, signlocal, precom, (IExprement)expInitialValue);
			return visitor._bOK;
		}

		public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
		{
			IVariable varFound;
			ISignature sigFound;
			IPrecompileScope preHelp;
			if (scope.FindDeclaration(variable.Name, out varFound, out sigFound, out preHelp))
			{
				// A hit only fails the check when both the variable and its signature were found
				// and the signature name matches the target list.
				if (null != varFound && null != sigFound && sigFound.Name == _signlocal.Name)
				{
					_bOK = false;
					return;
				}
			}
			else
			{
				// An unresolvable name also fails the check.
				_bOK = false;
			}
		}
	}

	class MyVarDeclaration: IVarDeclaration3
	{
		readonly private string _stInstancePath;
		readonly private IVariable _var;
		readonly private bool _bUseInitialValue;
		readonly private string _stType;

		internal MyVarDeclaration(string stInstancePath, IVariable var, string stType, bool bUseInitialValue)
		{
			_stInstancePath = stInstancePath;
			_var = var;
			_bUseInitialValue = bUseInitialValue;
			_stType = stType;
		}

		public string[] Pragmas
		{
			get
			{
				return new string[0];
			}
		}

		public VarDeclarationScope Scope
		{
			get
			{
				return VarDeclarationScope.VAR_GLOBAL;
			}
		}
		public string Name
		{
			get
			{
				return _stInstancePath;
			}
		}
		public string Type
		{
			get
			{
				return _stType;
			}
		}
		public string InitValue
		{
			get
			{
				// Returns the initial expression's text only when the check allowed it and the
				// variable has one.
				if (!_bUseInitialValue)
					return null;
				if (null != _var.Initial)
					return _var.Initial.ToString();
				return null;
			}
		}
		public string Address
		{
			get
			{
				return null;
			}
		}
		public string Comment
		{
			get
			{
				// The comment text is read from the resource string InstPathComment on each
				// access.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"InstPathComment");
			}
		}
		public VarDeclarationFlags Flags
		{
			get
			{	/*
				 If you change value here you probably need to change System.Windows.Forms.Scintilla.AutoCompletion ConvertToText
				 where an override of the Flags is processed automatically 
				 */
				return VarDeclarationFlags.WriteAccess | VarDeclarationFlags.ReadAccess;
			}
		}
		public bool Implicit
		{
			get
			{
				return false;
			}
		}
		public bool InstancePath
		{
			get
			{
				return true;
			}
		}
	}
}
