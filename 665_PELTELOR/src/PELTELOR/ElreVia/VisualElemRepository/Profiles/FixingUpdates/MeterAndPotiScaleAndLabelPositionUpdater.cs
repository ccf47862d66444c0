using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    class MeterAndPotiScaleAndLabelPositionUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Versions of the "VisuElemMeter" library, not "VisuElems", read by SetProfiles; null
        /// blocks IsToUpdate.
        /// </summary>
        Version _VersionLibOld;
        Version _VersionLibNew;

        /// <summary>
        /// Filled by reference from the m_StaticPosition and m_Labels nodes; a field stays 0 when
        /// its node or child is absent.
        /// </summary>
        public struct PositioningParameters
        {
            public int iWidth;
            public int iXTextSize;
            public int iYTextSize;
        }

        /// <summary>
        /// Neither notification does any work for this updater.
        /// </summary>
        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }

        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                IFlatVisualElementList flatVisuElementList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElementList.Initialize(vo.VisualElemList);
                foreach (IVisualElem visualElem in flatVisuElementList)
                {
                    // Elements without a description tree or type nodes have nothing to migrate.
                    if (visualElem.DescriptionTree != null && visualElem.DescriptionTree.TypeNodes != null)
                    {
                        // The same five element names are tested in IsToUpdate.
                        if (visualElem.ElementName.Equals("Meter") || visualElem.ElementName.Equals("Meter90") ||
                            visualElem.ElementName.Equals("Meter180") || visualElem.ElementName.Equals("Potentiometer360") ||
                            visualElem.ElementName.Equals("Meter360"))
                        {
                            // The defaults mean that a missing m_Background rescales the scales,
                            // and a missing m_Labels skips the element entirely.
                            bool bUsesDefaultBackgroundImage = false;
                            bool bLabelsOutside = false;
                            PositioningParameters parameters = new PositioningParameters();
                            ITypeNode positioningNode = null;
                            // The positioning node is only remembered here and changed after the
                            // loop, so the order of the type nodes does not matter.
                            foreach (ITypeNode subNode in visualElem.DescriptionTree.TypeNodes)
                            {
                                // Finding the background to check if the image is the default one
                                if (subNode.Name.Equals("m_Background"))
                                {
                                    bUsesDefaultBackgroundImage = UsesDefaultBackgroundImage(subNode);
                                }
                                else if (subNode.Name.Equals("m_PositioningValues"))
                                {
                                    positioningNode = subNode;
                                }
                                else if (subNode.Name.Equals("m_StaticPosition"))
                                {
                                    SetWidth(subNode, ref parameters, visualElem.ElementName);
                                }
                                else if (subNode.Name.Equals("m_Labels"))
                                {
                                    bLabelsOutside = CheckIfLabelsOutside(subNode, visualElem.ElementName);
                                    SetTextSize(subNode, ref parameters);
                                }
                            }
                            if (bLabelsOutside && positioningNode != null)
                            {
                                // Only update the values for the scales and the label position when the labels are positioned outside
                                UpdatePositioningValues(positioningNode, bUsesDefaultBackgroundImage, parameters);
                            }
                        }
                    }
                }
            }
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            if (this._VersionLibNew == null || this._VersionLibOld == null)
            {
                return false;
            }

            Version followingLibraryVersion = new Version(3, 5, 9, 0);
            IVisualElemList visuElemList = vo.VisualElemList;
            // We only need to check the meters if the meter library is older than 3.5.9.0
            if (visuElemList != null && this._VersionLibOld < followingLibraryVersion && this._VersionLibNew >= followingLibraryVersion)
            {
                IFlatVisualElementList flatVisuElementList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElementList.Initialize(vo.VisualElemList);
                foreach (IVisualElem visualElem in flatVisuElementList)
                {
                    if (visualElem.ElementName.Equals("Meter") || visualElem.ElementName.Equals("Meter90") || visualElem.ElementName.Equals("Meter180") || visualElem.ElementName.Equals("Meter360") || visualElem.ElementName.Equals("Potentiometer360"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int Ordinal
        {
            // Runs after updaters that return 3200 and before those that return 3700.
            get { return 3600; }
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // get the version of the library in the old profile.
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation libraryentry in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    // The first entry titled "VisuElemMeter" wins; if there is none, the field
                    // keeps its earlier value.
                    if (libraryentry.Title.Equals("VisuElemMeter"))
                    {
                        this._VersionLibOld = libraryentry.Version;
                        break;
                    }
                }
            }

            // get the version of the library in the new profile
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation libraryentry in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (libraryentry.Title.Equals("VisuElemMeter"))
                    {
                        this._VersionLibNew = libraryentry.Version;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Public but called only from Update here. It returns early for style positioning or a
        /// missing "Positioning" child. The child values are expected to be boxed shorts, because
        /// unboxing any other type throws.
        /// </summary>
        public void UpdatePositioningValues(ITypeNode node, bool bUsesDefaultBackgroundImage, PositioningParameters parameters)
        {
            // Don't change the scales. Everything in function the of the style
            if (UsesStylePositioning(node))
            {
                return;
            }
            IStructuredTypeNode structtypenode = null;

            int iIndex;
            for (iIndex = 0; iIndex < node.ChildCount; iIndex++)
            {
                if (node.GetChild(iIndex).Name.Equals("Positioning"))
                {
                    structtypenode = (IStructuredTypeNode)node.GetChild(iIndex);
                    break;
                }
            }
            if (structtypenode == null)
            {
                return;
            }

            // Worked example with width 200 and text sizes 12 and 9: textsize 12, oldradius
            // 200/2-12 = 88, newradius (int)(88/1.44) = 61, oldradiusout (int)(71.2) = 71,
            // newradiusout (int)(71/1.44) = 49.
            int textsize = Math.Max(parameters.iXTextSize, parameters.iYTextSize);

            // Don't mind the math, basically it calculates the quotient of the distance between scales and the distance between the scales and the labels, in case anyone needs it.
            // Half of the halfsize of the element (radius)
            int oldradius = parameters.iWidth / 2 - textsize;
            // Radius
            int newradius = (int)(oldradius / 1.44);
            // Outer radius
            int oldradiusout = (int)(0.356 * parameters.iWidth);
            // Outer radius ( hip^2 = sM^2 + p^2 => p² = hip^2 - sM^2 => outer= sqrt(hip*hip-(0.7*width)*(0.7*width)) (*new for this version) => radious = 1.440221279958552264... ~1.44
            int newradiusout = (int)(oldradiusout / 1.44);
            // Old and new values are kept so that later steps can use both; with a default
            // background each old value equals its new value.
            int old_iScaleMovement = 0;
            int new_iScaleMovement = 0;
            int old_iScaleLength = 0;
            int new_iScaleLength = 0;

            // If i recall correctly, this 2 for loops are mandatory to asure that we get the right values and not another because of the order change (up to now, at least in the XML that i was checking with those values in my hands, the order was this one, but since it is a subelement, it would be better to fund the node and update it).
            for (iIndex = 0; iIndex < structtypenode.ChildCount; iIndex++)
            {
                IBasicTypeNode child = (IBasicTypeNode)structtypenode.GetChild(iIndex);
                if (child.Name.Equals("iScaleMovement"))
                {
                    old_iScaleMovement = (short)child.Value;
                    // A default background leaves movement and length as stored, but the label
                    // height is still recalculated.
                    if (!bUsesDefaultBackgroundImage)
                    {
                        // Continuing the example, a movement of 10 becomes (short)(61/49*10) = 12.
                        UpdateScaleMovement(child, newradius, newradiusout);
                    }
                    new_iScaleMovement = (short)child.Value;
                    break;
                }
            }

            // Length must follow movement, because UpdateScaleLength needs both the old and new
            // movement.
            for (iIndex = 0; iIndex < structtypenode.ChildCount; iIndex++)
            {
                IBasicTypeNode child = (IBasicTypeNode)structtypenode.GetChild(iIndex);
                if (child.Name.Equals("iScaleLength"))
                {
                    old_iScaleLength = (short)child.Value;
                    if (!bUsesDefaultBackgroundImage)
                    {
                        // The arguments bind by position, so the parameter iScaleOutNew receives
                        // oldradiusout and iScaleInOld receives newradius. With movement 10 to 12,
                        // a length of 20 becomes (short)(0.97*(610-588)/22 + 27/22*20) = 25.
                        UpdateScaleLength(child, oldradius, oldradiusout, newradius, newradiusout, old_iScaleMovement, new_iScaleMovement);
                    }
                    new_iScaleLength = (short)child.Value;
                    break;
                }
            }

            for (iIndex = 0; iIndex < structtypenode.ChildCount; iIndex++)
            {
                IBasicTypeNode child = (IBasicTypeNode)structtypenode.GetChild(iIndex);
                if (child.Name.Equals("iLabelHeight"))
                {
                    // Both outer scale positions come from the same formula with the old and new
                    // inputs; the example gives 22 for old and 22 for new.
                    int old_iScaleOut = UpdateScaleOut(oldradius, newradius, old_iScaleMovement, old_iScaleLength);
                    int new_iScaleOut = UpdateScaleOut(oldradiusout, newradiusout, new_iScaleMovement, new_iScaleLength);
                    // Example: (56/53.6)*(50+0)-50 = 2.24, so a label height of 0 becomes 2.
                    UpdateLabelHeight(child, old_iScaleOut, new_iScaleOut, parameters.iWidth, textsize);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns (0.97*iScaleIn*scaleMovement + (iScaleOut-iScaleIn)*scaleLength)/50, truncated
        /// to an int.
        /// </summary>
        int UpdateScaleOut(int iScaleOut, int iScaleIn, int scaleMovement, int scaleLength)
        {
            return (int)((0.97 * iScaleIn * scaleMovement + (iScaleOut - iScaleIn) * scaleLength) / 50);
        }
        /// <summary>
        /// Adds a movement-derived offset to the old length scaled by the ratio of the two radius
        /// spans, then truncates the result to short.
        /// </summary>
        void UpdateScaleLength(IBasicTypeNode scaleLengthNode, int iScaleOutOld, int iScaleOutNew, int iScaleInOld, int iScaleInNew, int scaleMovementOld, int scaleMovementNew)
        {
            double mathscalemovementin = 0.97 * (iScaleInOld * scaleMovementOld - iScaleInNew * scaleMovementNew) / (iScaleOutNew - iScaleInNew);
            double mathscalelength = (1.0 * (iScaleOutOld - iScaleInOld)) / (iScaleOutNew - iScaleInNew);
            scaleLengthNode.Value = (short)(mathscalemovementin + mathscalelength * (short)scaleLengthNode.Value);
        }
        /// <summary>
        /// Scales the stored movement by iScaleInOld/iScaleInNew, computed in double and truncated
        /// to short.
        /// </summary>
        void UpdateScaleMovement(IBasicTypeNode scaleMovementNode, int iScaleInOld, int iScaleInNew)
        {
            scaleMovementNode.Value = (short)(1.0 * iScaleInOld / iScaleInNew * (short)scaleMovementNode.Value);
        }
        /// <summary>
        /// Applies the ratio (2*old + textsize) / (2*new + 0.004*textsize*width) to the label
        /// height offset by 50, then removes the offset again.
        /// </summary>
        void UpdateLabelHeight(IBasicTypeNode labelHeightNode, int iScaleOutOld, int iScaleOutNew, int iWidth, int iTextSize)
        {
            labelHeightNode.Value = (short)(((2.0 * iScaleOutOld + iTextSize) / (2.0 * iScaleOutNew + 0.004 * iTextSize * iWidth) * (50 + (short)labelHeightNode.Value)) - 50);
        }

        /// <summary>
        /// A background without an m_BackgroundOwnImage child counts as the default image.
        /// </summary>
        bool UsesDefaultBackgroundImage(ITypeNode node)
        {
            int iIndex;

            ITypeNode backgroundimageownimage = null;
            for (iIndex = 0; iIndex < node.ChildCount; iIndex++)
            {
                if (((ITypeNode)node.GetChild(iIndex)).Name.Equals("m_BackgroundOwnImage"))
                {
                    backgroundimageownimage = (ITypeNode)node.GetChild(iIndex);
                    break;
                }
            }

            if (backgroundimageownimage == null)
            {
                return true;
            }

            for (iIndex = 0; iIndex < backgroundimageownimage.ChildCount; iIndex++)
            {
                if (backgroundimageownimage.GetChild(iIndex).Name.Equals("m_stBitmapID"))
                {
                    break;
                }
            }
            // Compares the text of the m_stBitmapID child with "<default>".
            return ((IBasicTypeNode)backgroundimageownimage.GetChild(iIndex)).Value.ToString().Equals("<default>");
        }

        /// <summary>
        /// True when the PositioningSource child reads "STYLE".
        /// </summary>
        bool UsesStylePositioning(ITypeNode node)
        {
            int iIndex = 0;

            for (iIndex = 0; iIndex < node.ChildCount; iIndex++)
            {
                if (((ITypeNode)node.GetChild(iIndex)).Name.Equals("PositioningSource"))
                {
                    break;
                }
            }
            return ((IBasicTypeNode)node.GetChild(iIndex)).Value.ToString().Equals("STYLE");
        }

        bool CheckIfLabelsOutside(ITypeNode node, string stElementName)
        {
            // Only the first child of m_Labels is read as the label position.
            IBasicTypeNode iLabelTypeNode = (IBasicTypeNode)node.GetChild(0);// Always first

            // An unset position counts as outside only for Potentiometer360; for every other
            // element it counts as not outside.
            if (iLabelTypeNode.Value == null)
            {
                if (stElementName.Equals("Potentiometer360"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return iLabelTypeNode.Value.ToString().Equals("OUTSIDE");
        }

        /// <summary>
        /// Reads iWidth from m_StaticPosition as a boxed short.
        /// </summary>
        void SetWidth(ITypeNode node, ref PositioningParameters parameters, string stElementName)
        {
            int iIndex;

            for (iIndex = 0; iIndex < node.ChildCount; iIndex++)
            {
                if (node.GetChild(iIndex).Name.Equals("iWidth"))
                {
                    break;
                }
            }
            parameters.iWidth = (short)((IBasicTypeNode)node.GetChild(iIndex)).Value;

            // Special case (90 degrees)-> 2*width (No need for 180, because it is changed for that)
            if (stElementName.Equals("Meter90"))
            {
                // A Meter90 with a width of 100 is computed as 200.
                parameters.iWidth *= 2;
            }
        }

        /// <summary>
        /// Every child is scanned and no loop exits early, so both sizes are found in any order.
        /// </summary>
        void SetTextSize(ITypeNode node, ref PositioningParameters parameters)
        {
            // In every node
            for (int iIndex = 0; iIndex < node.ChildCount; iIndex++)
            {
                if (node.GetChild(iIndex).Name.Equals("iXTextSize"))
                {
                    // Stored sizes get a margin: 2 is added to the X size and 1 to the Y size, so
                    // 10 and 8 become 12 and 9.
                    parameters.iXTextSize = (short)((IBasicTypeNode)node.GetChild(iIndex)).Value + 2;
                }
                else if (node.GetChild(iIndex).Name.Equals("iYTextSize"))
                {
                    parameters.iYTextSize = (short)((IBasicTypeNode)node.GetChild(iIndex)).Value + 1;
                }
            }
        }
    }
}
