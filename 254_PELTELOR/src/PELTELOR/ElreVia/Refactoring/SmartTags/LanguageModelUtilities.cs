/*
 * Provides rename smart tags for the IEC text editor. RenameSmartTagProvider first filters each
 * request: the control type, offline state, position outside the declaration part, and compile
 * data saved by the LanguageModelListener singleton. It then compares the identifier the helper
 * located with the variables of the last pre-compiled signature. If one is declared at that line
 * and column under a different name, it returns a RenameSmartTag, which on execution builds a
 * rename operation and passes it to the refactoring service.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring.SmartTags
{
    /// <summary>
    /// Source position that is bound to no object or project. ObjectGuid is empty and ProjectHandle
    /// is -1; only the combined position value and a length are stored.
    /// </summary>
    public class DummySourcePosition : ISourcePosition
    {
        public DummySourcePosition(long position, int size)
        {
            _position = position;
            // The size is stored as a short, the type that Length exposes.
            _size = (short)size;
        }

        #region ISourcePosition interface implementations

        public System.Guid ObjectGuid
        {
            get { return System.Guid.Empty; }
        }

        public int ProjectHandle
        {
            get { return -1; }
        }

        private long _position;

        /// <summary>
        /// Returns the combined value read back through IntegerUnion after its m_short3 field has
        /// been set to zero.
        /// </summary>
        public long Position
        {
            get
            {
                IntegerUnion x = new IntegerUnion();
                x.m_long = _position;
                x.m_short3 = 0;
                return x.m_long;
            }
        }

        /// <summary>
        /// Reads or replaces the m_short3 field of the combined value through IntegerUnion. The
        /// setter writes the result back to _position, so PositionCombination reflects the change.
        /// </summary>
        public short PositionOffset
        {
            get
            {
                IntegerUnion x = new IntegerUnion();
                x.m_long = _position;
                return x.m_short3;
            }
            set
            {
                IntegerUnion x = new IntegerUnion();
                x.m_long = _position;
                x.m_short3 = value;
                _position = x.m_long;
            }
        }

        public long PositionCombination
        {
            get
            {
                return _position;
            }
        }

        public short Length
        {
            get
            {
                return _size;
            }
        }

        private readonly short _size;

        #endregion

    }
    /// <summary>
    /// Smart tag that offers to rename OrgName to NewName in the object SignatureObjectGuid. Type
    /// selects which rename operation is built.
    /// </summary>
    public class RenameSmartTag : ISmartTag
    {
        public RenameSmartTag(ISmartTagContext context, SmartTagPosition pos, int nOffset,
            int nLength, RefactoringContextType type)
        {
            Context = context;
            Position = pos;
            Offset = nOffset;
            Length = nLength;
            Type = type;
        }

        private RefactoringContextType Type { get; }

        #region ISmartTag Interface Implementation
        public ISmartTagContext Context { get; set; }

        public int Offset { get; }

        public int Length { get; }
        
        public SmartTagPosition Position { get; }

        public string OrgName { get; set; } = null;
        public string NewName { get; set; } = null;
        public Guid SignatureObjectGuid { get; set; }

        public System.Drawing.Icon Icon => null;

        /// <summary>
        /// Label built from the resource format with the old name and the new name.
        /// </summary>
        public string Text => string.Format(Properties.Resources.RefactorRenameSmartTagName, OrgName, NewName);

        /// <summary>
        /// Builds the rename operation for the tag's Type and performs it, letting exceptions
        /// escape. The operation is assigned to the out parameter before PerformRefactoring runs,
        /// so a caller catching a refactoring failure can still see it. SIGNATURE, VARIABLE and
        /// PROPERTY are checked in that order.
        /// </summary>
        public void ExecuteAction_Unchecked(out IRefactoringRenameOperation iRefRenameOperation)
        {
            iRefRenameOperation = null;
            if (Type.HasFlag(RefactoringContextType.SIGNATURE))
            {
                // A signature rename passes null where the variable and property cases pass
                // OrgName; the new name goes last in every case.
                iRefRenameOperation = Common.Factories.CreateRenameSignatureOperation(SignatureObjectGuid, null,
                    NewName);
            }
            else if (Type.HasFlag(RefactoringContextType.VARIABLE))
            {
                iRefRenameOperation = Common.Factories.CreateRenameVariableOperation(SignatureObjectGuid, OrgName,
                    null, NewName);
            }
            else if (Type.HasFlag(RefactoringContextType.PROPERTY))
            {
                iRefRenameOperation = Common.Factories.CreateRenamePropertyOperation(SignatureObjectGuid, OrgName,
                    null, NewName);
            }
            else
            {
                // should never happen
                return;
            }
            APEnvironment.RefactoringService.PerformRefactoring(iRefRenameOperation, null);
        }

        public void ExecuteAction()
        {
            // Starts as null so the handlers below can tell a failure before the operation existed
            // from one during refactoring.
            IRefactoringRenameOperation iRefRenameOperation = null;
            try
            {
                ExecuteAction_Unchecked(out iRefRenameOperation);
            }
            catch (UnresolvableShadowingConflictException exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "UnresolvableShadowingConflict", exc);
                Common.TryToOpenNodeEditor(exc.UnresolvableNode);
            }
            catch (Exception exc)
            {
                // If no operation was created, an empty string takes its place in the error
                // report.
                if (iRefRenameOperation != null)
                    APEnvironment.MessageService.Error(exc.Message, "ErrorDuringAutoRefactoringRename", exc, iRefRenameOperation);
                else
                    APEnvironment.MessageService.Error(exc.Message, "ErrorDuringAutoRefactoringRename", exc, "");
            }
        }
        #endregion
    }

    [TypeGuid("{D05E6092-7311-4EE1-926C-BA07D9E9D56C}")]
    public partial class RenameSmartTagProvider : ISmartTagsProvider
    {
        /// <summary>
        /// Touching the provider type makes sure the listener singleton exists before any request
        /// reads its saved compile data. Create does nothing if the singleton already exists.
        /// </summary>
        static RenameSmartTagProvider()
        {
            LanguageModelListener.Create();
            
        }

        /// <summary>
        /// Any exception while collecting tags yields an empty array, so callers never receive an
        /// exception from here.
        /// </summary>
        public ISmartTag[] GetSmartTags(ISmartTagContext context, Control control)
        {
            try
            {
                return GetSmartTags_Unsafe(context, control);
            }
            catch
            {
                return System.Array.Empty<ISmartTag>();
            }
        }

        /// <summary>
        /// A rename tag where the identifier at the helper's place stands where a variable of the last
        /// pre-compiled signature was declared, under another name: it renames the declared name to the typed one.
        /// </summary>
        private static ISmartTag CreateRenameSmartTag(ISmartTagContext context, IECTextEditorHelper helper)
        {
            ISignature signature = LanguageModelListener.Singleton.LastSavedActiveCompiledPOU?.Signature;
            if (signature == null || context.TextDocument == null)
                return null;
            // Column of the helper's span within the current line. For example, LineStart 100 and
            // Offset 108 give column 8; with Length 5, the line needs at least 13 characters or no
            // tag is made.
            int nColumn = helper.Offset - context.LineStart;
            if (nColumn < 0 || nColumn + helper.Length > context.Line.Length)
                return null;
            string stNewName = context.Line.Substring(nColumn, helper.Length);
            // A null All collection is treated as empty. The first variable declared at this line
            // and column decides the result.
            foreach (IVariable variable in signature.All ?? new IVariable[0])
            {
                ISourcePosition pos = variable.SourcePosition;
                // The variable's PositionOffset must equal the column. Its Position is then
                // resolved to a line, whose start offset must equal the current line's start.
                if (pos == null || pos.PositionOffset != nColumn)
                    continue;
                int nLine = context.TextDocument.FindLineById(pos.Position);
                if (context.TextDocument.GetLineStartOffset(nLine) != context.LineStart)
                    continue;
                // A name that is equal ignoring case leaves nothing to rename, so no tag is
                // offered.
                if (string.Equals(variable.OrgName, stNewName, StringComparison.OrdinalIgnoreCase))
                    return null;
                return new RenameSmartTag(context, helper.SmartTagPosition, helper.Offset, helper.Length, RefactoringContextType.VARIABLE)
                {
                    OrgName = variable.OrgName,
                    NewName = stNewName,
                    SignatureObjectGuid = signature.ObjectGuid
                };
            }
            return null;
        }

        private ISmartTag[] GetSmartTags_Unsafe(ISmartTagContext context, Control control)
        {
            // The control must be a SynEdControl, compared by full type name. A null control gives
            // a null name and also returns no tags.
            if (control?.GetType().FullName != typeof(SynEdControl).FullName)
                return System.Array.Empty<ISmartTag>();
            // No tags are offered while an application is online, in the declaration part, or
            // before any compile data has been saved.
            if (context.OnlineState.OnlineApplication != System.Guid.Empty || context.IsDeclaration)
                return System.Array.Empty<ISmartTag>();
            if (LanguageModelListener.Singleton.LastSavedActiveCompiledPOU == null)
                return System.Array.Empty<ISmartTag>();

            var smartTags = new LList<ISmartTag>();

            IECTextEditorHelper helper = new IECTextEditorHelper();
            // A rename tag is considered only when the helper reports messages at this position.
            // The helper then supplies the offset, length and smart tag position.
            if (helper.CheckMessagesAtPosition(context, control))
            {
                ISmartTag smartTag = CreateRenameSmartTag(context, helper);
                if (smartTag != null) smartTags.Add(smartTag);
            }
            return smartTags.ToArray();
        }

        /// <summary>
        /// Reads the content string at lPositionIn with length zero. If the scanner finds a token
        /// other than end of file in it, the offset part of the position is lowered by one through
        /// DummySourcePosition and the content is read again. lPositionOut and nLength hold the
        /// values of the last read.
        /// </summary>
        private static string GetSelectedToken(ISmartTagContext context, long lPositionIn, out long lPositionOut, out int nLength)
        {
            var editor = APEnvironment.ObjectMgr.GetObjectToRead(context.ProjectHandle, context.ObjectGuid);
            nLength = 0;
            lPositionOut = lPositionIn;

            DummySourcePosition source = new DummySourcePosition(lPositionIn, nLength);
            string str = editor.Object.GetContentString(ref lPositionOut, ref nLength, true);

            IToken token;
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(str, false, false, false, false);
            if (scanner.GetNext(out token) != TokenType.EndOfFile)
            {
                nLength = 0;
                source.PositionOffset -= 1;
                lPositionOut = source.PositionCombination;
                str = editor.Object.GetContentString(ref lPositionOut, ref nLength, true);
            }
            return str;
        }
    }

    /// <summary>
    /// Records the last visited variable expression whose Position matches SourcePosition and whose
    /// name span covers that offset.
    /// </summary>
    public class VariableVisitor : IVariableVisitor
    {
        private ISourcePosition SourcePosition { get; set; }
        private IVariableExpression varexpfound;

        public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
        {
            // For example, a name of length 3 at offset 4 covers offsets 4 to 6. A SourcePosition
            // offset of 5 matches, because 4 <= 5 and 4 + 3 > 5.
            if (variable.Position.Position == this.SourcePosition.Position)
                if (variable.Position.PositionOffset <= this.SourcePosition.PositionOffset)
                    if (variable.Position.PositionOffset+variable.Name.Length> SourcePosition.PositionOffset)
                    {
                        varexpfound = variable;
                    }
        }
    }
}
