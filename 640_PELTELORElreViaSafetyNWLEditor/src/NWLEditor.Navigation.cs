/*
 * Handles auto-declaration of undeclared operands, tooltip and mouse state, undo, refreshing of
 * text cells from the network model, and keyboard navigation between cells. HandleAutoDeclare
 * builds an NWLCurrentSelection from command arguments and works out a type or an initialization
 * text for the focused operand. It then hands that to the auto-declare service, saving and
 * restoring the viewport fields around the call. UpdateElementContent finds text cells by tags
 * that combine an element id with an NWLElementPosition, and rewrites their text from the
 * networks. The four Move methods each pick a target cell and pass it to MoveToCell, which applies
 * selection according to the Shift and Control keys.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.AccessControl;
using PELTELOR.ElreVia;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.LibraryManager;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Online;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.ApplicationObject;

using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged,
        IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, ISafetyNWLEditor2
    {
        /// <summary>
        /// Returns null when there is no implementation object, no current network, or the focused
        /// element is not an operand item, or when auto-declare is switched off. Otherwise it
        /// returns whatever declaration the service produced, which may still be null. stName is
        /// the identifier to declare, matched by name against parse results below.
        /// </summary>
        internal IAutoDeclare HandleAutoDeclare(string[] arguments, string stName)
        {
            INWLImplementationObject implementationObject = this.GetImplementationObject(false);
            if (implementationObject == null)
                return null;

            IAutoDeclare autoDeclare = null;
            bool bDuringExecute = false;

            // The selection is read from the command arguments; ToggleNetworkOutCommentState
            // builds the same kind of selection but passes 0 instead of 1 here.
            NWLCurrentSelection cs = new NWLCurrentSelection(arguments, 1, implementationObject, true);

            // don't execute auto-declare when there is no current selection.
            if (cs.IndexCurrentNetwork == -1)
                return null;

            ISignature2 sig = null;
            Operator opExceptMapping, opExceptPath;
            Instance instExceptPath;

            // first, resolve the signature for the called function block for EN input.
            // in all other cases, the data type will be resolved via MISRA informations from the parent box.
            if (cs.Parent is IBoxTreeAssign && ((IBoxTreeAssign)cs.Parent).RValue is IBoxTreeBox)
            {
                // The signature is only looked up when the parent is an assignment whose right
                // side is a box, so sig stays null in all other cases and the library-namespace
                // step further down is skipped. The out operator and instance values are not read
                // again in this method.
                sig = Common.FindSignatureByBoxName(this.ProjectHandle, this.ObjectGuid, ((IBoxTreeBox)((IBoxTreeAssign)cs.Parent).RValue).BoxType, out opExceptMapping, out opExceptPath, out instExceptPath, false, false);
                // bDuringExecute is true when the box type equals Common.EXECUTEBOX_TYPE, ignoring
                // case; it keeps the assignment branch below from parsing the snippet.
                bDuringExecute = ((IBoxTreeBox)((IBoxTreeAssign)cs.Parent).RValue).BoxType.Equals(Common.EXECUTEBOX_TYPE, StringComparison.InvariantCultureIgnoreCase);
            }

            // Only an operand that has focus as a whole NWL item is declared; focus on its
            // comment, address or other sub-positions yields null.
            if (cs.WorkObject is IOperand && cs.TypeOfFocusedElement == NWLElementPosition.NWLItem)
            {
                IOperand oper = cs.WorkObject as IOperand;
                // Jump operands, text changes made by the replace command and a disabled
                // auto-declare option all skip the work, and null is returned.
                if (!oper.Flags.Jump && !_bTextChangedByReplaceCommand && SmartCodingOptionsHelper.EnableAutoDeclare)
                {
                    try
                    {
                        // The flag stays set for the whole inference and service call; the finally
                        // block clears it even if the service throws.
                        _bDuringAutoDeclare = true;
                        string stType = string.Empty;
                        string stInitialization = string.Empty;

                        // First guess at the type: a boolean operand is always BOOL, an operand
                        // without a parent defaults to BOOL, and otherwise the type analyzer walks
                        // the parent. The analyzer may leave stType empty, and an empty type later
                        // selects the implicit declaration path.
                        if (oper is IOperand2 && ((IOperand2)oper).Boolean)
                        {
                            stType = "BOOL";
                        }
                        else if (cs.Parent != null)
                        {
                            TypeAnalyzer typeAnalyzer = new TypeAnalyzer(cs);
                            cs.Parent.Visit(typeAnalyzer);
                            stType = typeAnalyzer.Type;
                        }
                        else if (cs.Parent == null)
                        {
                            //the case of an argument and no support for a typeAnalyzer
                            stType = "BOOL";
                        }

                        // The symbol flag is cleared here so that it is true after the service
                        // call only if something set it during that call, which triggers a single
                        // UpdateEditorContent. The viewport fields are saved so that they can be
                        // written back after the call and match their earlier state.
                        _bUpdateSymbols = false;
                        bool bViewportChanged = _bViewportChanged;
                        int iVisibleNetworkFirst = _nVisibleNetworkFirst;
                        int iVisibleNetworkLast = _nVisibleNetworkLast;

                        IBoxTreeBox parentBox = cs.Parent as IBoxTreeBox;

                        // ctx4 is null when the precompile context does not implement
                        // IPreCompileContext4, and the namespace step checks for that.
                        IPreCompileContext4 ctx4 = GetPrecompileContext() as IPreCompileContext4;
                        //If we have to determine the type of an assignment, we first want to use the destination's data type...
                        if (cs.Parent is IBoxTreeAssign && !bDuringExecute && oper is IOperand2 && !((IOperand2)oper).Boolean)
                        {
                            // For an assignment that is not an EXECUTE box and whose operand is
                            // not boolean, the whole parent snippet is parsed for undeclared
                            // identifiers. The derived type of the first entry whose name equals
                            // stName, case-sensitively, replaces the analyzer's type. For example,
                            // with entries for "a" and "x" and stName "x", the type of "x" is
                            // used. If nothing matches, stType stays as before.
                            ISnippet6 snippetHelper = APEnvironment.CreateSnippetHelper();
                            string sntest = snippetHelper.GetSnippet(cs.Parent, false,
                                                                            true, true, false, false);
                            try
                            {
                                //We parse the whole filtered Snippet for identifiers that are not declared yet.
                                IDeclarationInfo[] dclInf = ctx4.ParseForUnknownIdentifiers(sntest, Common.GetPOUName(ProjectHandle, ObjectGuid), string.Empty);
                                //We only consider the first found identifier
                                if (dclInf != null && dclInf.Length != 0)
                                {
                                    for (int i = 0; i < dclInf.Length; i++)
                                    {
                                        if (dclInf[i].Name.Equals(stName))
                                        {
                                            stType = dclInf[i].DerivedType.ToString();
                                            break;
                                        }
                                    }
                                }
                            }
                            // The left side of the assignment may not be parseable for unknown identifiers
                            catch
                            { }
                        }
                        else if (parentBox != null && !parentBox.BoxType.Equals("???", StringComparison.InvariantCultureIgnoreCase)
                                && Common.GetOperator(parentBox.BoxType) != Operator.MISRAAssert)       //negative filtering: everything unknown has to declared as ANY
                        {
                            // Boolean operator boxes force BOOL. For a non-instance, non-boolean
                            // IOperand4 operand the parent's snippet becomes the initialization
                            // text, so the service can infer the type from the expression.
                            if (Common.IsBooleanOperatorsBoxItem(parentBox.BoxType))
                                stType = "BOOL";
                            else if ((oper is IOperand4 && !((IOperand4)oper).IsInstance && !((IOperand2)(IOperand4)oper).Boolean))
                            {
                                ISnippet6 snippetHelper = APEnvironment.CreateSnippetHelper();
                                string stSnippet = snippetHelper.GetSnippet(cs.Parent, false, true, true, true, false);
                                // For an lvalue operand, the snippet is turned into an assignment
                                // to it: with operand "x" and snippet "a + b" the text becomes "x
                                // := a + b".
                                bool bIsLValue = oper is IOperand2 && ((IOperand2)oper).IsLValue;
                                // Don't forget the "EN", it might be optimized away in the snippet code.
                                if (bIsLValue)
                                    stSnippet = oper.OperandExpr + " := " + stSnippet;
                                stInitialization = stSnippet;
                            }
                        }

                        // With ImplicitExtensions,the parameters of operators and functions  will be extended if the extend paramater is not null.
                        // In order to get the derived of the operator we prefix the operators name with the extend parameter.
                        // implicit conversion on left-hand side of expression

                        if (ctx4 != null && sig != null && !string.IsNullOrEmpty(sig.LibraryPath) && !string.IsNullOrEmpty(stType))
                        {
                            // The namespace prefix is only considered when the box's signature
                            // comes from a library and a type is known. If the first identifier
                            // info for stType has a signature from another object than the box's,
                            // the referenced library whose Identification equals sig.LibraryPath
                            // supplies its namespace. For example, "T_X" with namespace "Lib"
                            // becomes "Lib.T_X", while "lib.T_X" is left as it is because the
                            // check ignores case.
                            IIdentifierInfo[] idfInfo = ctx4.GetIdentifierInfo(ObjectGuid, stType);
                            if (idfInfo != null && idfInfo.Length > 0)
                            {
                                if(idfInfo[0].Signature != null && sig.ObjectGuid != idfInfo[0].Signature.ObjectGuid)
                                {
                                    IPrecompileLibInfo[] refLibs = ctx4.ReferencedLibraries;
                                    if (refLibs != null && refLibs.Length > 0)
                                    {
                                        foreach (IPrecompileLibInfo libInfo in refLibs)
                                        {
                                            // Found the relevant library signature
                                            if (libInfo.Identification == sig.LibraryPath)
                                            {
                                                // Found the Extension
                                                if(!stType.ToUpperInvariant().StartsWith(libInfo.Namespace.ToUpperInvariant()+"."))
                                                {
                                                    stType = string.Format("{0}.{1}", libInfo.Namespace, stType);
                                                    break;
                                                }
                                                
                                            }
                                        }
                                    }
                                }                                                            
                            }
                        }

                        // The service is called in one of three ways: implicit typing when the
                        // type is still empty and IAutoDeclareService4 is available, explicit
                        // typing through Invoke2, or the older InvokeAutoDeclare call.
                        IAutoDeclareService autoDeclareSrv = this.Adapter.CreateAutoDeclareService();
                        if (autoDeclareSrv != null)
                        {
                            // Implicit path: the initialization text, or the bare name, is
                            // prefixed with "{implicit on}" and passed with a null type and
                            // stName, so the service derives the type itself. A result is taken
                            // only when exactly one declaration comes back.
                            if (autoDeclareSrv is IAutoDeclareService4 && stType == string.Empty)
                            {
                                if (string.IsNullOrEmpty(stInitialization))
                                    stInitialization = stName;
                                stInitialization = "{implicit on}" + stInitialization;
                                IAutoDeclare[] autoDecls = ((IAutoDeclareService4)autoDeclareSrv).Invoke2(this.Editor.ProjectHandle, this.Editor.ObjectGuid, stInitialization, false, null, stName);
                                if (autoDecls != null && autoDecls.Length == 1)
                                    autoDeclare = autoDecls[0];
                            }
                            else
                            {
                                // Explicit path: an empty type falls back to BOOL and an empty
                                // initialization falls back to the name. Here the project handle
                                // and object GUID are read from _pouEditor rather than from
                                // this.Editor.
                                if (string.IsNullOrEmpty(stType))
                                    stType = "BOOL";
                                if (string.IsNullOrEmpty(stInitialization))
                                    stInitialization = stName;
                                if (autoDeclareSrv is IAutoDeclareService4)
                                {
                                    IAutoDeclare[] autoDecls = ((IAutoDeclareService4)autoDeclareSrv).Invoke2(this._pouEditor.ProjectHandle, this._pouEditor.ObjectGuid, stInitialization, false, stType, null);
                                    if (autoDecls != null && autoDecls.Length == 1)
                                        autoDeclare = autoDecls[0];
                                }
                                else
                                {
                                    // The older service only returns a declaration string, which
                                    // is wrapped in an AutodeclareMock whose Name holds that
                                    // string.
                                    string declaration = _adapter.InvokeAutoDeclare(autoDeclareSrv, stName, false, stType, stName);
                                    autoDeclare = new AutodeclareMock() { Name = declaration };
                                }
                            }
                        }
                        // The viewport values saved before the call are written back.
                        _bViewportChanged = bViewportChanged;
                        _nVisibleNetworkFirst = iVisibleNetworkFirst;
                        _nVisibleNetworkLast = iVisibleNetworkLast;

                        // The symbol flag was cleared before the call, so being true here means it
                        // was set during it; the content is refreshed once and the flag is cleared
                        // again.
                        if (_bUpdateSymbols)
                        {
                            UpdateEditorContent();
                            _bUpdateSymbols = false;
                        }
                    }
                    finally
                    {
                        _bDuringAutoDeclare = false;
                    }
                }
            }
            // This is null whenever a guard above was hit or the service did not return exactly
            // one declaration.
            return autoDeclare;
        }
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Returns the control itself, so callers that use the IEditor view work on this same
        /// instance; HandleAutoDeclare reads ProjectHandle and ObjectGuid through it.
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Accepts literal, address, variable, component access, dereference and global scope
        /// expressions. An index access is accepted only if each entry of its Accesses is accepted,
        /// checked recursively, and an empty Accesses array counts as accepted. Every other kind,
        /// and null, returns false because none of the type tests match.
        /// </summary>
        internal static bool IsAllowedExpression(IExpression expr)
        {
            if ((expr is ILiteralExpression) || (expr is IAddressExpression) || (expr is IVariableExpression)
              || (expr is ICompoAccessExpression) || (expr is IDeRefAccessExpression) || (expr is IGlobalScopeExpression))
                return true;
            if (expr is IIndexAccessExpression)
            {
                IExpression[] exps = ((IIndexAccessExpression)expr).Accesses;
                foreach (IExpression expression in exps)
                {
                    if (!IsAllowedExpression(expression))
                        return false;
                }
                return true;
            }
            return false;
        }

        // IHasToolBoxItems

        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public IToolBoxItem[] ToolBoxItems
        {
            // Any exception from the tool provider is swallowed and an empty array is returned
            // instead of the exception propagating.
            get
            {
                try
                {
                    return Tools.Singleton.GetToolBoxItems(this);
                }
                catch { }
                return new IToolBoxItem[0];
            }
        }

        /// <summary>
        /// Always true, whether or not ToolBoxItems turns out empty.
        /// </summary>
        public bool HasToolBoxItems
        {
            get { return true; }
        }

        /// <summary>
        /// The tooltip is hidden only while the window wrapper exists and the graphics control is
        /// not disposed; the tooltip text is cleared in every case.
        /// </summary>
        private void RemoveToolTip()
        {
            if (_win32windowEdControl != null && !_gfxEdControl.IsDisposed)
            {
                this._controlToolTip.Hide(_win32windowEdControl);
            }
            _stToolTip = null;
        }

        /// <summary>
        /// Resets the tooltip state to 0 only when the position actually changed; a report of the
        /// same coordinates keeps the current state.
        /// </summary>
        private void NewToolTipPos(int xPos, int yPos)
        {
            if (_xPosToolTip != xPos || _yPosToolTip != yPos)
            {
                _xPosToolTip = xPos;
                _yPosToolTip = yPos;
                _iToolTipState = 0;
            }
        }

        /// <summary>
        /// Unlike NewToolTipPos, this sets text, position and state unconditionally.
        /// </summary>
        private void ShowToolTip(string stText, int xPos, int yPos)
        {
            _stToolTip = stText;
            _xPosToolTip = xPos;
            _yPosToolTip = yPos;
            _iToolTipState = 0;
        }

        private void OnControlMouseDown(object sender, MouseEventArgs e)
        {
            // A right click opens the frame's context menu at the click point in control
            // coordinates; a left click only prepares the drag rectangle.
            switch (e.Button)
            {
                case MouseButtons.Right:
                    APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null,_gfxEdControl, new Point(e.X, e.Y));
                    break;

                case MouseButtons.Left:
                    {
                        Point newMouseCoords = _gfxEdControl.PointToCanvas(new Point(e.X, e.Y));
                        GfxCell pHoveredCell = _gfxEdControl.HoveredCell;
                        if (pHoveredCell != null)
                        {
                            // The drag rectangle has the system drag size and is centred on the
                            // click. For example, a 4x4 drag size and a click at (100, 50) give
                            // the rectangle (98, 48, 4, 4). When no cell is hovered it is empty.
                            _dragLimitRect = new Rectangle(e.X - SystemInformation.DragSize.Width / 2, e.Y - SystemInformation.DragSize.Height / 2, SystemInformation.DragSize.Width, SystemInformation.DragSize.Height);
                        }
                        else
                        {
                            _dragLimitRect = Rectangle.Empty;
                        }
                        break;
                    }
            }
        }

        private void OnControlMouseLeave(object sender, EventArgs e)
        {
            // null the temporary variables the where filled in OnBoxMouseMove to keep the
            // tooltip up to date.
            if (_cellLastHover != null)
            {
                // The tooltip is removed and the last hovered cell repainted before the reference
                // is dropped, so no stale hover highlight or tooltip remains after the mouse
                // leaves.
                RemoveToolTip();
                _cellLastHover.Invalidate();
                _cellLastHover = null;
            }
        }
        /// <summary>
        /// The last hovered cell, or null after the mouse has left the control.
        /// </summary>
        internal GfxCell CellUnderMouse
        {
            get { return _cellLastHover; }
        }

        // Undo-Support

        private void PerformAction(IUndoableAction action)
        {
            // The action is applied first and registered with the undo manager only afterwards, so
            // an action whose Redo throws is never recorded.
            action.Redo();
            _undoMgr.AddAction(action);
        }

        // int iNetwork == -1 if all texts in all Networks should be updated
        internal void UpdateElementContent(int iNetwork, long id)
        {
            // The networks and the top-level cells are expected to match one-to-one by index, with
            // each network cell tagged with the network id combined with NWLItem. The debug
            // asserts check this, but release builds do not.
            INWLImplementationObject io = this.GetImplementationObject(false);
            System.Diagnostics.Debug.Assert(io != null);
            INetwork[] networks = io.NetworkList;
            GfxCellCollection networkCells = _gfxEdControl.Cells;
            System.Diagnostics.Debug.Assert(networks.Length == networkCells.Count);

            for (int i = 0; i < networks.Length; i++)
            {
                INetwork network = networks[i];
                NWLNetworkCell networkCell = networkCells[i] as NWLNetworkCell;
                System.Diagnostics.Debug.Assert(networkCell.Tag is long);
                System.Diagnostics.Debug.Assert(((long)networkCell.Tag) == NWLElementPosition.Combine(network.Id, NWLElementPosition.NWLItem));
                // An iNetwork of -1 refreshes every network. An id of -1 refreshes every element
                // of the chosen networks; any other id refreshes only the element carrying it.
                if (iNetwork == -1 || i == iNetwork)
                {
                    // The map holds text cells that are direct children of the network cell, plus
                    // those one level below a box or container cell, keyed by their long tag.
                    LDictionary<long, NWLTextCell> textCells = new LDictionary<long, NWLTextCell>();
                    for (int j = 0; j < networkCell.Cells.Count; j++)
                    {
                        GfxCell gfxCell = networkCell.Cells[j];
                        if (gfxCell is NWLTextCell && gfxCell.Tag is long)
                        {
                            textCells.Add((long)gfxCell.Tag, gfxCell as NWLTextCell);
                        }
                        else if (gfxCell is NWLBoxCell || gfxCell is GfxContainerCell)
                        {
                            // all cells may be GfxContainerCell or NWLBoxCell and we only want the direct child element
                            // which is a NWLBoxCell, because they have no child elements that are text cells
                            for (int k = 0; k < gfxCell.Cells.Count; k++)
                            {
                                GfxCell gfxSubCell = gfxCell.Cells[k];
                                if (gfxSubCell is NWLTextCell && gfxSubCell.Tag is long)
                                {
                                    textCells.Add((long)gfxSubCell.Tag, gfxSubCell as NWLTextCell);
                                }
                            }
                        }
                    }
                    NWLTextCell textCell;

                    // Title, comment and label are tried in that order with else-if, so only the
                    // first of them found among the cells is updated in one call.
                    if ((id == -1) || (id == network.Id))
                    {
                        if (textCells.TryGetValue(NWLElementPosition.Combine(network.Id, NWLElementPosition.Title), out textCell))
                        {
                            textCell.Text = network.Title;
                        }
                        else if (textCells.TryGetValue(NWLElementPosition.Combine(network.Id, NWLElementPosition.Comment), out textCell))
                        {
                            textCell.Text = network.Comment;
                        }
                        else if (textCells.TryGetValue(NWLElementPosition.Combine(network.Id, NWLElementPosition.Label), out textCell))
                        {
                            if (network.Label != null && network.Label != "")
                            {
                                // A label gets a trailing colon unless it already ends in a
                                // closing brace after trimming: "Start" is shown as "Start:",
                                // "Start {x}" unchanged, and a null or empty label as an empty
                                // string.
                                if (network.Label.Trim().EndsWith("}")) // check if there are pragmas at the end
                                {
                                    textCell.Text = network.Label;
                                }
                                else
                                {
                                    textCell.Text = network.Label + ":";
                                }
                            }
                            else
                            {
                                textCell.Text = "";
                            }
                        }
                    }

                    // In an active IL network, each line's operator cell and operand cells are
                    // updated directly; otherwise the box trees are visited instead.
                    INetworkWithIL networkIL = network as INetworkWithIL;
                    if (networkIL != null && networkIL.ILActive)
                    {
                        for (int j = 0; j < networkIL.ILLineCount; j++)
                        {
                            IILStatement line = networkIL.GetILLine(j);
                            if (id == -1 || id == line.Id)
                            {
                                if (textCells.TryGetValue(NWLElementPosition.Combine(line.Id, NWLElementPosition.NWLItem), out textCell))
                                {
                                    textCell.Text = line.Operator + line.PreFix;
                                    // Lines whose prefix is ":=" or "=>" show their operator cell
                                    // right-aligned and styled as an operand; all other lines get
                                    // operator styling, left-aligned.
                                    if (line.PreFix == ":=" || line.PreFix == "=>")
                                    {
                                        textCell.Alignment = StringAlignment.Far;
                                        textCell.Attributes = Attrs.Operand;
                                    }
                                    else
                                    {
                                        textCell.Attributes = Attrs.Operator;
                                        textCell.Alignment = StringAlignment.Near;
                                    }
                                }
                            }
                            if (id == -1 || id == line.Operand.Id)
                            {
                                if (textCells.TryGetValue(NWLElementPosition.Combine(line.Operand.Id, NWLElementPosition.NWLItem), out textCell))
                                {
                                    textCell.Text = line.Operand.OperandExpr + line.PostFix;
                                }
                                if (textCells.TryGetValue(NWLElementPosition.Combine(line.Operand.Id, NWLElementPosition.Comment), out textCell))
                                {
                                    textCell.Text = line.Operand.Comment;
                                }
                                if (textCells.TryGetValue(NWLElementPosition.Combine(line.Operand.Id, NWLElementPosition.Address), out textCell))
                                {
                                    // IOperand5 operands supply TheAddress and TheSymbolComment;
                                    // other operands fall back to Address and SymbolComment.
                                    textCell.Text = line.Operand is IOperand5 ? ((IOperand5)line.Operand).TheAddress : line.Operand.Address;
                                }
                                if (textCells.TryGetValue(NWLElementPosition.Combine(line.Operand.Id, NWLElementPosition.SymbolComment), out textCell))
                                {
                                    textCell.Text = line.Operand is IOperand5 ? ((IOperand5)line.Operand).TheSymbolComment : line.Operand.SymbolComment;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < network.NetworkItemCount; j++)
                        {
                            IBoxTree boxTree = network.GetTree(j);
                            if (boxTree != null)
                            {
                                // Each box tree is walked by a BoxTreeElementUpdater that receives
                                // the same id filter and cell map.
                                BoxTreeElementUpdater visitor = new BoxTreeElementUpdater(id, textCells);
                                boxTree.Visit(visitor);
                            }
                        }
                    }
                    // The whole network cell is repainted after its texts have changed.
                    networkCell.Invalidate();
                }
            }
        }

        // nur intern benutzt 
        internal void MoveLeft()
        {
            // Nothing happens without a focused cell.
            if (_gfxEdControl.FocusedCell != null)
            {
                // In ElementsOnly mode the focus moves to the previous sibling inside the network
                // cell. From the first sibling, or when the cell is not found, focus goes to the
                // network cell itself. A focused cell whose parent is not a network cell does not
                // move.
                if (_dmView == NWLDisplayMode.ElementsOnly)
                {
                    // handle movement when eins boxes are selectable
                    NWLNetworkCell networkCell = _gfxEdControl.FocusedCell.Parent as NWLNetworkCell;
                    if (networkCell != null)
                    {
                        int indexFocusedCell = networkCell.Cells.IndexOf(_gfxEdControl.FocusedCell);
                        if (indexFocusedCell > 0)
                        {
                            MoveToCell(networkCell.Cells[indexFocusedCell - 1]);
                        }
                        else
                        {
                            MoveToCell(networkCell);
                        }
                    }
                }
                else
                {
                    // default behaviour
                    // hspace: there is no valid left neighbour for column "Argumente"
                    MoveToCell(_gfxEdControl.GetSelectableLeftNeighborCell(_gfxEdControl.FocusedCell));
                }
            }
        }

        // nur intern benutzt 
        internal void MoveRight()
        {
            if (_gfxEdControl.FocusedCell != null)
            {
                // In ElementsOnly mode the focus moves to the next sibling, or to the network cell
                // when the focused cell is last or not found among the siblings.
                if (_dmView == NWLDisplayMode.ElementsOnly && _gfxEdControl.FocusedCell.Parent is NWLNetworkCell)
                {
                    // handle movement when eins boxes are selectable
                    NWLNetworkCell networkCell = _gfxEdControl.FocusedCell.Parent as NWLNetworkCell;
                    int indexFocusedCell = networkCell.Cells.IndexOf(_gfxEdControl.FocusedCell);
                    if (indexFocusedCell != networkCell.Cells.Count - 1 && indexFocusedCell >= 0)
                    {
                        MoveToCell(networkCell.Cells[indexFocusedCell + 1]);
                    }
                    else
                    {
                        MoveToCell(networkCell);
                    }
                }
                else
                {
                    GfxCell neighbourCell = _gfxEdControl.GetSelectableRightNeighborCell(_gfxEdControl.FocusedCell);
                    // The neighbour is used only when it has the same top-level parent, so moving
                    // right never crosses into another network.
                    if (neighbourCell != null && neighbourCell.TopLevelParent == _gfxEdControl.FocusedCell.TopLevelParent)
                    {
                        MoveToCell(neighbourCell);
                    }
                }
            }
        }

        // nur intern benutzt 
        internal void MoveUp()
        {
            if (_gfxEdControl.FocusedCell != null)
            {
                // Both vertical moves pass the neighbour straight on; MoveToCell ignores a null
                // neighbour.
                MoveToCell(_gfxEdControl.GetSelectableTopNeighborCell(_gfxEdControl.FocusedCell));
            }
        }

        // nur intern benutzt 
        internal void MoveDown()
        {
            if (_gfxEdControl.FocusedCell != null)
            {
                MoveToCell(_gfxEdControl.GetSelectableBottomNeighborCell(_gfxEdControl.FocusedCell));
            }
        }

        /// <summary>
        /// Nothing happens unless both the target and the current focus exist. CellSelectionHandler
        /// is consulted first. Only when it returns false is the focus moved here, clearing the old
        /// selection unless Shift or Control is held.
        /// </summary>
        private void MoveToCell(GfxCell cell)
        {
            if (cell != null && _gfxEdControl.FocusedCell != null)
            {
                bool shift = (ModifierKeys & Keys.Shift) != 0;
                bool control = (ModifierKeys & Keys.Control) != 0;

                if (!CellSelectionHandler(_gfxEdControl.FocusedCell, cell, shift, control, 0))
                {
                    if (!shift && !control)
                    {
                        _gfxEdControl.DeselectAll();
                    }
                    _gfxEdControl.FocusedCell = cell;
                    _gfxEdControl.FocusedCell.Selected = true;
                }

                // IL text cells open for editing at once, other text cells only take focus, and
                // non-text cells are scrolled into view.
                if (cell is NWLTextCell)
                {
                    if (cell is NWLILTextCell)
                    {
                        ((NWLTextCell)cell).BeginEdit();
                    }
                    else
                    {
                        cell.Focus();
                    }
                }
                else
                {
                    _gfxEdControl.EnsureVisible(cell.AbsoluteBounds);
                }
            }
        }
        /// <summary>
        /// Network cells are matched by Number, which is one more than nIndexNetwork, so index 0
        /// matches the cell numbered 1. The loop stops at the first matching network even when the
        /// text cell is not found there.
        /// </summary>
        private void SelectILLine(int nIndexNetwork, long idILLine, bool bOpenForEdit)
        {
            GfxCellCollection networkCells = _gfxEdControl.Cells;
            for (int i = 0; i < networkCells.Count; i++)
            {
                NWLNetworkCell networkCell = networkCells[i] as NWLNetworkCell;
                if (networkCell != null && networkCell.Number == nIndexNetwork + 1)
                {
                    NWLTextCell textCell = this.FindCell(idILLine, networkCell) as NWLTextCell;
                    if (textCell != null)
                    {
                        INWLImplementationObject io = this.GetImplementationObject(false);
                        INetworkWithIL nil = io.GetNetwork(nIndexNetwork) as INetworkWithIL;
                        IILStatement line = null;


                        if (nil != null)
                        {
                            for (int iILLine = 0; iILLine < nil.ILLineCount; iILLine++)
                            {
                                IILStatement _line = nil.GetILLine(iILLine);
                                // The line is found by its own id or by its operand's id, so an id
                                // from either cell selects the whole line.
                                if (_line.Id == idILLine || (_line.Operand != null && _line.Operand.Id == idILLine))
                                {
                                    line = _line;
                                    break;
                                }
                            }
                        }
                        if (line != null)
                        {
                            SelectCellsOfILLine(networkCell, line, true);
                        }
                        else
                        {
                            // Without a matching IL line, only the text cell itself is selected.
                            _gfxEdControl.DeselectAll();
                            textCell.Selected = true;
                        }
                        // The control receives input focus before the focused cell is set and
                        // editing starts.
                        _gfxEdControl.Focus();
                        _gfxEdControl.FocusedCell = textCell;
                        if (bOpenForEdit)
                        {
                            textCell.BeginEdit();
                        }
                    }
                    break;
                }
            }
        }

        // nur intern benutzt 
        internal void ToggleNetworkOutCommentState(string[] arguments)
        {
            INWLImplementationObject implementationObject = this.GetImplementationObject(false);

            if (implementationObject != null)
            {
                // Returns when the selection has no current network. The multi-select toggle is
                // tried first, and the single-network toggle runs only when it returns false.
                NWLCurrentSelection cs = new NWLCurrentSelection(arguments, 0, implementationObject, true);
                if (cs.IndexCurrentNetwork == -1)
                    return;

                if (!Adapter.PerformToggleNetworkCommentForMultiSelect(this, implementationObject, cs))
                    Adapter.PerformToggleNetworkComment(this, cs.IndexCurrentNetwork, cs.CurrentNetwork);

                // The first argument is converted to a long and passed to Select with 0.
                this.Select(Convert.ToInt64(arguments[0]), 0);
            }
        }
    }
}
