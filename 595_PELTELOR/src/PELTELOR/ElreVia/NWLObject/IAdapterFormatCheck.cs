using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Callback used during format checking to report warnings, each with a suggested GuessAction.
    /// </summary>
    public interface IAdapterFormatCheck
    {
        /// <summary>
        /// Initializes the IAdapterFormatCheck object. 
        /// Initialize method is called after the Instantiate method.
        /// </summary>
        /// <param name="nProjectHandle">The handle of the opened project.</param>
        /// <param name="guidObj">The NWLManager-Object.</param>
        void Initialize(int nProjectHandle, System.Guid guidObj);

        /// <summary>
        /// Determines whether the flags are flipped-flopped, i.e. clock or set and reset to false.
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <returns>
        ///   <c>true</c> if the flags are flipped-flopped; otherwise, <c>false</c>.
        /// </returns>
        bool IsFlagsFixed(IFlags flags);

        /// <summary>
        /// Reports the format check warning.
        /// </summary>
        /// <param name="lPosition">The position.</param>
        /// <param name="stMessage">The message.</param>
        /// <param name="lItemId">The item ID.</param>
        /// <param name="lParentItemId">The parent item ID.</param>
        /// <param name="nIndexInParent">The index in parent.</param>
        /// <param name="guessAction">The guess action.</param>
        /// <param name="stHint">Hint for user for the analysis of the warning (empty if no hint should be shown)</param>
        void ReportFormatCheckWarning(
            long lPosition, string stMessage, long lItemId, long lParentItemId, int nIndexInParent, 
            GuessAction guessAction, string stHint = "");

        /// <summary>
        /// Processes the compiler version.
        /// </summary>
        /// <returns></returns>
        bool ProcessCompilerVersion();

        /// <summary>
        /// Sets the critical warning state.
        /// </summary>
        void SetCriticalWarning(bool bValue);
    }
}
