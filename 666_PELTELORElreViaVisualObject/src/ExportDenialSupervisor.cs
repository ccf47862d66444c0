/*
 * Counts denied accesses during a documentation export and asks the user whether to continue.
 * Callers raise DenialCounter. AskToAbort prompts on its first call and again once the counter is
 * a multiple of 15. A No answer throws CancelledByUserException.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualObject
{
    class ExportDenialSupervisor
    {
        bool _bAlreadyAsked;
        bool _bAbortConfirmed;

        internal bool IsExportDenied
        {
            get
            {
                return 0 < DenialCounter;
            }
        }

        internal bool AbortConfirmedByUser
        {
            get
            {
                return _bAbortConfirmed;
            }
            private set
            {
                _bAbortConfirmed = value;
            }
        }

        internal long DenialCounter
        { get; set; }

        internal bool AskToAbort()
        {
            // If the prompt came at a count of 3, calls at counts 4 to 14 return without
            // prompting, and the call at 15 asks again.
            if ( _bAlreadyAsked && DenialCounter % 15 == 0 )
            {
                _bAlreadyAsked = false; // re-ask after 15 denials
            }

            if ( !_bAlreadyAsked )
            {
                _bAlreadyAsked = true;

                if ( APEnvironment.MessageService.Prompt(Strings.DocExportAccessDenied,
                    PromptChoice.YesNo, PromptResult.No, "ExportLibDoc_Visu_AccessDenied") == PromptResult.No) // cancel documentation
                {
                    AbortConfirmedByUser = true;
                    throw new CancelledByUserException();
                }
            }

            // Reports whether an abort was confirmed at an earlier prompt.
            return AbortConfirmedByUser;
        }
    }
}
