/*
 * Answers queries about a visualization's declared interface for callers that hold only service
 * interfaces. VisualInterfaceService must receive a visual object through Initialize before any
 * query, and every query method throws if it has not. GetVariables builds a
 * VisualizationInterfaceInfo, filters its VarInfo entries by request kind and wraps each survivor
 * in a VisualInterfaceVariable with a reference flag. GetDeclarationForLanguageModel renders the
 * same info as declaration text, and GetErrorMessages parses the object again to collect messages.
 * VisualInterfaceErrorMessage and VisualInterfaceVariable are read-only holders; the variable
 * normalizes names and types on every read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{	
	/// <summary>
	/// This class implements all the methods, which are needed for the ST-Visualisation inteface. 
	/// </summary>
	[TypeGuid("{45B724B3-D433-4D3D-BD0D-71042292ED0B}")]
	public class VisualInterfaceService : IVisualInterfaceService5, IVisualInterfaceService4, IVisualInterfaceService3, IVisualInterfaceService2, IVisualInterfaceService
	{
		/// <summary>
		/// Stays null until Initialize runs, which is how the query methods detect an uninitialized
		/// instance.
		/// </summary>
		private IVisualObject _vo = null;
		/// <summary>
		/// Forwarded to every VisualizationInterfaceInfo.CreateIfNeeded call; the one-argument
		/// Initialize resets it to false.
		/// </summary>
		private bool _xOnlyTextualInterface;

		public void Initialize(IVisualObject vo)
		{
			if (vo == null) {
				throw new ArgumentNullException("vo");
			}

			// Re-initializing replaces the object, and no query result is cached in this class.
			_vo = vo;
			_xOnlyTextualInterface = false;
		}

        public void Initialize(IVisualObject vo, bool xOnlyTextualInterface) {
            // The one-argument overload resets the flag to false, so it must run before the flag
            // is assigned, or the caller's value would be lost.
            Initialize(vo);
            _xOnlyTextualInterface = xOnlyTextualInterface;
        }

		/// <summary>
		/// Returns the variables with comments
		/// </summary>
		/// <param name="req">variables are request for input-variables or output-variables</param>
		/// <param name="bWithComments">should the variables contain their comments?</param>
		/// <returns>Array of IVisualInterfaceVariable</returns>
		public IVisualInterfaceVariable[] GetVariables(GetVariablesRequest req, bool bWithComments) {
			if (_vo == null) {
				throw new Exception("The instance is not initialized correctly");
			}
			// Only these four request kinds are accepted; AsDeclaredInVisuFb,
			// ForDialogWithoutInOut or any other value throws.
			if (req != GetVariablesRequest.AsDeclaredInInputFb && req != GetVariablesRequest.InputVariables &&
				req != GetVariablesRequest.OnlyVarInputs && req != GetVariablesRequest.InputAndOutputParameters) {
				throw new ArgumentOutOfRangeException("req");
			}

			// bWithComments is stored in a static field of VisualizationInterfaceInfo, so it also
			// affects later calls that go through its other overloads.
			VisualizationInterfaceInfo vii = VisualizationInterfaceInfo.CreateIfNeeded(_vo, req, bWithComments, _xOnlyTextualInterface);
			// CreateIfNeeded yields null when parsing found no variables and the interface text
			// has no hide attribute; an empty array is returned then.
			if (vii == null) {
				return new IVisualInterfaceVariable[0];
			}

			VarInfo[] vis = vii.Variables;
			if (vis == null) {
				return new IVisualInterfaceVariable[0];
			}

			// OnlyVarInputs skips the redirection filter below and never marks a variable as a
			// reference.
			if (req == GetVariablesRequest.OnlyVarInputs) {
				return GetOnlyInputs(vis);
			}

			LList<VarInfo> lvis = new LList<VarInfo>();
			foreach (VarInfo vi in vis) {
				// Keeps ReferenceMU, VarInOut, VarInput and vartype 186; VarInOutNoVarDecl is kept
				// only for InputAndOutputParameters. Other kinds, such as plain locals, are
				// dropped.
				if (vii.IsRedirectedVariable(vi, req)) {
					lvis.Add(vi);
				}
            }

            // With AsDeclaredInInputFb every kept variable is flagged as a reference.
            return ConvertVarInfosToVisualInterfaceVariables(lvis.ToArray(), (req == GetVariablesRequest.AsDeclaredInInputFb));
        }

        private IVisualInterfaceVariable[] GetOnlyInputs(VarInfo[] vis) {

            LList<VarInfo> lvis = new LList<VarInfo>();
            foreach (VarInfo vi in vis) {
                // Exact VarInput match only, so in-outs and vartype 186 entries are dropped here.
                if (vi.vartype == Operator.VarInput) {
                    lvis.Add(vi);
                }
            }

            return ConvertVarInfosToVisualInterfaceVariablesSimple(lvis.ToArray());
        }

        private static VisualInterfaceVariable[] ConvertVarInfosToVisualInterfaceVariables(VarInfo[] vis, bool bAsInInputFb) {
            Debug.Assert(vis != null);

            VisualInterfaceVariable[] ausvis = new VisualInterfaceVariable[vis.Length];
            for (int i = 0; i < vis.Length; i++) {
                VarInfo vi = vis[i];
                // Example: for InputVariables, a VarInOut gives true and a ReferenceMU gives
                // false; for AsDeclaredInInputFb both give true.
                bool xReference = bAsInInputFb || (vi.vartype == Operator.VarInput) || (vi.vartype == Operator.VarInOut);
                ausvis[i] = new VisualInterfaceVariable(vis[i], xReference);
            }
            return ausvis;
        }

        private static VisualInterfaceVariable[] ConvertVarInfosToVisualInterfaceVariablesSimple(VarInfo[] vis) {
            Debug.Assert(vis != null);

            VisualInterfaceVariable[] ausvis = new VisualInterfaceVariable[vis.Length];
            for (int i = 0; i < vis.Length; i++) {
                VarInfo vi = vis[i];
                // Inputs in the OnlyVarInputs result are always reported as non-reference.
                bool xReference = false;
                ausvis[i] = new VisualInterfaceVariable(vis[i], xReference);
            }
            return ausvis;
        }

		public string GetDeclarationForLanguageModel() {
			if (_vo == null) {
				throw new Exception("The instance is not initialized correctly");
			}

			VisualizationInterfaceInfo vii;
			// With GE_V33_2_0, a dialog visualization selects ForDialogWithoutInOut and any other
			// selects AsDeclaredInVisuFb; without it, AsDeclaredInVisuFb is always used.
			if (CompilerVersions.GE_V33_2_0) {
				vii = VisualizationInterfaceInfo.CreateIfNeeded(_vo, Utilities.IsDialogVisualization(_vo.MetaObject), _xOnlyTextualInterface);
			}
			else {
				vii = VisualizationInterfaceInfo.CreateIfNeeded(_vo, false, _xOnlyTextualInterface);
			}
			if (vii == null) {
				return String.Empty;
			}
			// Both forms put in-outs into VAR_INPUT as references. The GE_V35_9 form keeps
			// declaration order, while the older one lists all inputs before all in-outs.
			if (CompilerVersions.GE_V35_9) {
				return vii.InterfaceAsReferenceStringWithCorrectOrder;
            }
            return vii.InterfaceAsReferenceString;
        }

		/// <summary>
		/// Gets the error messages.
		/// </summary>
		/// <returns></returns>
		public IVisualInterfaceErrorMessage[] GetErrorMessages() {
			if (_vo == null) {
				throw new Exception("The instance is not initialized correctly");
			}
			// Dialogs are checked for input and output parameters, other visualizations for inputs
			// only.
			bool bDialog = Utilities.IsDialogVisualization(_vo.MetaObject);
			// Unlike the other queries, this builds its own helper and does not pass
			// _xOnlyTextualInterface, so it always uses the helper's defaults.
			VarInfoInterfaceHelper vih = new VarInfoInterfaceHelper(
				bDialog
				? GetVariablesRequest.InputAndOutputParameters
				: GetVariablesRequest.InputVariables);
			// Messages are filled by ParseObject, so the parse must happen before they are read.
			vih.ParseObject(_vo, false);
			return vih.Messages;
		}

		public IVisualInterfaceVariable[] GetVariables(GetVariablesRequest req) {
			// Results carry no comments, and the static comment flag in VisualizationInterfaceInfo
			// is reset to false.
			return GetVariables(req, false);
		}
	}

	/// <summary>
	/// implementation of IVisualInterfaceErrorMessage
	/// </summary>
	public class VisualInterfaceErrorMessage : IVisualInterfaceErrorMessage
	{
		private string _stMessage;
		private long _lSourcePosition;
		private Severity _severity;
		/// <summary>
		/// True only when the five-argument constructor is used; otherwise MessageId stays 0 and
		/// MessagePrefix stays null.
		/// </summary>
		private bool _bUseMessageId;
        private uint _uiMessageId;
        private string _stMessagePrefix;

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="stMessage">Message text</param>
		/// <param name="lSourcePos">position in source code</param>
		/// <param name="severity">severity of message</param>
		public VisualInterfaceErrorMessage(string/*!*/ stMessage, long lSourcePos, Severity severity)
		{
			// Message text is required; source position and severity are stored without any check.
			if (stMessage == null) {
				throw new ArgumentNullException("stMessage");
			}
			_stMessage = stMessage;
			_lSourcePosition = lSourcePos;
			_severity = severity;
			_bUseMessageId = false;
		}

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="stMessage">Message text</param>
        /// <param name="lSourcePos">position in source code</param>
        /// <param name="severity">severity of message</param>
        /// <param name="uiMessageId">Message id (used for filtering)</param>
        /// <param name="stMessagePrefix">Message prefix (e.g. "VAR1000")</param>
        public VisualInterfaceErrorMessage(string/*!*/ stMessage, long lSourcePos, Severity severity, uint uiMessageId, string stMessagePrefix) {
            if (stMessage == null) {
                throw new ArgumentNullException("stMessage");
            }
            _stMessage = stMessage;
            _lSourcePosition = lSourcePos;
            _severity = severity;
            _bUseMessageId = true;
            _uiMessageId = uiMessageId;
            _stMessagePrefix = stMessagePrefix;
        }
		#region IVisualInterfaceErrorMessage Members

		/// <summary>
		/// position in source position
		/// </summary>
		public long SourcePosition
		{
			get { return _lSourcePosition; }
		}

		/// <summary>
		/// message text
		/// </summary>
		public string Message
		{
			get { return _stMessage; }
		}

		/// <summary>
		/// Severity of error
		/// </summary>
		public Severity Severity
		{
			get { return _severity; }
		}

        /// <summary>
        /// Internal, so only code in this assembly can tell id-carrying messages from plain ones.
        /// </summary>
        internal bool UseMessageId {
            get { return _bUseMessageId; }
        }

        internal uint MessageId {
            get { return _uiMessageId; }
        }

        internal string MessagePrefix {
            get { return _stMessagePrefix; }
        }

		#endregion
	}
	/// <summary>
	/// implementation of IVisualInterfaceVariable
	/// </summary>
	public class VisualInterfaceVariable : IVisualInterfaceVariable4, IVisualInterfaceVariable3, IVisualInterfaceVariable2, IVisualInterfaceVariable1, IVisualInterfaceVariable
	{
        /// <summary>Private var</summary>
        private VarInfo _vi;
        /// <summary>Private var</summary>
        private bool _bReference;

        /// <summary>
        /// Name and type must be non-null because Name, Type, OrgName and TypeOrgSpelling call Trim
        /// on them at every read.
        /// </summary>
        internal VisualInterfaceVariable(VarInfo vi, bool bReference) {
            if (vi == null) {
                throw new ArgumentNullException("vi");
            }
            if (vi.name == null) {
                throw new ArgumentNullException("vi.name");
            }
            if (vi.type == null) {
                throw new ArgumentNullException("vi.type");
            }
            _vi = vi;
            _bReference = bReference;
        }

		/// <summary>
		/// Used when the variable should not be reported as a reference.
		/// </summary>
		internal VisualInterfaceVariable(VarInfo vi) : this(vi, false)
		{
		}
		#region IVisualInterfaceVariable Members

		public string Name
		{
			// Example: a declared name " myVar " yields "MYVAR", while OrgName yields "myVar".
			get { return _vi.name.Trim().ToUpperInvariant(); }
		}

		public string Type
		{
			// Normalized like Name; TypeOrgSpelling keeps the original case.
			get { return _vi.type.Trim().ToUpperInvariant(); }
		}

		public bool Reference
		{
			get { return _bReference; }
		}

		public Operator VariableType
		{
			get { return _vi.vartype; }
		}
		#endregion

		public string OrgName
		{
			get { return _vi.name.Trim(); }
		}

		public Dictionary<string, string> Attributes {
			get {
				// A new case-insensitive dictionary is built at each read, so changes to it are
				// not stored. Keys that differ only in case collapse, and the last value
				// enumerated wins.
				Dictionary<string, string> lAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var kvp in _vi.AttributesEnumeration) {
					lAttributes[kvp.Key] = kvp.Value;
				}
				return lAttributes;
			}
		}

		// FENVAVEL-22344
		public long SourcePosition {
			get {
				// A variable without a source position reports 0.
				if (_vi.sourceposition == null) {
					return 0;
				}
				return _vi.sourceposition.Position;
			}
		}

		public IExpression InitialValue {
			get {
				if (_vi == null)
					return null;
				return _vi.InitValueExpr;
			}
		}

		public string Comment {
			get {
				return _vi.Comment;
			}
		}

		public string TypeOrgSpelling {
			get {
				return _vi.type.Trim();
			}
		}
	}	
}
