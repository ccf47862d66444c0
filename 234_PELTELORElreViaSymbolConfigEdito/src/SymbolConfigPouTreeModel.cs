/*
 * Supplies the base tree model with its signatures: compiler-derived top-level signatures from the
 * symbol configuration object, or the signatures already selected in the object, chosen by
 * SignatureType. TryReload in the base model calls GetSignatures and treats a null result as an
 * outdated compile context.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SymbolConfigEditor {
    /// <summary>
    /// Implements the Model design pattern for displaying POU-based tree objects in a tree table view.
    /// </summary>
    class SymbolConfigPouTreeModel : SymbolConfigEditorBaseModel{


        internal SymbolConfigPouTreeModel(SymbolConfigEditor symbolConfigEditor, TreeTableView treeTableView) : 
            base(symbolConfigEditor, treeTableView, symbolConfigEditor.TypeModel.UndoManager) {
        }

        protected internal override IEnumerable<ISymbolConfigSignature> GetSignatures(SignatureType sigType, bool bForceCompile, out ICompileContext17 comCon) {
            comCon = null;
            switch (sigType) {
                case SignatureType.FromCompiler: {
                        // While set, the base model's AfterCompile handler returns early, so a
                        // compile started here does not trigger a nested TryReload; the finally
                        // clears it even if fetching throws.
                        _bDuringForcedCompile = true;
                        try {
                            var symbolConfigObject10 = Symbols as ISymbolConfigObject9;
                            if (symbolConfigObject10 == null) {
                                // This path leaves comCon null, so TryReload keeps its previous
                                // LastSeenCompileContext.
                                return Symbols.GetAvailableTopLevelSignatures(bForceCompile);
                            } else {
                                return symbolConfigObject10.GetAvailableTopLevelSignatures(bForceCompile, out comCon);
                            }
                        } finally {
                            _bDuringForcedCompile = false;
                        }
                    }
                case SignatureType.FromObject:
                    // Objects implementing ISymbolConfigObject14 supply their drawing-specific
                    // selection instead of SelectedSignatures.
                    return Symbols is ISymbolConfigObject14
                        ? (Symbols as ISymbolConfigObject14)?.GetSelectedSignaturesForDrawing : Symbols.SelectedSignatures;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
