/*
 * Collects checker messages as prepared output messages with a severity. Errors and fatal errors
 * are always added, while warnings are added only when the checker parameters enable their kind. A
 * flag shared by all methods ties details to the message before them: a suppressed warning turns
 * it off, so the AddDetails calls that follow are dropped too. The next added message turns it
 * back on.
 */
using CM = PELTELOR.ElreVia.Core.Messages;
using CS = _3S.ElreVia.Safety;
using _3S.ElreVia.SafetyChecker.CodeChecker;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{
    [ConditionalActivateMessages("AP.Safety")]
    internal class Reporter : SCCOutputReport, IUserReporter
    {
        private bool _bShowFollowingDetails = true;

        internal Reporter() : base() {}

		public void UserWarning(Warn warn, IPositionProvider pp, string stKey, params object[] astArgs)
		{
            bool result;
            // CheckerParams must be set before any warning is reported, since every enabled kind
            // is looked up there.
            if (CheckerParams == null)
                throw new InternalLogicErrorException();
			switch (warn) 
			{
                case Warn.NoComment: 
					result = CheckerParams.WarnMissingObjectComments;
					break;

                case Warn.Outcommented:
                    result = CheckerParams.WarnOutcommented;
                    break;

                case Warn.UnusedVar: 
				case Warn.UnusedLabel: 
					result = CheckerParams.WarnVarOrLabelUseage; 
					break;
                
                case Warn.UnusedObject: 
					result = CheckerParams.WarnObjectUseage; 
					break;

                case Warn.NoEffect: 
					result = true;
					break;
                
                case Warn.UserLimit: 
					result = true;	
					break;

				// Any Warn value not listed is treated as an internal error, so a new kind needs
				// its own case here.
				default: 
					throw new InternalLogicErrorException();
			}

            if (result)
            {
                SCCOutputPreparedMessage m = new SCCOutputPreparedMessage(CM.Severity.Warning, pp, stKey, astArgs);
                AddMesg(m);
                _bShowFollowingDetails = true;
            }
            else
            {
                // Switch the following details off...
                _bShowFollowingDetails = false;
            }
		}

		public void UserError(IPositionProvider pp, string stKey, params object[] astArgs)
		{
            SCCOutputPreparedMessage m = new SCCOutputPreparedMessage(CM.Severity.Error, pp, stKey, astArgs);
            AddMesg(m);
            _bShowFollowingDetails = true;
        }

		internal void Fatal(IPositionProvider pp, string stKey, params object[] astArgs)
		{
            SCCOutputPreparedMessage m = new SCCOutputPreparedMessage(CM.Severity.FatalError, pp, stKey, astArgs);
            AddMesg(m);
            _bShowFollowingDetails = true;
        }

		/// <summary>
		/// Adds nothing while the last warning was suppressed. For example,
		/// UserWarning(Warn.UnusedVar, ...) with WarnVarOrLabelUseage off, followed by AddDetails,
		/// yields no output.
		/// </summary>
		internal void AddDetails(IPositionProvider pp, string stKey, params object[] astArgs)
		{
			if (_bShowFollowingDetails)
			{
                SCCOutputPreparedMessage m = new SCCOutputPreparedMessage(CM.Severity.Text, pp, stKey, astArgs);
                AddMesg(m);
            }
		}	
    }
}
