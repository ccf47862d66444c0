/*
 * Replaces the text-changes setting of each ComboBoxTable column with the name of a text-list
 * enumeration type, as a one-time profile-switch step when the VisuElemsWinControls library
 * crosses 3.5.18.0. Update finds the Columns node, and UpdateComboboxColumns passes on each Column
 * child. For each child of a column, GetStoreAndGetValueOfColumnNode picks the m_TextChangesColumn
 * node to write and, through GetValueOfColumnNode, the pVarText node under Template to read.
 * GetQualifiedTextList turns the pVarText value into a type name, either by resolving a variable
 * expression in the application's precompile context or from a text-list enumeration info object.
 * An empty result leaves the column unchanged.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    class ComboboxTableTextlistEnumUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Library versions of the old and new profile, held between SetProfiles and IsToUpdate. A
        /// null in either one makes IsToUpdate return false.
        /// </summary>
        System.Version _VersionLibOld = null;
        System.Version _VersionLibNew = null;


        #region IProfileUpdater Members

        /// <summary>
        /// Fixed ordinal of this updater.
        /// </summary>
        public int Ordinal { get { return 7000; } }

        public void EndCheckForUpdate()
        {
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                return false;
            }
            Version versionMin = new System.Version("3.5.18.0");

            IVisualElemList visuElemList = vo.VisualElemList;
            if (visuElemList != null && _VersionLibOld < versionMin && _VersionLibNew >= versionMin)
            {
                IFlatVisualElementList wrapper = APEnvironment.CreateFlatVisualElementWrapper();
                wrapper.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in wrapper)
                {
                    if (elem.ElementName.Equals("ComboBoxTable"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // loop oldProfile with libs and find lib VisuElemsWinControls - set _VersionLibOld
            if (oldProfile != null)
            {
                foreach (var library in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (library.Title.Equals("VisuElemsWinControls"))
                    {
                        _VersionLibOld = library.Version;
                        break;
                    }
                }
            }
            // loop newProfile with libs and find lib VisuElemsWinControls - set _VersionLibNew
            if (newProfile != null)
            {
                foreach (var library in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (library.Title.Equals("VisuElemsWinControls"))
                    {
                        _VersionLibNew = library.Version;
                        break;
                    }
                }
            }
        }

        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void Update(IVisualObject vo)
        {
            // A null object is ignored.
            if (vo == null)
            {
                return;
            }
            IFlatVisualElementList list = APEnvironment.CreateFlatVisualElementWrapper();
            list.Initialize(vo.VisualElemList);
            foreach (IVisualElem elem in list)
            {
                // Only ComboBoxTable elements that have a description tree with type nodes are
                // handled, and every top-level node named Columns among them is processed.
                if (elem.DescriptionTree != null && elem.DescriptionTree.TypeNodes != null && elem.ElementName.Equals("ComboBoxTable"))
                {
                    foreach (ITypeNode child in elem.DescriptionTree.TypeNodes)
                    {
                        if (child.Name.Equals("Columns"))
                        {
                            UpdateComboboxColumns(vo, elem, child);
                        }
                    }
                }
            }
        }
        #endregion


        private static void UpdateComboboxColumns(IVisualObject vo, IVisualElem elem, ITypeNode node)
        {
            //foreach column: two changes
            for (Int32 i = 0; i < node.ChildCount; i++)
            {
                //TypeNode and so IStructuredTypeNode; need interface IStructuredTypeNode and IStructuredTypeNodeHasValue
                ITypeNode childNode = node.GetChild(i);
                if (childNode.Name.Equals("Column"))
                {
                    UpdateComboboxColumn(vo, elem, childNode);
                }
            }
        }
        private static void UpdateComboboxColumn(IVisualObject vo, IVisualElem elem, ITypeNode child)
        {
            // Each child of a Column is searched on its own. Both the store node and the read node
            // must be found inside that same child for a write to happen.
            for (Int32 j = 0; j < child.ChildCount; j++)
            {
                ITypeNode singleColumnsNode = child.GetChild(j);

                //the value changes are in "m_TextChangesColumn" and in "Template"
                IBasicTypeNode columnNodeStoreValueFunctionBlock = null;
                IBasicTypeNode columnNodeGetValueVariable = null;

                GetStoreAndGetValueOfColumnNode(singleColumnsNode, ref columnNodeStoreValueFunctionBlock, ref columnNodeGetValueVariable);
                //refactor both: value in "m_TextChangesColumn" and in "Template"
                if (columnNodeStoreValueFunctionBlock != null && columnNodeGetValueVariable != null)
                {
                    // Elements without a member provider are left alone before any type lookup is
                    // made.
                    if (elem is IVisualElemMemberProvider)
                    {
                        String valueToStore = GetQualifiedTextList(vo, columnNodeGetValueVariable);

                        // An empty string means the read value did not resolve to a text-list
                        // enumeration type.
                        if (valueToStore != String.Empty)
                        {
                            //ComboBoxTable - named style Element-ComboBoxTable-ColumnsColumn1-m_TextChangesColumn (use of string value - need to store "original" string value)
                            IVisualElemMember styleValueProperty = (elem as IVisualElemMemberProvider).GetVisualElemMember(((ITypeNode)columnNodeStoreValueFunctionBlock).CRCIdNumber, null, true, true) as IVisualElemMember;
                            if (styleValueProperty != null)
                            {
                                styleValueProperty.Value = valueToStore;
                            }
                            else if (columnNodeStoreValueFunctionBlock.Value != null)
                            {
                                columnNodeStoreValueFunctionBlock.Value = valueToStore;
                            }
                        }
                    }
                }
            }
        }

        private static String GetQualifiedTextList(IVisualObject vo, IBasicTypeNode columnNodeGetValueVariable)
        {
            String searchedTextList = String.Empty;
            // A string value is treated as an expression and evaluated in the precompile context
            // of the application that the visual object belongs to.
            if ((columnNodeGetValueVariable.Value != null) && (columnNodeGetValueVariable.Value is String))
            {
                //find Guid to PreCompileContext of VisuObject
                Guid poeOfVisu = Utilities.GetApplicationGuid(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);

                //MetaObject => Guid of visu object; poeOfVisu => guid of POE or application
                IPreCompileContext _pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(poeOfVisu);
                //based on the Guid of the VisuObject it should work...
                if (_pc != null)
                {
                    IExpressionInfo expressionInfoTextlist = _pc.GetExpressionInfo(vo.MetaObject.ObjectGuid, columnNodeGetValueVariable.Value.ToString());
                    // Only expressions of an enum type go on to the attribute check.
                    if (expressionInfoTextlist != null && expressionInfoTextlist.Type != null && expressionInfoTextlist.Type.Class == TypeClass.Enum)
                    {
                        // created if not there
                        IPrecompileScope5 pscope = _pc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope5;
                        if (pscope != null)
                        {
                            //getidentifierinfo: identifiertype
                            IIdentifierInfo[] infoArray = pscope.GetIdentifierInfo(expressionInfoTextlist.Type.ToString());
                            // The type counts when the first identifier info found for its name
                            // has a signature with the textlistenumeration attribute. The result
                            // is the type's own string form.
                            if (infoArray.Length > 0 && infoArray[0].Signature != null && infoArray[0].Signature.HasAttribute("textlistenumeration"))
                            {
                                searchedTextList = expressionInfoTextlist.Type.ToString();
                            }
                        }
                    }
                }
            }
            else if ((columnNodeGetValueVariable.Value != null) && (columnNodeGetValueVariable.Value is ITextListEnumerationInfo))
            {
                // An enumeration info object gives its type name directly, without any lookup.
                searchedTextList = (columnNodeGetValueVariable.Value as ITextListEnumerationInfo).Type.ToString();
            }
            return searchedTextList;
        }

        private static void GetStoreAndGetValueOfColumnNode(ITypeNode SingleColumnsNode, ref IBasicTypeNode NodeStoreValue, ref IBasicTypeNode NodeGetValue)
        {
            //take BasicTypeNodes in child nodes "m_TextChangesColumn" and "Template"
            for (Int32 j = 0; j < SingleColumnsNode.ChildCount; j++)
            {
                ITypeNode singleColumnsNode = SingleColumnsNode.GetChild(j);
                // m_TextChangesColumn can be picked from any child scanned before Template. The
                // loop stops at the first Template, so an m_TextChangesColumn listed after it is
                // not seen.
                if (singleColumnsNode.Name.Equals("m_TextChangesColumn"))
                {
                    NodeStoreValue = singleColumnsNode as IBasicTypeNode;
                }
                if (singleColumnsNode.Name.Equals("Template"))
                {
                    GetValueOfColumnNode(ref NodeGetValue, singleColumnsNode);
                    break;
                }
            }
        }

        /// <summary>
        /// NodeGetValue keeps the value it was passed unless a pVarText node is found.
        /// </summary>
        private static void GetValueOfColumnNode(ref IBasicTypeNode NodeGetValue, ITypeNode Columnchild)
        {
            //find "m_pTextChanges" node and sub node (there is only ONE) "pVarText" wich value is needed
            for (Int32 k = 0; k < Columnchild.ChildCount; k++)
            {
                //TypeNode and so IStructuredTypeNode; need interface IStructuredTypeNode and IStructuredTypeNodeHasValue
                ITypeNode tem = Columnchild.GetChild(k);
                if (tem.Name.Equals("m_pTextChanges"))
                {
                    // Only the first child of the first m_pTextChanges node is searched.
                    ITypeNode nodeM_pTextChanges = tem.GetChild(0);
                    for (Int32 l = 0; l < nodeM_pTextChanges.ChildCount; l++)
                    {
                        ITypeNode item = nodeM_pTextChanges.GetChild(l);
                        if (item.Name.Equals("pVarText"))
                        {
                            // The cast yields null when pVarText is not a basic node, and the
                            // caller then skips this column child.
                            NodeGetValue = item as IBasicTypeNode;//get qualified textlist  and set as EnumTypeName
                            break;
                        }
                    }
                    break;
                }
            }
        }
    }
}
