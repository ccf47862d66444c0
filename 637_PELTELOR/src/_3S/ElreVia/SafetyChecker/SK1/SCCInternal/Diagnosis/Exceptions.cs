using System;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{
	/// <summary>
	/// This exception is thrown in order to finish nice user error handling.
	/// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class ReportedAbortException : ApplicationException
	{
		/// <summary>
		/// Thrown after the error has been reported, so the catcher must not report it again.
		/// </summary>
		internal ReportedAbortException() {}
	}

	/// <summary>
	/// Intended only for unit tests. Expected in case of additional 'user' central messages
	/// reported inside tests.
	/// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal abstract class AbstractMessageException : ApplicationException
    {
        private string _stKey;
        private object[] _astArgs;

        internal AbstractMessageException(string stKey, params object[] astArgs)
        {
            _stKey = stKey;
            _astArgs = astArgs;
        }

        internal string Key
        {
            get {return _stKey;}
        }

        internal object[] GetArgs()
        {
            return _astArgs;
        }
    }
    
    /// <summary>
    /// Intended (only) for unit tests. Expected if no [other] central messages are reported in test case.
	/// But within the application no silent abort allowed.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class ReportAndAbortException : AbstractMessageException
    {
        internal ReportAndAbortException(string stKey, params object[] astArgs)
        : base(stKey, astArgs)
        {
        }
    }

	/// <summary>
	/// General exceptions.
	/// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class InternalLogicErrorException : ApplicationException
    {
        /// <summary>
        /// -1 marks an exception created without a CodesClass.
        /// </summary>
        private int _nCodeClass = -1;
        internal InternalLogicErrorException() {}
        internal int ErroneousCodesClass {get {return _nCodeClass;}}
		internal InternalLogicErrorException(CodesClass cc)
		{
		    _nCodeClass = (int)cc;
		}
	}

    [ConditionalActivateMessages("AP.Safety")]
    internal class ObjectEncodingException : AbstractMessageException
    {
        /// <summary>
        /// Packs the scope into one number: BaseScope * 100 + Modifier, e.g. base 3 with modifier 2
        /// gives 302. This only stays unambiguous while Modifier is below 100.
        /// </summary>
        private const int OBJENCEXC_EXTSCOPE_FACTOR = 100;

        internal ObjectEncodingException(Encode encErr, object infoToString)
            : base("PSERR2_ObjectEncodingXY", (int) encErr, infoToString)
        {
        }

        /// <summary>
        /// The position argument is accepted but not stored; the message holds only the code and
        /// info.
        /// </summary>
        internal ObjectEncodingException(IPositionProvider pp, Encode encErr, object infoToString)
            : base("PSERR2_ObjectEncodingXY", (int)encErr, infoToString)
        {
        }

        internal ObjectEncodingException(IPositionProvider pp, Encode encErr, FullScope scope)
        : base("PSERR2_ObjectEncodingXY", (int)encErr, (int)scope.BaseScope * OBJENCEXC_EXTSCOPE_FACTOR + (int)scope.Modifier)
        {
        }
    }
}
