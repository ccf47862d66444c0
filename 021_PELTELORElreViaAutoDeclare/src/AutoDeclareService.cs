/*
 * Opens the auto-declare dialog for undeclared identifiers and returns the declarations the user
 * confirmed. Editor-based calls find the expression at the caret and pass its text to one of three
 * loops. Each loop asks the language model for unknown identifiers, builds one AutoDeclare item
 * per identifier and shows a modal dialog for each. When that fails on a command call, a fallback
 * dialog for a single identifier is shown, or a plain dialog for data-type objects. Content-based
 * calls skip the editor and use the loop over the complete content. Editor calls save all editors
 * first, restore the user's selection afterwards, and pass the results to the POU editor's active
 * view for post-processing.
 */
namespace PELTELOR.ElreVia.AutoDeclare
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.POUEditor;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VarDeclObject;
    using System.Reflection;
    using System.Collections;
    using PELTELOR.ElreVia.DUTObject;

    [TypeGuid("{6E2568C1-9E75-4f9e-891B-A13CEE274F51}")]
    [SuppressMessage(
        "Major Code Smell",
        "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
        Justification = "No refactoring possible because of released interfaces")]
    public class AutoDeclareService : IAutoDeclareService5, IAutoDeclareService4, IAutoDeclareService3, IAutoDeclareService2, IAutoDeclareService
    {
        #region IAutoDeclareService Members

        /// <summary>
        /// Does nothing, whatever the value of firstCall.
        /// </summary>
        public void Initialize(bool firstCall)
        {
        }

        /// <summary>
        /// Discards the returned items and passes a null preselected variable, so no identifier is
        /// filtered by name.
        /// </summary>
        public void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType)
        {
            InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, null);
        }

        /// <summary>
        /// Forwards with a null preselected variable, so every unknown identifier in the content is
        /// offered.
        /// </summary>
        public void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType)
        {
            Invoke(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, null);
        }

        /// <summary>
        /// Same as the overload above, with an optional variable name that limits the implicit
        /// first-line loop to that one identifier.
        /// </summary>
        public void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            // calling new method to be able to return the AutoDeclare-objects
            InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
        }

        /// <summary>
        /// Only invokes the AutoDeclareDialog for the given editorview and at the given position.
        /// </summary>
        [SuppressMessage("Critical Code Smell", 
            "S3776:Cognitive Complexity of methods should not be too high",
            Justification="Will be fixed with FENVAVEL-90266")]
        private IAutoDeclare[] InvokeAndReturn(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            if (editorView == null)
            {
                throw new ArgumentNullException("editorView");
            }

            IAutoDeclarePostProcessor autoDeclarePostProcess = null;

            IAutoDeclare[] autoDeclareResults = null;
            int nSelLength = 0;
            // -1 and 0 are the values Select receives in the finally block if GetSelection throws
            // before filling them.
            long nSelPos = -1;

            IAutoDeclare autoDeclare = null;
            // Stays Cancel unless a dialog in the fallback or data-type branch is shown and
            // confirmed; the loop helpers show their own dialogs and never change it.
            DialogResult dialogresult = DialogResult.Cancel;

            try
            {
                // The selection is captured before saving and before any dialog, so the finally
                // block can put it back however the try block ends.
                editorView.GetSelection(out nSelPos, out nSelLength);
                APEnvironment.Engine.EditorManager.SaveAllEditors(true);

                IMetaObject metaObject = editorView.Editor.GetObjectToRead();
                System.Diagnostics.Debug.Assert(metaObject != null);
                IObject obj = metaObject.Object;
                System.Diagnostics.Debug.Assert(obj != null);

                IPreCompileContext pcc;
                IExprement exprement;
                // The language-model path needs both out values to be non-null. A label or jump
                // statement at the position yields a null expression, which leads to the data-type
                // branch on command calls.
                FindAutoDeclareExprement(nPosition, metaObject, out pcc, out exprement);

                if (exprement != null && pcc != null)
                {

                    #region with PreCompileContext

                    // this is the standard case of AutoDeclaring from the POU

                    string stInvokeContent = exprement.ToString();
                    bool success = false;
                    // A command call handles only declarations whose name equals the text at
                    // nPosition. An implicit call handles unknown identifiers on the expression's
                    // first line, optionally narrowed to stPreselectedVariable.
                    if (bInvokedByCommand)
                    {
                        success = InvokeOnlyForSelectedPosition(metaObject.ProjectHandle, metaObject.ObjectGuid, stInvokeContent,
                            stPreselectedType, nPosition, out autoDeclareResults);
                    }
                    else
                    {
                        success = InvokeForFirstLineOnly(metaObject.ProjectHandle, metaObject.ObjectGuid, stInvokeContent,
                            stPreselectedType, stPreselectedVariable, out autoDeclareResults);
                    }

                    // The fallback runs only for command calls. When an implicit call's loop
                    // fails, no further dialog is shown and the helper's results are returned as
                    // they are.
                    if (!success && bInvokedByCommand)
                    {
                        // if nothing has been found the old behavior is used

                        if (nLength < 0)
                        {
                            // SEMIGUI.setSelection inverts the direction if a reverse selection is demanded
                            nLength = -nLength;
                            long lPosTmp;
                            short iLenTmp;
                            // A reverse selection arrives with a negative length. With nLength -3
                            // and a short part of 10 in nPosition, nLength becomes 3 and the short
                            // part becomes 7, and then both parts are recombined.
                            PositionHelper.SplitPosition(nPosition, out lPosTmp, out iLenTmp);
                            iLenTmp = (short)((int)iLenTmp - nLength);
                            nPosition = PositionHelper.CombinePosition(lPosTmp, iLenTmp);
                        }

                        #region content from editor at position in NewBox

                        // Any exception in the fallback is swallowed here, so the selection
                        // restore and post-processing below still run with whatever results exist.
                        try
                        {
                            MySourcePosition metaSource = new MySourcePosition(metaObject.ProjectHandle, metaObject.ObjectGuid, nPosition, (short)nLength);
                            // Unlike the first lookup, this one uses the position together with
                            // its length and accepts any kind of expression.
                            exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(metaSource, WhatToFind.FW_ANY, out pcc);

                            // Without an expression the raw text at the position is read;
                            // GetContentString receives nPosition and nLength by ref and may
                            // update both.
                            string stContent = (exprement != null) ? exprement.ToString() : obj.GetContentString(ref nPosition, ref nLength, true);

                            // Empty text and an empty identifier list both end with the same
                            // information message and a null result. The finally block still
                            // restores the selection, but the post-processing after the try block
                            // is skipped.
                            if (string.IsNullOrEmpty(stContent))
                            {
                                string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
                                APEnvironment.MessageService.Information(stMessage, "NothingToAutoDeclare");
                                return null;
                            }

                            IIdentifierInfo[] identifiers = pcc.GetIdentifierInfo(metaObject.ObjectGuid, stContent);

                            if (identifiers == null || identifiers.Length == 0)
                            {
                                string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
                                APEnvironment.MessageService.Information(stMessage, "NothingToAutoDeclare");
                                return null;
                            }

                            // The owner defaults to the edited object. If the first identifier has
                            // a signature, that signature's object is preferred when it exists in
                            // the project; failing that, its message object is used when that
                            // exists; otherwise the default stays.
                            Guid owner = metaObject.ObjectGuid;

                            if (identifiers[0].Signature != null)
                            {
                                if (APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, identifiers[0].Signature.ObjectGuid))
                                {
                                    owner = identifiers[0].Signature.ObjectGuid;
                                }
                                else if (APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, identifiers[0].Signature.MessageGuid))
                                {
                                    owner = identifiers[0].Signature.MessageGuid;
                                }
                            }

                            // Only the first identifier found in the content is offered in this
                            // fallback.
                            autoDeclare = new AutoDeclare(APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid), identifiers[0], owner);
                            AutoDeclareDialog adDialog = new AutoDeclareDialog();
                            adDialog.Initialize((object)autoDeclare as AutoDeclare);
                            // The item and dialog result set here decide, after the try block,
                            // whether a one-element result array is built.
                            dialogresult = adDialog.ShowDialog(APEnvironment.FrameForm);
                        }
                        catch
                        {
                        }
                        #endregion
                    }

                    #endregion
                }
                else if (bInvokedByCommand)
                {

                    #region without PreCompileContext

                    // This case is only called when called via menu for UDTs
                    var udtObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
                    // This data-type path has no precompile context: the item starts empty and is
                    // bound only to the object stub.
                    autoDeclare = new AutoDeclare(udtObject);
                    AutoDeclareDialog adDialog = new AutoDeclareDialog();

                    // For objects whose type implements IDUTObject, the signature flags choose the
                    // scope. Constant gives global constants, Const or Read returns an empty array
                    // without any dialog, and anything else gives global. Other object types get
                    // the dialog without a scope being set here.
                    if (typeof(IDUTObject).IsAssignableFrom(udtObject.ObjectType))
                    {
                        var sig = APEnvironment.LMServiceProvider.PreCompileService.FindSignature(udtObject.ObjectGuid, out _);
                        if(sig is null)
                        {
                            // A missing signature returns an empty array rather than null; this
                            // also bypasses post-processing, while the selection is still
                            // restored.
                            return Array.Empty<IAutoDeclare>();
                        }

                        if (sig.GetFlag(SignatureFlag.Constant))
                        {
                            ((AutoDeclare)autoDeclare).Scope2 = VarDeclarationScope2.GlobalConstants;
                        }
                        else
                        {
                            if (sig.GetFlag(SignatureFlag.Const) || sig.GetFlag(SignatureFlag.Read))
                            {
                                return Array.Empty<IAutoDeclare>();
                            }

                            ((AutoDeclare)autoDeclare).Scope2 = VarDeclarationScope2.Global;
                        }
                    }

                    adDialog.Initialize((object)autoDeclare as AutoDeclare);
                    dialogresult = adDialog.ShowDialog(APEnvironment.FrameForm);
                    #endregion
                }
            }
            catch
            {
            }
            finally
            {
                // Runs on every exit from the try block, including the early returns, so the
                // selection saved at the start comes back after the save and the dialogs.
                editorView.Select(nSelPos, nSelLength);
            }

            // On the language-model path autoDeclare stays null, so the results filled in by the
            // loop helper are kept. Only the fallback and data-type dialogs replace them with a
            // single item.
            if (dialogresult == DialogResult.OK && autoDeclare != null)
            {
                autoDeclareResults = new IAutoDeclare[] { autoDeclare };
            }

            // Post-processing goes to the POU editor's interface view when that view is active,
            // otherwise to its implementation view, and only if that view implements
            // IAutoDeclarePostProcessor. Other editors get no post-processing.
            IPOUEditor2 pouEditor2 = editorView as IPOUEditor2;
            if (pouEditor2 != null)
            {
                if (pouEditor2.InterfaceActive)
                {
                    autoDeclarePostProcess = pouEditor2.InterfaceEditorView as IAutoDeclarePostProcessor;
                }
                else
                {
                    autoDeclarePostProcess = pouEditor2.ImplementationEditorView as IAutoDeclarePostProcessor;
                }
            }

            if (autoDeclarePostProcess != null)
            {
                // Receives null when nothing was declared, together with the selection position
                // captured before the dialogs.
                autoDeclarePostProcess.PostProcess(autoDeclareResults, nSelPos);
            }

            return autoDeclareResults;
        }

        /// <summary>
        /// Looks up the expression at a zero-length position, first as a short declaration and then
        /// as call arguments. The precompile context comes from whichever lookup ran last.
        /// </summary>
        private static void FindAutoDeclareExprement(long nPosition, IMetaObject metaObject, out IPreCompileContext pcc, out IExprement exprement)
        {
            exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(new MySourcePosition(metaObject.ProjectHandle, metaObject.ObjectGuid, nPosition, 0), WhatToFind.FW_DECLARATION_SHORT, out pcc);
            if (exprement == null)
            {
                exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(new MySourcePosition(metaObject.ProjectHandle, metaObject.ObjectGuid, nPosition, 0), WhatToFind.FW_ARGUMENTS, out pcc);
            }

            // Labels and jump statements are never offered for declaration, so such results are
            // cleared. pcc keeps its value, but every caller requires both values to be non-null.
            if (exprement is ILabelStatement)
            {
                exprement = null;
            }

            if (exprement is IJumpStatement)
            {
                exprement = null;
            }
        }

        /// <summary>
        /// Repeatedly offers the first identifier not yet handled whose position lies on the first
        /// line of stContent, one dialog per pass, and re-parses the content after each confirmed
        /// dialog. Returns false when no unknown identifiers are found, when the provider yields no
        /// item, or on any exception. Otherwise returns true, with adResults null if nothing was
        /// confirmed.
        /// </summary>
        private bool InvokeForFirstLineOnly(int nProjectHandle, Guid objectGuid, string stContent, string stPreselectedType, string stPreselectedVariable, out IAutoDeclare[] adResults)
        {
            try
            {
                // The first line ends at the first NewLine, or at the end of the text when there
                // is none. For "x := y;" followed by a newline and another line, the limit is 7,
                // so positions up to and including offset 7 qualify.
                int nPosFirstLineEnd = stContent.IndexOf(Environment.NewLine, StringComparison.Ordinal);
                if (nPosFirstLineEnd < 0)
                {
                    nPosFirstLineEnd = stContent.Length;
                }

                adResults = null;
                LList<IAutoDeclare> autoDeclarations = null;
                IAutoDeclareInformationProvider autoDeclareInformationProvider;
                IPreCompileContext pcc;
                string fileName, plcId;

                // Search for all declaration informations
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                // The context, file name and PLC id come back from this call and are reused to
                // re-parse after each confirmed dialog. When the provider is present, it builds
                // the items in place of the local factory.
                IDeclarationInfo[] declarationInfos = Common.GetDeclarationInfos(nProjectHandle, objectGuid, stContent, out autoDeclareInformationProvider, out pcc, out fileName, out plcId);
                if (declarationInfos == null || declarationInfos.Length == 0)
                {
                    return false;
                }

                // Holds the names already handled, keyed by declaration name with the default
                // case-sensitive comparison; a missing key reads as null.
                Hashtable processedVariables = new Hashtable();
                while (declarationInfos != null && declarationInfos.Length != 0)
                {
                    // Stays true unless this pass finds an unhandled first-line declaration; a
                    // true value at the end of the pass stops the while loop.
                    bool newPassRequired = true;

                    foreach (IDeclarationInfo declaration in declarationInfos)
                    {
                        // With a preselected variable, every other name is marked handled, so only
                        // the case-insensitively matching name is offered.
                        if (stPreselectedVariable != null && !string.Equals(declaration.Name, stPreselectedVariable, StringComparison.OrdinalIgnoreCase))
                        {
                            processedVariables[declaration.Name] = declaration;
                            continue;
                        }

                        if (processedVariables[declaration.Name] == null)
                        {
                            IDeclarationInfo4 declaration4 = declaration as IDeclarationInfo4;
                            // Declarations without a position are always eligible; declarations
                            // with a position qualify only if it lies on the first line.
                            if (declaration4?.Position == null || declaration4.Position.PositionOffset <= nPosFirstLineEnd)
                            {
                                newPassRequired = false;
                                IAutoDeclare2 autoDeclareItem;

                                if (autoDeclareInformationProvider != null)
                                {
                                    autoDeclareItem = autoDeclareInformationProvider.GetAutoDeclareInformation(declaration, stPreselectedType);
                                    // A provider that returns no item ends the whole call with
                                    // false and null results, even if earlier dialogs in this call
                                    // were confirmed.
                                    if (autoDeclareItem is null)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    autoDeclareItem = CreateAutoDeclareItem(stPreselectedType, declaration, pcc, mos);
                                }

                                AutoDeclareDialog adDialog = new AutoDeclareDialog();
                                adDialog.Initialize(autoDeclareItem);

                                // OK re-parses the content so later passes see the remaining
                                // unknown identifiers. Cancel keeps the flag true, so the outer
                                // loop stops after this pass with the items confirmed so far.
                                if (adDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                                {
                                    declarationInfos = pcc.ParseForUnknownIdentifiers(stContent, fileName, plcId);
                                    if (autoDeclarations is null)
                                    {
                                        autoDeclarations = new LList<IAutoDeclare>();
                                    }
                                    autoDeclarations.Add(autoDeclareItem);
                                }
                                else
                                {
                                    newPassRequired = true;
                                }
                                // The name is marked handled and the scan is left, so the next
                                // pass restarts over the fresh list; each pass shows exactly one
                                // dialog.
                                processedVariables[declaration.Name] = declaration;
                                break;
                            }
                        }
                    }

                    if (newPassRequired == true)
                    {
                        break;
                    }
                }

                if (autoDeclarations != null)
                {
                    adResults = autoDeclarations.ToArray();
                }

                return true;

            }
            catch
            {
                adResults = null;
                return false;
            }
        }

        /// <summary>
        /// Works like InvokeForFirstLineOnly but without the first-line limit: each unknown
        /// identifier in stContent is offered in turn until one dialog is cancelled or no unhandled
        /// name is left.
        /// </summary>
        private bool InvokeForCompleteContent(int nProjectHandle, Guid objectGuid, string stContent, string stPreselectedType, string stPreselectedVariable, out IAutoDeclare[] adResults)
        {
            try
            {
                adResults = null;
                LList<IAutoDeclare> autoDeclarations = null;
                IAutoDeclareInformationProvider autoDeclareInformationProvider;
                IPreCompileContext pcc;
                string fileName, plcId;

                // search for all declaration informations
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                IDeclarationInfo[] declarationInfos = Common.GetDeclarationInfos(nProjectHandle, objectGuid, stContent, out autoDeclareInformationProvider, out pcc, out fileName, out plcId);
                if (declarationInfos == null || declarationInfos.Length == 0)
                {
                    return false;
                }

                Hashtable processedVariables = new Hashtable();

                while (declarationInfos != null && declarationInfos.Length != 0)
                {
                    bool newPassRequired = true;

                    foreach (IDeclarationInfo declaration in declarationInfos)
                    {
                        if (stPreselectedVariable != null && !string.Equals(declaration.Name, stPreselectedVariable, StringComparison.OrdinalIgnoreCase))
                        {
                            processedVariables[declaration.Name] = declaration;
                            // Names that do not match are marked handled, so later passes over a
                            // re-parsed list skip them as well.
                            continue;
                        }

                        // Each pass offers the first name not yet handled; after OK the list is
                        // rebuilt from a new parse and the scan starts from its beginning.
                        if (processedVariables[declaration.Name] == null)
                        {
                            newPassRequired = false;
                            IAutoDeclare2 autoDeclareItem;

                            if (autoDeclareInformationProvider != null)
                            {
                                autoDeclareItem = autoDeclareInformationProvider.GetAutoDeclareInformation(declaration, stPreselectedType);
                                if (autoDeclareItem is null)
                                {
                                    // Returning false here leaves adResults null, so items
                                    // confirmed earlier in this call are not returned.
                                    return false;
                                }
                            }
                            else
                            {
                                autoDeclareItem = CreateAutoDeclareItem(stPreselectedType, declaration, pcc, mos);
                            }

                            AutoDeclareDialog adDialog = new AutoDeclareDialog();
                            adDialog.Initialize(autoDeclareItem);

                            if (adDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                            {
                                declarationInfos = pcc.ParseForUnknownIdentifiers(stContent, fileName, plcId);
                                if (autoDeclarations is null)
                                {
                                    autoDeclarations = new LList<IAutoDeclare>();
                                }
                                autoDeclarations.Add(autoDeclareItem);
                            }
                            else
                            {
                                // Cancel ends the whole sequence, and the method still returns
                                // true with the items confirmed before it.
                                newPassRequired = true;
                            }
                            processedVariables[declaration.Name] = declaration;
                            break;
                        }
                    }

                    if (newPassRequired == true)
                    {
                        break;
                    }
                }

                if (autoDeclarations != null)
                {
                    adResults = autoDeclarations.ToArray();
                }

                return true;

            }
            catch
            {
                adResults = null;
                return false;
            }
        }

        /// <summary>
        /// Shows dialogs in a single pass over the unknown identifiers without re-parsing. With a
        /// provider, every declaration is offered. Without one, only declarations whose name equals
        /// the text at nPosition, compared case-sensitively, are offered.
        /// </summary>
        private bool InvokeOnlyForSelectedPosition(int nProjectHandle, Guid objectGuid, string stContent, string stPreselectedType, long nPosition, out IAutoDeclare[] adResults)
        {
            try
            {
                // Starts as an empty array, so a pass that ends without confirmed items returns
                // true with an empty array; the catch returns null instead.
                adResults = new IAutoDeclare[0];
                LList<IAutoDeclare> autoDeclarations = null;
                IAutoDeclareInformationProvider autoDeclareInformationProvider;
                IPreCompileContext pcc;
                string fileName, plcId;

                // search for all declaration informations
                IDeclarationInfo[] declarationInfos = Common.GetDeclarationInfos(nProjectHandle, objectGuid, stContent, out autoDeclareInformationProvider, out pcc, out fileName, out plcId);
                if (declarationInfos == null || declarationInfos.Length == 0)
                {
                    return false;
                }

                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

                var mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                int nLength = 0;
                // Reads the text at the caret, which a declaration must match exactly when no
                // provider is present.
                string stPosContent = mo.Object.GetContentString(ref nPosition, ref nLength, true);

                foreach (IDeclarationInfo declaration in declarationInfos)
                {
                    IAutoDeclare2 autoDeclareItem = null;

                    if (autoDeclareInformationProvider != null)
                    {
                        autoDeclareItem = autoDeclareInformationProvider.GetAutoDeclareInformation(declaration, stPreselectedType);
                        if (autoDeclareItem is null)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (declaration.Name != stPosContent)
                        {
                            continue;
                        }
                        // The caret position is passed so that a declaration carrying no position
                        // of its own is placed there.
                        autoDeclareItem = CreateAutoDeclareItem(stPreselectedType, declaration, pcc, mos, nPosition);
                    }

                    AutoDeclareDialog adDialog = new AutoDeclareDialog();
                    adDialog.Initialize(autoDeclareItem);

                    if (adDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        if (autoDeclarations is null)
                        {
                            autoDeclarations = new LList<IAutoDeclare>();
                        }
                        autoDeclarations.Add(autoDeclareItem);
                        // OK moves on to the next declaration. Cancel stops the pass, and the
                        // method still returns true with the items confirmed before it.
                        continue;
                    }
                    break;
                }

                if (autoDeclarations != null)
                {
                    adResults = autoDeclarations.ToArray();
                }

                return true;
            }
            catch
            {
                adResults = null;
                return false;
            }
        }

        /// <summary>
        /// Builds an item for the identifier at lPosition without showing a dialog, for callers
        /// outside this class. If an expression is found at that position, its text replaces
        /// stContent. With a provider, the first non-null item is returned; without one, the last
        /// declaration whose name equals the text at lPosition wins. Returns null when nothing
        /// matches.
        /// </summary>
        internal static IAutoDeclare2 CreateAutoDeclareItem(string stContent, string stPreselectedType, IMetaObjectStub mos, long lPosition)
        {
            IAutoDeclare2 autoDeclareItem = null;
            IAutoDeclareInformationProvider autoDeclareInformationProvider;
            IPreCompileContext pcc;
            string fileName, plcId;

            var mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            FindAutoDeclareExprement(lPosition, mo, out pcc, out var exprement);
            if (exprement != null)
            {
                stContent = exprement.ToString();
            }

            int nLength = 0;
            // Holds the text at lPosition, compared exactly with declaration names when no
            // provider is present.
            string stPosContent = mo.Object.GetContentString(ref lPosition, ref nLength, true);

            IDeclarationInfo[] declarationInfos = Common.GetDeclarationInfos(mos.ProjectHandle, mos.ObjectGuid, stContent, out autoDeclareInformationProvider, out pcc, out fileName, out plcId);
            foreach (IDeclarationInfo declaration in declarationInfos)
            {
                if (autoDeclareInformationProvider != null)
                {
                    autoDeclareItem = autoDeclareInformationProvider.GetAutoDeclareInformation(declaration, stPreselectedType);
                    if (autoDeclareItem is null)
                    {
                        continue;
                    }
                }
                else
                {
                    if (declaration.Name != stPosContent)
                    {
                        continue;
                    }
                    autoDeclareItem = CreateAutoDeclareItem(stPreselectedType, declaration, pcc, mos, lPosition);
                    continue;
                }

                break;
            }

            return autoDeclareItem;
        }

        #endregion

        /// <summary>
        /// Builds an AutoDeclare from one declaration without consulting any provider; the default
        /// lPosition of -1 means that no caret position is given.
        /// </summary>
        private static IAutoDeclare2 CreateAutoDeclareItem(string stPreselectedType, IDeclarationInfo declaration, IPreCompileContext pcc, IMetaObjectStub mos, long lPosition = -1)
        {
            // A preselected type wins. Without one, an owner-defined derived type from a
            // declaration that has a namespace is qualified; for example, namespace Lib and type
            // MyStruct give Lib.MyStruct. In every other case the type passed in is kept as it is,
            // including null or empty.
            string declarationType = stPreselectedType;

            if (string.IsNullOrEmpty(stPreselectedType))
            {
                if (declaration.DerivedType != null && declaration.DerivedType.Class == TypeClass.T_OWNER_DEFINED && declaration is IDeclarationInfo2)
                {
                    string strNamespace = ((IDeclarationInfo2)declaration).Namespace;
                    if (!string.IsNullOrEmpty(strNamespace))
                    {
                        declarationType = strNamespace + "." + declaration.DerivedType?.ToString();
                    }
                }
            }

            ISourcePosition declarationPosition = null;

            // A declaration implementing IDeclarationInfo4 supplies its own position, and that is
            // used even when it is null. Otherwise lPosition becomes a zero-length position unless
            // it is -1, in which case no position is set.
            if (declaration is IDeclarationInfo4 declaration4)
            {
                declarationPosition = declaration4.Position;
            }
            else if (lPosition != -1)
            {
                declarationPosition = new MySourcePosition(mos.ProjectHandle, mos.ObjectGuid, lPosition, 0);
            }
            return new AutoDeclare(pcc, mos, declaration, declarationType, declarationPosition);
        }

        #region IAutoDeclareService2 Members


        public void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            InvokeAndReturn(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
        }

        /// <summary>
        /// Runs the complete-content loop. On failure, only command calls show the information
        /// message, and the returned array is null; implicit calls fail silently.
        /// </summary>
        private IAutoDeclare[] InvokeAndReturn(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            if (!InvokeForCompleteContent(nProjectHandle, objectGuid, stContent, stPreselectedType, stPreselectedVariable,
                out IAutoDeclare[] autoDeclareResults))
            {
                if (bInvokedByCommand)
                {
                    string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
                    APEnvironment.MessageService.Information(stMessage, "NothingToAutoDeclare");
                }
            }
            return autoDeclareResults;
        }

        #endregion

        #region IAutoDeclareService3 Members

        /// <summary>
        /// Shows the dialog for an item not tied to any parsed identifier, prefilled with the given
        /// type and name, and returns the item only when it is confirmed. Editors are not saved and
        /// no post-processing runs. Exceptions are swallowed, and the selection is restored in
        /// every case.
        /// </summary>
        public IAutoDeclare Invoke(IEditorView editorView, string stPreselectedType, string stPreselectedVariable)
        {
            if (editorView == null)
            {
                throw new ArgumentNullException("editorView");
            }

            int nSelLength = 0;
            long nSelPos = -1;
            AutoDeclare autoDeclare = null;
            DialogResult dialogresult = DialogResult.Cancel;

            try
            {
                IMetaObject metaObject = editorView.Editor.GetObjectToRead();
                System.Diagnostics.Debug.Assert(metaObject != null);

                editorView.GetSelection(out nSelPos, out nSelLength);

                autoDeclare = new AutoDeclare(APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid));

                autoDeclare.Type = stPreselectedType;
                autoDeclare.Name = stPreselectedVariable;

                AutoDeclareDialog adDialog = new AutoDeclareDialog();
                adDialog.Initialize(autoDeclare);
                dialogresult = adDialog.ShowDialog(APEnvironment.FrameForm);
            }
            catch
            {
            }
            finally
            {
                editorView.Select(nSelPos, nSelLength);
            }

            if (dialogresult == DialogResult.OK)
            {
                return autoDeclare;
            }
            return null;
        }

        #endregion

        #region IAutoDeclareService4 Members

        /// <summary>
        /// Same flow as the void editor overload with a preselected variable, except that the
        /// confirmed items are returned to the caller.
        /// </summary>
        public IAutoDeclare[] Invoke2(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            return InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
        }

        /// <summary>
        /// Same flow as the void content overload, except that the confirmed items are returned;
        /// the result is null when the loop fails.
        /// </summary>
        public IAutoDeclare[] Invoke2(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            return InvokeAndReturn(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
        }

        #endregion

        #region IAutoDeclareService5 Members

        /// <summary>
        /// Shows the dialog for an empty item of the given object with ApplyOnOkButton switched
        /// off. On OK it returns the entries wrapped in a VarDeclaration; on Cancel it returns
        /// null. A blank title keeps the dialog's own title, and a null parent falls back to the
        /// main frame.
        /// </summary>
        public IVarDeclaration InvokeDryRun(int nProjectHandle, Guid objectGuid, IWin32Window parent, string stAlternativeTitle)
        {
            AutoDeclare autoDeclare = new AutoDeclare(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid));
            // The using block disposes the dialog once it is closed, on both the OK and the Cancel
            // path.
            using (AutoDeclareDialog adDialog = new AutoDeclareDialog())
            {
                adDialog.Initialize(autoDeclare);
                if(!string.IsNullOrWhiteSpace(stAlternativeTitle))
                {
                    adDialog.Text = stAlternativeTitle.Trim();
                }
                adDialog.ApplyOnOkButton = false;
                if (adDialog.ShowDialog(parent ?? APEnvironment.FrameForm) == DialogResult.OK)
                {
                    return new VarDeclaration(autoDeclare);
                }
            }
            return null;
        }
        #endregion
    }
}
