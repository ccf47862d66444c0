/*
 * Converts hard-coded colors in meter and potentiometer elements into named style colors during a
 * manual profile switch. SetProfiles has to run first: it records the VisuElemMeter library
 * version of the old and the new profile. IsToUpdate answers true only when that version crosses
 * 3.5.6 upward and the visualization holds a Meter, Meter90, Meter180, Meter360, Potentiometer360
 * or Potentiometer element. Update then inspects the scale color, the arrow color (meters only)
 * and the label font color of those elements, and replaces a color only while it still holds the
 * specific value tested below. The two version fields are the only state; they persist between
 * calls, and the start and end hooks do nothing.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualObject;

    /// <summary>
    /// Updates a visualization:<br/>
    /// Sets the usage of Style Values for StyleColors in the Visu Elements Meter, Meter90, Meter180, Meter360, Potentiometer360 and Potentiometer. This change is only done (in Libraries) if the library versions are &lt; 3.5.6 and &gt;= 3.5.6.<br/>
    /// used by the manual ProfileSwitch
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "struct is only used here")]
    internal class MeterAndPotiColorUpdaterToStyleValues : IOneTimeProfileSwitchUpdater
    {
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
        /// Sets the usage of Style Values for StyleColors in the Visu Elements Meter, Meter90, Meter180, Meter360, Potentiometer360 and Potentiometer
        /// </summary>
        /// <param name="vo">The visualization to update</param>
        public void Update(IVisualObject vo)
        {
            // A null visualization is ignored.
            if (vo != null)
            {
                // The elements are read through the same flat wrapper over the element list that
                // IsToUpdate scans.
                IFlatVisualElementList flatWrapper = APEnvironment.CreateFlatVisualElementWrapper();
                flatWrapper.Initialize(vo.VisualElemList);
                foreach (IVisualElem ve in flatWrapper)
                {
                    // An element without a description tree or type nodes has none of the values
                    // edited here and is skipped.
                    if (ve.DescriptionTree != null && ve.DescriptionTree.TypeNodes != null)
                    {
                        // Only these six element names are handled, by exact, case-sensitive
                        // string comparison.
                        if (ve.ElementName.Equals("Meter") || ve.ElementName.Equals("Meter90") || ve.ElementName.Equals("Meter180") || ve.ElementName.Equals("Meter360") || ve.ElementName.Equals("Potentiometer360") || ve.ElementName.Equals("Potentiometer"))
                        {
                            bool bPotentiometer = false;
                            // The potentiometer flag selects the Potentiometer canonical names
                            // instead of the Meter ones and keeps the element out of the m_Arrow
                            // branch.
                            if (ve.ElementName.Equals("Potentiometer360") || ve.ElementName.Equals("Potentiometer"))
                            {
                                bPotentiometer = true;
                            }
                            // Each top-level type node is examined once, and m_Scale, m_Arrow and
                            // m_Labels are handled independently, so one element can receive up to
                            // three replacements in a single pass.
                            foreach (ITypeNode node in ve.DescriptionTree.TypeNodes)
                            {
                                // getting m_Scale
                                if (node.Name.Equals("m_Scale"))
                                {
                                    // Only the first child named dwColor is handled, because every
                                    // path inside the match ends in break.
                                    for (int k = 0; k < node.ChildCount; k++)
                                    {
                                        ITypeNode childNode = node.GetChild(k);
                                        // getting dwColor
                                        if (childNode.Name.Equals("dwColor"))
                                        {
                                            IBasicTypeNode scaleNode = childNode as IBasicTypeNode;
                                            // An element that cannot provide members is skipped
                                            // before anything is created, since the write-back
                                            // below casts the element to
                                            // IVisualElemMemberProvider.
                                            if (!(ve is IVisualElemMemberProvider))
                                            {
                                                break;
                                            }
                                            // The style color object is created before the value
                                            // test but is only used when the test passes.
                                            INamedStyleColor2 namedScaleStyleColor = APEnvironment.CreateNamedStyleColor();
                                            bool bChanged = false;
                                            uint uiColor;
                                            // Only a value boxed exactly as uint qualifies; a
                                            // value of any other type leaves bChanged false and
                                            // the node unchanged.
                                            if (scaleNode.Value.GetType() == typeof(uint))
                                            {
                                                uiColor = Convert.ToUInt32(scaleNode.Value);
                                                // Only uint.MaxValue triggers a replacement; any
                                                // other stored scale color is kept as it is.
                                                if (uiColor == uint.MaxValue)
                                                {
                                                    if (namedScaleStyleColor != null)
                                                    {
                                                        // In an unchecked context the cast to int keeps the
                                                        // 32-bit pattern, so the fallback color carries the
                                                        // same ARGB bits that were stored, all of them set.
                                                        namedScaleStyleColor.SetFallbackColor(Color.FromArgb((int)uiColor));
                                                        if (bPotentiometer)
                                                        {
                                                            namedScaleStyleColor.SetCanonicalName("Element-Potentiometer-ScaleColor");
                                                        }
                                                        else
                                                        {
                                                            namedScaleStyleColor.SetCanonicalName("Element-Meter-ScaleColor");
                                                        }
                                                        // If CreateNamedStyleColor returned null, bChanged
                                                        // stays false and the replacement is abandoned.
                                                        bChanged = true;
                                                    }
                                                }
                                            }
                                            if (!bChanged)
                                            {
                                                break;
                                            }
                                            // The node's CRC id and the new value are passed to
                                            // GetVisualElemMember; when a member comes back the
                                            // style color is assigned to it, otherwise it is
                                            // written directly into the type node.
                                            IVisualElemMember vem = (ve as IVisualElemMemberProvider).GetVisualElemMember(scaleNode.CRCIdNumber, null, true, namedScaleStyleColor);
                                            if (vem != null)
                                            {
                                                vem.Value = namedScaleStyleColor;
                                            }
                                            else
                                            {
                                                if (scaleNode != null)
                                                {
                                                    scaleNode.Value = namedScaleStyleColor;
                                                }
                                            }
                                            // The loop stops after the first dwColor child,
                                            // whether or not anything was written.
                                            break;
                                        }
                                    }
                                }
                                // getting m_Arrow, A Potentiotmeter has no Arrow
                                else if (node.Name.Equals("m_Arrow") && !bPotentiometer)
                                {
                                    // This follows the same sequence as the scale color but for
                                    // dwArrowColor, with one canonical name only, because
                                    // potentiometers never reach this branch.
                                    for (int k = 0; k < node.ChildCount; k++)
                                    {
                                        ITypeNode childNode = node.GetChild(k);
                                        if (childNode.Name.Equals("dwArrowColor"))
                                        {
                                            IBasicTypeNode arrowNode = childNode as IBasicTypeNode;
                                            if (!(ve is IVisualElemMemberProvider))
                                            {
                                                break;
                                            }
                                            INamedStyleColor2 namedArrowStyleColor = APEnvironment.CreateNamedStyleColor();
                                            bool bChanged = false;
                                            uint uiColor;
                                            if (arrowNode.Value.GetType() == typeof(uint))
                                            {
                                                uiColor = Convert.ToUInt32(arrowNode.Value);
                                                if (uiColor == uint.MaxValue)
                                                {
                                                    if (namedArrowStyleColor != null)
                                                    {
                                                        namedArrowStyleColor.SetFallbackColor(Color.FromArgb((int)uiColor));
                                                        namedArrowStyleColor.SetCanonicalName("Element-Meter-ArrowColor");
                                                        bChanged = true;
                                                    }
                                                }
                                            }
                                            if (!bChanged)
                                            {
                                                break;
                                            }
                                            IVisualElemMember vem = (ve as IVisualElemMemberProvider).GetVisualElemMember(arrowNode.CRCIdNumber, null, true, namedArrowStyleColor);
                                            if (vem != null)
                                            {
                                                vem.Value = namedArrowStyleColor;
                                            }
                                            else
                                            {
                                                if (arrowNode != null)
                                                {
                                                    arrowNode.Value = namedArrowStyleColor;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                                // getting m_Labels, NamedStyleFont exists also for SubNodes
                                else if (node.Name.Equals("m_Labels"))
                                {
                                    // oFont keeps the Font value exactly as stored, possibly a
                                    // list, so it can be written back in its original shape.
                                    // oColor holds the color taken from it, and uiColor the color
                                    // that becomes the fallback. The first Font child ends the
                                    // loop in every case.
                                    object oFont = null;
                                    object oColor = null;
                                    uint uiColor = 0;
                                    // This is opaque black, ARGB 0xFF000000, and a label color
                                    // equal to it is the one that gets replaced.
                                    Color tBlack = Color.FromArgb(255, 0, 0, 0);
                                    bool bChanged = false;
                                    for (int k = 0; k < node.ChildCount; k++)
                                    {
                                        ITypeNode childNode = node.GetChild(k);
                                        if (childNode.Name.Equals("Font"))
                                        {
                                            // Only a structured node that exposes a value is
                                            // inspected; any other Font node leaves bChanged
                                            // false, and the break below ends the loop.
                                            if (childNode is IStructuredTypeNode)
                                            {
                                                IStructuredTypeNode stNode = childNode as IStructuredTypeNode;
                                                if (stNode is IStructuredTypeNodeHasValue)
                                                {
                                                    object oValue = (stNode as IStructuredTypeNodeHasValue).Value;
                                                    // The raw value is saved before unwrapping so that
                                                    // the original container, not the unwrapped entry,
                                                    // is what gets modified and written back.
                                                    oFont = oValue;
                                                    if (oValue != null)
                                                    {
                                                        // An ArrayList with one entry is unwrapped to that
                                                        // entry, and one with five entries is read at its
                                                        // fifth entry. Lists of other lengths stay as they
                                                        // are and match none of the checks below. Example: a
                                                        // five-entry list whose fifth entry is the uint
                                                        // 0xFF000000 yields oColor 0xFF000000, so bChanged
                                                        // becomes true.
                                                        if (oValue.GetType() == typeof(ArrayList))
                                                        {
                                                            ArrayList lList = (ArrayList)oValue;
                                                            if (lList.Count == 1)
                                                            {
                                                                oValue = lList[0];
                                                            }
                                                            else if (lList.Count == 5)
                                                            {
                                                                oValue = lList[4];
                                                            }
                                                        }
                                                        // The color comes from a named style font, a font
                                                        // description or a bare uint; any other type leaves
                                                        // oColor null and nothing is changed.
                                                        if (oValue is INamedStyleFont)
                                                        {
                                                            INamedStyleFont NamedStyleFont = oValue as INamedStyleFont;
                                                            if (NamedStyleFont != null)
                                                            {
                                                                oColor = NamedStyleFont.FontColor;
                                                            }
                                                        }
                                                        else if (oValue is IFontDescription)
                                                        {
                                                            IFontDescription FontDesciption = oValue as IFontDescription;
                                                            if (FontDesciption != null)
                                                            {
                                                                oColor = FontDesciption.Color;
                                                            }
                                                        }
                                                        else if (oValue.GetType() == typeof(uint))
                                                        {
                                                            oColor = oValue;
                                                        }
                                                    }
                                                    if (oColor != null)
                                                    {
                                                        // A uint must equal 0xFF000000 exactly. A Color must
                                                        // have the same ARGB value as tBlack, and uiColor is
                                                        // then taken from it: ToArgb of opaque black cast to
                                                        // uint gives 0xFF000000.
                                                        if (oColor.GetType() == typeof(uint))
                                                        {
                                                            uiColor = Convert.ToUInt32(oColor);
                                                            if (uiColor == 0xFF000000)
                                                            {
                                                                bChanged = true;
                                                            }
                                                        }
                                                        else if (oColor is Color)
                                                        {
                                                            Color tColor = (Color)oColor;
                                                            if (tBlack.ToArgb() == tColor.ToArgb())
                                                            {
                                                                bChanged = true;
                                                                uiColor = (uint)tColor.ToArgb();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Any other color type leaves bChanged false.
                                                            bChanged = false;
                                                        }
                                                    }
                                                }
                                            }
                                            // With nothing to replace, the Font child is left
                                            // untouched and the search ends.
                                            if (!bChanged)
                                            {
                                                break;
                                            }

                                            // oNewValue starts as the stored value and is
                                            // unwrapped the same way as during the check; oFont is
                                            // what is finally written.
                                            object oNewValue = oFont;
                                            // Create the style color
                                            INamedStyleColor2 namedFontStyleColor = APEnvironment.CreateNamedStyleColor();
                                            if (namedFontStyleColor != null)
                                            {
                                                // The fallback color is the black value found above.
                                                namedFontStyleColor.SetFallbackColor(Color.FromArgb((int)uiColor));
                                                if (bPotentiometer)
                                                {
                                                    namedFontStyleColor.SetCanonicalName("Element-Potentiometer-LabelFontColor");
                                                }
                                                else
                                                {
                                                    namedFontStyleColor.SetCanonicalName("Element-Meter-LabelFontColor");
                                                }
                                            }
                                            if (oNewValue != null)
                                            {
                                                // For a five-entry list the fifth entry is set to
                                                // uiColor, the same black value, and that list
                                                // itself is written back; the named style color is
                                                // not placed in this case. A one-entry list is
                                                // unwrapped so the font object inside can be
                                                // changed.
                                                if (oNewValue.GetType() == typeof(ArrayList))
                                                {
                                                    ArrayList lList = (ArrayList)oNewValue;
                                                    if (lList.Count == 1)
                                                    {
                                                        oNewValue = lList[0];
                                                    }
                                                    else if (lList.Count == 5)
                                                    {
                                                        lList[4] = uiColor;
                                                        oFont = oNewValue;
                                                    }
                                                }
                                                // A named style font or a font description receives
                                                // the style color as its color. The value written
                                                // back is then a new one-entry ArrayList holding it,
                                                // even if the font was stored unwrapped.
                                                if (oNewValue is INamedStyleFont2)
                                                {
                                                    INamedStyleFont2 namedFont = oNewValue as INamedStyleFont2;
                                                    if (namedFont != null)
                                                    {
                                                        namedFont.SetFontColor(namedFontStyleColor);
                                                        oFont = new ArrayList { namedFont };
                                                    }
                                                }
                                                else if (oNewValue is IFontDescription2)
                                                {
                                                    IFontDescription2 fontDescription = oNewValue as IFontDescription2;
                                                    if (fontDescription != null)
                                                    {
                                                        fontDescription.SetColor(namedFontStyleColor);
                                                        oFont = new ArrayList { fontDescription };
                                                    }
                                                }
                                                else if (oNewValue.GetType() == typeof(object[]))
                                                {
                                                    object[] optArray = oNewValue as object[];
                                                    if (optArray.Length >= 5)
                                                    {
                                                        optArray[4] = uiColor;
                                                    }
                                                    oFont = optArray;
                                                }
                                            }
                                            // The write-back works as for the colors: through the
                                            // member when the provider returns one, otherwise into
                                            // the node, but only when it is a basic type node and
                                            // oFont is not null.
                                            IVisualElemMember vem = (ve as IVisualElemMemberProvider).GetVisualElemMember(childNode.CRCIdNumber, null, true, oFont);
                                            if (vem != null)
                                            {
                                                vem.Value = oFont;
                                            }
                                            else
                                            {
                                                IBasicTypeNode fontNode = childNode as IBasicTypeNode;
                                                if (fontNode != null && oFont != null)
                                                {
                                                    fontNode.Value = oFont;
                                                }
                                            }
                                            // The first Font child ends the loop in every path.
                                            break;
                                        }
                                    }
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
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                // Without both versions the version window cannot be judged, so no visualization
                // is updated; this happens when SetProfiles found no VisuElemMeter library or was
                // never called.
                return false;
            }
            Version lVersionLib356 = new Version(3, 5, 6, 0);
            IVisualElemList visuElList = vo.VisualElemList;
            // A visualization without an element list never needs this update.
            if (visuElList != null && _VersionLibOld < lVersionLib356 && _VersionLibNew >= lVersionLib356)
            {
                IFlatVisualElementList flatWrapper = APEnvironment.CreateFlatVisualElementWrapper();
                flatWrapper.Initialize(vo.VisualElemList);
                foreach (IVisualElem ve in flatWrapper)
                {
                    // The first element with one of the six names is enough. Unlike Update, no
                    // description tree is required here, so a visualization can be flagged and
                    // still receive no change.
                    if (ve.ElementName.Equals("Meter") || ve.ElementName.Equals("Meter90") || ve.ElementName.Equals("Meter180") || ve.ElementName.Equals("Meter360") || ve.ElementName.Equals("Potentiometer360") || ve.ElementName.Equals("Potentiometer"))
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
            // The value is a constant, so this updater's position among the others does not depend
            // on the profiles or the project.
            get { return 3400; }
        }

        /// <summary>
        /// Saves the library version of VisuElemMeter of the old and new profile.
        /// </summary>
        /// <param name="oldProfile">Current used visualization profile</param>
        /// <param name="newProfile">Visualization profile to switch to</param>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // Either profile may be null, and its field is then left as it was.
            if (oldProfile != null)
            {
                // Only the first library titled exactly VisuElemMeter counts. If none matches,
                // _VersionLibOld is not assigned and keeps any earlier value, which may be null.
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
                // The same rule applies to the new profile: only a match assigns _VersionLibNew,
                // so an earlier value survives a profile that lacks the library.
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
    }
}
