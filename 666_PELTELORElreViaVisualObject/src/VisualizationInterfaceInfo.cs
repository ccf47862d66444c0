/*
 * Parses a visual object's declaration interface and offers it as VarInfo lists, as generated
 * declaration text and as message statements. CreateIfNeeded runs a VarInfoInterfaceHelper on the
 * object. The instance keeps the parsed declarations and the helper, which supplies messages. The
 * text properties split declarations by variable kind and append them in VAR_INPUT and VAR
 * sections. The comment flag is static, so it is shared by all instances. SplitDeclarations2
 * writes AsReference into the shared VarInfo objects, and the two-argument DumpDeclarations then
 * reads it, so that order must hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	public class VisualizationInterfaceInfo
	{
		/// <summary>
		/// Holds the parser's VarInfo objects without copying; Variables may return this very
		/// array, and SplitDeclarations2 changes flags on its elements.
		/// </summary>
		private readonly VarInfo[] _declarations;
		private readonly IParsingMessagesProvider _messagesProvider;
		/// <summary>
		/// Decides whether Variables and VariablesWithVarInOutAsPointer filter out vartype 186.
		/// </summary>
		private readonly GetVariablesRequest _variablesRequest;
		private readonly bool _bHasAttributeHide;
		
		/// <summary>
		/// Static, so the last value set through the four-argument CreateIfNeeded stays in force
		/// for every later parse through the other overloads.
		/// </summary>
		private static bool _bAddComments;
		
		internal static VisualizationInterfaceInfo CreateIfNeeded(IVisualObject vo, GetVariablesRequest variablesRequest, bool AddComments, bool xOnlyTextualInterface)
		{
			_bAddComments = AddComments;
			return CreateIfNeeded(vo, variablesRequest, xOnlyTextualInterface);
		}
		
		public static VisualizationInterfaceInfo CreateIfNeeded(IVisualObject vo, bool bDialog, bool xOnlyTextualInterface) {
			// The bool only picks the request kind: true gives ForDialogWithoutInOut, false gives
			// AsDeclaredInVisuFb.
			return CreateIfNeeded(vo, bDialog
				? GetVariablesRequest.ForDialogWithoutInOut
				: GetVariablesRequest.AsDeclaredInVisuFb, xOnlyTextualInterface);
		}
		
		public static VisualizationInterfaceInfo CreateIfNeeded(IVisualObject vo, GetVariablesRequest variablesRequest, bool xOnlyTextualInterface) {
			if (vo == null) {
				return null;	// no interface to this visualization
			}
			var text = vo.Interface.Text;
			var hasAttributeHide = false;
			if (CompilerVersions.GE_V35_4 && !String.IsNullOrEmpty(text)) {
				var interfaceLines = text.Split(new[] { '\n' });
				foreach(var line in interfaceLines) {
					if (line.Contains("{attribute 'hide'}"))
						hasAttributeHide = true;
				}
			}
			var helper = new VarInfoInterfaceHelper(variablesRequest, _bAddComments, xOnlyTextualInterface);
			helper.ParseObject(vo, false);
			// Three outcomes: parsed variables give an instance; no variables but a hide attribute
			// give an instance with an empty array; otherwise null.
			if (helper.Variables != null) {
				return new VisualizationInterfaceInfo(helper.Variables, helper, variablesRequest, hasAttributeHide);
			} else if (hasAttributeHide) {
				return new VisualizationInterfaceInfo(new VarInfo[0], helper, variablesRequest, hasAttributeHide);
			} else {
				return null;
			}
		}
		private VisualizationInterfaceInfo(VarInfo[] vis, IParsingMessagesProvider messagesProvider, GetVariablesRequest variablesRequest, bool bHasAttributeHide) {
			Debug.Assert(vis != null, "vis != null");
			Debug.Assert(messagesProvider != null, "messagesProvider != null");
			this._declarations = vis;
			this._messagesProvider = messagesProvider;
			_variablesRequest = variablesRequest;
			_bHasAttributeHide = bHasAttributeHide;
		}
		public bool HasAttributeHide { get { return _bHasAttributeHide; } }
		/// <summary>
		/// Returns a string that contains the interface for inclusion in a POU.
		/// </summary>
		public string InterfaceAsReferenceString {
			get {
				VarInfo[] varinputs;
                VarInfo[] vars;
                VarInfo[] varinouts;
                SplitDeclarations(out varinputs, out vars, out varinouts);

				// Initial capacity is an estimate: 50 plus 100 per variable, so three variables
				// reserve 350 characters; longer output only grows the builder.
				StringBuilder sb = new StringBuilder(50 + 100 * (varinputs.Length + vars.Length + varinouts.Length));
				sb.AppendLine("VAR_INPUT");
				// Inputs are written plain and in-outs as references, both inside VAR_INPUT, with
				// all inputs before all in-outs whatever the declaration order.
				DumpDeclarations(sb, varinputs, false);
				DumpDeclarations(sb, varinouts, true);
				sb.AppendLine("END_VAR");
				sb.AppendLine("VAR");
				DumpDeclarations(sb, vars, false);
				sb.AppendLine("END_VAR");
				// Message statements from the helper follow the last END_VAR, one per line.
				foreach (string mdef in _messagesProvider.TextualMessageStatements)
					sb.AppendLine(mdef);
				return sb.ToString();
			}
		}
		/// <summary>
		/// Returns the interface for inclusion in a POU, inputs and in-outs together in the VAR_INPUT section.
		/// Used for compiler version >= 3.5.9.0.
		/// </summary>
		public string InterfaceAsReferenceStringWithCorrectOrder {
			get {
                VarInfo[] varinputsInOuts;
                VarInfo[] vars;
                // Must run before the one-argument-array DumpDeclarations below, because that
                // overload reads the AsReference flags this call sets.
                SplitDeclarations2(out varinputsInOuts, out vars);

				StringBuilder sb = new StringBuilder(50 + 100 * (varinputsInOuts.Length + vars.Length));
				sb.AppendLine("VAR_INPUT");
				DumpDeclarations(sb, varinputsInOuts);
				sb.AppendLine("END_VAR");
				sb.AppendLine("VAR");
				DumpDeclarations(sb, vars, false);
				sb.AppendLine("END_VAR");
				foreach (string mdef in _messagesProvider.TextualMessageStatements)
					sb.AppendLine(mdef);
				return sb.ToString();
			}
		}
		public string InterfaceForInterfaceRedirection {
			get {
				VarInfo[] varinputs;
				VarInfo[] vars;
				VarInfo[] varinouts;
				SplitDeclarations(out varinputs, out vars, out varinouts);

				// Every declaration, locals included, is written as a reference in a single
				// VAR_INPUT section, and no message statements are appended.
				StringBuilder sb = new StringBuilder(30 + 100 * (varinputs.Length + vars.Length + varinouts.Length));
				sb.AppendLine("VAR_INPUT");
				DumpDeclarations(sb, varinputs, true);
				DumpDeclarations(sb, varinouts, true);
				DumpDeclarations(sb, vars, true);
				sb.AppendLine("END_VAR");
				return sb.ToString();
			}
		}
		/// <summary>
		/// Returns an enumeration that contains all declarations as references.
		/// </summary>
		public IEnumerable<VarInfo> VariablesForInterfaceRedirection {
			get {
				foreach (VarInfo vi in _declarations) {
					// Works on a duplicate so the cached declarations keep their own kind and
					// type.
					VarInfo vinew = vi.Duplicate();
					vinew.vartype = Operator.VarInput;
					// The check is case-insensitive, so "INT" becomes "REFERENCE TO INT" and
					// "reference to INT" is left as it is.
					if (!vinew.type.StartsWith("REFERENCE TO ", StringComparison.OrdinalIgnoreCase)) {
						vinew.type = "REFERENCE TO " + vinew.type;
					}
					vinew.InitValueString = null;	// This is because the fb will be fed with the variable after init, so this wouldn't be used anyway. And some projects have a incorrect address there, 4-5004!
					yield return vinew;
				}
			}
		}
		/// <summary>
		/// return an enumeration of typed message statements
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IStatement> MessageStatements(LanguageModelHelper/*!*/ lmHelp) {
			Debug.Assert(lmHelp != null, "lmHelp != null");
			// The helper that parsed the object also produced these statements.
			return _messagesProvider.MessageStatements(lmHelp);
		}
		public IEnumerable<IStatement> ErrorStatements(LanguageModelHelper/*!*/ lmHelp) {
			return _messagesProvider.ErrorStatements(lmHelp);
		}

        /// <summary>
        /// Returns the declarations, in-outs converted to input references
        /// </summary>
        public IEnumerable<VarInfo> VariablesForInterfaceDeclaration
		{
			get
			{
				foreach (VarInfo vi in _declarations)
				{
					VarInfo vinew = vi.Duplicate();
					// Unlike VariablesForInterfaceRedirection, the prefix is added without
					// checking for one already present, and inputs and locals pass through
					// unchanged.
					if ((vinew.vartype == Operator.VarInOut) || (int)vinew.vartype == 186)
					{
						vinew.vartype = Operator.VarInput;
						vinew.type = "REFERENCE TO " + vinew.type;
					}
					yield return vinew;
				}
			}
		}

		private bool ContainsAttributeVarInOutAsPointer(IEnumerable<KeyValuePair<string, string>> attributesEnumeration) {
			foreach (var attrib in attributesEnumeration) {
				// Only the attribute name counts, matched case-insensitively; its value is
				// ignored.
				if (String.Equals(attrib.Key, "VAR_IN_OUT_AS_POINTER", StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns variables.
		/// All different declarations are not changed here.
		/// </summary>
		public VarInfo[] Variables
		{
			get
			{
				// Every request other than ForDialogWithoutInOut gets the internal array itself,
				// not a copy.
				if (_variablesRequest != GetVariablesRequest.ForDialogWithoutInOut) {
					return _declarations;
				}

				//We filter the var in out before returning
				var allParameters = new List<VarInfo>();
                foreach (var variableInfo in _declarations) {
                    // Drops vartype 186 entries and keeps declaration order for the rest.
                    if ((int)variableInfo.vartype != 186)
                        allParameters.Add(variableInfo);
                }
				return allParameters.ToArray();
		    }
		}

		public VarInfo[] VariablesWithVarInOutAsPointer {
			get {
				if (_variablesRequest != GetVariablesRequest.ForDialogWithoutInOut) {
					return _declarations;
				}

				//We filter the var in out before returning
				var allParameters = new List<VarInfo>();
				foreach (var variableInfo in _declarations) {
					if ((int)variableInfo.vartype != 186)
						allParameters.Add(variableInfo);
				}

				// With GE_V35_10_20, vartype 186 entries that carry the attribute are added back
				// after all others, which changes order. Example: [a (186, attribute), b (input)]
				// gives [b, a].
				if (CompilerVersions.GE_V35_10_20 && _variablesRequest == GetVariablesRequest.ForDialogWithoutInOut) {
					foreach (var variableInfo in _declarations) {
						if ((int)variableInfo.vartype == 186 && ContainsAttributeVarInOutAsPointer(variableInfo.AttributesEnumeration))
							allParameters.Add(variableInfo);
					}
				}

				return allParameters.ToArray();
			}
		}

		public bool IsRedirectedVariable(VarInfo vi) {
			// Uses AsDeclaredInVisuFb, so VarInOutNoVarDecl is never counted through this
			// overload.
			return IsRedirectedVariable(vi, GetVariablesRequest.AsDeclaredInVisuFb);
		}

        public bool IsRedirectedVariable(VarInfo vi, GetVariablesRequest req)
        {
            // VarInOutNoVarDecl counts only for InputAndOutputParameters.
            if ((req == GetVariablesRequest.InputAndOutputParameters) &&
                (vi.vartype == Operator.VarInOutNoVarDecl))
                return true;

            return (vi.vartype == Operator.ReferenceMU) || (vi.vartype == Operator.VarInOut) ||
                (vi.vartype == Operator.VarInput) || (int)vi.vartype == 186 /*== Operator.VarInOutAsPointer*/;
        }

		/// <summary>
		/// Returns a variable "checksum" that can be used to determine if
		/// a visualization has changed.
		/// </summary>
		public long Checksum
		{
			get {
				Debug.Assert(_declarations != null);
				VisualizationInterfaceChecksumCalculator vicc = new VisualizationInterfaceChecksumCalculator();
				// Covers all declarations, unfiltered by the request kind.
				foreach (VarInfo vi in _declarations) {
					vicc.AddVariable(vi);
				}
				return vicc.CalculateChecksumFromVariables();
			}
		}

		/// <summary>
		/// <para>
		/// Return the VariablesWithVarInOutAsPointer or the Variables member <br/>
		/// depending on the current compiler version.
		/// </para>
		/// </summary>
		internal VarInfo[] RelevantInterfaceVariables {
			get {
				VarInfo[] relevantVariables = Variables;
				// Chooses the pointer-aware list for GE_V35_15_10, or for the range from
				// GE_V35_14_40 up to, but not including, GE_V35_15.
				if (CompilerVersions.GE_V35_15_10 || 
					(CompilerVersions.GE_V35_14_40 && !CompilerVersions.GE_V35_15)) {
					relevantVariables = VariablesWithVarInOutAsPointer;
				}
				return relevantVariables;
			}
		}
		
		#region private-Member functions

        /// <summary>
        /// Appends the declarations to the builder.
        /// </summary>
        private void DumpDeclarations(StringBuilder sb,VarInfo[] vis,bool bAsReference)
        {
			foreach (var vi in vis)
            {
				// With GE_V32_1_1 formatting is left to GetDeclaration. Otherwise, for name x,
				// type INT and init 5 with no address, no reference and no position, the format
				// gives "x  :  INT  := 5;" and a newline.
				if (CompilerVersions.GE_V32_1_1) {
					sb.AppendLine(vi.GetDeclaration(bAsReference));
				} else {
					sb.AppendFormat("{6}{0} {1} : {2} {3} {4};{5}",
						vi.name,
						(vi.address == null) ? "" : " AT " + vi.address.ToString(),
						bAsReference ? "REFERENCE TO" : "",
						vi.type,
						(vi.InitValueString == null) ? "" : " := " + vi.InitValueString,
						Environment.NewLine,
						vi.sourceposition != null ? vi.sourceposition.PositionPragma : "");
				}
			}
		}

		private void DumpDeclarations(StringBuilder sb, VarInfo[] vis) {
			foreach (var vi in vis) {
				// The reference flag comes from each variable as SplitDeclarations2 left it.
				var bAsReference = vi.AsReference;
				sb.AppendLine(vi.GetDeclaration(bAsReference));
			}
		}

		/// <summary>
		/// Determines in which category an vi belongs
		/// </summary>
		private void SplitDeclarations2(out VarInfo[] varinputsInOuts, out VarInfo[] vars)
		{
			LList<VarInfo> lVarInInOut = new LList<VarInfo>();
            LList<VarInfo> lVars = new LList<VarInfo>();

            foreach (VarInfo vi in _declarations) 
			{
				vi.AsReference = false;	// reset old changes, FENVAVEL-37292
                // After this, AsReference is true exactly for VarInOut and vartype 186 entries,
                // whatever earlier calls set.
                if ((vi.vartype == Operator.VarInOut) || (int)vi.vartype == 186)// == Operator.VarInOutAsPointer )
				{
					vi.AsReference = true;
					lVarInInOut.Add(vi);
				}
				else if (vi.vartype == Operator.VarInput)
				{
					lVarInInOut.Add(vi);
				}
				else
				{
					lVars.Add(vi);
				}
            }
			// Each list keeps declaration order, so inputs and in-outs stay interleaved as
			// declared.
			varinputsInOuts = lVarInInOut.ToArray();
			vars = lVars.ToArray();
		}

		/// <summary>
		/// Determines in which category an vi belongs
		/// </summary>
		private void SplitDeclarations(out VarInfo[] varinputs, out VarInfo[] vars, out VarInfo[] varinouts)
		{
			LList<VarInfo> lVarInput = new LList<VarInfo>();
			LList<VarInfo> lVars = new LList<VarInfo>();
			LList<VarInfo> lVarInOut = new LList<VarInfo>();

			foreach (VarInfo vi in _declarations)
			{
                // In-outs are tested first; vartype 186 is grouped with VarInOut, and every kind
                // that is neither of these nor VarInput ends up in vars.
                if ((vi.vartype == Operator.VarInOut) || (int)vi.vartype == 186)// == Operator.VarInOutAsPointer )
				{
					lVarInOut.Add(vi);
				}
				else if (vi.vartype == Operator.VarInput)
				{
					lVarInput.Add(vi);
				}
				else
				{
					lVars.Add(vi);
				}
			}
			varinputs = lVarInput.ToArray();
			vars = lVars.ToArray();
			varinouts = lVarInOut.ToArray();
		}

		#endregion
	}
}
