using System;
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>
    /// Updater class for button and TimeSelector font color updates: uses new named styles VisuElems.NamedStyleFont and VisuElems.NamedStyleValueColor
    ///  instead "normal" values
    /// </summary>
    class ButtonFontColorUpdaterToStyleValue : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Library versions of the old and new profile. They stay null until SetProfiles finds a
        /// matching library, and a null in either one makes IsToUpdate return false.
        /// </summary>
        System.Version _VersionLibOld = null;
        System.Version _VersionLibNew = null;


        #region IProfileUpdater Members

        /// <summary>
        /// Nothing is prepared or released around a check run, so the calls before and after it
        /// have no effect on this updater.
        /// </summary>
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
            // A null object is ignored. Otherwise the elements are visited through a flat wrapper,
            // which has to be initialised with the object's element list before it is enumerated.
            if (vo != null)
            {
                IFlatVisualElementList list = APEnvironment.CreateFlatVisualElementWrapper();
                list.Initialize(vo.VisualElemList);

                foreach (IVisualElem elem in list)
                {
                    // Elements without a description tree or type nodes are skipped, because the
                    // Font node is looked up among those type nodes.
                    if (elem.DescriptionTree != null && elem.DescriptionTree.TypeNodes != null )
                    {
                        // A Button keeps its text settings one level deeper than a TimeSelector:
                        // its Font node sits under the first child of m_pStaticTextProperties,
                        // which is why ChildCount is checked before GetChild(0).
                        if (elem.ElementName.Equals("Button"))
                        {
                            foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                            {
                                if (node.Name.Equals("m_pStaticTextProperties") && node.ChildCount > 0)
                                {
                                    //there is only TyoeNode m_pStaticTextProperties.Child with Fonts, Color, TextAlignment, VerticalTextAlignment
                                    //therefore it is needed to get the first Child
                                    ITypeNode child = node.GetChild(0);

                                    for (Int32 i = 0; i < child.ChildCount; i++)
                                    {
                                        //TypeNode and so IStructuredTypeNode; need interface IStructuredTypeNode and IStructuredTypeNodeHasValue
                                        ITypeNode singleSubNode = child.GetChild(i);
                                        if (singleSubNode.Name.Equals("Font"))
                                        {
                                            UpdateColorInFontNode(singleSubNode, elem);
                                            // Only the first Font child of the text properties is
                                            // rewritten.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // This check is separate from the Button check, but an element carries a
                        // single name, so at most one branch runs. Here Font is a direct child of
                        // m_TextProperties.
                        if(elem.ElementName.Equals("TimeSelector"))
                        {
                            foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                            {
                                if (node.Name.Equals("m_TextProperties"))
                                {
                                    for (Int32 i = 0; i < node.ChildCount; i++)
                                    {
                                        //TypeNode and so IStructuredTypeNode; need interface IStructuredTypeNode and IStructuredTypeNodeHasValue
                                        ITypeNode singleSubNode = node.GetChild(i);
                                        if (singleSubNode.Name.Equals("Font"))
                                        {
                                            UpdateColorInFontNode(singleSubNode, elem);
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


        #endregion

        /// <summary>
        /// should the profile switch updater be used in the profile switch step
        /// </summary>
        /// <param name="vo">VisuObject</param>
        /// <returns>true if should be used otherwise false</returns>
        public bool IsToUpdate(IVisualObject vo)
        {
            // Both versions have to be set by SetProfiles beforehand, otherwise the updater never
            // applies.
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                return false;
            }
            Version versionMin = new System.Version("3.5.6.0");

            IVisualElemList visuElemList = vo.VisualElemList;
            if (visuElemList != null && _VersionLibOld < versionMin && _VersionLibNew >= versionMin)
            {
                IFlatVisualElementList wrapper = APEnvironment.CreateFlatVisualElementWrapper();
                wrapper.Initialize(vo.VisualElemList);
                // Returns at the first Button or TimeSelector. A matching version range with no
                // such element still gives false.
                foreach (IVisualElem elem in wrapper)
                {
                    if (elem.ElementName.Equals("Button") || elem.ElementName.Equals("TimeSelector"))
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
                // Fixed ordinal of this updater; the other updaters in these files return 3900,
                // 4600 and 7000.
                return 3700;
            }
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {

            // Either profile may be null, which leaves its version field as it was.
            if (oldProfile != null)
            {
                foreach (var library in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    // The first library titled VisuElems or VisuElemsDateTime supplies the
                    // version, whichever of the two comes first in the list.
                    if (library.Title.Equals("VisuElems") || library.Title.Equals("VisuElemsDateTime"))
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
                    if (library.Title.Equals("VisuElems") || library.Title.Equals("VisuElemsDateTime"))
                    {
                        _VersionLibNew = library.Version;
                        break;
                    }
                }
            }
        }

       
        /// <summary>
        /// update of the value in font node
        /// </summary>
        /// <param name="child">ITypeNode</param>
        /// <param name="elem">IVisualElem needed to set after calculation</param>
        private void UpdateColorInFontNode(ITypeNode child, IVisualElem elem)
        {
            // The value written back at the end: the Font node's own value, or the value of its
            // Color child when the node value is null.
            object valueToReFactor = null; //(value of node font) values has to be refactored
            // The color pulled out of valueToReFactor. Its runtime type decides how the default
            // check compares it.
            object valueColorToReFactor = null; //the type of IFontDescription.Color or INamedStyleFont.FontColor

            // Raw color number that becomes the style color's fallback and, for five-item lists
            // and arrays, the color entry written at index 4.
            uint colorToCompare = 0;
            // Reference color for the comparison when the color is a System.Drawing.Color.
            Color color = Color.FromArgb(255, 0, 0, 0);
            bool isDefaultColorToCompare = false;

            // Font properties used only when a new font description has to be built from a bare
            // color. Name, Height and Flags children override these defaults.
            string fontName = "Arial";
            FontStyle fontFlags = FontStyle.Regular;
            int fontHeight = 12;

            //if the given node is a structure node as "Font"
            if (child is IStructuredTypeNode)
            {
                IStructuredTypeNode structNode = child as IStructuredTypeNode;
                // Only structured nodes that also carry a value are examined. Any other node
                // leaves the default flag false, and the method then writes nothing.
                if (structNode is IStructuredTypeNodeHasValue)
                {
                    object objectValue = (structNode as IStructuredTypeNodeHasValue).Value;
                    valueToReFactor = objectValue;
                    // With no value on the Font node, the Color child supplies the value and the
                    // other children supply font properties. Example: children Color = 4278190080
                    // and Height = 16 with no Name give a uint value, Arial, Regular and height
                    // 16.
                    if (objectValue == null)
                    {
                        //if node has no value need to iterate the childs
                        for (Int32 i = 0; i < child.ChildCount; i++)
                        {
                            ITypeNode singleTypeNode = child.GetChild(i);
                            //fontname / flags / height are used to create a new font description if needed
                            if (singleTypeNode.Name.Equals("Color"))
                            {
                                objectValue = (singleTypeNode as IBasicTypeNode).Value;
                                valueToReFactor = objectValue;
                            }
                            else if (singleTypeNode.Name.Equals("Name"))
                            {
                                IBasicTypeNode singleTYpenode = singleTypeNode as IBasicTypeNode;
                                if (singleTYpenode.Value != null)
                                {
                                    fontName = (String)singleTYpenode.Value;
                                }
                            }
                            else if (singleTypeNode.Name.Equals("Height"))
                            {
                                IBasicTypeNode singleTYpenode = singleTypeNode as IBasicTypeNode;
                                if (singleTYpenode.Value != null)
                                {
                                    fontHeight = Convert.ToInt32(singleTYpenode.Value);
                                }
                            }
                            else if (singleTypeNode.Name.Equals("Flags"))
                            {
                                IBasicTypeNode singleTYpenode = singleTypeNode as IBasicTypeNode;
                                if (singleTYpenode.Value != null)
                                {
                                    // The Flags value is converted to an int and cast straight to
                                    // FontStyle bits.
                                    fontFlags = (FontStyle)Convert.ToInt32(singleTYpenode.Value);
                                }
                            }
                        }
                    }
                    if (objectValue != null)
                    {
                        // A one-item list is taken to hold the font object, and a five-item list
                        // to hold its color at index 4. A list of any other length stays a list,
                        // matches none of the type tests below, and so is not changed.
                        if (objectValue.GetType() == typeof(System.Collections.ArrayList))
                        {
                            ArrayList ar = (ArrayList)objectValue;
                            //if there is only a FontDescription
                            if (ar.Count == 1)
                            {
                                objectValue = ar[0];
                                //if there is a FontDescription and the color (not Use Color)
                            }
                            else if (ar.Count == 5)
                            {
                                objectValue = ar[4];
                            }
                        }
                        // The color is read from a named style font, from a font description, or
                        // is the uint value itself. Anything else leaves it null, so nothing is
                        // rewritten.
                        if (objectValue is INamedStyleFont)
                        {
                            INamedStyleFont styleValue = objectValue as INamedStyleFont;
                            if (styleValue != null)
                            {
                                valueColorToReFactor = styleValue.FontColor;
                            }
                        }
                        else if (objectValue is IFontDescription)
                        {
                            IFontDescription fontDescription = objectValue as IFontDescription;
                            if (fontDescription != null)
                            {
                                valueColorToReFactor = fontDescription.Color;
                            }
                        }
                        else if (objectValue.GetType() == typeof(UInt32))
                        {
                            valueColorToReFactor = objectValue;
                        }
                    }
                    //check if font color is "default" value
                    if (valueColorToReFactor != null)
                    {
                        // A uint counts as default only when it equals this literal. A Color
                        // counts when its ARGB equals the reference color's ARGB, and that ARGB is
                        // then kept as the fallback number.
                        if (valueColorToReFactor.GetType() == typeof(uint))
                        {
                            colorToCompare = Convert.ToUInt32(valueColorToReFactor);
                            if (colorToCompare == 4278190080)
                            {
                                isDefaultColorToCompare = true;
                            }
                        }
                        else if (valueColorToReFactor is System.Drawing.Color)
                        {
                            Color colorValue = (Color)valueColorToReFactor;
                            if (colorValue.ToArgb() == color.ToArgb())
                            {
                                isDefaultColorToCompare = true;
                                colorToCompare = (uint)colorValue.ToArgb();
                            }
                        }
                        else
                        {
                            isDefaultColorToCompare = false;
                        }
                    }
                }
            }
            //all checks done - value need to be refactored if there is a "default" color value
            if (isDefaultColorToCompare == true)
            {
                // Runs only when a default color was found. The same value shapes as in the check
                // are unwrapped again here.
                object objToReFactor = valueToReFactor;
                //create new stylecolor and set it to true after refactoring
                INamedStyleColor2 styleColor = APEnvironment.CreateNamedStyleColor() as INamedStyleColor2;
                if (styleColor != null)
                {
                    styleColor.SetFallbackColor(Color.FromArgb((Int32)colorToCompare));
                    styleColor.SetCanonicalName("Element-Button-FontColor");
                }

                //need the colorvalue for refactoring
                if (objToReFactor != null)
                {
                    // A single-item list is unwrapped for the type tests below. A five-item list
                    // keeps its layout and gets the numeric color at index 4.
                    if (objToReFactor.GetType() == typeof(System.Collections.ArrayList))
                    {
                        ArrayList objectList = (ArrayList)objToReFactor;
                        //FontDescription to refactor
                        if (objectList.Count == 1)
                        {
                            objToReFactor = objectList[0];
                        }
                        //FontDescription and Color to refactor need to replace "default" color value
                        else if (objectList.Count == 5)
                        {
                            objectList[4] = colorToCompare;
                            valueToReFactor = objectList;
                        }
                    }
                    //after refactoring sethe the new valuestyle to value
                    if (objToReFactor is INamedStyleFont2)
                    {
                        INamedStyleFont2 fontStyle = objToReFactor as INamedStyleFont2;
                        if (fontStyle != null)
                        {
                            fontStyle.SetFontColor(styleColor);
                            valueToReFactor = new ArrayList() { fontStyle };
                        }
                    }
                    else if (objToReFactor is IFontDescription2)
                    {
                        IFontDescription2 fontDescriptionStyle = objToReFactor as IFontDescription2;
                        if (fontDescriptionStyle != null)
                        {
                            fontDescriptionStyle.SetColor(styleColor);
                            valueToReFactor = new ArrayList() { fontDescriptionStyle };
                        }
                    }
                    else if (objToReFactor.GetType() == typeof(object[]))
                    {
                        Object[] objectArray = objToReFactor as Object[];
                        if (objectArray.Length >= 5)
                        {
                            objectArray[4] = colorToCompare;
                        }
                        valueToReFactor = objectArray;
                    }
                    //special case if fontnode has no value need to create a new font description
                    else if (objToReFactor.GetType() == typeof(uint))
                    {
                        ArrayList ar = new System.Collections.ArrayList();
                        IFontDescription2 desccr = APEnvironment.CreateFontDescription() as IFontDescription2;
                        desccr.SetColor(styleColor);
                        desccr.SetFontProperties(fontName, fontFlags, fontHeight);
                        ar.Add(desccr);
                        valueToReFactor = ar;
                    }
                }

                // The member is looked up by the Font node's CRC id, with the new value passed as
                // default. When no member comes back, the node's own value is set instead, but
                // only if it is a basic node and the value is not null.
                IVisualElemMember styleValueProperty = (elem as IVisualElemMemberProvider).GetVisualElemMember(child.CRCIdNumber, null, true, valueToReFactor) as IVisualElemMember;
                //need to set value of module "IVisualMember member" to true
                if (styleValueProperty != null)
                {
                    styleValueProperty.Value = valueToReFactor;
                }
                else
                {
                    IBasicTypeNode basicChild = child as IBasicTypeNode;
                    if (basicChild != null && valueToReFactor != null)
                    {
                        basicChild.Value = valueToReFactor;
                    }
                }
            }
        }
    }
}
