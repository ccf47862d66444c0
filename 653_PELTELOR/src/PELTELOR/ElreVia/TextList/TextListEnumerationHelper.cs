using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.NavigatorControl;

using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.VarDeclObject;

#pragma warning disable
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>Utility class for conversion of inconsistent generic textlists into textlist enumerations.</summary>
    internal static class TextListEnumerationHelper
    {
        /// <summary>Converts a textist/an enumeration into a textlist enumeration, which is implemented as a data type.</summary>
        /// <param name="dutObject">The enumeration that will be used for the textlist enumeration.</param>
        /// <param name="nProjectHandle">Project handle.</param>
        /// <param name="dutObjectGuid">GUID of the enumeration.</param>
        /// <param name="stDutObjectName">Name of the enumeration.</param>
        /// <param name="iDutObject">Image index of the enumeration.</param>
        /// <param name="mosTextListToAdd">Existing inconsistent textlist that are going to be converted into a textlist enumeration.</param>
        /// <returns><c>True</c> for success, <c>false</c> if something with the default of the textlist is wrong.</returns>
        public static bool ConvertToTextListEnumeration(IDUTObject dutObject, int nProjectHandle, Guid dutObjectGuid, string stDutObjectName, int iDutObject, IMetaObjectStub mosTextListToAdd)
        {
            // Holds the result returned to the caller; it stays true unless localizations are
            // copied.
            bool hasFault = true;
            // Parent node and parent guid are read before the enumeration is removed, because both
            // lookups need the object to still exist.
            IPSNode psParentNode = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).FindNode(dutObjectGuid, true).ParentNode;
            Guid guidParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, dutObjectGuid).ParentObjectGuid;
            ITextListEnumerationObject teoNew = new TextListEnumerationObject();
            // The new text list receives the same languages as the source list so that
            // per-language texts can be copied by index.
            ITextListObject2 tloTemp = new TextListEnumerationTextListObject();
            ITextListObject tloSourceTemp = null;
            //create new textlist enumeration
            if (mosTextListToAdd != null)
            {
                IMetaObject moSourceTemplList = APEnvironment.ObjectMgr.GetObjectToRead(mosTextListToAdd.ProjectHandle, mosTextListToAdd.ObjectGuid);
                if (moSourceTemplList != null)
                {
                    tloSourceTemp = moSourceTemplList.Object as ITextListObject;
                    if (tloSourceTemp != null)
                    {
                        foreach (string stLanguage in tloSourceTemp.Languages)
                        {
                            tloTemp.AddLanguage(stLanguage);
                        }
                    }
                }
            }
            teoNew.TextListObject = tloTemp;
            // The new object reuses the enumeration's declaration, so its values and names are
            // kept.
            teoNew.Interface = dutObject.Interface;
            //copy localisations
            if (tloSourceTemp != null)
            {
                // The parent object's guid is passed as the application guid for constant
                // evaluation.
                hasFault = AddLocalizations(teoNew.TextListObject, tloSourceTemp, guidParent, dutObjectGuid);
            }
            //delete enumeration and save new textlist enumeration
            APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, dutObjectGuid);
           
            // Keeps the object under the same structure node; without a parent node it is added at
            // top level.
            if (psParentNode != null)
            {
                psParentNode.AddNode(Guid.NewGuid(), teoNew, stDutObjectName, iDutObject);
            }
            else
            {
                APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, Guid.NewGuid(), teoNew, stDutObjectName, iDutObject);
            }
            return hasFault;
        }

        /// <summary>Adds all localisations of the generic textlist to the textlist from the enumeration.</summary>
        /// <param name="tloTarget">Target textlist.</param>
        /// <param name="tloSource">Source textlist that contains the localizations.</param>
        /// <param name="appGuid">Guid of the PLC application that contains the textlist.</param>
        /// <param name="objGuid">Guid of the TextListEnumerationObject.</param>
        public static bool AddLocalizations(ITextListObject tloTarget, ITextListObject tloSource, Guid appGuid, Guid objGuid)
        {
            bool bHasEmptyID = false;
            // Running ID of the current row; a row without a default gets the previous ID plus
            // one, like implicit enumeration values, e.g. defaults 5, empty, empty give 5, 6, 7.
            long lID = -1;

            // The context and evaluator are created but not used here; each value is evaluated
            // through EvaluateValueString.
            IEvaluationContext ec = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(appGuid, objGuid);
            IConstantEvaluator a_oEvaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(ec);

            //get the localisations and delete all textlist rows
            for (int i = 0; i < tloTarget.Count; i++)
            {
                ITextListRow tlrTemp = tloTarget.GetTextListRowAt(i);
                if (!String.IsNullOrEmpty(tlrTemp.ID))
                {
                    if (!String.IsNullOrEmpty(tlrTemp.Default))
                    {
                        long lValue;

                        // The default may be a constant name or expression, so it is evaluated
                        // instead of parsed as a number.
                        if (EvaluateValueString(appGuid, objGuid, tlrTemp.Default, out lValue))
                        {
                            lID = lValue;
                            bHasEmptyID = false;
                        }
                        else
                        {
                            // After a default that cannot be evaluated, following rows without a
                            // default are skipped until a row with an evaluable default sets the
                            // ID again.
                            bHasEmptyID = true;
                            continue;
                        }
                    }
                    else
                    {
                        if (bHasEmptyID)
                        {
                            continue;
                        }
                        lID++;
                    }

                    // Language texts are indexed by the target's language position; the source
                    // text is looked up by ID and language name.
                    for (int j = 0; j < tloTarget.Languages.Count; j++)
                    {
                        string stLanguage = tloTarget.Languages[j].ToString();
                        if (!String.IsNullOrEmpty(stLanguage))
                        {
                            tlrTemp.LanguageTexts[j] = tloSource.GetTextFromID(lID.ToString(), stLanguage);
                        }
                    }
                }
            }
            // Always reports true, whatever rows were skipped.
            return true;
        }

        /// <summary>Evaluates the default of the textlist, because the default might be a constant.</summary>
        /// <param name="appGuid">Guid of the PLC application that contains the textlist.</param>
        /// <param name="objGuid">Guid of the TextListEnumerationObject.</param>
        /// <param name="stValue">String value of the default.</param>
        /// <param name="value">Value of the default as a number, after scanning/evaluation.</param>
        internal static bool EvaluateValueString(Guid appGuid, Guid objGuid, string stValue, out long value)
        {

            // A new context is built for every call, so each row is evaluated on its own.
            IEvaluationContext ec = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(appGuid, objGuid);
            IConstantEvaluator a_oEvaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(ec);
            value = 0;
            ILiteralValue oLiteralValue;
            // Any evaluation exception counts as "not a number" instead of being passed on.
            try
            {
                oLiteralValue = a_oEvaluator.Evaluate(stValue);
            }
            catch
            {
                return false;
            }
            switch (oLiteralValue.KindOf)
            {
                case KindOfLiteral.SignedLong:
                    value = oLiteralValue.SignedLong;
                    return true;
                // Unsigned values above long.MaxValue wrap to negative numbers in this cast.
                case KindOfLiteral.UnsignedLong:
                    ulong ulTemp;
                    ulTemp = oLiteralValue.UnsignedLong;
                    value = (long)ulTemp;
                    return true;
            }
            // Literals other than signed or unsigned integers, such as reals or strings, are
            // rejected.
            return false;
        }

        /// <summary>Checks if a data structure is an enumeration by scanning its declaration.</summary>
        /// <param name="dutObject">The meta object of the data structur that is checked.</param>
        /// <returns><c>True</c> if the data structure DUT is an enumeration, else <c>false</c>.</returns>
        public static bool IsEnum(IDUTObject dutObject)
        {
            //scan code
            string stDeclaration = (dutObject.Interface as ILanguageModelSnippetProvider).GetDeclarationSnippet();
            // A DUT without a declaration text is never treated as an enumeration.
            if (stDeclaration != null && stDeclaration != string.Empty)
            {
                IScanner a_oScanner = APEnvironment.LanguageModelMgr.CreateScanner(stDeclaration, false, false, false, false);
                Debug.Assert(a_oScanner != null);
                IToken a_oToken;
                Operator opAfterNextAssignOpe = Operator.None;

                //search the code for the assignment operator and check the operator that follows it
                while (a_oScanner.GetNext(out a_oToken) != TokenType.EndOfFile && opAfterNextAssignOpe == Operator.None)
                {
                    if (a_oToken.Type == TokenType.Operator && a_oScanner.GetOperator(a_oToken) == Operator.Assign)
                    {
                        while (a_oScanner.GetNext(out a_oToken) != TokenType.EndOfFile)
                        {
                            if (a_oToken.Type == TokenType.Operator)
                            {
                                return a_oScanner.GetOperator(a_oToken) == Operator.IntOperator;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>Gets all the enums of a project.</summary>
        /// <param name="nProjectHandle">Project handle.</param>
        /// <returns>List of all MetaObjectStubs of enumerations of the project.</returns>
        public static List<IMetaObjectStub> GetAllEnums(int nProjectHandle)
        {
            List<IMetaObjectStub> lEnums = new List<IMetaObjectStub>();
            Guid[] aObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid guidObject in aObjectGuids)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                //a metaobjectstub might be zero, because the node does not exist
                if (metaObjectStub != null && (typeof(IDUTObject).IsAssignableFrom(metaObjectStub.ObjectType)))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                    if (mo != null)
                    {
                        IDUTObject dut = mo.Object as IDUTObject;
                        if (dut != null && IsEnum(dut))
                        {
                            lEnums.Add(metaObjectStub);
                        }
                    }
                }
            }
            return lEnums;
        }

        /// <summary>Checks if the textlist enumeration menu should be visible.</summary>
        /// <param name="bContextMenu">true, when the visibility check is for a context menu, false for a menu or toolbar entry.</param>
        /// <param name="conversionType">Flag that determines if an enumeration is converted into a textlist enumeration or vice versa.</param>
        /// <returns><c>True</c> if menu should be visible, else <c>false</c>.</returns>
        internal static bool IsVisible(bool bContextMenu, UpdateType conversionType)
        {
            //only visible in a context menu
            if (!bContextMenu)
            {
                return false;
            }
            //in context menu, check if the navigator is the active view
            if (!(APEnvironment.Engine.Frame.ActiveView is INavigatorControl))
            {
                return false;
            }

            bool isEnum = true;
            //in context menu, convert enum into textlist enumeration, check if one of the selected nodes is not an enum
            if (conversionType == UpdateType.AddTextList)
            {
                ISVNode[] aNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                if (aNodes.Length == 0)
                {
                    return false;
                }
                foreach (ISVNode node in aNodes)
                {
                    IMetaObjectStub mstub = node.GetMetaObjectStub();
                    if (typeof(IDUTObject).IsAssignableFrom(mstub.ObjectType))
                    {
                        // Assumes the object can be read; a null meta object throws here.
                        IDUTObject dut = APEnvironment.ObjectMgr.GetObjectToRead(mstub.ProjectHandle, mstub.ObjectGuid).Object as IDUTObject;
                        if (dut != null)
                        {
                            isEnum &= IsEnum(dut);
                        }
                        else 
                        {
                            return false;
                        }
                    }
                    else 
                    {
                        return false;
                    }
                }
                return isEnum;
            }
            //in context menu, convert textlist enumeration into enum, check if one of the selected nodes is not a textlist enumeration
            else if (conversionType == UpdateType.RemoveTextList)
            {
                ISVNode[] aNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                if (aNodes.Length == 0)
                {
                    return false;
                }
                foreach (ISVNode node in aNodes)
                {
                    IMetaObjectStub mstub = node.GetMetaObjectStub();
                    if (!(typeof(ITextListEnumerationObject).IsAssignableFrom(mstub.ObjectType)))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Return true if the textlist enumeration editor is the active view.
        /// </summary>
        public static bool SwitchableTextListEnumerationEditorActive
        {
            get
            {
                return APEnvironment.Engine.Frame.ActiveView is ISwitchableTextListEnumerationEditor;
            }
        }
    }
}
#pragma warning restore
