/*
 * Moves SpinControl elements to their newer text properties when a profile switch upgrades the
 * "VisuElemsWinControls" library across version 3.5.6.0. SetProfiles records that library's
 * version in the old and new profile. IsToUpdate uses those versions, plus the presence of a
 * SpinControl, to select objects, and Update rewrites each SpinControl. Update reads the font and
 * font colour of the old static text properties. If they deviate from the style's "Font-Standard"
 * or from opaque black, the text property source is set to "OWN" and the old font is copied into
 * the new text properties; otherwise the element is left as it is.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using System;
using System.Collections;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal class SpinControlTextPropertiesUpdater : IOneTimeProfileSwitchUpdater
    {
        #region IOneTimeProfileSwitchUpdater Member

        /// <summary>
        /// Nothing to prepare here; this updater's only state comes from SetProfiles.
        /// </summary>
        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }

        public void Update(PELTELOR.ElreVia.VisualObject.IVisualObject vo)
        {
            if (vo != null)
            {
                string _name;
                // The style derived for this object supplies the "Font-Standard" entry against
                // which newer font descriptions are compared.
                IVisualizationStyle visuStyle = APEnvironment.StyleUtilities.DeriveStyle(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, out _name);

                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flatVisuElemList)
                {
                    // Only SpinControls that have a description tree are touched; every other
                    // element is passed over.
                    if ((elem.DescriptionTree != null) && (elem.DescriptionTree.TypeNodes != null) && elem.ElementName.Equals("SpinControl"))
                    {
                        object oldFont = null;
                        object oldFontColor = null;
                        // The flag starts true and is cleared when the font or its colour is not
                        // the standard one; a cleared flag is what triggers the rewrite below. The
                        // two branches share this flag and oldFont, so "m_pStaticTextProperties"
                        // must come before "m_TextProperties" in TypeNodes; in the reverse order
                        // the second branch would still see the initial true and change nothing.
                        bool bCorrespondWithStyle = true; // set this to false if the visu element won't be changed.
                        // Opaque black, ARGB 0xFF000000, is the only font colour treated as
                        // unchanged.
                        Color _black = Color.FromArgb(255, 0, 0, 0);

                        foreach (ITypeNode childNode in elem.DescriptionTree.TypeNodes)
                        {
                            if (childNode.Name.Equals("m_pStaticTextProperties"))
                            {
                                if (childNode.ChildCount > 0)
                                {
                                    // The static text properties are a single structured group
                                    // held as the first child.
                                    ITypeNode node_pStaticTextProperties = childNode.GetChild(0);
                                    for (int i = 0; i < node_pStaticTextProperties.ChildCount; i++)
                                    {
                                        ITypeNode node = node_pStaticTextProperties.GetChild(i);
                                        if (node.Name.Equals("Font") && node is IStructuredTypeNode)
                                        {
                                            IStructuredTypeNode node_Font = (node as IStructuredTypeNode);
                                            if (node_Font is IStructuredTypeNodeHasValue)
                                            {
                                                object value = (node_Font as IStructuredTypeNodeHasValue).Value;
                                                // The raw value is kept before the ArrayList
                                                // unwrapping below, and that raw value is what gets
                                                // written back as the element's own font, so its
                                                // original shape is preserved.
                                                oldFont = value;
                                                if (value != null)
                                                {
                                                    // This is an exact type check, and only the first
                                                    // entry of such a list is inspected.
                                                    if (value.GetType() == typeof(ArrayList))
                                                    {
                                                        value = (value as ArrayList)[0]; //do not change type of this element, because the content value is needed in this method. Type may be changed further down...
                                                    }
                                                    // A named style font counts as standard only under
                                                    // the canonical name "Font-Standard". Any other name
                                                    // clears the flag, and the break stops reading the
                                                    // remaining static text children.
                                                    if (value is INamedStyleFont) //old case
                                                    {
                                                        INamedStyleFont o = value as INamedStyleFont;
                                                        if (o != null)
                                                        {
                                                            if (!o.CanonicalName.Equals("Font-Standard")) //is just check for 'Font-Standard', for fonts which are differ from this default font there is no upgrade to new properties
                                                            {
                                                                bCorrespondWithStyle = false;
                                                                break;
                                                            }
                                                            // The named font's colour is checked against black
                                                            // further down.
                                                            oldFontColor = o.FontColor;
                                                        }
                                                    }
                                                    else if (value is IFontDescription) //new case
                                                    {
                                                        // Stays null when no style could be derived or the
                                                        // style has no "Font-Standard" entry, and a null
                                                        // here clears the flag.
                                                        IVisualizationStyleFont fontOfStyleToken = null;
                                                        if (visuStyle != null)
                                                        {
                                                            IVisualizationStyleEntry nameVisuStyleEntry;
                                                            visuStyle.TryGetEntry("Font-Standard", out nameVisuStyleEntry);

                                                            if (nameVisuStyleEntry != null)
                                                            {
                                                                fontOfStyleToken = (IVisualizationStyleFont)nameVisuStyleEntry.Value;
                                                            }
                                                        }

                                                        IFontDescription o = value as IFontDescription;

                                                        if ((o != null) && (fontOfStyleToken != null))
                                                        {
                                                            // Name, size and style must all match the style's
                                                            // standard font. For example, the same name and size
                                                            // but a bold style instead of the style's own
                                                            // setting clears the flag.
                                                            if ((o.Name == fontOfStyleToken.Name) && (o.Size == fontOfStyleToken.Size) && (o.Style == fontOfStyleToken.Style))
                                                            {
                                                                oldFontColor = o.Color;
                                                            }
                                                            else
                                                            {
                                                                bCorrespondWithStyle = false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            bCorrespondWithStyle = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bCorrespondWithStyle = false; // don´t update if no standard values are used.
                                                    }
                                                }

                                                // Runs only while the font still counts as standard.
                                                // When the font value was null, no colour was
                                                // recorded, the flag stays true, and the element is
                                                // left unchanged.
                                                if (bCorrespondWithStyle && (oldFontColor != null)) // if fonts are standard: check the old fontcolor - only update if it is black (color style not changed by user) - if not -> no upgrade to new properties 
                                                {
                                                    // A colour stored as uint must equal 0xFF000000,
                                                    // which is 4278190080.
                                                    if (oldFontColor.GetType() == typeof(uint))
                                                    {
                                                        if (Convert.ToUInt32(oldFontColor) != Decimal.ToUInt32(0xFF000000))
                                                        {
                                                            bCorrespondWithStyle = false;
                                                        }
                                                    }
                                                    else if (oldFontColor is Color)
                                                    {
                                                        // Comparing through ToArgb checks only the ARGB
                                                        // value, so Color.Black and Color.FromArgb(255, 0,
                                                        // 0, 0) both pass, although the == operator would
                                                        // tell them apart.
                                                        if (((Color)oldFontColor).ToArgb() != _black.ToArgb())
                                                        {
                                                            bCorrespondWithStyle = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A colour of any other type clears the flag.
                                                        bCorrespondWithStyle = false;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            } // end m_pStaticTextProperties
                            else if (childNode.Name.Equals("m_TextProperties")) // for all: set TextPropertySource = OWN and update Font if old properties should be taken over
                            {
                                // Both assignments below act only when the flag was cleared by the
                                // static text properties read earlier.
                                for (int i = 0; i < childNode.ChildCount; i++)
                                {
                                    ITypeNode node = childNode.GetChild(i);
                                    if (node.Name.Equals("TextPropSource"))
                                    {
                                        if (!bCorrespondWithStyle)
                                        {
                                            IBasicTypeNode btn = (IBasicTypeNode)(node as IBasicTypeNode);

                                            // The value is set through the element member looked
                                            // up by the node's CRC id; the node itself is written
                                            // directly only when no member is returned. If the
                                            // element is not a member provider, nothing is
                                            // written.
                                            if (elem is IVisualElemMemberProvider)
                                            {
                                                IVisualElemMember member = (elem as IVisualElemMemberProvider).GetVisualElemMember(btn.CRCIdNumber, null, true, "OWN");
                                                if (member != null)
                                                {
                                                    member.Value = "OWN"; //set TextPropertySource for SpinControl to identifier 'Own' so take over font for the update
                                                }
                                                else
                                                {
                                                    if (btn != null)
                                                    {
                                                        btn.Value = "OWN"; //set TextPropertySource for SpinControl to identifier 'Own' so take over font for the update
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (node.Name.Equals("pStaticTextProperties") && !bCorrespondWithStyle && node.ChildCount > 0)
                                    {
                                        // As in the old properties, the font sits in a group held
                                        // as the first child.
                                        ITypeNode group = node.GetChild(0);
                                        for (int k = 0; k < group.ChildCount; k++)
                                        {
                                            ITypeNode s = group.GetChild(k);
                                            if (s.Name.Equals("Font"))
                                            {
                                                // Follows the same two routes as for TextPropSource
                                                // but writes oldFont. The direct node write is
                                                // skipped when no old font was read or when the node
                                                // is not a basic type node.
                                                IVisualElemMember member = (elem is IVisualElemMemberProvider) ? (elem as IVisualElemMemberProvider).GetVisualElemMember(s.CRCIdNumber, null, true, oldFont) : null;
                                                if (member != null)
                                                {
                                                    member.Value = oldFont;
                                                }
                                                else
                                                {
                                                    if ((s as IBasicTypeNode != null) && (oldFont != null))
                                                    {
                                                        (s as IBasicTypeNode).Value = oldFont;
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }// End: 'Else': for all: set TextPropertySource = OWN and update Font if old properties should be taken over
                        }
                    }
                }
            }
        }

        public bool IsToUpdate(PELTELOR.ElreVia.VisualObject.IVisualObject vo)
        {
            // Unless SetProfiles found the library in both profiles, no object is updated.
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                return false;
            }
            var newTextProperties = new Version(3, 5, 6, 0);

            IVisualElemList list = vo.VisualElemList;
            if (list != null && _VersionLibOld < newTextProperties && _VersionLibNew >= newTextProperties)
            {
                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flatVisuElemList)
                {
                    if (elem.ElementName.Equals("SpinControl"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public int Ordinal
        {
            get { return 3300; }
        }

        /// <summary>
        /// Takes the first library titled "VisuElemsWinControls" from each profile. A null profile,
        /// or a profile without that library, leaves the corresponding field at its previous value.
        /// </summary>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation lib in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (lib.Title.Equals("VisuElemsWinControls"))
                    {
                        _VersionLibOld = lib.Version;
                        break;
                    }
                }
            }
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation lib in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (lib.Title.Equals("VisuElemsWinControls"))
                    {
                        _VersionLibNew = lib.Version;
                        break;
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Both versions are set by SetProfiles and read by IsToUpdate.
        /// </summary>
        private Version _VersionLibOld;
        private Version _VersionLibNew;

    }
}
