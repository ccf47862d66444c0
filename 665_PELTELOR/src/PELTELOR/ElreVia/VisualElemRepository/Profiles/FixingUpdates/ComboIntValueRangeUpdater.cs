/*
 * Resets the range settings of ComboBoxInteger elements as a one-time profile-switch step when the
 * VisuElemsWinControls library crosses 3.5.7.0. SetProfiles stores that library's version from
 * each profile, and IsToUpdate checks both versions and looks for a ComboBoxInteger. Update scans
 * each such element's top-level type nodes once, in their stored order. When the sub-range flag is
 * false, it sets the start index to 0 and the end index to the maximum value read earlier. It also
 * turns the flag on when a non-empty text list was found before. Each write goes through the
 * element's member provider, with the node as fallback.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>
    /// ComboIntegerValueRangeUpdater class for combobox int updates: with integer values from descriptionTree and different to "default-value"-> refactor value
    /// </summary>
    class ComboIntValueRangeUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Library versions of the old and new profile. A null in either one makes IsToUpdate
        /// return false, so SetProfiles has to run first.
        /// </summary>
        System.Version _VersionLibOld = null;
        System.Version _VersionLibNew = null;

        #region IProfileUpdater Members

        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }

        /// <summary>
        /// Perform the needed updates on a visu object
        /// </summary>
        /// <param name="vo">the visu object to update</param>
        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                IFlatVisualElementList list = APEnvironment.CreateFlatVisualElementWrapper();
                list.Initialize(vo.VisualElemList);

                foreach (IVisualElem elem in list)
                {
                    // Only ComboBoxInteger elements that have a description tree with type nodes
                    // are handled.
                    if (elem.DescriptionTree != null && elem.DescriptionTree.TypeNodes != null && elem.ElementName.Equals("ComboBoxInteger"))
                    {
                        // End index used when no m_iMaxValue node comes before m_SubRange in the
                        // single pass over the nodes.
                        Int16 maxValue = 20;

                        // Set when m_pDynamicText holds a non-empty text list. It only affects
                        // m_SubRange when that node comes later in the same pass.
                        Boolean isStatic = false;
                        foreach (ITypeNode child in elem.DescriptionTree.TypeNodes)
                        {
                            if (child.Name.Equals("m_iMaxValue"))
                            {
                                IBasicTypeNode bs = child as IBasicTypeNode;
                                if (bs != null && bs.Value != null)
                                {
                                    // Values outside the Int16 range make Convert.ToInt16 throw.
                                    maxValue = Convert.ToInt16(bs.Value);
                                }
                            }
                            //check if dynamic source available
                            else if (child.Name.Equals("m_pDynamicText"))
                            {
                                // The dynamic text settings sit under the first child of
                                // m_pDynamicText. stTextList counts only when its value's text is
                                // not empty.
                                ITypeNode child2 = child.GetChild(0);
                                for (Int32 j = 0; j < child2.ChildCount; j++)
                                {
                                    //TypeNode and so IStructuredTypeNode; need interface IStructuredTypeNode and IStructuredTypeNodeHasValue
                                    ITypeNode singleSubSubNode = child2.GetChild(j);
                                    if (singleSubSubNode.Name.Equals("stTextList"))
                                    {
                                        IBasicTypeNode bs = singleSubSubNode as IBasicTypeNode;
                                        if (bs != null && bs.Value != null && !String.IsNullOrEmpty(bs.Value.ToString()))
                                        {
                                            isStatic = true;
                                        }
                                    }
                                }
                            }
                            else if (child.Name.Equals("m_SubRange"))
                            {
                                // isSubRange starts false for each m_SubRange node. Start and end
                                // children listed before bSubRange are therefore reset too, while
                                // those after a true bSubRange are left as they are.
                                Boolean isSubRange = false;
                                for (Int32 j = 0; j < child.ChildCount; j++)
                                {
                                    //TypeNode and so IStructuredTypeNode; need interface IStructuredTypeNode and IStructuredTypeNodeHasValue
                                    ITypeNode singleSubSubNode = child.GetChild(j);
                                    if (singleSubSubNode.Name.Equals("bSubRange"))
                                    {
                                        IBasicTypeNode bs = singleSubSubNode as IBasicTypeNode;
                                        if (bs != null)
                                        {
                                            isSubRange = (Boolean)bs.Value;
                                            if (!isSubRange)
                                            {
                                                // With sub-range off and a text list present,
                                                // bSubRange is set to true through the member
                                                // provider, or on the node when no member is
                                                // returned.
                                                if (isStatic && elem is IVisualElemMemberProvider)
                                                {
                                                    IVisualElemMember styleValueProperty = (elem as IVisualElemMemberProvider).GetVisualElemMember(((ITypeNode)bs).CRCIdNumber, null, true, true) as IVisualElemMember;
                                                    if (styleValueProperty != null)
                                                    {
                                                        styleValueProperty.Value = true;
                                                    }
                                                    else if (bs != null)
                                                    {
                                                        bs.Value = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    //use start and end else with default value (0/maxValue = from ComboInt.Descript)
                                    else if (singleSubSubNode.Name.Equals("iStartIndex") && !isSubRange)
                                    {
                                        IBasicTypeNode bs = singleSubSubNode as IBasicTypeNode;
                                        if (bs != null && elem is IVisualElemMemberProvider)
                                        {
                                            // The start index is reset to 0 through the member
                                            // found by the node's CRC id. The node itself is
                                            // written only when no member comes back.
                                            IVisualElemMember styleValueProperty = (elem as IVisualElemMemberProvider).GetVisualElemMember(((ITypeNode)bs).CRCIdNumber, null, true, 0) as IVisualElemMember;
                                            if (styleValueProperty != null)
                                            {
                                                styleValueProperty.Value = 0;
                                            }
                                            else if (bs != null)
                                            {
                                                bs.Value = 0;
                                            }
                                        }
                                    }
                                    else if (singleSubSubNode.Name.Equals("iEndIndex") && !isSubRange)
                                    {
                                        IBasicTypeNode bs = singleSubSubNode as IBasicTypeNode;
                                        if (bs != null && elem is IVisualElemMemberProvider)
                                        {
                                            // The end index takes maxValue. Example: 20 when no
                                            // m_iMaxValue node precedes m_SubRange, or 50 when an
                                            // earlier m_iMaxValue holds 50.
                                            IVisualElemMember styleValueProperty = (elem as IVisualElemMemberProvider).GetVisualElemMember(((ITypeNode)bs).CRCIdNumber, null, true, maxValue) as IVisualElemMember;
                                            if (styleValueProperty != null)
                                            {
                                                styleValueProperty.Value = maxValue;
                                            }
                                            else if (bs != null)
                                            {
                                                bs.Value = maxValue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// should the profile switch updater be used in the profile switch step
        /// </summary>
        /// <param name="vo">VisuObject</param>
        /// <returns>true if should be used otherwise false</returns>
        public bool IsToUpdate(IVisualObject vo)
        {
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                return false;
            }
            Version versionMin = new System.Version("3.5.7.0");

            IVisualElemList visuElemList = vo.VisualElemList;
            if (visuElemList != null && _VersionLibOld < versionMin && _VersionLibNew >= versionMin)
            {
                IFlatVisualElementList wrapper = APEnvironment.CreateFlatVisualElementWrapper();
                wrapper.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in wrapper)
                {
                    // True at the first ComboBoxInteger found in the flattened list.
                    if (elem.ElementName.Equals("ComboBoxInteger"))
                    {
                        return true;
                    }
                    
                }
            }
            return false;
        }

        public int Ordinal
        {
            get
            {
                // Fixed ordinal of this updater.
                return 3900;
            }
        }
        
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {


            // Only a library titled VisuElemsWinControls is consulted. A profile without it leaves
            // the field null, and IsToUpdate then returns false.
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
    }
}
