// Written from its callers (STCodeGenerator, VarAssignGeneratorVisitor_Textual): no part held it. The textual form of
// VisuBlobInitInitialization: one constant array per blob type of the elements' structure initialisations, its
// declaration and the assignments that hand an element's entry to its ElementInfo method, as ST text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class VisuBlobInitInitialization_Textual
	{
		// The initialisations of one blob type by element number; the numbers between stay empty.
		private class BlobCode
		{
			private int _iCurElemNr = -1;
			private readonly List<string> _inits = new List<string>();

			public void Append(string initExpr, int iElemNr)
			{
				Debug.Assert(initExpr != null, "initExpr != null");
				AppendEmptyInitializations(iElemNr - _iCurElemNr - 1);
				_inits.Add(initExpr);
				_iCurElemNr = iElemNr;
			}

			private void AppendEmptyInitializations(int iCount)
			{
				if (iCount > 0)
					_inits.Add(string.Format("{0}(())", iCount));
			}

			public string Finish(int iElemCount)
			{
				AppendEmptyInitializations(iElemCount - _iCurElemNr - 1);
				return "[" + string.Join(", ", _inits) + "]";
			}
		}

		private readonly CodeGenContext _context;
		// Sorted by type name, then type id, as the language-model form sorts them.
		private readonly SortedDictionary<string, Tuple<int, string, BlobCode>> _blobInit2Code = new SortedDictionary<string, Tuple<int, string, BlobCode>>(StringComparer.Ordinal);
		private readonly Dictionary<string, object> _dictTypesToIgnore = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		internal VisuBlobInitInitialization_Textual(CodeGenContext context)
		{
			Debug.Assert(context != null, "context != null");
			_context = context;
		}

		internal int CurrentElementNumber { get; set; }

		internal bool Empty { get { return _blobInit2Code.Count == 0; } }

		internal void AddBlobInitForCurrentElement(VisuBlobInitCodeBuilder_Textual builder)
		{
			Debug.Assert(builder != null, "builder != null");
			string stType = builder.StructureType;
			string key = stType + builder.TypeId.ToString();
			Tuple<int, string, BlobCode> entry;
			if (!_blobInit2Code.TryGetValue(key, out entry))
			{
				entry = new Tuple<int, string, BlobCode>(builder.TypeId, stType, new BlobCode());
				_blobInit2Code.Add(key, entry);
			}
			entry.Item3.Append(builder.ElementInitResult, CurrentElementNumber);
		}

		internal string GetVariableDeclaration()
		{
			int elemCount = _context.AllElementsFlat.Count;
			StringBuilder sb = new StringBuilder();
			foreach (Tuple<int, string, BlobCode> entry in _blobInit2Code.Values)
			{
				sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST) + "}");
				if (CompilerVersions.GE_V35_3_40)
					sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST_ONLINECHANGESUPPORT) + "}");
				sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE) + "}");
				sb.AppendFormat("{0} : ARRAY[0..{1}] OF {2} := {3};", DeriveArrayName(entry.Item1, entry.Item2), elemCount - 1, entry.Item2, entry.Item3.Finish(elemCount));
				sb.AppendLine();
			}
			return sb.ToString();
		}

		/// <summary>
		/// The statements that hand the entries of element (loop variable + offset) of each blob array to that
		/// element's ElementInfo method; the statement that requests the initial values comes back as the invariant.
		/// </summary>
		internal string GenerateAssignment(string stItfArray, string stLoopVar, string stElemInfoVar, int iLoopOffset, out string stInvariant)
		{
			stInvariant = string.Format("{0}.iRequestedInfo := {1};", stElemInfoVar, _context.Identifiers.ElementInfoIdentifiers.AssignInitValues);
			string stIndex = iLoopOffset == 0 ? stLoopVar : string.Format("{0} + {1}", stLoopVar, iLoopOffset);
			StringBuilder sb = new StringBuilder();
			foreach (Tuple<int, string, BlobCode> entry in _blobInit2Code.Values)
			{
				sb.AppendLine(string.Format("{0}.dwParam1 := {1};", stElemInfoVar, entry.Item1));
				sb.AppendLine(string.Format("{0}.dwParam2 := ADR({1}[{2}]);", stElemInfoVar, DeriveArrayName(entry.Item1, entry.Item2), stLoopVar));
				sb.AppendLine(string.Format("{0}[{1}].ElementInfo(ADR({2}));", stItfArray, stIndex, stElemInfoVar));
			}
			return sb.ToString();
		}

		internal void AddIgnoreType(string stType)
		{
			if (stType == null)
				throw new ArgumentNullException("stType");
			_dictTypesToIgnore[stType] = null;
		}

		internal bool IsToIgnore(string stType)
		{
			if (stType == null)
				throw new ArgumentNullException("stType");
			return _dictTypesToIgnore.ContainsKey(stType);
		}

		internal void RemoveIgnoreType(string stType)
		{
			if (stType == null)
				throw new ArgumentNullException("stType");
			_dictTypesToIgnore.Remove(stType);
		}

		private static string DeriveArrayName(int typeId, string stType)
		{
			return string.Format("__blobinit_{0}_{1}", typeId, stType.Replace('.', '_'));
		}
	}
}
