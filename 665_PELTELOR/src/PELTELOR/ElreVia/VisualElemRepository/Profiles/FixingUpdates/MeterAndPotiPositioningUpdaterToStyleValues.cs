namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualObject;

    /// <summary>
    /// Updates a visualization:<br/>
    /// Sets the usage of Style Values for positioning and scaling of meters and potentiometer. This change is only done (in Libraries) if the library versions are &lt; 3.5.6 and &gt;= 3.5.6.<br/>
    /// used by the manual ProfileSwitch
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "struct is only used here")]
    internal class MeterAndPotiPositioningUpdaterToStyleValues : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Contains all needed positioning and scale values for the visulization elements
        /// </summary>
        public struct stPositioning
        {
            /// <summary>
            /// Positioning "Needle Movement". If this value is 100 then the StyleValues for Meter / Potentiometer are used
            /// </summary>
            public int iNeedleMovement;

            /// <summary>
            /// Positioning "Scale Movement". If this value is 51 then the StyleValues for Meter / Potentiometer are used
            /// </summary>
            public int iScaleMovement;

            /// <summary>
            /// Positioning "Scale Length". If this value is 50 then the StyleValues for Meter / Potentiometer are used
            /// </summary>
            public int iScaleLength;

            /// <summary>
            /// Positioning "Label Height". If this value is 50 then the StyleValues for Meter / Potentiometer are used
            /// </summary>
            public int iLabelHeight;

            /// <summary>
            /// Positioning "Unit Height". If this value is 50 then the StyleValues for Meter / Potentiometer are used
            /// </summary>
            public int iUnitHeight;

            /// <summary>
            /// Positioning "Offset". If this value is 0 then the StyleValues for Meter / Potentiometer are used
            /// </summary>
            public int iOffset;
        }

        /// <summary>
        /// Library version of the old profile
        /// </summary>
        private Version _VersionLibOld;

        /// <summary>
        /// Library version of the new profile
        /// </summary>
        private Version _VersionLibNew;

        /// <summary>
        /// Profile Switch: Start of the instance check of the visualization
        /// </summary>
        /// <param name="projectHandle">Current project handle</param>
        public void StartCheckForUpdate(int projectHandle)
        {
            // Is not used in this class, it is needed for the switch for all visualisations
        }

        /// <summary>
        /// Profile Switch: Terminating the check of the visualization
        /// </summary>
        public void EndCheckForUpdate()
        {
            // ist not used in this class, it is needed for the switch all visualisation
        }

        /// <summary>
        /// Update of a changed visualization in this case:<br/>
        /// Sets the usage of Style Values for positioning and scaling of meters and potentiometer
        /// </summary>
        /// <param name="vo">The visualization to update</param>
        public void Update(IVisualObject vo)
        {
            // A null visualization is ignored; the element list is passed to the wrapper without a
            // null check.
            if (vo != null)
            {
                IFlatVisualElementList flatWrapper = APEnvironment.CreateFlatVisualElementWrapper();
                flatWrapper.Initialize(vo.VisualElemList);
                foreach (IVisualElem ve in flatWrapper)
                {
                    if (ve.DescriptionTree != null && ve.DescriptionTree.TypeNodes != null)
                    {
                        // Potentiometer is not in this list, unlike the colour updater; only these
                        // five element names carry m_Positioning.
                        if (ve.ElementName.Equals("Meter") || ve.ElementName.Equals("Meter90") || ve.ElementName.Equals("Meter180") || ve.ElementName.Equals("Potentiometer360") || ve.ElementName.Equals("Meter360"))
                        {
                            bool bUseStyleValues = true;
                            stPositioning PositioningValues = new stPositioning();
                            // The loop relies on m_Positioning coming before m_PositioningValues
                            // in TypeNodes. If the order is reversed, SetPositioningValues sees
                            // the defaults: true and all-zero values.
                            foreach (ITypeNode node in ve.DescriptionTree.TypeNodes)
                            {
                                if (node.Name.Equals("m_Positioning"))
                                {
                                    // The old m_Positioning values decide whether style values
                                    // fit, and they are copied over into m_PositioningValues.
                                    CheckPositioningValues(node, out bUseStyleValues, out PositioningValues);
                                }
                                else if (node.Name.Equals("m_PositioningValues"))
                                {
                                    // When every old value equals its style default, nothing is
                                    // written and the element keeps using style values.
                                    SetPositioningValues(node, bUseStyleValues, PositioningValues, ve);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the version of the old visualization library is smaller than the corresponding version of the current visualization library (both are needed).
        /// </summary>
        /// <param name="vo">The visualization used to get the library information</param>
        /// <returns><c>true</c> if the visualization needs an update (if the library version of the old visualization profile is smaller then the version of the new visualization profile and the visualization contains the visu element. Otherwise <c>false</c></returns>
        public bool IsToUpdate(IVisualObject vo)
        {
            // No need to check a visualisation, we need the version of the old and the current library
            // Second position in the version is smaller, it is also neccesary to check this
            if (_VersionLibNew == null ||_VersionLibOld == null)
            {
                // Without a VisuElemMeter library in both profiles, no version crossing can be
                // found and nothing is updated.
                return false;
            }
            Version lVersionLib356 = new Version(3, 5, 6, 0);
            IVisualElemList visuElList = vo.VisualElemList;
            if (visuElList != null && _VersionLibOld < lVersionLib356 && _VersionLibNew >= lVersionLib356)
            {
                IFlatVisualElementList flatWrapper = APEnvironment.CreateFlatVisualElementWrapper();
                flatWrapper.Initialize(vo.VisualElemList);
                foreach (IVisualElem ve in flatWrapper)
                {
                    if (ve.ElementName.Equals("Meter") || ve.ElementName.Equals("Meter90") || ve.ElementName.Equals("Meter180") || ve.ElementName.Equals("Meter360") || ve.ElementName.Equals("Potentiometer360"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Gets the ordinal.
        /// </summary>
        /// <remarks>
        ///   <para>This is a number that indicates in which order the updaters are called</para>
        /// </remarks>
        /// <returns>The ordinal</returns>
        public int Ordinal
        {
            // Runs after the colour updater with ordinal 3400.
            get { return 3500; }
        }

        /// <summary>
        /// Saves the library version of VisuElemMeter of the old and new profile.
        /// </summary>
        /// <param name="oldProfile">Current used visualization profile</param>
        /// <param name="newProfile">Visualization profile to switch to</param>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // The first library titled VisuElemMeter wins; if none is found, the field keeps its
            // previous value, which may be null.
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation library in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (library.Title.Equals("VisuElemMeter"))
                    {
                        _VersionLibOld = library.Version;
                        break;
                    }
                }
            }
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation library in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (library.Title.Equals("VisuElemMeter"))
                    {
                        _VersionLibNew = library.Version;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The defaults are 100, 51, 50, 50, 50 and 0. Any one differing value, for example a
        /// needle movement of 90, turns bUseStyleValues off so the own values are kept.
        /// </summary>
        private void CheckPositioningValues(ITypeNode node, out bool bUseStyleValues, out stPositioning PositioningValues)
        {
            bUseStyleValues = true;
            PositioningValues = new stPositioning();
            for (int i = 0; i < node.ChildCount; i++)
            {
                ITypeNode childNode = node.GetChild(i);
                if (childNode.Name.Equals("iNeedleMovement"))
                {
                    IBasicTypeNode btNode = childNode as IBasicTypeNode;
                    if (btNode != null)
                    {
                        // Values are unboxed as short, so the node value must be a boxed short;
                        // other boxed types throw InvalidCastException.
                        PositioningValues.iNeedleMovement = (short)btNode.Value;
                        if (PositioningValues.iNeedleMovement != 100)
                        {
                            bUseStyleValues = false;
                        }
                    }
                }
                else if (childNode.Name.Equals("iScaleMovement"))
                {
                    IBasicTypeNode btNode = childNode as IBasicTypeNode;
                    if (btNode != null)
                    {
                        PositioningValues.iScaleMovement = (short)btNode.Value;
                        if (PositioningValues.iScaleMovement != 51)
                        {
                            bUseStyleValues = false;
                        }
                    }
                }
                else if (childNode.Name.Equals("iScaleLength"))
                {
                    IBasicTypeNode btNode = childNode as IBasicTypeNode;
                    if (btNode != null)
                    {
                        PositioningValues.iScaleLength = (short)btNode.Value;
                        if (PositioningValues.iScaleLength != 50)
                        {
                            bUseStyleValues = false;
                        }
                    }
                }
                else if (childNode.Name.Equals("iLabelHeight"))
                {
                    IBasicTypeNode btNode = childNode as IBasicTypeNode;
                    if (btNode != null)
                    {
                        PositioningValues.iLabelHeight = (short)btNode.Value;
                        if (PositioningValues.iLabelHeight != 50)
                        {
                            bUseStyleValues = false;
                        }
                    }
                }
                else if (childNode.Name.Equals("iUnitHeight"))
                {
                    IBasicTypeNode btNode = childNode as IBasicTypeNode;
                    if (btNode != null)
                    {
                        PositioningValues.iUnitHeight = (short)btNode.Value;
                        if (PositioningValues.iUnitHeight != 50)
                        {
                            bUseStyleValues = false;
                        }
                    }
                }
                else if (childNode.Name.Equals("iOffset"))
                {
                    IBasicTypeNode btNode = childNode as IBasicTypeNode;
                    if (btNode != null)
                    {
                        PositioningValues.iOffset = (short)btNode.Value;
                        if (PositioningValues.iOffset != 0)
                        {
                            bUseStyleValues = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only for elements with non-default positioning: it sets PositioningSource to OWN and
        /// copies the old values, so their look is unchanged.
        /// </summary>
        private void SetPositioningValues(ITypeNode node, bool bUseStyleValues, stPositioning PositioningValues, IVisualElem elem)
        {
            for (int i = 0; i < node.ChildCount; i++)
            {
                ITypeNode childNode = node.GetChild(i);
                if (childNode.Name.Equals("PositioningSource"))
                {
                    if (!bUseStyleValues)
                    {
                        IBasicTypeNode btNode = childNode as IBasicTypeNode;
                        // Set the value to OWN in the PositioningSource
                        if (elem is IVisualElemMemberProvider)
                        {
                            // The member is obtained through the provider when possible, and
                            // assignment goes through it; the raw node is used only when no member
                            // is returned.
                            IVisualElemMember ve = (elem as IVisualElemMemberProvider).GetVisualElemMember(btNode.CRCIdNumber, null, true, "OWN");
                            if (ve != null)
                            {
                                ve.Value = "OWN";
                            }
                            else
                            {
                                if (btNode != null)
                                {
                                    btNode.Value = "OWN";
                                }
                            }
                        }
                    }
                }
                else if (childNode.Name.Equals("Positioning") && !bUseStyleValues && childNode.ChildCount > 0)
                {
                    // Each sub-node matched by name receives the value read from m_Positioning.
                    // Unmatched names are left as they are.
                    for (int j = 0; j < childNode.ChildCount; j++)
                    {
                        ITypeNode subChildNode = childNode.GetChild(j);
                        IBasicTypeNode btNode = subChildNode as IBasicTypeNode;
                        if (elem is IVisualElemMemberProvider)
                        {
                            IVisualElemMemberProvider provider = elem as IVisualElemMemberProvider;
                            if (subChildNode.Name.Equals("iNeedleMovement"))
                            {
                                IVisualElemMember ve = provider.GetVisualElemMember(btNode.CRCIdNumber, null, true, PositioningValues.iNeedleMovement);
                                if (ve != null)
                                {
                                    ve.Value = PositioningValues.iNeedleMovement;
                                }
                                else
                                {
                                    if (btNode != null)
                                    {
                                        btNode.Value = PositioningValues.iNeedleMovement;
                                    }
                                }
                            }
                            else if (subChildNode.Name.Equals("iScaleMovement"))
                            {
                                IVisualElemMember ve = provider.GetVisualElemMember(btNode.CRCIdNumber, null, true, PositioningValues.iScaleMovement);
                                if (ve != null)
                                {
                                    ve.Value = PositioningValues.iScaleMovement;
                                }
                                else
                                {
                                    if (btNode != null)
                                    {
                                        btNode.Value = PositioningValues.iScaleMovement;
                                    }
                                }
                            }
                            else if (subChildNode.Name.Equals("iScaleLength"))
                            {
                                IVisualElemMember ve = provider.GetVisualElemMember(btNode.CRCIdNumber, null, true, PositioningValues.iScaleLength);
                                if (ve != null)
                                {
                                    ve.Value = PositioningValues.iScaleLength;
                                }
                                else
                                {
                                    if (btNode != null)
                                    {
                                        btNode.Value = PositioningValues.iScaleLength;
                                    }
                                }
                            }
                            else if (subChildNode.Name.Equals("iLabelHeight"))
                            {
                                IVisualElemMember ve = provider.GetVisualElemMember(btNode.CRCIdNumber, null, true, PositioningValues.iLabelHeight);
                                if (ve != null)
                                {
                                    ve.Value = PositioningValues.iLabelHeight;
                                }
                                else
                                {
                                    if (btNode != null)
                                    {
                                        btNode.Value = PositioningValues.iLabelHeight;
                                    }
                                }
                            }
                            else if (subChildNode.Name.Equals("iUnitHeight"))
                            {
                                IVisualElemMember ve = provider.GetVisualElemMember(btNode.CRCIdNumber, null, true, PositioningValues.iUnitHeight);
                                if (ve != null)
                                {
                                    ve.Value = PositioningValues.iUnitHeight;
                                }
                                else
                                {
                                    if (btNode != null)
                                    {
                                        btNode.Value = PositioningValues.iUnitHeight;
                                    }
                                }
                            }
                            else if (subChildNode.Name.Equals("iOffset"))
                            {
                                IVisualElemMember ve = provider.GetVisualElemMember(btNode.CRCIdNumber, null, true, PositioningValues.iOffset);
                                if (ve != null)
                                {
                                    ve.Value = PositioningValues.iOffset;
                                }
                                else
                                {
                                    if (btNode != null)
                                    {
                                        btNode.Value = PositioningValues.iOffset;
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
