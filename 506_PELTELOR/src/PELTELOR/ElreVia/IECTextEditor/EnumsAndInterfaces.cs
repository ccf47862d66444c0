using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.IECTextEditor
{
    #region enums
    /// <summary>
    /// AutoIndent.
    /// </summary>
    public enum AutoIndent
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Block.
        /// </summary>
        Block = 1,

        /// <summary>
        /// Smart.
        /// </summary>
        Smart = 2,

        /// <summary>
        /// SmartWithCodeCompletion.
        /// </summary>
        SmartWithCodeCompletion = 3

    }

    #endregion enums

    #region interfaces and delegates

    /// <summary>
    /// Delegate for inline monitoring results.
    /// </summary>
    public delegate void InlineMonitoringEventHandler(object sender, InlineMonitoringEventArgs e);
    

    /// <summary>
    /// provides a facade to make internal IECTextEditor code accessible outside of that assembly.
    /// </summary>
    internal interface IIECTextEditorFacade
    {
        /// <summary>
        /// determines if specified iec text editor is for declarations (variables).
        /// </summary>
        bool IsDeclarationIceTextEditor(out bool bReturnValueInCaseOfFailure);
    }

    /// <summary>
    /// A handler must assign both out parameters on every path, as C# requires, to report the state
    /// of the given line.
    /// </summary>
    internal delegate void TextDiffCallbackHandler(int nVirtualLine, out DiffState diffState, out AcceptState acceptState);

    #endregion interfaces and delegates
}
