/*
 * Walks every visual object in the primary project and converts its elements' text-change entries
 * between plain variable names and text list enumeration info. The conversion adds a text list
 * enumeration, removes one, or renames one. UpdateVisus first tests a read-only copy of each
 * object with bCheckOnly set. Only if something would change does it fetch a modifiable copy,
 * apply the same update and store the result. UpdateVisualObject picks element type nodes marked
 * with one of three text-change attributes and passes their first child to the update routine that
 * matches the conversion type.
 */
namespace PELTELOR.ElreVia.VisualObject.TextListSupport
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using System;

    internal static class TextListEnumerationHelper
    {
        
        /// <summary>
        /// stTextListEnumerationName is used only for Rename, where it is the old enumeration type
        /// name. A primary project must be open.
        /// </summary>
        internal static void UpdateVisus(TextlistUpdateType conversionType, string stTextListEnumerationName)
        {
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
                // Objects are filtered by their stub type first, so non-visual objects are never
                // loaded.
                if (typeof(IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                    if (objectToRead != null)
                    {
                        IVisualObject visualObject = objectToRead.Object as IVisualObject;
                        // The check pass on the read copy decides whether the object is opened for
                        // modification at all. This avoids changing objects that need no update.
                        if (visualObject != null && TextListEnumerationHelper.UpdateVisualObject(visualObject, conversionType, stTextListEnumerationName, true))
                        {
                            IMetaObject objectToModify = APEnvironment.ObjectMgr.GetObjectToModify(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                            if (objectToModify != null)
                            {
                                IVisualObject visualObject2 = objectToModify.Object as IVisualObject;
                                if (visualObject2 != null)
                                {
                                    // The second call runs the same update with bCheckOnly false
                                    // on the modifiable copy, which is the copy actually changed.
                                    TextListEnumerationHelper.UpdateVisualObject(visualObject2, conversionType, stTextListEnumerationName, false);
                                }
                            }
                            // Stores the modified copy back through the object manager.
                            APEnvironment.ObjectMgr.SetObject(objectToModify, true, null);
                        }
                    }
                }
            }
        }    

        /// <summary>
        /// Returns true if any qualifying entry would change in check mode, or did change
        /// otherwise. If the object's application has no precompile context, it returns false and
        /// touches nothing.
        /// </summary>
        private static bool UpdateVisualObject(IVisualObject vo, TextlistUpdateType conversionType, string stTextListEnumerationName, bool bCheckOnly)
        {
            bool retVal = false;
            IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(vo.ApplicationGuid);
            if (precompileContext != null)
            {
                FlatVisualElementWrapper flatVE = new FlatVisualElementWrapper();
                flatVE.Initialize(vo.VisualElemList);

                foreach (VisualElem.IVisualElem element in flatVE)
                {
                    foreach (VisualElem.ITypeNode node in element.DescriptionTree.TypeNodes)
                    {
                        if (node.Attributes.HasAttribute("VisuElemsVisuFbElemSimpleTextChanges") ||
                            node.Attributes.HasAttribute("ComboBoxIntegerAnalyzeNumVar") ||
                            node.Attributes.HasAttribute("VisuElemsWinControlsVisuFbElemTextFieldTextChanges"))
                        {
                            // The first child of the marked node holds the entries that the update
                            // routines scan one by one.
                            VisualElem.ITypeNode data = node.GetChild(0);
                            // Results are ORed, so a single qualifying entry anywhere makes the
                            // object count as changed. A Rename with a null or empty name matches
                            // no branch and changes nothing.
                            if (conversionType == TextlistUpdateType.AddTextList)
                            {
                                retVal |= AddTextListUpdate(((IObject)vo).MetaObject.ObjectGuid, bCheckOnly, precompileContext, data);
                            }
                            else if(conversionType == TextlistUpdateType.RemoveTextList)
                            {
                                retVal |= RemoveTextListUpdate(bCheckOnly, precompileContext, data);
                            }
                            else if (conversionType == TextlistUpdateType.Rename && !string.IsNullOrEmpty(stTextListEnumerationName))
                            {
                                retVal |= RenameUpdate(((IObject)vo).MetaObject.ObjectGuid,stTextListEnumerationName, bCheckOnly, precompileContext, data);
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Rebuilds the enumeration info for entries whose type name equals stOldName, keeping the
        /// stored variable name. An entry qualifies only if it accepts text list enums, its
        /// variable still resolves to an enumeration type, and the first signature found for that
        /// type carries textlistenumeration.
        /// </summary>
        private static bool RenameUpdate(Guid visuGuid, string stOldName, bool bCheckOnly, IPreCompileContext pcc, VisualElem.ITypeNode textChangesNode)
        {
            bool retValSummand = true;
            bool retVal = false;
            for (int i = 0; i < textChangesNode.ChildCount; i++)
            {
                VisualElem.IBasicTypeNode sl = textChangesNode.GetChild(i) as VisualElem.IBasicTypeNode;
                if (sl != null && sl.Value != null)
                {
                    TextList.ITextListEnumerationInfo ti = sl.Value as TextList.ITextListEnumerationInfo;
                    if (ti != null)
                    {
                        // This compares the type's string form, so an entry typed E_Old matches
                        // stOldName 'E_Old'. The rebuilt info takes the type the variable resolves
                        // to now.
                        if (ti.Type.ToString() == stOldName)
                        {
                            if (sl.Attributes.HasAttribute("AcceptsTextListEnum"))
                            {
                                // The variable name is resolved in the language model context of
                                // this visualization, not globally.
                                IExpressionInfo variableInfo = pcc.GetExpressionInfo(Utilities.GetLanguageModelContextGuid(pcc, visuGuid), ti.Name);
                                if (variableInfo != null && variableInfo.Type != null && variableInfo.Type.Class == TypeClass.Enumeration)
                                {
                                    ISignature[] enumerationTypes = pcc.FindSignature(variableInfo.Type.ToString());
                                    if (enumerationTypes.Length > 0 && enumerationTypes[0].HasAttribute("textlistenumeration"))
                                    {
                                        if (!bCheckOnly)
                                        {
                                            TextList.ITextListEnumerationInfo2 info = APEnvironment.CreateTextListEnumerationInfo();
                                            info.Initialize(ti.Name, variableInfo.Type);
                                            // The entry's value is replaced in place, so the
                                            // element tree itself holds the updated info.
                                            sl.Value = info;
                                        }

                                        retVal |= retValSummand;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Turns enumeration info back into its plain variable name where the type's first
        /// signature is found but no longer carries textlistenumeration. Entries whose type has no
        /// signature at all are left as they are.
        /// </summary>
        private static bool RemoveTextListUpdate(bool bCheckOnly, IPreCompileContext pcc, VisualElem.ITypeNode textChangesNode)
        {
            bool retValSummand = true;
            bool retVal = false;
            for (int i = 0; i < textChangesNode.ChildCount; i++)
            {
                VisualElem.IBasicTypeNode sl = textChangesNode.GetChild(i) as VisualElem.IBasicTypeNode;
                if (sl != null && sl.Value != null)
                {
                    TextList.ITextListEnumerationInfo ti;
                    if ((ti = sl.Value as TextList.ITextListEnumerationInfo) != null)
                    {
                        if (sl.Attributes.HasAttribute("AcceptsTextListEnum"))
                        {
                            ISignature[] enumerationTypes = pcc.FindSignature(ti.Type.ToString());
                            if (enumerationTypes.Length > 0 && !enumerationTypes[0].HasAttribute("textlistenumeration"))
                            {
                                if (!bCheckOnly)
                                    sl.Value = ti.Name;

                                retVal |= retValSummand;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Handles entries that still hold a plain value. Each value's text is resolved as an
        /// expression. If it is an enumeration whose first signature carries textlistenumeration,
        /// the value is replaced by new enumeration info holding that name and type.
        /// </summary>
        private static bool AddTextListUpdate(Guid visuGuid, bool bCheckOnly, IPreCompileContext pcc, VisualElem.ITypeNode textChangesNode)
        {
            bool retValSummand = true;
            bool retVal = false;
            for (int i = 0; i < textChangesNode.ChildCount; i++)
            {
                VisualElem.IBasicTypeNode sl = textChangesNode.GetChild(i) as VisualElem.IBasicTypeNode;
                // Entries that already hold enumeration info are skipped, so a second Add run over
                // the same object reports no change.
                if (sl != null && sl.Value != null && !(sl.Value is TextList.ITextListEnumerationInfo))
                {
                    if (sl.Attributes.HasAttribute("AcceptsTextListEnum"))
                    {
                        IExpressionInfo variableInfo = pcc.GetExpressionInfo(Utilities.GetLanguageModelContextGuid(pcc, visuGuid), sl.Value.ToString());
                        if (variableInfo != null && variableInfo.Type != null && variableInfo.Type.Class == TypeClass.Enumeration)
                        {
                            ISignature[] enumerationTypes = pcc.FindSignature(variableInfo.Type.ToString());
                            if (enumerationTypes.Length > 0 && enumerationTypes[0].HasAttribute("textlistenumeration"))
                            {
                                if (!bCheckOnly)
                                {
                                    TextList.ITextListEnumerationInfo2 info = APEnvironment.CreateTextListEnumerationInfo();
                                    info.Initialize(sl.Value.ToString(), variableInfo.Type);
                                    sl.Value = info;
                                }

                                // retValSummand is only ever true, so this sets the result once
                                // any entry qualifies.
                                retVal |= retValSummand;
                            }
                        }
                    }
                }
            }
            return retVal;
        }
    }
}
