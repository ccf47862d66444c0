/*
 * Rewrites objects during a paste in a structured view so that they fit the kind of object they
 * land in. The single instance made by CheckInstance subscribes to the object manager's paste
 * interception event. On each paste, the handler finds the nearest non-folder target and walks the
 * pasted objects. Property accessors and methods become their interface forms when pasted into an
 * interface, after the user confirms that implementations are lost. Interface accessors and
 * abstract or interface methods become implementable objects when pasted into POUs or GVLs, using
 * an implementation factory chosen once per paste. Cancelling a prompt or dialog, or any
 * exception, empties the paste list.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.POUObject
{
    #region Helper classes

    internal class CopyPasteHelper
    {
        /// <summary>
        /// Holds the one instance that CheckInstance creates, which keeps its event subscription in
        /// use.
        /// </summary>
        private static CopyPasteHelper _instance;

        /// <summary>
        /// Each constructed instance adds its own handler. If the object manager does not implement
        /// ISVInterceptionProvider, nothing is subscribed and the instance has no effect.
        /// </summary>
        public CopyPasteHelper()
        {
            ISVInterceptionProvider ip = APEnvironment.ObjectMgr as ISVInterceptionProvider;
            if (null != ip)
                ip.SVNodesPastingInterception += new SVNodesPastingInterceptionHandler(OnSVNodesPastingInterception);
        }

        /// <summary>
        /// Climbs from the given node past folder nodes to the first non-folder node and returns
        /// its meta object stub. Returns null when the node is unknown or only folders lie above
        /// it.
        /// </summary>
        IMetaObjectStub GetTargetObject(IStructuredView sview, int nProjectHandle, Guid SelectedNodeGuid)
        {
            IMetaObjectStub ret = null;
            ISVNode parent = sview.GetNode(SelectedNodeGuid);
            while (null != parent && parent.IsFolder)
                parent = parent.Parent;

            if (parent != null)
                ret = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parent.ObjectGuid);

            return ret;
        }

        /// <summary>
        /// A pasted object counts as root when it has no parent node, or when every pasted ancestor
        /// is a folder and the chain leaves the pasted set. Example: an accessor inside a pasted
        /// folder whose parent was not pasted is root; an accessor under a pasted property is not.
        /// </summary>
        bool IsRootObject(IPastedObject pastedobject, Hashtable objects)
        {
            if (pastedobject.ParentSVNodeGuid == Guid.Empty)
                return true;
            do
            {
                // get the parent pasted object
                pastedobject = objects[pastedobject.ParentSVNodeGuid] as IPastedObject;
                // ignore folders
            } while (null != pastedobject && pastedobject.Object is IFolderObject);

            if (null == pastedobject || pastedobject.Object is IFolderObject)
                return true;

            return false;
        }

        /// <summary>
        /// The walk starts at the object itself and runs to the top of the pasted chain.
        /// firstNotFolder is overwritten at each non-folder, so it ends as the outermost
        /// non-folder. Example: accessor, then property, then interface gives the interface, so the
        /// result is true.
        /// </summary>
        bool IsNestedObjectBelowInterface(IPastedObject pastedObject, Hashtable htGuidToObject)
        {
            if (null == pastedObject)
                return false;

            IPastedObject firstNotFolder = null;
            do
            {
                if (!(pastedObject.Object is IFolderObject))
                    firstNotFolder = pastedObject;
                pastedObject = htGuidToObject[pastedObject.ParentSVNodeGuid] as IPastedObject;
            } while (null != pastedObject);

            if (firstNotFolder?.Object is IInterfaceObject)
                return true;

            return false;
        }

        private void OnSVNodesPastingInterception(object sender, SVNodesPastingEventArgs e)
        {
            try
            {
                // These are shared across the loop, so the confirmation prompt is shown at most
                // once and the language dialog at most once per paste.
                bool bAskForImpls = true;
                IImplementationObjectFactory implFactory = null;
                IStructuredView sview = sender as IStructuredView;

                // A paste without a selected node, or one not raised by a structured view, is left
                // unchanged.
                if (e.SelectedNodeGuid != Guid.Empty && null != sview)
                {
                    IMetaObjectStub targetMobj = GetTargetObject(sview, e.ProjectHandle, e.SelectedNodeGuid);
                    if (null != targetMobj)
                    {
                        // prüfen, ob und was eingefügt wurde
                        bool bTargetIsInterface = typeof(IInterfaceObject).IsAssignableFrom(targetMobj.ObjectType);
                        bool bTargetIsProperty = typeof(IPropertyObject).IsAssignableFrom(targetMobj.ObjectType);
                        bool bTargetIsPOU = typeof(IPOUObject).IsAssignableFrom(targetMobj.ObjectType);
                        bool bTargetIsGVL = typeof(IGVLObject).IsAssignableFrom(targetMobj.ObjectType);

                        // concerns only interface(action), POU, GVL etc.
                        if (!(bTargetIsInterface || bTargetIsProperty || bTargetIsPOU || bTargetIsGVL))
                            return;

                        // since we do not paste property objects below another Property
                        if (bTargetIsProperty)
                        {
                            // For a property target, the flags are recomputed from the property's
                            // owner, while bTargetIsProperty stays true. The branches below can
                            // then ask what owns the property.
                            IMetaObjectStub parentobject = GetTargetObject(sview, e.ProjectHandle, targetMobj.ParentObjectGuid);
                            if (null != parentobject)
                            {
                                bTargetIsInterface = typeof(IInterfaceObject).IsAssignableFrom(parentobject.ObjectType);
                                bTargetIsPOU = typeof(IPOUObject).IsAssignableFrom(parentobject.ObjectType);
                                bTargetIsGVL = typeof(IGVLObject).IsAssignableFrom(parentobject.ObjectType);
                            }
                        }

                        // determine object types of the pasted objects
                        // we need this to determine nested property accessors later on
                        Hashtable htGuidToObject = new Hashtable();
                        // Maps object guid to pasted object so ancestor walks can follow
                        // ParentSVNodeGuid. If guids repeat, the last entry wins.
                        foreach (IPastedObject pastedObj in e.ObjectsToPaste)
                            htGuidToObject[pastedObj.ObjectGuid] = pastedObj;

                        // here we handle pasting property accessors at the correct position, i.e. in a property or an interface etc.
                        foreach (IPastedObject pastedObj in e.ObjectsToPaste)
                        {
                            if (TypeGuidAttribute.FromObject(pastedObj.Object).Guid == APEnvironment.PropertyAccessorObjectTypeGuid)
                            {
                                // A normal accessor is converted in two cases: it is pasted as
                                // root into a property owned by an interface, or it is pasted
                                // nested (for example inside a pasted property) into an interface.
                                // All other accessors are kept as they are.
                                bool bPastedObjIsRoot = IsRootObject(pastedObj, htGuidToObject);
                                if (bTargetIsProperty)
                                {
                                    if (!bPastedObjIsRoot)
                                        continue;
                                    else if (!bTargetIsInterface)
                                        continue;
                                }
                                else if (!bTargetIsInterface || bPastedObjIsRoot)
                                    continue;

                                // Declining the prompt clears the whole paste and returns, so no
                                // object is pasted.
                                if (bAskForImpls)
                                {
                                    if (APEnvironment.MessageService.Prompt(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Prompt_ImplementionsWillBeLost"), PromptChoice.YesNo, PromptResult.Yes, "Prompt_ImplementionsWillBeLost") == PromptResult.Yes)
                                        bAskForImpls = false;
                                    else
                                    {
                                        e.ObjectsToPaste.Clear();
                                        return;
                                    }
                                }
                                // Only the getter or setter kind carries over to the new interface
                                // accessor. Its body and declarations are dropped, which is what
                                // the prompt warns about.
                                bool bIsGetter = ((IPropertyAccessorObject)pastedObj.Object).IsGetAccessor;
                                pastedObj.Object = APEnvironment.CreateInterfacePropertyAccessorObject();
                                ((IInterfacePropertyAccessorObject)pastedObj.Object).IsGetAccessor = bIsGetter;
                            }
                            else if (TypeGuidAttribute.FromObject(pastedObj.Object).Guid == APEnvironment.InterfacePropertyAccessorObjectTypeGuid)
                            {
                                // This is the reverse conversion. An interface accessor that ends
                                // up under a POU or GVL becomes a normal accessor that can hold an
                                // implementation.
                                if (PastedObjectNeedsSpecialAccessorHandling(pastedObj, htGuidToObject, (bTargetIsPOU || bTargetIsGVL), bTargetIsProperty))
                                {
                                    if (null == implFactory)
                                    {
                                        // Cancelling, or a dialog that returns no factory, empties
                                        // the paste. Otherwise the factory is kept for every later
                                        // conversion in this paste.
                                        SelectImplementationLanguageDialog dlg = new SelectImplementationLanguageDialog(true);
                                        if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm) && null != dlg.Factory)
                                            implFactory = dlg.Factory;
                                        else
                                        {
                                            e.ObjectsToPaste.Clear();
                                            return;
                                        }
                                    }
                                    bool bIsGetter = ((IInterfacePropertyAccessorObject)pastedObj.Object).IsGetAccessor;
                                    IPropertyAccessorObject pao = APEnvironment.CreatePropertyAccessorObject();
                                    pao.IsGetAccessor = bIsGetter;
                                    // The new accessor gets a fresh implementation from the chosen
                                    // factory and an empty VAR block as its declaration.
                                    pao.Implementation = implFactory.Create();
                                    (pao.Interface as ITextVarDeclObject).TextDocument.Text = "VAR\r\nEND_VAR\r\n";

                                    pastedObj.Object = pao;
                                }
                            }
                            else if (TypeGuidAttribute.FromObject(pastedObj.Object).Guid == APEnvironment.POUMethodObjectTypeGuid)
                            {
                                // Methods are converted only when the target is an interface and
                                // not a property. Root status is not checked here, so nested
                                // methods convert too.
                                if (!bTargetIsProperty)
                                    if (bTargetIsInterface)
                                    {
                                        if (bAskForImpls)
                                        {
                                            if (APEnvironment.MessageService.Prompt(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Prompt_ImplementionsWillBeLost"), PromptChoice.YesNo, PromptResult.Yes, "Prompt_ImplementionsWillBeLost") == PromptResult.Yes)
                                                bAskForImpls = false;
                                            else
                                            {
                                                e.ObjectsToPaste.Clear();
                                                return;
                                            }
                                        }
                                        // Only the declaration text is copied into the new
                                        // interface method. The implementation is lost, which the
                                        // shared prompt covers.
                                        IInterfaceMethodObject imo = APEnvironment.CreateInterfaceMethodObject();
                                        (imo.Interface as ITextVarDeclObject).TextDocument.Text = ((pastedObj.Object as IPOUMethodObject).Interface as ITextVarDeclObject).TextDocument.Text;
                                        pastedObj.Object = imo;
                                    }
                            }
                            else
                            {
                                // Abstract POU methods and interface methods pasted as root into a
                                // POU, and not into a property, become concrete methods with an
                                // implementation.
                                ITextVarDeclObject methodInterface = null;
                                bool bExplicitAbstractKeyword = false;
                                if (IsAbstractMethod(pastedObj.Object, out methodInterface, out bExplicitAbstractKeyword) &&
                                    (IsRootObject(pastedObj, htGuidToObject) && !bTargetIsProperty) &&
                                    bTargetIsPOU)
                                {
                                    if (null == implFactory)
                                    {
                                        SelectImplementationLanguageDialog dlg = new SelectImplementationLanguageDialog(true);
                                        if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm) && null != dlg.Factory)
                                            implFactory = dlg.Factory;
                                        else
                                        {
                                            e.ObjectsToPaste.Clear();
                                            return;
                                        }
                                    }
                                    IPOUMethodObject imo = APEnvironment.CreatePOUMethodObject();
                                    string sText = methodInterface.TextDocument.Text;

                                    // Only abstract POU methods carry the ABSTRACT keyword. Each
                                    // ABSTRACT operator token is removed from the text by its
                                    // source offset and length.
                                    if (bExplicitAbstractKeyword)
                                    {
                                        // remove "ABSTRACT"
                                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(sText, true, true, true, true);
                                        IToken token = null;
                                        for (TokenType tt = scanner.GetNext(out token); TokenType.EndOfFile != tt; tt = scanner.GetNext(out token))
                                        {
                                            if (TokenType.Operator == tt)
                                            {
                                                Operator op = scanner.GetOperator(token);
                                                if (Operator.Abstract == op)
                                                {
                                                    LStringBuilder sb = new LStringBuilder();
                                                    sb.Append(sText);
                                                    sb.Remove((int)token.SourceOffset, token.Length);
                                                    sText = sb.ToString();
                                                }
                                            }
                                        }
                                    }
                                    (imo.Interface as ITextVarDeclObject).TextDocument.Text = sText;
                                    // The implementation comes from the factory chosen once for
                                    // this paste.
                                    imo.Implementation = implFactory.Create();

                                    pastedObj.Object = imo;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during conversion reports the message and empties the paste, so no
                // partly converted objects are inserted.
                APEnvironment.MessageService.Error(ex.Message, "PasteError", ex);
                e.ObjectsToPaste.Clear();
            }
        }

        /// <summary>
        /// There are two true cases. The first is a root accessor pasted into a property owned by a
        /// POU or GVL. The second is a nested accessor pasted into a POU or GVL whose outermost
        /// pasted non-folder is not an interface. Example: accessor, then property, then function
        /// block, pasted into a POU, gives true.
        /// </summary>
        bool PastedObjectNeedsSpecialAccessorHandling(IPastedObject pastedObject, Hashtable htGuidToObject, bool targetIsPOUOrGVL, bool targetIsProperty)
        {
            bool bIsRootObject = IsRootObject(pastedObject, htGuidToObject);

            if (targetIsProperty && targetIsPOUOrGVL && bIsRootObject)
                return true;

            if (targetIsPOUOrGVL && !bIsRootObject && !IsNestedObjectBelowInterface(pastedObject, htGuidToObject))
                return true;

            return false;
        }

        /// <summary>
        /// Returns true only for interface methods and abstract POU methods whose declaration is
        /// text-based, and hands back that declaration. The explicit flag is set only for abstract
        /// POU methods, so the caller strips ABSTRACT only for them.
        /// </summary>
        bool IsAbstractMethod(IObject pastedObject, out ITextVarDeclObject methodInterface, out bool bExplicitAbstractKeyword)
        {
            methodInterface = null;
            bExplicitAbstractKeyword = false;
            System.Guid t = TypeGuidAttribute.FromObject(pastedObject).Guid;
            if (APEnvironment.InterfaceMethodObjectTypeGuid == t)
            {
                IInterfaceMethodObject imo = pastedObject as IInterfaceMethodObject;
                methodInterface = imo?.Interface as ITextVarDeclObject;
            }
            else if (APEnvironment.AbstractPOUMethodObjectTypeGuid == t)
            {
                IPOUMethodObject imo = pastedObject as IPOUMethodObject;
                methodInterface = imo?.Interface as ITextVarDeclObject;
                bExplicitAbstractKeyword = true;
            }

            return null != methodInterface;
        }

        /// <summary>
        /// The first call creates the instance, which subscribes the handler. Later calls do
        /// nothing.
        /// </summary>
        public static void CheckInstance()
        {
            if (null == _instance)
                _instance = new CopyPasteHelper();
        }
    }

    #endregion
}
