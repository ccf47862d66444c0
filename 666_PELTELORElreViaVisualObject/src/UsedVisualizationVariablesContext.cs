/*
 * Holds the shared state of one pass that collects the variables used by visualizations. This
 * state is all-variable tables, visited references, duplicate names, index stacks, and stacks of
 * frame parameters and references. Properties hand out the collections themselves, so callers fill
 * and pop them directly. Construction binds to the application's precompile context and a new
 * scope, and evaluators for constants and array bounds are built from it on demand. AddUserDefType
 * parses a type name, turns constant array bounds into numbers, and groups variable names by the
 * resulting scoped type.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

#endregion

namespace PELTELOR.ElreVia.VisualObject
{
	internal class UsedVisualizationVariablesContext
	{
		private readonly LanguageModelHelper _lmh;
		private readonly IPreCompileContext _pcc;
		private readonly IPrecompileScope5 _pcs;
		private readonly IPreCompileUtilities6 _preCompileUtilities6;
		private readonly CaseInsensitiveHashtable _htAllVariables;
		private readonly List<IVisualizationVariableInfo> _lsAllVariablesMap;
		private readonly CaseInsensitiveHashtable _htVisitedReferences;
		private readonly HashSet<string> _hsDuplicateVariables;
		private readonly Dictionary<string, List<int[]>> _variablesIdxStack;
		private Guid _appGuid;
		private readonly int _nProjectHandle;
		private Guid _vmoGuid;
		private readonly Stack<IFrameVisualizationReferenceInfo> _parameterStack;
		private readonly Stack<string> _referenceStack;
		private readonly Dictionary<NativeElement.IScopedVariable, List<IUserDefTypeContext>> _userdefTypes;

		/// <summary>
		/// The precompile scope is created with an empty guid and cast with 'as', so PCS is null if
		/// it does not implement IPrecompileScope5; the utilities cast throws instead.
		/// </summary>
		public UsedVisualizationVariablesContext(LanguageModelHelper lmh, Guid appGuid, int nProjectHandle, Guid vmoGuid)
		{
			_htAllVariables = new CaseInsensitiveHashtable();
			_lsAllVariablesMap = new List<IVisualizationVariableInfo>();
			_htVisitedReferences = new CaseInsensitiveHashtable();
			_hsDuplicateVariables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			// Name-keyed sets and dictionaries ignore case, like the case-insensitive hashtables
			// above.
			_variablesIdxStack = new Dictionary<string, List<int[]>>(StringComparer.OrdinalIgnoreCase);
			_parameterStack = new Stack<IFrameVisualizationReferenceInfo>();
			_referenceStack = new Stack<string>();
			_userdefTypes = new Dictionary<NativeElement.IScopedVariable, List<IUserDefTypeContext>>();

			_lmh = lmh;
			_appGuid = appGuid;
			_nProjectHandle = nProjectHandle;
			_vmoGuid = vmoGuid;

			_pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(_appGuid);
			_pcs = _pcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope5;
			_preCompileUtilities6 = (IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils;
		}

		public LanguageModelHelper LMH
		{ get { return _lmh; } }

		public Guid AppGuid
		{ get { return _appGuid; } }

		public Guid VmoGuid
		{ get { return _vmoGuid; } }

		public int ProjectHandle
		{ get { return _nProjectHandle; } }

		public IMetaObjectStub TopLevelVisu
		{ get; set; }

		public IPreCompileContext PCC
		{ get { return _pcc; } }

		public IPrecompileScope5 PCS
		{ get { return _pcs; } }

		public CaseInsensitiveHashtable AllVariables
		{ get { return _htAllVariables; } }

		public HashSet<string> DuplicateVariables
		{ get { return _hsDuplicateVariables; } }

		public Dictionary<string, List<int[]>> VariablesIdxStack
		{ get { return _variablesIdxStack; } }

		public List<IVisualizationVariableInfo> AllVariablesMap
		{ get { return _lsAllVariablesMap; } }

		public CaseInsensitiveHashtable VisitedReferences
		{ get { return _htVisitedReferences; } }

		public Stack<IFrameVisualizationReferenceInfo> ParameterStack
		{ get { return _parameterStack; } }

		public Stack<string> ReferenceStack
		{ get { return _referenceStack; } }

		/// <summary>
		/// Each read builds a fresh evaluation context with an empty scope guid and a new evaluator
		/// from it.
		/// </summary>
		internal IConstantEvaluator ConstantEvaluator
		{
			get
			{
				IEvaluationContext _evaluationContext = EvaluationContext(Guid.Empty);
				return _preCompileUtilities6.CreateConstantEvaluator(_evaluationContext);
			}
		}

		/// <summary>
		/// The scope guid decides which declarations are used to resolve constants that appear in
		/// array bounds.
		/// </summary>
		internal IArrayDimensionEvaluator ArrayDimEvaluator(Guid gdScope)
		{
			IEvaluationContext _evaluationContext = EvaluationContext(gdScope);
			return _preCompileUtilities6.CreateArrayDimensionEvaluator(_evaluationContext);
		}

		private IEvaluationContext EvaluationContext(Guid gdScope)
		{ return _preCompileUtilities6.CreateContext(_appGuid, gdScope); }

		/// <summary>
		/// Evaluates each dimension of one array level to numeric bounds, substitutes them into the
		/// type string and reparses it. iStartIndex is passed by ref so the call for the next
		/// nested level continues from where this replacement stopped in the string.
		/// </summary>
		private void ReplaceArrayDimensionConstantsIfNecessary(ISignature signContext, IArrayType compiledArrayType, ref string stTypeNameFromApp, ref ICompiledType compiledType, ref int iStartIndex)
		{
			Debug.Assert(signContext != null, "signContext");
			List<NativeElement.ArrayDimension> arrayDimensions = new List<NativeElement.ArrayDimension>();
			IArrayDimensionEvaluator arrayDimEval = ArrayDimEvaluator(signContext.ObjectGuid);
			foreach (IArrayDimension arrayDim in compiledArrayType.Dimensions)
			{
				try
				{
					int lower;
					int upper;
					arrayDimEval.EvaluateArrayDimension(arrayDim, out lower, out upper);
					arrayDimensions.Add(new NativeElement.ArrayDimension(lower, upper));
				}
				catch (Exception)
				{
					// A dimension whose evaluation throws is recorded as 0..0, so the rewrite
					// still has one entry per dimension.
					arrayDimensions.Add(new NativeElement.ArrayDimension(0, 0));
				}
			}
			stTypeNameFromApp = NativeElement.NativeElementTypeGeneratorUtilities.ReplaceConstantsInArrayString(arrayDimensions, stTypeNameFromApp, ref iStartIndex);
			// compiledType is replaced so the stored key reflects the substituted numeric bounds,
			// not the constant names.
			compiledType = LMH.Builder.ParseType(stTypeNameFromApp);
		}

		public void AddUserDefType(Core.LanguageModel.ISignature signContext, string stTypeNameFromApp, string stVariableName)
		{
			ICompiledType compiledType = LMH.Builder.ParseType(stTypeNameFromApp);
			IUserDefTypeContext userDefTypeCtx = new UserDefTypeContext(stVariableName);
			IArrayType arrayBase = compiledType as IArrayType;
			NativeElement.IScopedVariable scopedVar;
			int iStartIndex;
			IArrayType arrayBaseType;
			if (arrayBase != null)
			{
				iStartIndex = 0;
				ReplaceArrayDimensionConstantsIfNecessary(signContext, arrayBase, ref stTypeNameFromApp, ref compiledType, ref iStartIndex);
				// Nested arrays are reached through the Base chain, outermost level first; a
				// two-level array gets two calls sharing iStartIndex.
				arrayBaseType = arrayBase.Base as IArrayType;
				while (arrayBaseType != null)
				{
					ReplaceArrayDimensionConstantsIfNecessary(signContext, arrayBaseType, ref stTypeNameFromApp, ref compiledType, ref iStartIndex);
					arrayBaseType = arrayBaseType.Base as IArrayType;
				}
			}

			// Grouping relies on the scoped variable's own equality as dictionary key; the first
			// use of a type creates its list.
			scopedVar = new NativeElement.ScopedVariable(compiledType);
			if (!_userdefTypes.ContainsKey(scopedVar))
				_userdefTypes.Add(scopedVar, new List<IUserDefTypeContext> { userDefTypeCtx });
			else
			{
				List<IUserDefTypeContext> userDefTypeCtxList = _userdefTypes[scopedVar];

				// Contains uses UserDefTypeContext.Equals, so names differing only in case are
				// stored once per type.
				if (!userDefTypeCtxList.Contains(userDefTypeCtx))
					userDefTypeCtxList.Add(userDefTypeCtx);
			}
		}

		public Dictionary<NativeElement.IScopedVariable, List<IUserDefTypeContext>> NativeElementUserDefTypes
		{ get { return _userdefTypes; } }
	}
}
