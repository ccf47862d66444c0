/*
 * Records one undoable change to a symbol configuration object's comment and attribute filter
 * settings. The constructor snapshots the object's current content flags, attribute filter type
 * and data, and comment filter type, and takes the replacement values from the dialog. RedoImpl
 * writes the new values and UndoImpl writes the old ones, each then calling UpdateOptionValues so
 * the editor reflects them. Both return without changing anything when the fetched object is not
 * an ISymbolConfigObject11.
 */
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    internal class 
        SetCommentAttributeConfigUndoOperation : AbstractSymbolConfigOperation
    {
        private readonly SymbolConfigContentFeatureFlags NewContentFeatureFlags;
        private readonly string NewSymbolAttributeFilterData;
        private readonly SymbolAttributeFilterTypes NewSymbolAttributeFilterType;
        private readonly SymbolCommentFilterType NewSymbolCommentFilterType;
        private readonly SymbolConfigContentFeatureFlags OldContentFeatureFlags;
        private readonly string OldSymbolAttributeFilterData;
        private readonly SymbolAttributeFilterTypes OldSymbolAttributeFilterType;
        private readonly SymbolCommentFilterType OldSymbolCommentFilterType;

        internal SetCommentAttributeConfigUndoOperation(SymbolConfigEditor editor, CommentAttributeConfigDialog dialog) : base(editor)
        {
            // A direct cast is used here, so construction throws if the object does not implement
            // ISymbolConfigObject11, while RedoImpl and UndoImpl use as and skip that case.
            var symbolConfigObject11 = (ISymbolConfigObject11) (editor.GetSymbolConfigObject(false));
            OldContentFeatureFlags = symbolConfigObject11.ContentFeatureFlags;
            OldSymbolAttributeFilterType = symbolConfigObject11.SymbolAttributeFilterType;
            OldSymbolAttributeFilterData = symbolConfigObject11.SymbolAttributeFilterData;
            OldSymbolCommentFilterType = symbolConfigObject11.SymbolCommentFilterType;
            
            // The dialog's flags replace the old ones, except that EnableValidTextDetails is
            // carried over. If the old flags had it and the dialog's flags lack it, the new flags
            // still include it. If the old flags lacked it, it appears only when the dialog sets
            // it.
            var validTextDetailsFeatureFlag = SymbolConfigContentFeatureFlags.EnableValidTextDetails & OldContentFeatureFlags;
            NewContentFeatureFlags = dialog.ContentFeatureFlags | validTextDetailsFeatureFlag;
            NewSymbolAttributeFilterType = dialog.SymbolAttributeFilterType;
            NewSymbolAttributeFilterData = dialog.SymbolAttributeFilterData;
            NewSymbolCommentFilterType = dialog.SymbolCommentFilterType;
        }

        protected override void RedoImpl()
        {
            var symbolConfigObject11 = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject11;
            if (symbolConfigObject11 == null)
            {
                return;
            }
            symbolConfigObject11.ContentFeatureFlags = NewContentFeatureFlags;
            symbolConfigObject11.SymbolAttributeFilterType = NewSymbolAttributeFilterType;
            symbolConfigObject11.SymbolAttributeFilterData = NewSymbolAttributeFilterData;
            symbolConfigObject11.SymbolCommentFilterType = NewSymbolCommentFilterType;
            // This is called after all four properties are set, so the refresh sees the complete
            // new configuration.
            SymbolConfigEditor.UpdateOptionValues();
        }

        protected override void UndoImpl()
        {
            var symbolConfigObject11 = SymbolConfigEditor.GetSymbolConfigObject(true) as ISymbolConfigObject11;
            if (symbolConfigObject11 == null)
            {
                return;
            }
            symbolConfigObject11.ContentFeatureFlags = OldContentFeatureFlags;
            symbolConfigObject11.SymbolAttributeFilterType = OldSymbolAttributeFilterType;
            symbolConfigObject11.SymbolAttributeFilterData = OldSymbolAttributeFilterData;
            symbolConfigObject11.SymbolCommentFilterType = OldSymbolCommentFilterType;
            SymbolConfigEditor.UpdateOptionValues();
        }
    }
}
