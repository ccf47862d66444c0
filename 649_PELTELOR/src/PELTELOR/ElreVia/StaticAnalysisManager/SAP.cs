/*
 * Runs a fixed set of static-analysis rules over one application's compiled signatures and reports
 * violations through Common. The static constructor builds one shared rule table, which the host
 * reads through Rules. The Execute* hooks decide per project kind whether a run happens. Execute
 * calls Init to load the compile context, scope and signature lists into instance fields, then
 * checks multiple writes on outputs, analyses every signature and variable (filling per-area
 * memory partitions), checks name reuse and finally reads the partitions for overlapping AT
 * addresses. Because the checks share these fields, Init must come first and Cleanup always runs
 * last, in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using ResourceHelper = PELTELOR.ElreVia.UtilitiesContrib.ResourceHelper;
// --------------------------------------------------------------------
namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	#region SAP

	[TypeGuid("{85D7F271-9E9B-4107-A75B-DCB659559EB7}")]
	public class SAP : IStaticAnalysisParticipator
	{
		// ---- members: -------------------------------------------------
		private Guid _guidApplication = Guid.Empty;
		/// <summary>
		/// Compile context of the application under analysis. Init fills it and Cleanup sets it
		/// back to null, so it is only valid during a run.
		/// </summary>
		private ICompileContext7 _comcon = null;
		/// <summary>
		/// Global scope created from _comcon in Init, used for type sizes and signature lookups by
		/// id.
		/// </summary>
		private IScope _scope = null;
		/// <summary>
		/// Flat list of the application's precompiled signatures. It is an empty list when
		/// _guidApplication is Guid.Empty or no IPreCompileContext10 is available.
		/// </summary>
		private IList<ISignature4> _signsAppPrecompiled = null;
		/// <summary>
		/// Precompiled signatures of the Guid.Empty context, passed together with the application
		/// list to the name-usage check.
		/// </summary>
		private IList<ISignature4> _signsPoolPrecompiled = null;
		/// <summary>
		/// Copy of the compiled signatures sorted by Common.ComparePOUType; every per-signature
		/// loop in this class walks it in that order.
		/// </summary>
		private List<ISignature> _alSignsCompiled = null;
		/// <summary>
		/// Maps (int)loc.Area to the AT-variable bit ranges found in that area. AnalyseVariable
		/// fills it and CheckOverlappingMemory reads it. The dictionary is created once and only
		/// cleared between runs.
		/// </summary>
		private Dictionary<int, MemoryPartitionList> _htMemoryPartitions = null;
		/// <summary>
		/// Lazily built set of packed (signature id, variable id) keys for variables referenced in
		/// declarations. Init resets it to null so each run rebuilds it at most once.
		/// </summary>
		private HashSet<UInt64> _hsVarsUsedInDeclarations = null;
		/// <summary>
		/// Number of applications. CheckUnusedVariable uses it to skip pool programs and global
		/// variable lists unless exactly one application exists.
		/// </summary>
		private int _nApplicationCount = 0;
		// -------------------------------------------------------------------
		private static Dictionary<UInt32, IStaticAnalysisRule> s_rules;
		/// <summary>
		/// Parent of every other rule here except UnusedVariables, whose parent is
		/// RuleId.UnusedObjects.
		/// </summary>
		public static readonly StaticAnalysisRule s_sarRoot;
		public static readonly StaticAnalysisRule s_sarMultipleWriteAccessOnOutput;
		public static readonly StaticAnalysisRule s_sarOverlappingMemoryAreas;
		public static readonly StaticAnalysisRule s_sarConcurrentAccess;
		public static readonly MultipleUsageOfNameRule s_sarMultipleUsageOfName;
		public static readonly StaticAnalysisRule s_sarUnusedVariables;
		public static readonly StaticAnalysisRule s_sarTemporaryFBInstances;
		public static readonly SuspiciousOperationOnStringRule s_sarSuspiciousOperationOnString;
		

		// ---- Constructor: ---------------------------------------------

		static SAP()
		{
			// Must be created before any AddRule call, because AddRule inserts into it. A
			// duplicate id would make Dictionary.Add throw and fail type initialisation.
			s_rules = new Dictionary<UInt32, IStaticAnalysisRule>();
			s_sarRoot = AddRule(RuleId.Root, RuleId.Invalid, "Rules");
			// The string array is passed as the rule's PLCopen id list, as the AddRule parameter
			// name says.
			s_sarUnusedVariables = AddRule(RuleId.UnusedVariables, RuleId.UnusedObjects, "UnusedVariables", new string[] { "CP22", "CP24" });
			s_sarOverlappingMemoryAreas = AddRule(RuleId.OverlappingMemoryAreas, RuleId.Root, "OverlappingMemoryAreas", new string[]{ "CP4"});
			s_sarConcurrentAccess = AddRule(RuleId.ConcurrentAccess, RuleId.Root, "ConcurrentAccess", new string[] { "CP10" });
			s_sarMultipleWriteAccessOnOutput = AddRule(RuleId.MultipleWriteAccessOnOutput, RuleId.Root, "MultipleWriteAccessOnOutput", new string[]{ "CP12"});
			// The two specialised rule types are constructed and registered by hand, since AddRule
			// only creates plain StaticAnalysisRule objects.
			s_sarMultipleUsageOfName = new MultipleUsageOfNameRule(RuleId.MultipleUsageOfName, RuleId.Root, "MultipleUsageOfName", new string[] { "N9" });
			s_rules.Add((UInt32)RuleId.MultipleUsageOfName, s_sarMultipleUsageOfName);
			s_sarTemporaryFBInstances = AddRule(RuleId.TemporaryFBInstances, RuleId.Root, "TemporaryFBInstances");
			s_sarSuspiciousOperationOnString = new SuspiciousOperationOnStringRule(RuleId.SuspiciousOperationOnString, RuleId.Root, "SuspiciousOperationOnString");
			s_rules.Add((UInt32)RuleId.SuspiciousOperationOnString, s_sarSuspiciousOperationOnString);
		}

		/// <summary>
		/// Switches five rules on, both for now and as their default. TemporaryFBInstances and
		/// SuspiciousOperationOnString keep whatever state their constructors gave them.
		/// </summary>
		public static void ActivateLightRules()
		{
			s_sarUnusedVariables.Active = true;
			s_sarOverlappingMemoryAreas.Active = true;
			s_sarConcurrentAccess.Active = true;
			s_sarMultipleWriteAccessOnOutput.Active = true;
			s_sarMultipleUsageOfName.Active = true;

			s_sarUnusedVariables.DefaultActive = true;
			s_sarOverlappingMemoryAreas.DefaultActive = true;
			s_sarConcurrentAccess.DefaultActive = true;
			s_sarMultipleWriteAccessOnOutput.DefaultActive = true;
			s_sarMultipleUsageOfName.DefaultActive = true;
		}

		// ---- interface IStaticAnalysisParticipator: ---------------
		#region interface IStaticAnalysisParticipator

		public bool LightVersion
		{
			get
			{
				return true;
			}
		}

		public IDictionary<UInt32, IStaticAnalysisRule> Rules
		{
			get
			{
				return s_rules;
			}
		}

		/// <summary>
		/// No metrics or naming conventions are contributed, so both getters return null and
		/// AddMetricsResults ignores its input.
		/// </summary>
		public IList<IStandardMetric> Metrics
		{
			get
			{
				return null;
			}
		}

		public IDictionary<UInt32, INamingConvention> NamingConventions
		{
			get
			{
				return null;
			}
		}

		public void AddMetricsResults(Dictionary<ISignature, Dictionary<Guid, IMetricResult>> results)
		{
		}

		public void ExecuteBeforeCompile(Guid guidApplication)
		{
		}

		/// <summary>
		/// Runs the full analysis only when the primary project is a library and no metrics command
		/// is executing. ExecuteAfterLocation handles the opposite case, so a project is analysed
		/// by exactly one of the two hooks.
		/// </summary>
		public void ExecuteAfterCompile(Guid guidApplication)
		{
			if (Common.SAM.ExecutingMetricsCommand)
			{
				return;
			}

			IProject primaryProjects = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProjects == null || !Common.IsLibrary(primaryProjects))
			{
				return;
			}

			Execute(guidApplication);
		}

		public void ExecuteAfterLocation(Guid guidApplication)
		{
			if (Common.SAM.ExecutingMetricsCommand)
			{
				return;
			}

			IProject primaryProjects = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProjects == null || Common.IsLibrary(primaryProjects))
			{
				return;
			}

			Execute(guidApplication);
		}

		/// <summary>
		/// For non-library projects, this hook only calls Init and then Cleanup; no rule is
		/// checked. Any exception from Init is reported as a single internal error.
		/// </summary>
		public void ExecuteAfterGenerateCode(Guid guidApplication)
		{
			if (Common.SAM.ExecutingMetricsCommand)
			{
				return;
			}

			IProject primaryProjects = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProjects == null || Common.IsLibrary(primaryProjects))
			{
				return;
			}

			try
			{
				Init(guidApplication);
			}
			catch
			{
				Common.AddInternalError("Internal error in static analysis");
			}
			finally
			{
				Cleanup();
			}
		}
		#endregion

		// --------------------------------------------------------------------
		#region private methods

		private void Execute(Guid guidApplication)
		{
			// Any exception thrown by the checks ends the run with one internal error. The finally
			// block clears per-run state so nothing leaks into the next application.
			try
			{
				// Init returns false when the application has no ICompileContext7; the run then
				// ends without messages.
				if (!Init(guidApplication))
				{
					return;
				}

				// Independent of the partitions filled later, so it can run before the signature
				// loop.
				CheckMultipleWritesOnOutput();

				foreach (ISignature sign in _alSignsCompiled)
				{
					// Signatures named IOCONFIG_GLOBALS_MAPPING* are analysed even when the filter
					// rejects them. AnalyseSignature then marks their variables as mapping
					// variables, which keeps them out of the overlap partitions.
					if (Common.Utils.AnalyseSignature(sign, _scope, guidApplication, false) || sign.Name.StartsWith("IOCONFIG_GLOBALS_MAPPING"))
					{
						AnalyseSignature(sign, null);

						foreach (ISignature subSign in sign.SubSignatures)
						{
							// A __MAIN sub-signature always gets the stack-variable pass. If the
							// filter also accepts it, it is analysed a second time as an ordinary
							// sub-signature.
							if (subSign.Name == "__MAIN")
							{
								AnalyseMainSignature(subSign as ISignature3, sign);
							}
							if (Common.Utils.AnalyseSignature(subSign, _scope, guidApplication, false))
							{
								AnalyseSignature(subSign, sign);
							}
						}

						// Checked after each accepted signature. Returning here also skips the
						// name-usage and overlap checks below.
						if (Common.MaxErrorsReached)
						{
							return;
						}
					}
				}

				s_sarMultipleUsageOfName.Check(_signsAppPrecompiled, _signsPoolPrecompiled, _comcon.LibraryContexts, _scope, guidApplication);

				// Must come last, because the partitions it inspects are filled by AnalyseVariable
				// during the loop above.
				CheckOverlappingMemory();
			}
			catch
			{
				Common.AddInternalError("Internal error in static analysis");
			}
			finally
			{
				Cleanup();
			}
		}

		// ---- static constructor methods: -------------------------------
		static StaticAnalysisRule AddRule(RuleId Id, RuleId IdParent, string stRecourceName)
		{
			StaticAnalysisRule rule = new StaticAnalysisRule(Id, IdParent, stRecourceName, false);
			s_rules.Add((UInt32)Id, rule);
			return rule;
		}

		static StaticAnalysisRule AddRule(RuleId Id, RuleId IdParent, string stRecourceName, string[] arPLCopenIds)
		{
			StaticAnalysisRule rule = new StaticAnalysisRule(Id, IdParent, stRecourceName, false, arPLCopenIds);
			s_rules.Add((UInt32)Id, rule);
			return rule;
		}

		// -------------------------------------------------------------------
		bool bLibrary { get { return _guidApplication == Guid.Empty; } }

		private bool Init(Guid guidApplication)
		{
			// Set before anything else, because bLibrary reads this field a few lines below.
			_guidApplication = guidApplication;
			_comcon = APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication) as ICompileContext7;
			if (_comcon == null)
			{
				return false;
			}

			_scope = _comcon.CreateGlobalIScope();

			if (!bLibrary)
			{
				IPreCompileContext10 precom = Common.LMM.GetPrecompileContext(guidApplication) as IPreCompileContext10;
				if (precom != null)
				{
					_signsAppPrecompiled = precom.GetAllSignaturesFlat();
				}
				else
				{
					_signsAppPrecompiled = new List<ISignature4>();
				}
			}
			else
			{
				_signsAppPrecompiled = new List<ISignature4>();
			}
			// The pool signatures are always taken from the Guid.Empty precompile context,
			// whatever application is being analysed.
			IPreCompileContext10 preCom = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty) as IPreCompileContext10;
			_signsPoolPrecompiled = preCom.GetAllSignaturesFlat();
			_alSignsCompiled = new List<ISignature>(_comcon.AllSignatures);
			_alSignsCompiled.Sort(Common.ComparePOUType);

			if (_htMemoryPartitions == null)
			{
				_htMemoryPartitions = new Dictionary<int,MemoryPartitionList>();
			}
			// Cleared so that addresses from a previous application are never compared with this
			// one.
			_htMemoryPartitions.Clear();

			_nApplicationCount = Common.GetApplicationCount();
			// Forces CheckUnusedVariable to rebuild the declaration-usage set for this
			// application.
			_hsVarsUsedInDeclarations = null;
			return true;
		}

		/// <summary>
		/// Drops the per-run references. _signsPoolPrecompiled, _hsVarsUsedInDeclarations and
		/// _nApplicationCount stay until the next Init, and the partition dictionary is emptied but
		/// kept.
		/// </summary>
		private void Cleanup()
		{
			_guidApplication = Guid.Empty;
			_comcon = null;
			_scope = null;
			_signsAppPrecompiled = null;
			_alSignsCompiled = null;
			if (_htMemoryPartitions != null)
			{
				_htMemoryPartitions.Clear();
			}
		}

		/// <summary>
		/// Uses two passes. First, every write to a not explicitly mapped variable of a task-global
		/// program, function or global variable list goes into that variable's own partition list.
		/// Second, all writes to direct output variables go into one shared list, whose
		/// CheckForErrors reports collisions.
		/// </summary>
		private void CheckMultipleWritesOnOutput()
		{
			if (!s_sarMultipleWriteAccessOnOutput.Active)
			{
				return;
			}

			//I/O-Mapping	
			//Programme, POUs, Gloabel-Bereiche
			foreach (ISignature sign in _alSignsCompiled)
			{
				if (!sign.GetFlag(SignatureFlag.TaskGlobalBlank))
				{
					continue;
				}
				if ((sign.POUType != Operator.Program) && (sign.POUType != Operator.Function) && (sign.POUType != Operator.GlobalVariableList))
				{
					continue;
				}

				//Alle lokalen Variablen
				foreach (IVariable var in sign.All)
				{
					if (var.Address == null)
					{
						continue;
					}
					if (var.Address.Incomplete)	//nicht ausdrücklich gemappte Variable
					{
						// Defaults describe a scalar as 8 bits at offset 0. User-defined and array
						// types take their size from the type, and each write may narrow offset
						// and size through the parse tree.
						Int32 nVarSize = 8;
						Int32 nOffset = 0;
						bool bPartitionCheck = false;	//Be aware, that it is really a hardware address

						ICompiledType type = var.Type as ICompiledType;
						if (type.Class == TypeClass.Userdef || type.Class == TypeClass.Array)
						{
							bPartitionCheck = true;
							nVarSize = type.Size(_scope);
						}

						MemoryPartitionList partList = new MemoryPartitionList(_scope, _comcon, _guidApplication);
						foreach (ICrossReference crossRef in var.CrossReferences)
						{
							ISignature readerSign = null;
							ICompiledPOU readPou = null;
							// When a partition check is needed, cross references whose signature
							// or compiled POU cannot be resolved are skipped entirely.
							if (bPartitionCheck)
							{
								readerSign = Common.GetSignatureById(crossRef.CodeId, _scope);
								readPou = _comcon.GetCompiledPOUById(crossRef.CodeId);
								if ((readerSign == null) || (readPou == null))
								{
									continue;
								}
							}

							foreach (ICodePosition pos in _comcon.GetReferencePositionsOfPOUEx(crossRef.CodeId, sign.Id, var.Id))
							{
								if (pos.Access == AccessFlag.Write)
								{
									if (bPartitionCheck)
									{
										IStatement parseTree = GetParseTree(_guidApplication, readPou, readerSign, true);
										if (parseTree == null)
										{
											continue;
										}
										if (AddressCrossRefCalculator.Singleton.CalculateOffset(parseTree, _scope, pos.EditorPosition, pos.PositionOffset))
										{
											// Offset and size come back in bytes and are stored in
											// bits. For example, a write to a 1-byte element at
											// byte 2 gives offset 16 and size 8.
											nOffset = (Int32)AddressCrossRefCalculator.Singleton.Offset * 8;	//length of variable of partition offset bytes!
											nVarSize = AddressCrossRefCalculator.Singleton.Size * 8;	//byte partition, char partition or array partition 
										}
									}
									partList.AddEntry(new CrossRefMemoryPartitionEntry(var.Address, pos.EditorPosition, pos.PositionOffset, crossRef.CodeId), nOffset, nVarSize);
								}
							}
						}
						// Each variable gets its own list, so this pass only compares writes to
						// the same variable.
						partList.CheckForErrors();
					}
				}
			}

			//DirectVariables
			MemoryPartitionList partList1 = new MemoryPartitionList(_scope, _comcon, _guidApplication);
			IDirectVariableCrossRefTable table = _comcon.GetDirectVariableTable();
			foreach (IDirectVariable mapped in table.AllDirectVariables)
			{
				if (mapped.Location == DirectVariableLocation.Output)
				{
					bool bComplete = true;
					Int64 nOffset64 = 0;
					IDataLocation loc = _comcon.LocateAddress(out bComplete, mapped);
					// Only incomplete locations with an offset that is non-negative and not
					// Int32.MaxValue are used; all others are skipped.
					if (!bComplete)
						if ((loc != null) && (loc.Offset >= 0) && (loc.Offset != Int32.MaxValue))
						{
							// Converts the location to a bit offset. For example, byte 3 bit 2
							// becomes 3*8+2 = 26.
							nOffset64 = loc.Offset * 8;
							if (loc.IsBitLocation)
							{
								nOffset64 += loc.BitNr;
							}

							foreach (IAddressCrossReference crossRef in table.GetCrossReferencesOfDirectVariable(mapped))
							{
								ISignature sign = Common.GetSignatureById(crossRef.CodeId, _scope);
								ICompiledPOU readPou = _comcon.GetCompiledPOUById(crossRef.CodeId);
								if ((sign == null) || (readPou == null))
								{
									continue;
								}
								IStatement parseTree = GetParseTree(_guidApplication, readPou, sign, true);
								if (parseTree == null)
								{
									continue;
								}

								foreach (IAddressCodePosition pos in crossRef.Positions)
								{
									if (pos.Access == AccessFlag.Write)
									{
										// A type size of 0 is treated as a single bit; otherwise
										// bytes become bits, so size 2 becomes 16.
										long nVarSize64 = pos.TypeSize;
										if (nVarSize64 == 0)
										{
											nVarSize64 = 1;
										}
										else
										{
											nVarSize64 *= 8;
										}

										long nVarOffset64 = nOffset64;
										// Only byte-located addresses are refined by the parse
										// tree. For example, byte 4 (bit 32) with a sub-element at
										// offset 2 and size 1 gives offset 48 and size 8.
										if (!loc.IsBitLocation)
											if (AddressCrossRefCalculator.Singleton.CalculateOffset(parseTree, _scope, pos.EditorPosition, pos.PositionOffset))
											{
												nVarOffset64 += (AddressCrossRefCalculator.Singleton.Offset * 8);
												nVarSize64 = AddressCrossRefCalculator.Singleton.Size * 8L;
											}

										// The parse tree was fetched for every resolved signature,
										// but only writes from signatures that pass the analysis
										// filter enter the list.
										if ((sign != null) && (Common.Utils.AnalyseSignature(sign, _scope, _guidApplication, false)))
										{
											partList1.AddEntry(new CrossRefMemoryPartitionEntry(mapped, pos.EditorPosition, pos.PositionOffset, crossRef.CodeId), nVarOffset64, nVarSize64);
										}
									}
								}
							}
						}
				}
			}
			partList1.CheckForErrors();
		}

		/// <summary>
		/// Treats every partition holding two or more entries as an overlap. It emits one summary
		/// message, then one error per variable in that partition. The foreach cast to
		/// VarDefMemoryPartitionEntry holds because AnalyseVariable is the only code that adds to
		/// these lists.
		/// </summary>
		private void CheckOverlappingMemory()
		{
			//Memory-Areas have to be calculated (all variables marked with var_AT have to calculate a offset and size)
			foreach (MemoryPartitionList partList in _htMemoryPartitions.Values)
			{
				foreach (MemoryPartition part in partList)
				{
					List<MemoryPartitionEntry> entries = part.Entries;
					if ((entries != null) && (entries.Count > 1))
					{
						//error
						Common.AddMessage(s_sarOverlappingMemoryAreas.GetErrorMessage(), true);
						foreach (VarDefMemoryPartitionEntry varDef in part.Entries)
						{
							ISourcePosition position = Common.CreatePosition(varDef.Signature.ObjectGuid, varDef.Variable.SourcePosition);
							// Message text is the variable's original name, then " AT ", then its
							// address.
							string stText = varDef.Variable.OrgName + " AT " + varDef.Variable.Address;
							Common.AddError(s_sarOverlappingMemoryAreas, position, stText, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Variable checks are skipped for actions, but the string rule still runs on every
		/// signature. A variable's disabled rule ids are merged with the signature's. When the
		/// variable has none, the signature's collection is used as is.
		/// </summary>
		private void AnalyseSignature(ISignature sign, ISignature signParent)
		{
			bool mappingTableIOConfigGlobals = sign.Name.StartsWith("IOCONFIG_GLOBALS_MAPPING");

			ICollection<UInt32> alSignatureDisabledIds = Common.Utils.GetDisabledRuleIds(sign, signParent);
			if (!Common.IsAction(sign))        //Actions cannot be generated upon definition; there is no detection of errors at this point
			{
				//Check 'is object used'
				//global variables have to be checked, because they are exported through the information table
				foreach (IVariable var in sign.All)
				{
					if (Common.Utils.AnalyseVariable(var, sign))
					{
						// Variables of interface methods are not analysed.
						if (Common.IsInterfaceMethod(_scope, sign))
						{
						}
						else
						{
							ICollection<UInt32> alDisabledIds = Common.Utils.GetDisabledIds(var);
							if (alDisabledIds != null)
							{
								if (alSignatureDisabledIds != null)
								{
									alDisabledIds.AddRange(alSignatureDisabledIds);
								}
							}
							else
							{
								alDisabledIds = alSignatureDisabledIds;
							}
							AnalyseVariable(var, sign, alDisabledIds, mappingTableIOConfigGlobals);
						}
					}
				}
			}

			s_sarSuspiciousOperationOnString.AnalyseSignature(sign, signParent, _comcon, _scope, alSignatureDisabledIds);
		}

		/// <summary>
		/// Works like AnalyseSignature but only passes stack variables to AnalyseVariable. It never
		/// treats them as mapping variables and does not run the signature-level string check.
		/// </summary>
		private void AnalyseMainSignature(ISignature3 sign, ISignature signParent)
		{
			if (!Common.IsAction(sign))
			{
				ICollection<UInt32> alSignatureDisabledIds = Common.Utils.GetDisabledRuleIds(sign, signParent);
				foreach (IVariable var in sign.All)
				{
					if (Common.Utils.AnalyseVariable(var, sign))
					{//only if not "INTERFACE"

						if (Common.IsInterfaceMethod(_scope, sign))
						{
						}
						else
						{
							ICollection<UInt32> alDisabledIds = Common.Utils.GetDisabledIds(var);
							if (alDisabledIds != null)
							{
								if (alSignatureDisabledIds != null)
								{
									foreach (UInt32 w in alSignatureDisabledIds)
									{
										alDisabledIds.Add(w);
									}
								}
							}
							else
							{
								alDisabledIds = alSignatureDisabledIds;
							}
							if (Common.IsStackVariable(sign, var))
							{
								AnalyseVariable(var, sign, alDisabledIds, false);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds an AT variable to its area's partition list only if it is not a mapping variable,
		/// the overlap rule is active and not disabled, and it has an address, a compiled type and
		/// a valid incomplete location. It then runs the unused-variable, concurrent-access,
		/// temporary-FB and string checks on the same cross references.
		/// </summary>
		private void AnalyseVariable(IVariable var, ISignature sign, ICollection<UInt32> alDisabledIds, bool bMappingVariable)
		{
			//Check the memory partitions
			if (!bMappingVariable && s_sarOverlappingMemoryAreas.Active)
			{
				if (var.Address != null && var.CompiledType != null)
				{
					if ((alDisabledIds == null) || !alDisabledIds.Contains(s_sarOverlappingMemoryAreas.Id))
					{
						//Variable with partitioning info!  (crossreferences point also to direct variables)
						bool isComplete = true;
						IDataLocation loc = _comcon.LocateAddress(out isComplete, var.Address);
						if (!isComplete)
						{
							if ((loc != null) && (loc.Offset >= 0) && (loc.Offset != Int32.MaxValue))
							{
								// Bit offset and length in bits. For example, a byte location at 4
								// with a 2-byte type gives offset 32 and length 16. A bit location
								// adds BitNr to the offset and keeps the type size unscaled.
								Int64 offset = loc.Offset * 8;
								Int64 length = var.CompiledType.Size(_scope);

								//calculate for each variable the global process image offset and its length, or its bit position, (they will be normalized by counting carry bits)
								//the complete location of each variable...
								if (loc.IsBitLocation)
								{
									offset += loc.BitNr;
								}
								else
								{
									length *= 8;	//byte partition, char partition or array partition
								}

								MemoryPartitionList partList = null;
								// One list per memory area, so overlaps are only detected between
								// variables in the same area.
								if (!_htMemoryPartitions.ContainsKey((int)loc.Area))
								{
									partList = new MemoryPartitionList(_scope, _comcon, _guidApplication);
									_htMemoryPartitions.Add((int)loc.Area, partList);
								}
								else
								{
									partList = _htMemoryPartitions[(int)loc.Area];
								}
								partList.AddEntry(new VarDefMemoryPartitionEntry(var, sign), offset, length);
							}
						}
					}
				}
			}

			//variable cross refs
			ICrossReference[] crossRefs = (ICrossReference[])var.CrossReferences;

			CheckUnusedVariable(crossRefs, var, sign, alDisabledIds);

			// Inputs and in-outs are excluded from the concurrent-access check.
			if (s_sarConcurrentAccess.Active)
			{
				if (!var.GetFlag(VarFlag.Input)
				 && !var.GetFlag(VarFlag.InOut))
				{
					CheckForConcurrentAccess(crossRefs, sign, var, alDisabledIds);
				}
			}

			if (s_sarTemporaryFBInstances.Active)
			{
				// A stack variable whose type resolves to a function block signature is reported
				// as a temporary FB instance.
				if (Common.IsStackVariable(sign, var))
				{
					//var. is a function block instance
					ISignature varType = Common.GetSignature(var.Type as ICompiledType, _scope);
					if ((varType != null) && (varType.POUType == Operator.FunctionBlock))
					{
						SourcePosition position = Common.CreatePosition(sign, var, _scope);
						Common.AddError(s_sarTemporaryFBInstances, position, s_sarTemporaryFBInstances.GetErrorMessage(var.OrgName), alDisabledIds);
					}
				}
			}

			s_sarSuspiciousOperationOnString.AnalyseVariable(var, sign, _scope, alDisabledIds);
		}

		/// <summary>
		/// Reports a variable that has no counted access and is not referenced in any declaration.
		/// Reserved variables, output variables with no cross references and the return variable
		/// are never reported. Pool programs and global variable lists are also skipped unless
		/// exactly one application exists.
		/// </summary>
		private void CheckUnusedVariable(ICrossReference[] crossRefs, IVariable var, ISignature sign, ICollection<UInt32> alDisabledIds)
		{
			if (s_sarUnusedVariables.Active)
			{
				if (!var.GetFlag(VarFlag.Reserved))     //We don't report unused reserved variables
				{
					if (sign.POUType == Operator.Program || sign.POUType == Operator.GlobalVariableList)
					{
						//for programs, it is better to host them in the application first and then analyze the complete application project
						if (Common.IsPoolObject(sign.ObjectGuid) && _nApplicationCount != 1)
						{
							return;
						}
					}
					if (var.GetFlag(VarFlag.Output))  //if it's an output variable...
					{
						if (crossRefs.Length == 0) //...and there are no cross references to it...
						{
							return;           //...it's considered ReadOnly and used
						}
					}
					if (Common.GetReturnVariable(sign) == var)
					{
						return;
					}
					// Counts uses. Undefined accesses and assignment destinations never count, and
					// reads from init POUs are ignored, so a variable only read during
					// initialisation is still unused.
					int nCount = 0;
					foreach (ICrossReference crossRef in crossRefs)
					{
						IList<ICodePosition> poss = _comcon.GetReferencePositionsOfPOUEx(crossRef.CodeId, sign.Id, var.Id);
						ICompiledPOU readerPou = _comcon.GetCompiledPOUById(crossRef.CodeId);
						bool initPou = (readerPou != null);
						if (initPou)
						{
							initPou = Common.IsInitPOU(readerPou);
						}
						foreach (ICodePosition pos in poss)
						{
							AccessFlag access = pos.Access;
							if (access == AccessFlag.Undefined)
							{
								continue;
							}
							if ((access & AccessFlag.AssignmentDest) == AccessFlag.AssignmentDest)
							{
								continue;
							}
							if (initPou)    //if variable is used in _init-POUs
							{
								if ((access & AccessFlag.Read) == AccessFlag.Read) //...and if it's only a read access...
								{
									continue;                       //...it does not count
								}
							}
							nCount += 1;
						}
					}
					if (nCount == 0)
					{
						// Built on the first unused candidate of a run from every filtered
						// signature, its filtered sub-signatures and __MAIN sub-signatures. Later
						// candidates only do a set lookup.
						if (_hsVarsUsedInDeclarations == null)
						{
							_hsVarsUsedInDeclarations = new HashSet<UInt64>();
							VariablesUsedInDeclarationCollector collector = new VariablesUsedInDeclarationCollector();
							foreach (ISignature sg in _alSignsCompiled)
							{
								if (Common.Utils.AnalyseSignature(sg, _scope, _guidApplication, false))
								{
									collector.CollectUsedVariables(sg, _scope, _hsVarsUsedInDeclarations);

									foreach (ISignature subSign in sg.SubSignatures)
									{
										if (Common.Utils.AnalyseSignature(subSign, _scope, _guidApplication, false) || subSign.Name == "__MAIN")
										{

											collector.CollectUsedVariables(subSign, _scope, _hsVarsUsedInDeclarations);
										}
									}
								}
							}
						}
						// Packs the signature id and variable id into one 64-bit key through
						// Int64Union, the same kind of key the collector stores in the set.
						Int64Union value = Int64Union.Empty();
						value.m_int0 = sign.Id;
						value.m_int1 = var.Id;
						if (!_hsVarsUsedInDeclarations.Contains(value.m_ulong))
						{
							string stText = string.Format(Strings.Unused_Error, Strings.Variable, var.OrgName);
							SourcePosition position = Common.CreatePosition(sign, var, _scope);
							Common.AddError(s_sarUnusedVariables, position, stText, alDisabledIds);
						}
					}
				}
			} // === s_sarUnusedVariables.Active
		} // === void CheckUnusedVariable(...)


		/// <summary>
		/// Gathers every write, read-write or in-out assignment to the variable from analysed
		/// signatures, together with the tasks calling those signatures, de-duplicated by task
		/// guid. When more than one distinct task is found, each gathered position gets an error
		/// naming all tasks. For tasks A and B the names read "A, B". Plain reads never contribute.
		/// </summary>
		private void CheckForConcurrentAccess(ICrossReference[] crossRefs, ISignature sign, IVariable var, ICollection<UInt32> alDisabledIds)
		{
			//als Link auf die Verwendung, muss man keine Cross-Ref holen, es handelt sich um globale Vars ( wir holen uns einfach die Positionen in jedem POU, wo die Variable verwendet wird
			Dictionary<Guid, ITaskInfo> referencingTasks = null;
			List<SourcePosition> listOfAccessPositions = null;
			foreach (ICrossReference crossRef in crossRefs)
			{
				ISignature sign1 = Common.GetSignatureById(crossRef.CodeId, _scope);
				if (Common.Utils.AnalyseSignature(sign1, _scope, _guidApplication, false))
				{
					ICompiledPOU6 compPOU = Common.GetCompiledPOU(sign1, _comcon) as ICompiledPOU6;

					foreach (ICodePosition pos in _comcon.GetReferencePositionsOfPOUEx(crossRef.CodeId, sign.Id, var.Id))
					{
						if ((pos.Access & AccessFlag.Write) == AccessFlag.Write || (pos.Access & AccessFlag.ReadWrite) == AccessFlag.ReadWrite || (pos.Access & AccessFlag.InOutVarAssignment) == AccessFlag.InOutVarAssignment)
						{
							if (listOfAccessPositions == null)
							{
								listOfAccessPositions = new List<SourcePosition>();
							}

							Guid guid = Common.GetMessageGuid(sign1, compPOU, _scope);
							// The marked length is the length of the variable's original name.
							listOfAccessPositions.Add(Common.CreatePosition(guid, pos, (short)var.OrgName.Length));

							foreach (ITaskInfo task in _comcon.GetTasksReferencingSignature(sign1))
							{
								if (referencingTasks == null)
								{
									referencingTasks = new Dictionary<Guid, ITaskInfo>();
								}
								if (referencingTasks.ContainsKey(task.TaskGuid) == false)
								{
									referencingTasks.Add(task.TaskGuid, task);
								}
							}
						}
					}
				}
			}
			if (referencingTasks != null)
			{
				if (referencingTasks.Keys.Count > 1)
				{
					string stNames = string.Empty;
					foreach (ITaskInfo taskInfo in referencingTasks.Values)
					{
						if (string.IsNullOrEmpty(stNames) == false)
						{
							stNames += ", ";
						}

						stNames += taskInfo.TaskName;
					}

					foreach (SourcePosition position in listOfAccessPositions)
					{
						Common.AddError(s_sarConcurrentAccess, position, s_sarConcurrentAccess.GetErrorMessage(var.OrgName, stNames), alDisabledIds);
					}
				}
			}
		}

		/// <summary>
		/// Returns the parse tree of a compiled pou; throws if the signature belongs to a library and bCheckForLib is set
		/// </summary>
		public static IStatement GetParseTree(Guid guidApplication, ICompiledPOU cpou, ISignature sign, bool bCheckForLib)
		{
			// All callers in this class pass true, so a library signature throws here. Execute's
			// catch then turns it into the single internal error and ends the run.
			if (Common.IsLibrarySignature(sign) == true && bCheckForLib == true)
			{
				throw new InternalErrorException("Library object used");
			}

			IStatement root = cpou.ParseTree;
			// On compilers where the version flag is false, an untypified tree is typified in
			// place before it is returned; any messages from typification are discarded.
			if ((Common.SAM.CompilerVersionGE35400 == false) && (root.GetFlag(StatementFlag.ExprNotTypified)))
			{
				IExpressionTypifier5 typifier = Common.LMM.CreateTypifier(guidApplication, sign.Id, false, false) as IExpressionTypifier5;
				IEnumerable<IMessage> messageCollection;
				typifier.TypifyAndCheckStatement(root, out messageCollection);
			}

			return root;
		}
		#endregion
	} // === SAP
	
	#endregion
} // === namespace
