/*
 * Answers language queries for the safety editor and runs the full check of a safety application.
 * Each per-code-class query first passes the code class through a switch that only lets six safety
 * code classes through, then delegates to Language. CheckApplicationCode runs the yellow code
 * checks on the application bytes, then the green project checks on the application object, adds
 * up both error and warning counts and reports one of three outcomes to the build messages. The
 * two message classes carry fixed values for everything but project, object, position and text.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyEditor;
using _3S.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker
{
	#region  Nachrichten-Klassen

	/// <summary>
	/// implements an IMessage
	/// </summary>
	internal class GreenMessage : IMessage4
	{

		#region  private Members

		Guid m_objGuid = Guid.Empty;
		long m_pos = 0;
		int m_nProjectHandle;
		Severity m_sev;
		string m_text;
		uint m_number = 0;

		#endregion

		#region  Constructor
		public GreenMessage(Severity s, int nProjectHandle, Guid objGuid, long nPosition, string t, uint number)
		{
			m_objGuid = objGuid;
			m_sev = s;
			m_text = t;
			m_pos = nPosition;
			m_nProjectHandle = nProjectHandle;
			m_number = number;
        }
		#endregion

		#region  Implementation of IMessage

        public int ProjectHandle { get { return m_nProjectHandle; } }

        public Guid ObjectGuid { get { return m_objGuid; } }

        public long Position { get { return m_pos; } }

        /// <summary>
        /// Messages never mark a text range: offset and length are always 0, so only Position
        /// locates the message.
        /// </summary>
        public short PositionOffset { get { return 0; } }

        public short Length { get { return 0; } }

        public Severity Severity { get { return m_sev; } }

        public string Text { get { return m_text; } }

        /// <summary>
        /// No font colour, details handler or icon is supplied; consumers get the empty colour and
        /// null values.
        /// </summary>
        public System.Drawing.Color FontColor { get { return System.Drawing.Color.Empty; } }

        public MessageDetailsHandler DetailsHandler{ get { return null; } }

        public object DetailsHandlerData { get { return null; } }

        public System.Drawing.Icon Icon { get { return null; } }

        #endregion

        #region IMessage2 Members

        /// <summary>
        /// Wraps the stored number, so Number is never null here; it defaults to 0 when the
        /// constructor gets 0.
        /// </summary>
        public uint? Number { get { return m_number; } }

        #endregion

        #region IMessage3 Members

        /// <summary>
        /// Every message of this type reports the fixed prefix "P".
        /// </summary>
        public string Prefix { get { return "P"; } }

        #endregion
	}

	/// <summary>
	/// implements an IMessage
	/// </summary>
	internal class AdditionalGreenMessage : IMessage2
    {
		#region  private Members

		Guid m_objGuid = Guid.Empty;
		long m_pos = 0;
		int m_nProjectHandle;
		string m_text;
		#endregion

		#region  Constructor
		public AdditionalGreenMessage(int nProjectHandle, Guid objGuid, long nPosition, string t)
		{
			m_objGuid = objGuid;
			m_text = t;
			m_pos = nPosition;
			m_nProjectHandle = nProjectHandle;
		}
		#endregion

		#region  Implementation of IMessage

        public int ProjectHandle { get { return m_nProjectHandle; } }

        public Guid ObjectGuid { get { return m_objGuid; } }

        public long Position { get { return m_pos; } }

        public short PositionOffset { get { return 0; } }

        public short Length { get { return 0; } }

		/// <summary>
		/// Severity is fixed at Text, and the constructor takes none, so these messages can only
		/// accompany another message.
		/// </summary>
		public Severity Severity
		{
			get
			{
				return Severity.Text;
			}
		}

        public string Text { get { return m_text; } }

        public System.Drawing.Color FontColor { get { return System.Drawing.Color.Empty; } }
		#endregion
	}
	#endregion  Nachrichten-Klassen


	/// <summary>
	/// Holds no state apart from the static timing flag.
	/// </summary>
	[TypeGuid("{360129DD-EB39-4aca-BFF4-EF13014A2909}")]
	public class CheckerService : ICheckerService
	{
		#region Constructors

		// implicit default constructor

		#endregion Constructors


		#region Properties


		#endregion Properties


		#region Methods

		// declaration access

        /// <summary>
        /// some external (or fb-typeref) var-blocks are allowed
        /// </summary>
        public bool SomeExternalDeclarationsAllowed(CodeChecker.CodeClass codeClass)
        {
            // Any code class outside the six mapped ones throws ArgumentException here, before
            // Language is reached.
            var c = MyTranslateExternalToFacade(codeClass);
            var ret = Language.IsVarExternalAllowed(c);
            return ret;
        }

        /// <summary>
        /// possible user-typed scopes
        /// </summary>
        public string[] GetUserVarScopes(CodeChecker.CodeClass codeClass)
        {
            var c = MyTranslateExternalToFacade(codeClass);
            var ret = Language.GetUserVarScopes(c);
            return ret;
        }

        /// <summary>
        /// possible user-typed types
        /// </summary>
        public string[] GetUserVarTypes(CodeChecker.CodeClass codeClass)
        {
            var c = MyTranslateExternalToFacade(codeClass);
            var ret = Language.GetUserVarTypes(c);
            return ret;
        }

        /// <summary>
        /// possible user-typed conversions (using "TO_"-syntax)
        /// </summary>
        public string[] GetUserConversions(CodeChecker.CodeClass codeClass)
        {
            var c = MyTranslateExternalToFacade(codeClass);
            var ret = Language.GetUserConversions(c);
            return ret;
        }

        /// <summary>
        /// possible user-typed operators (using "_"-syntax)
        /// </summary>
        public string[] GetUserOperators(CodeChecker.CodeClass codeClass)
        {
            var c = MyTranslateExternalToFacade(codeClass);
            var ret = Language.GetUserOperators(c);
            return ret;
        }

        // seine News auf meine Namen übersetzen
        private static CodeChecker.CodeClass MyTranslateExternalToFacade(CodeChecker.CodeClass codeClass)
        {
            // Each accepted value maps to the value of the same name, so the switch acts as a
            // whitelist of safety code classes.
            switch (codeClass)
            {
                case CodeChecker.CodeClass.SafetyFunctionBlockImplementationSdt:
                    return CodeChecker.CodeClass.SafetyFunctionBlockImplementationSdt;
                case CodeChecker.CodeClass.SafetyFunctionBlockImplementationSfc:
                    return CodeChecker.CodeClass.SafetyFunctionBlockImplementationSfc;
                case CodeChecker.CodeClass.SafetyFunctionBlockImplementationLd:
                    return CodeChecker.CodeClass.SafetyFunctionBlockImplementationLd;
                case CodeChecker.CodeClass.SafetyFunctionImplementationSdt:
                    return CodeChecker.CodeClass.SafetyFunctionImplementationSdt;
                case CodeChecker.CodeClass.SafetyProgram:
                    return CodeChecker.CodeClass.SafetyProgram;
                case CodeChecker.CodeClass.SafetyInformalProgram:
                    return CodeChecker.CodeClass.SafetyInformalProgram;
                default:
                    throw new ArgumentException("invalid enumeration value", "codeClass");
            }
        }

		/// <summary>
		/// recognizes meaning of scope char
		/// </summary>
		public bool DeclarationIsUserHidden(string stScope)
		{
			var ret = Language.DeclarationIsUserHidden(stScope);
			return ret;
		}

		/// <summary>
		/// a simple verification of user's permission to have an initial value in this declaration
		/// </summary>
		public bool DeclarationAllowsInitialValue(string stScope, string stType)
		{
			var ret = Language.DeclarationAllowsInitialValue(stScope, stType);
			return ret;
		}

		// identifier access

		/// <summary>
		/// examines whether the supplied string might be an allowed Safety-identifier
		/// </summary>
        public bool IsSafetyIdentifier(string st, bool bExtFbObjName)
        {
            var ret = Language.IsSafetyIdentifier(st, bExtFbObjName);
            return ret;
        }

        // number access

        /// <summary>
        /// the type of the smallest Integer type that can be used to represent the supplied number
        /// </summary>
        public string TypeOfNumber(long nRawvalue)
        {
            var ret = Language.TypeOfNumber(nRawvalue);
            return ret;
        }

        // packing-and-unpacking-in-server-side-session access

        /// <summary>
        /// a checkable object for an application positions carrier
        /// </summary>
        public IApplicationPositions NewApplicationPositions()
		{
			// Returns the concrete ApplicationPositions type, which is the only type
			// CheckApplicationCode accepts at its type check.
			IApplicationPositions ret = new ApplicationPositions();
			return ret;
		}

		/// <summary>
		/// a checkable object for a codeobject positions carrier
		/// </summary>
		public ICodeObjectPositions NewCodeObjectPositions()
		{
			ICodeObjectPositions ret = new CodeObjectPositions();
			return ret;
		}

		/// <summary>
		/// checks an application's code
		/// project and application info is passed in appPositions.ApplicationProject/Application
		/// position info of all code objects bearing a body code is passed in appPositions.ObjectPositions
		/// returns success: true or false
		/// Also returns out the execution key of the check which must be relayed to the target
		/// </summary>
		/// <remarks>Only primitive info is passed, so this function may be exported through a channel which requires serializable call interface</remarks>
		public bool CheckApplicationCode(byte[] abyAppCode, uint uAppCrc, IApplicationPositions appPositions, out byte[] execkey)
		{
			if (abyAppCode == null) throw new ArgumentNullException("abyAppCode");
			if (appPositions == null) throw new ArgumentNullException("appPositions");
			// Only the carrier from NewApplicationPositions passes; other IApplicationPositions
			// implementations are rejected because the container is cast to ApplicationPositions
			// below.
			if (!(appPositions is ApplicationPositions)) throw new ArgumentOutOfRangeException("appPositions");

			// Both stay null until set, so the finally block only finishes a progress operation
			// that was actually started, and an early exception leaves execkey null.
			IProgressCallback progressCB = null;
            execkey = null;
            ISafetyCrcCalculator calculator = APEnvironment.CreateCrcCalculator();

			try
			{
				var positionsContainer = (ApplicationPositions)appPositions;
				var app = APEnvironment.ObjectMgr.GetMetaObjectStub(positionsContainer.ApplicationProject, positionsContainer.Application);

				// Messages from any earlier check are removed before the start message for this
				// application is shown.
				MessageOutput.BuildMessages.Clear();

				MessageOutput.BuildMessages.Show(MessageOutput.ServiceMessages.CheckStartedX, app.Name);

                progressCB = APEnvironment.Engine.StartLengthyOperation();
                progressCB.Abortable = false;
                progressCB.TaskProgress(MessageOutput.ServiceMessages.CheckingTask);

                DateTime t = DateTime.Now;
                var nTimeStart = t.Ticks;

                // The yellow checks work on the raw code bytes and their CRC, together with the
                // position data and the CRC calculator created above.
                IReport errorReport = CodeCheck.YellowChecks(abyAppCode, uAppCrc, positionsContainer, calculator);

                t = DateTime.Now;
                var nTimeStop = t.Ticks;
                // The execution key is read right after the yellow checks, before any outcome is
                // decided, so it is also handed out when the method returns false.
                execkey = errorReport.GetExecutionKey();
                MessageOutput.BuildMessages.ShowAll(errorReport.CollectedMessages);
                if (s_bDebugTime) MessageOutput.BuildMessages.Show("Zeit zum Checken: {0} ms", (nTimeStop - nTimeStart) / 1000);

                int nWarning = 0;
                int nError = 0;

                t = DateTime.Now;
                nTimeStart = t.Ticks;
                // The green project checks run even when the yellow report says aborted, because
                // Aborted is only tested afterwards.
                bool bOkGreenProjChecks = GreenChecks.GreenProjectChecks(app, out nWarning, out nError);

                t = DateTime.Now;
                nTimeStop = t.Ticks;
                if (s_bDebugTime) MessageOutput.BuildMessages.Show("Dauer der gruenen Checks: {0} ms", (nTimeStop - nTimeStart) / 1000);
                
                // Counts from both stages are added; for example, 2 yellow errors and 1 green
                // error are reported as 3 errors.
                int numErrs = errorReport.NumErrors + nError;
                int numWarns = errorReport.NumWarnings + nWarning;

                // Abort is tested before Ok, so an aborted report gives the aborted message and
                // false whatever its Ok value is.
                if (errorReport.Aborted)
                {
                    MessageOutput.BuildMessages.Show(MessageOutput.ServiceMessages.CheckAbortedXY, numErrs, numWarns);
                    return false;
                }

                // Success needs both the yellow report and the green project checks to be ok;
                // either failing gives the errors message and false.
                if (errorReport.Ok && bOkGreenProjChecks)
                {
                    MessageOutput.BuildMessages.Show(MessageOutput.ServiceMessages.CheckCompleteOkXY, numErrs, numWarns);
                    // The reported object count falls back to 0 when no object positions were
                    // passed.
                    MessageOutput.BuildMessages.Show(MessageOutput.ServiceMessages.CheckCompletedOkResultingApplicationInfo, positionsContainer.ObjectPositions != null ? positionsContainer.ObjectPositions.Count : 0, abyAppCode.Length, uAppCrc);
                    return true;
                }
                else
                {
                    MessageOutput.BuildMessages.Show(MessageOutput.ServiceMessages.CheckCompleteErrorsXY, numErrs, numWarns);
                    return false;
                }

			}
            finally
            {
                // Runs on every path, including exceptions from the checks, so the lengthy
                // operation is always closed once started.
                if (progressCB != null)
                    progressCB.Finish();
            }
        }

        /// <summary>
        /// Timing messages are only shown while this flag is true; as shown it stays false.
        /// </summary>
        private static bool s_bDebugTime = false;

		#endregion Methods

	}
}
