using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Every two seconds, and only while PerformCyclicUpdates is set, it asks the language model
    /// which statements are unused. It rebuilds UnusedCode and repaints the editor only when the
    /// result changed.
    /// </summary>
    public class CodeUsageTracker : IDisposable
    {
        private System.Windows.Forms.Timer _codeUsageTimer;
        private List<ISourcePosition> _oldUnusedPositions = new List<ISourcePosition>();
        private int _oldLastRegionLine = -1;
        private int _oldLastLength = -1;
        private bool _bDisposed;

        public CodeUsageTracker(IECTextEditor textEditor)
        {
            TextEditor = textEditor;

            // A Windows Forms timer raises Tick on the UI thread, so ticks never overlap with each
            // other or with editor work on that thread.
            _codeUsageTimer = new System.Windows.Forms.Timer();
            _codeUsageTimer.Interval = 2000; // 2 sec
            _codeUsageTimer.Tick += OnTimerTick;
        }

        /// <summary>
        /// The timer starts here and not in the constructor, so no tick can run before
        /// ProjectHandle and ObjectGuid are set.
        /// </summary>
        public void Init()
        {
            // done here to make sure both TextEditor and TextEditor.Tokenizer are completely initialized
            ProjectHandle = TextEditor.ProjectHandle;
            ObjectGuid = TextEditor.ObjectGuid;

            _codeUsageTimer.Start();
        }

        public void Deinit()
        {
            _codeUsageTimer.Stop();
        }

        void OnTimerTick(object source, EventArgs e)
        {
            // Stale precompile data would give positions that no longer match the text, so the
            // tick is skipped.
            if (!((ILanguageModelManager24)APEnvironment.LanguageModelMgr).PrecompileInformationUpToDate)
                return;

            // do not update bookmarks while Engine is in a lengthy action
            if (APEnvironment.Engine.LengthyOperationIsActive)
                return;

            // Defaults to false, so ticks do nothing until a caller turns updates on.
            if (PerformCyclicUpdates)
            {
                try
                {
                    UpdateUnusedStatements();
                }
                catch
                {
                    // if any exception occurres, no further update of unused statements should happen as the positions might be invalid.
                    // the next semantic analysis will detect the error in the text editor
                }
            }
        }

        public void UpdateUnusedStatements()
        {
            var bIsDeclaration = TextEditor.IsDeclarationEditor();
            var signature = (APEnvironment.LMServiceProvider.PreCompileService as ILMPreCompileService4).FindSignature(ProjectHandle, ObjectGuid, out var preCompileContext);
            // Returning early keeps the previous UnusedCode unchanged.
            if (signature is null)
                return;  // Signature isn't initial

            var lmService = APEnvironment.LMServiceProvider.PreCompileSmartCodingService as ILMPreCompileSmartCodingService5;
            
            if (lmService is null)
                return;
            
            ISourcePosition[] unusedPositions = null;
            try
            {
                unusedPositions = lmService
                    .GetUnusedStatementPositions(ActiveApplicationGuid, signature, bIsDeclaration ? EPouScopeFlags.FilterGlobalVariables : EPouScopeFlags.FilterLocalVariables)
                    .Where(pos => pos is object)
                    .ToArray();
            }
            // if any exception occurres, no further update of unused statements should happen as the positions might be invalid.
            // the next semantic analysis will detect the error in the text editor
            catch { }
            // Null only after the service threw; the previous regions stay in place.
            if (unusedPositions is null)
                return; // cannot determine unused Statements any longer

            // Without this check the editor would be repainted every two seconds even when nothing
            // changed.
            if (PositionsChanged(unusedPositions))
            {
                // store result for next comparison
                _oldUnusedPositions.Clear();
                _oldUnusedPositions.AddRange(unusedPositions);

                // A new list replaces the old one, so code still holding the previous list keeps a
                // consistent snapshot.
                UnusedCode = new List<UnusedLinesRegion>();
                foreach (ISourcePosition pos in unusedPositions)
                {
                    UnusedLinesRegion region = CreateUnusedRegion(pos.PositionCombination, pos.Length);
                    // Positions that cannot be mapped to the current text are dropped, not
                    // reported.
                    if (region is object)
                        UnusedCode.Add(region);
                }

                // cause invalidation of code editor
                TextEditor.UpdateTokens();
            }
        }
        /// <summary>
        /// Null until the first detected change.
        /// </summary>
        public List<UnusedLinesRegion> UnusedCode;

        
        /// <summary>
        /// Maps an encoded position (line id plus offset) and a length to line coordinates. Returns
        /// null if the line id is unknown or the document lookups throw. Example: line start 100,
        /// offset 4 and length 10 give an end of 114; if the line holding 114 starts at 110,
        /// LastLineEndOffset is 4.
        /// </summary>
        public UnusedLinesRegion CreateUnusedRegion(long nPosition, int nLength)
        {
            PositionHelper.SplitPosition(nPosition, out long nVariableId, out short nOffset);
            ITextDocument textDocument = TextEditor.GetTextDocument(false);
            System.Diagnostics.Debug.Assert(textDocument is object);
            var nFirstLine = textDocument.FindLineById(nVariableId);

            UnusedLinesRegion unusedRegion = null;
            if (nFirstLine >= 0)
            {
                try
                {
                    var nFirstPosition = textDocument.GetLineStartOffset(nFirstLine) + nOffset;
                    // The end is clamped to 0..Length so that a region running past the text maps
                    // to the last line instead of failing the lookup.
                    var nLastLine = textDocument.FindLineByOffset(LimitOffset(nFirstPosition + nLength, textDocument));
                    var nLastLineStart = textDocument.GetLineStartOffset(nLastLine);
                
                    unusedRegion = new UnusedLinesRegion(nFirstLine, nOffset, nLastLine, nFirstPosition + nLength - nLastLineStart);
                }
                catch { }
            }

            return unusedRegion;
        }

        private int LimitOffset(int nOffset, ITextDocument textDocument)
        {
            System.Diagnostics.Debug.Assert(textDocument is object);
            if (nOffset < 0)
                nOffset = 0;
            if (nOffset > textDocument.Length)
                nOffset = textDocument.Length;
            return nOffset;
        }

        public int ProjectHandle { get; private set; }
        public Guid ObjectGuid { get; private set; }
        public IECTextEditor TextEditor { get; }

        private Guid ActiveApplicationGuid
        {
            get => APEnvironment.Engine.Projects?.PrimaryProject is null
                ? Guid.Empty
                : APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
        }
        internal bool PerformCyclicUpdates { get; set; }

        /// <summary>
        /// Compares counts, then the set difference in both directions, then the length and start
        /// line of the last position. It updates _oldLastLength and _oldLastRegionLine as a side
        /// effect; the caller stores the positions themselves.
        /// </summary>
        private bool PositionsChanged(IEnumerable<ISourcePosition> unusedPositions)
        {
            if (_oldUnusedPositions.Count() != unusedPositions.Count())
                return true;
            if (_oldUnusedPositions.Except(unusedPositions, new SourcePositionComparer()).ToList().Any())
                return true;
            if (unusedPositions.Except(_oldUnusedPositions, new SourcePositionComparer()).ToList().Any())
                return true;

            // positions have not changed - but maybe length has been changed?
            var sourcePosition = unusedPositions.LastOrDefault();
            // Both lists are empty here, so nothing changed.
            if (sourcePosition is null)
                return false;

            // _oldLastLength starts at -1, so the first non-empty result that reaches this point
            // always counts as a change.
            if (_oldLastLength != sourcePosition.Length)
            {
                _oldLastLength = sourcePosition.Length;
                return true;
            }

            PositionHelper.SplitPosition(sourcePosition.PositionCombination, out long nVariableId, out short nOffset);
            ITextDocument textDocument = TextEditor.GetTextDocument(false);
            System.Diagnostics.Debug.Assert(textDocument is object);
            var lineIndex = textDocument.FindLineById(nVariableId);

            // search for region start - but position information is not sufficient to determine region end. we can't search for matching tokens because there might be open brackets without closing bracket.
            // instead, just assume that length hasn't changed. re-analyze regions only when start line has changed.
            if (_oldLastRegionLine != lineIndex)
            {
                _oldLastRegionLine = lineIndex;
                _oldLastLength = sourcePosition.Length;
                return true;
            }

            return false;
        }

        #region IDisposable Support

        /// <summary>
        ///  Dispose of resources held by this instance.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the timer is released, and only on an explicit Dispose; the finalizer path does
            // nothing.
            if (!_bDisposed && disposing)
            {
                if (_codeUsageTimer is object)
                {
                    _codeUsageTimer.Dispose();
                    _codeUsageTimer = null;
                }

                _bDisposed = true;
            }
        }

        /// <summary>
        /// Termination.
        /// </summary>
        ~CodeUsageTracker()
        {
            Dispose(false);
        }
        #endregion

        #region IDisposable Support

        ///<summary>
        /// IDisposable Member.
        ///</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion 

    }
}
