using System;
using System.Diagnostics;
using Debug = System.Diagnostics.Debug;
using Assert = System.Diagnostics.Debug;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>Updater for bar display positioning and colors on a library update</summary>
    internal class BarScalePositioningAndColorUpdater : IOneTimeProfileSwitchUpdater
    {
        public void StartCheckForUpdate(int projectHandle)
        {
            // No initializations needed
        }

        public void EndCheckForUpdate()
        {
            // No cleanup needed
        }

        /// <summary>
        /// Decides only by element names and tree node names and does not consult IsToUpdate or the
        /// stored versions. A null visualization is ignored, and elements without a description
        /// tree or without type nodes are skipped.
        /// </summary>
        public void Update(IVisualObject vo) // called for all visualizations
        {
            if (vo == null)
                return;

            IFlatVisualElementList flvel = APEnvironment.CreateFlatVisualElementWrapper();
            flvel.Initialize(vo.VisualElemList);

            foreach (IVisualElem elem in flvel)
            {
                if (elem.DescriptionTree == null || elem.DescriptionTree.TypeNodes == null)
                    continue;
                // barDisplay marks elements named exactly "Bar Display"; only those get the 3D
                // effect check in the m_Scale branch, while "BarDisplayImage" elements go straight
                // to the named scale color.
                bool barDisplay = false;
                if (elem.ElementName.Equals("BarDisplayImage") || elem.ElementName.Equals("Bar Display"))       // handle bar display elements only
                {
                    if (elem.ElementName.Equals("Bar Display"))
                    {
                        barDisplay = true;
                    }
                    // Without an m_StaticPosition node, or with missing size values, width and
                    // height stay 0, so bVertical stays true and the X offset is the one moved.
                    int height = 0; 
                    int width = 0;
                    bool bVertical = true;
                    foreach (ITypeNode tn in elem.DescriptionTree.TypeNodes)
                    {
                        // Orientation is taken from this node, so it must come before
                        // m_Positioning in TypeNodes; if it comes later, m_Positioning is handled
                        // with the default bVertical of true.
                        if (tn.Name.Equals("m_StaticPosition"))
                        {
                            for (int nChildIndex = 0; nChildIndex < tn.ChildCount; nChildIndex++)
                            {
                                ITypeNode nodeStaticPositioning = tn.GetChild(nChildIndex);
                                if (nodeStaticPositioning.Name.Equals("iWidth"))
                                {
                                    IBasicTypeNode nodeWidth = nodeStaticPositioning as IBasicTypeNode;
                                    if (nodeWidth != null && nodeWidth.Value != null)
                                    {
                                        width = Convert.ToInt32(nodeWidth.Value);
                                    }
                                }
                                else if (nodeStaticPositioning.Name.Equals("iHeight"))
                                {
                                    IBasicTypeNode nodeHeight = nodeStaticPositioning as IBasicTypeNode;
                                    if (nodeHeight != null && nodeHeight.Value != null)
                                    {
                                        height = Convert.ToInt32(nodeHeight.Value);
                                    }

                                }
                            }
                            // Only a width strictly below the height clears bVertical. For iWidth
                            // 20 and iHeight 100 it becomes false and iOffsetY is moved; for 100
                            // by 20, or for equal sizes, it stays true and iOffsetX is moved.
                            if (width < height)
                            {
                                bVertical = false;
                            }
                        }
                        // positioning range is pushed into scale offsets, offset gets value 0
                        if (tn.Name.Equals("m_Positioning"))
                        {
                            // moveX and moveY start at 0 for each m_Positioning node, and only one
                            // of them can become non-zero, because bVertical selects whether
                            // iOffsetX or iOffsetY is read.
                            int moveX = 0;
                            int moveY = 0;
                            for (int nChildIndex = 0; nChildIndex < tn.ChildCount; nChildIndex++)
                            {
                                ITypeNode nodePositioning = tn.GetChild(nChildIndex);

                                // Children are read in order, so iOffsetX has to precede iScaleX;
                                // if the scale child comes first, moveX is still 0 when it is
                                // reached and the scale is left as is.
                                if (nodePositioning.Name.Equals("iOffsetX"))
                                {
                                    if (bVertical)
                                    {
                                        IBasicTypeNode nodeScaleOffsetX = nodePositioning as IBasicTypeNode;
                                        if (nodeScaleOffsetX != null && nodeScaleOffsetX.Value != null)
                                        {
                                            moveX = Convert.ToInt32(nodeScaleOffsetX.Value);       // save for the scale
                                            // The offset is cleared only when the node is a basic
                                            // type node with a value; for iOffsetX 15 on a
                                            // vertical bar, moveX becomes 15 and iOffsetX becomes
                                            // 0.
                                            nodeScaleOffsetX.Value = 0;     // delete it
                                        }
                                    }
                                }
                                else if (nodePositioning.Name.Equals("iOffsetY"))
                                {
                                    if (!bVertical)
                                    {
                                        IBasicTypeNode nodeScaleOffsetY = nodePositioning as IBasicTypeNode;
                                        if (nodeScaleOffsetY != null && nodeScaleOffsetY.Value != null)
                                        {
                                            moveY = Convert.ToInt32(nodeScaleOffsetY.Value);      // save for the scale
                                            nodeScaleOffsetY.Value = 0;     // delete it
                                        }
                                    }
                                }
                                else if (nodePositioning.Name.Equals("iScaleX"))
                                {
                                    // A zero moveX means nothing was moved, either because the bar
                                    // is not vertical or because the offset was 0, so the scale
                                    // keeps its current value.
                                    if (moveX == 0)
                                    {
                                        continue;
                                    }
                                    IBasicTypeNode nodeScaleOffsetX = nodePositioning as IBasicTypeNode;

                                    if (elem is IVisualElemMemberProvider)
                                    {
                                        IVisualElemMemberProvider provider = elem as IVisualElemMemberProvider;
                                        IVisualElemMember m = provider.GetVisualElemMember(nodeScaleOffsetX.CRCIdNumber, null, true, true);
                                        if (nodeScaleOffsetX != null)
                                        {
                                            // The scale gets the offset value itself, not a sum,
                                            // so in the example above iScaleX becomes 15 whatever
                                            // it held before. The break ends the scan of this
                                            // node's remaining children.
                                            nodeScaleOffsetX.Value = moveX;
                                            break;
                                        }
                                    }
                                }
                                else if (nodePositioning.Name.Equals("iScaleY"))
                                {
                                    // Same rule for the Y axis: with iOffsetY -8 on a horizontal
                                    // bar, iOffsetY becomes 0 and iScaleY becomes -8.
                                    if (moveY == 0)
                                    {
                                        continue;
                                    }
                                    IBasicTypeNode nodeScaleOffsetY = nodePositioning as IBasicTypeNode;
                                    if (!(elem is IVisualElemMemberProvider))
                                    {
                                        continue;
                                    }
                                    (elem as IVisualElemMemberProvider).GetVisualElemMember(nodeScaleOffsetY.CRCIdNumber, null, true, true);
                                    if (nodeScaleOffsetY != null)
                                    {
                                        nodeScaleOffsetY.Value = moveY;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (tn.Name.Equals("m_Scale"))
                        {
                            // Only the first dwColor child is handled; every path inside it ends
                            // with break, whether or not the color is changed.
                            for (int nChildIndex = 0; nChildIndex < tn.ChildCount; nChildIndex++)
                            {
                                ITypeNode tnScale = tn.GetChild(nChildIndex);
                                // color is in white
                                if (tnScale.Name.Equals("dwColor"))
                                {
                                    IBasicTypeNode nodeScaleColor = tnScale as IBasicTypeNode;
                                    if (!(elem is IVisualElemMemberProvider))
                                    {
                                        break;
                                    }
                                    INamedStyleColor2 namedCol = APEnvironment.CreateNamedStyleColor();
                                    bool bValue = false;
                                    uint numberVal;
                                    // set named color
                                    if (nodeScaleColor.Value.GetType() == typeof(UInt32))
                                    {
                                        // Only a UInt32 value of exactly 0xFFFFFFFF counts as the
                                        // white default; any other value or value type leaves
                                        // bValue false and the scale color unchanged.
                                        numberVal = Convert.ToUInt32(nodeScaleColor.Value);
                                        if (numberVal == 0xFFFFFFFF)     // white as color parameter
                                        {
                                            if (namedCol != null)
                                            {
                                                // In the default unchecked context the cast turns
                                                // 0xFFFFFFFF into -1, which Color.FromArgb reads as
                                                // opaque white, so the fallback equals the color
                                                // being replaced.
                                                namedCol.SetFallbackColor(Color.FromArgb((Int32)numberVal));
                                                namedCol.SetCanonicalName("Element-Bar-ScaleColor");
                                                bValue = true;
                                            }
                                        }
                                    }
                                    if (!bValue)
                                        break;
                                    IVisualElemMemberProvider pr = elem as IVisualElemMemberProvider;
                                    uint black = 0xFF000000;
                                    // The 3D check looks only at the child directly after dwColor,
                                    // and the bound test keeps GetChild inside the child count
                                    // when dwColor is the last child.
                                    if (barDisplay && nChildIndex + 1 < tn.ChildCount)
                                    {
                                        ITypeNode typeN = tn.GetChild(nChildIndex + 1);
                                        if (typeN != null && typeN.Name.Equals("b3Deffect"))        // sense for 3D effects
                                        {
                                            IBasicTypeNode basicTyp = typeN as IBasicTypeNode;
                                            // Only an explicit boolean false switches to black; a
                                            // missing, non-boolean or true value falls through to
                                            // the named color.
                                            if (basicTyp != null && basicTyp.Value != null && basicTyp.Value.GetType() == typeof(bool) 
                                                && !(bool)basicTyp.Value)
                                            {
                                                // For a bar without 3D effect the scale color
                                                // becomes opaque black (0xFF000000) instead of the
                                                // named color, written to the element member when
                                                // one is returned and to the tree node otherwise.
                                                IVisualElemMember visuScaleb = pr.GetVisualElemMember(nodeScaleColor.CRCIdNumber, null, true, black);
                                                if (visuScaleb != null)
                                                {
                                                    visuScaleb.Value = black;
                                                    break;
                                                }
                                                else
                                                {
                                                    if (nodeScaleColor != null)
                                                    {
                                                        nodeScaleColor.Value = black;
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }

                                    }
                                    // get visual element member ref for bar of display
                                    IVisualElemMember visuScale = pr.GetVisualElemMember(nodeScaleColor.CRCIdNumber, null, true, namedCol);
                                    // set named color
                                    if (visuScale != null)
                                    {
                                        // The named color follows the same order: the returned
                                        // element member first, the tree node as fallback.
                                        visuScale.Value = namedCol;
                                        break;
                                    }
                                    // otherwise ok, but color is not as parameter
                                    else
                                    {
                                        if (nodeScaleColor != null)
                                        {
                                            nodeScaleColor.Value = namedCol;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        else if (tn.Name.Equals("m_Colors"))
                        {
                            // Same scheme for the bar color: only the first dwBarColor child is
                            // looked at, and it is replaced only when it holds the UInt32
                            // 0xFF00FF00.
                            for (int nChildIndex = 0; nChildIndex < tn.ChildCount; nChildIndex++)
                            {
                                ITypeNode tnScale = tn.GetChild(nChildIndex);
                                // bar color is green by default
                                if (tnScale.Name.Equals("dwBarColor"))
                                {
                                    IBasicTypeNode nodeScaleColor = tnScale as IBasicTypeNode;
                                    if (!(elem is IVisualElemMemberProvider))
                                    {
                                        break;
                                    }
                                     // named color
                                    INamedStyleColor2 namedCol = APEnvironment.CreateNamedStyleColor();
                                    bool bValue = false;
                                    uint numberVal;
                                    if (nodeScaleColor.Value.GetType() == typeof(UInt32))
                                    {
                                        numberVal = Convert.ToUInt32(nodeScaleColor.Value);
                                        if (numberVal == 0xFF00FF00)     // green as color parameter
                                        {
                                            if (namedCol != null)
                                            {
                                                // The fallback equals the replaced green value and
                                                // the canonical name is "Element-Bar-GraphColor";
                                                // there is no 3D variant for the bar color.
                                                namedCol.SetFallbackColor(Color.FromArgb((Int32)numberVal));
                                                namedCol.SetCanonicalName("Element-Bar-GraphColor");
                                                bValue = true;
                                            }
                                        }
                                    }
                                    if (!bValue)
                                        break;
                                    IVisualElemMemberProvider pr = elem as IVisualElemMemberProvider;
                                    // get visual element member ref for bar of display
                                    IVisualElemMember visuScale = pr.GetVisualElemMember(nodeScaleColor.CRCIdNumber, null, true, namedCol);
                                    // set named color
                                    if (visuScale != null)
                                    {
                                        // The named color goes to the returned member if there is
                                        // one, otherwise onto the tree node.
                                        visuScale.Value = namedCol;
                                        break;
                                    }
                                    // otherwise ok, but color is not as parameter
                                    else
                                    {
                                        if (nodeScaleColor != null)
                                        {
                                            nodeScaleColor.Value = namedCol;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }


        public bool IsToUpdate(IVisualObject vo)
        {
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                return false;
            }
            System.Version newVers = new Version(3, 5, 6, 0);
            IVisualElemList velList = vo.VisualElemList;
            /* Check whether the owner is affected at all */
            if (velList != null && (_VersionLibOld < newVers) && (_VersionLibNew >= newVers))
            {
                // The search stops at the first bar element found; names are compared exactly and
                // case-sensitively, as in Update.
                IFlatVisualElementList flvel = APEnvironment.CreateFlatVisualElementWrapper();
                flvel.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flvel)
                {
                    if (elem.ElementName.Equals("BarDisplayImage") || elem.ElementName.Equals("Bar Display"))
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
                return 3300;
            }
        }

        /// <summary>
        /// Reads the version of the library titled "VisuElemMeter" from each profile, taking the
        /// first match. A null profile, or one without that library, leaves the matching field at
        /// its earlier value, which starts as null.
        /// </summary>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation si in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (si.Title.Equals("VisuElemMeter"))
                    {
                        _VersionLibOld = si.Version;
                        break;
                    }
                }
            }
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation si in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (si.Title.Equals("VisuElemMeter"))
                    {
                        _VersionLibNew = si.Version;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Both fields stay null until SetProfiles finds the library; IsToUpdate treats a null in
        /// either as nothing to update.
        /// </summary>
        System.Version _VersionLibOld;
        System.Version _VersionLibNew;
    }

}
