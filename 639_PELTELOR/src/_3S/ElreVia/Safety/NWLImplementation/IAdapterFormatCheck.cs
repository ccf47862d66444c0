using System;
using PELTELOR.ElreVia.Safety.NWLObject;

#pragma warning disable 1591

namespace _3S.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// The action a format check suggests for an item it reports, passed to
    /// ReportFormatCheckWarning.
    /// </summary>
    public enum GuessAction
    {
        /// <summary>
        /// Keep the item unchanged.
        /// </summary>
        LeaveAsIs = 0,
        /// <summary>
        /// Remove the item's modifier.
        /// </summary>
        ClearModifier = 1,
        /// <summary>
        /// Move the content to the right side.
        /// </summary>
        TransferRight = 2
    }

    /// <summary>
    /// Adapter interface used by format check process
    /// </summary>
    public interface IAdapterFormatCheck
    {
        /// <summary>
        /// Prepares the adapter object before entering the format check process
        /// </summary>
        /// <param name="nProjectHandle">handle to the project</param>
        /// <param name="guidObj">object id</param>
        void Initialize(int nProjectHandle, Guid guidObj);

        /// <summary>
        /// Called to check status/version of external flags (e.g. compiler version)
        /// Adapter may decide to clear out flags (assuming they are valid/fixed)
        /// </summary>
        /// <param name="flags">network or item flags</param>
        /// <returns>flags still active (true) or already fixed (false)</returns>
        bool IsFlagsFixed(IFlags flags);

        /// <summary>
        /// Called by checker to indicate violation of a format rule
        /// </summary>
        /// <param name="lPosition">offset position</param>
        /// <param name="stMessage">Message text (in "internal" ST see MessageService)</param>
        /// <param name="lItemId">id of the item</param>
        /// <param name="lParentItemId">id of the parent item</param>
        /// <param name="nIndexInParent">Index of item in parent list or -1</param>
        /// <param name="guessAction">suggested action</param>
        /// <param name="stHint">Humanly comprehensible hint string</param>
        // ReSharper disable InconsistentNaming
        void ReportFormatCheckWarning(long lPosition, string stMessage, long lItemId, long lParentItemId, int nIndexInParent,
          GuessAction guessAction, string stHint);
        // ReSharper restore InconsistentNaming

        /// <summary>
        /// Passes in additional cues used to determine ST versions of Boxtree items
        /// </summary>
        /// <param name="bFlagsWarnings">flag for warnings on flags</param>
        void ProcessCompilerVersion(ref bool bFlagsWarnings);

        /// <summary>
        /// Set to critical warning, because it looks like that everything is transformed into one unknown item
        /// </summary>
        void SetCriticalWarning(bool bValue);
    }
}
