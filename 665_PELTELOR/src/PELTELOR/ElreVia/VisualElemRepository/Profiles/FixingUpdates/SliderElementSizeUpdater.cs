using System;
using System.Linq;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    class SliderElementSizeUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Library versions found by SetProfiles in the old and new profile; IsToUpdate returns
        /// false while either of them is still null.
        /// </summary>
        System.Version _VersionLibOld;
        System.Version _VersionLibNew;

        /// <summary>
        /// Index of the Scale Node in the Descriptiontree
        /// </summary>
        short _iIndexScaleNode = 0;

        /// <summary>
        /// Old position and size of the current slider, read from the m_StaticPosition children by
        /// CollectStaticPositionInformation as short values.
        /// </summary>
        short _iX;
        short _iY;
        short _iWidth;
        short _iHeight;
        /// <summary>
        /// Scale settings read by CollectScaleInformation: whether the scale is shown, whether the
        /// labels have a non-empty format, the value range, and the label format used when
        /// measuring label text.
        /// </summary>
        bool _bShowScale;
        bool _bShowScaleLabels;
        float _rScaleStart;
        float _rScaleEnd;
        String _stScaleFormat;

        /// <summary>
        /// Layout choices decoded from the m_Bar strings by CollectBarInformation; together with
        /// _bShowScale they select the branch taken in CalculateAndSetNewValues.
        /// </summary>
        eBarOrientation _eBarOrientation;
        eScalePositionHorizontal _eScalePositionHorizontal;
        eScalePositionVertical _eScalePositionVertical;

        /// <summary>
        /// New rectangle written back by SetStaticPositionValues; SetOldSizeValuesAsDefault seeds
        /// it with the old values, so a layout that changes only one axis leaves the other axis as
        /// it was.
        /// </summary>
        int _NewiX;
        int _NewiY;
        int _NewiWidth;
        int _NewiHeight;
        /// <summary>
        /// Share of the element, in percent, given to the scale; written only by SetScaleProportion
        /// and only on branches where the scale is shown.
        /// </summary>
        int _NewiScaleProportion;
        /// <summary>
        /// Bar and knob edges relative to the element's old origin; CalculateHorizontalBarAndKnob
        /// fills the Y values and CalculateVerticalBarAndKnob the X values.
        /// </summary>
        int _iBarTopY;
        int _iBarBottomY;
        int _iBarLeftX;
        int _iBarRightX;
        int _iKnobTopY;
        int _iKnobBottomY;
        int _iKnobLeftX;
        int _iKnobRightX;
        /// <summary>
        /// Pixel size of the style's standard font, 12 unless the style supplies one; used as the
        /// label text height and in the vertical offset of vertical sliders.
        /// </summary>
        int _iFontSize = 12;

        /// <summary>
        /// Slider currently being processed; SetStaticPositionValues and SetScaleProportion write
        /// through it.
        /// </summary>
        IVisualElem _CurrentElem;
        /// <summary>
        /// Font built from the derived style, used only by GetVerticalTextSize to measure the width
        /// of the label texts.
        /// </summary>
        private Font _StyleFont;
        /// <summary>
        /// True when the derived style is named "Flat style"; it switches every layout constant
        /// below to its flat-style value.
        /// </summary>
        bool _bUpdateForFlatStyle;

        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }

        /// <summary>
        /// Does nothing for a null object. GetStyleFontSize runs once per object before any slider
        /// is handled, so all sliders in the object share the same font size and flat-style flag.
        /// </summary>
        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                GetStyleFontSize(vo);

                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);

                foreach (IVisualElem visuElem in flatVisuElemList)
                {
                    if (visuElem.DescriptionTree != null)
                    {
                        if (visuElem.DescriptionTree.TypeNodes != null)
                        {
                            if (visuElem.ElementName.Equals("Slider"))
                            {
                                // Only the scale index, the label flag and the current element are
                                // reset here; the other collected fields keep the previous
                                // slider's values until this slider's nodes overwrite them.
                                _iIndexScaleNode = -1;
                                _bShowScaleLabels = false;
                                _CurrentElem = visuElem;

                                // Counts the position of each top-level node, so that
                                // SetScaleProportion can find the scale node again by index.
                                short i = 0;
                                foreach (ITypeNode visuNode in visuElem.DescriptionTree.TypeNodes)
                                {
                                    if (visuNode.Name.Equals("m_Scale"))
                                    {
                                        _iIndexScaleNode = i;
                                        CollectScaleInformation(visuNode);
                                    }
                                    else if (visuNode.Name.Equals("m_Bar"))
                                    {
                                        CollectBarInformation(visuNode);
                                    }
                                    else if (visuNode.Name.Equals("m_StaticPosition"))
                                    {
                                        // The calculation starts when m_StaticPosition is reached,
                                        // so the m_Scale and m_Bar data only apply to this slider
                                        // if those nodes come earlier in the tree.
                                        CollectStaticPositionInformation(visuNode);
                                        CalculateAndSetNewValues(visuNode);
                                    }
                                    i++;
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
                return false;

            Version vers = new Version("3.5.7.0");

            IVisualElemList visuElemList = vo.VisualElemList;
            if (visuElemList != null && _VersionLibOld < vers && _VersionLibNew >= vers)
            {
                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem visuElem in flatVisuElemList)
                {
                    if (visuElem.ElementName.Equals("Slider"))
                        return true;
                }
            }

            return false;
        }

        public int Ordinal
        {
            get { return 4000; }
        }

        /// <summary>
        /// Takes the first library titled "VisuElemsWinControls" from each profile; a null profile
        /// or a missing library leaves the matching version field unchanged.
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

        /// <summary>
        /// Gets the used font style
        /// </summary>
        private void GetStyleFontSize(IVisualObject vo)
        {
            string stSource;
            IVisualizationStyle style = APEnvironment.StyleUtilities.DeriveStyle(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, out stSource);

            // The flat-style flag is recomputed for every visual object, from the style derived
            // for that object's project and guid.
            _bUpdateForFlatStyle = false;

            if (style!=null && style.Identification.Name.Equals("Flat style"))
            {
                _bUpdateForFlatStyle = true;
            }

            // These defaults apply when there is no style or the style has no "Font-Standard"
            // entry: 12 pixels, Arial, regular.
            _iFontSize = 12;
            string familyName = "Arial";
            FontStyle styleFont = FontStyle.Regular;
            IVisualizationStyleFont fontStyle = null;
            if (style != null)
            {
                IVisualizationStyleEntry fontentry = null;
                style.TryGetEntry("Font-Standard", out fontentry);
                if (fontentry != null)
                {
                    fontStyle = (IVisualizationStyleFont)fontentry.Value;
                    _iFontSize = fontStyle.Size;
                    familyName = fontStyle.Name;
                    styleFont = fontStyle.Style;
                }
            }

            // GraphicsUnit.Pixel makes the font size equal to the pixel height that the layout
            // methods use as _iFontSize.
            Font font = new Font(familyName, (float)_iFontSize, styleFont, GraphicsUnit.Pixel);
            _StyleFont = font;
        }

        /// <summary>
        /// Collecting the static Position parameters
        /// </summary>
        private void CollectStaticPositionInformation(ITypeNode node)
        {
            // Children are matched by name; the loop stops after iHeight, so a child that follows
            // iHeight is never read.
            for (int i = 0; i < node.ChildCount; i++)
            {
                ITypeNode visuNode = node.GetChild(i);

                if (visuNode.Name.Equals("iX"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                    // The unboxing cast needs the node value to be stored as a boxed short.
                    _iX = (short)basicNode.Value;
                }
                else if (visuNode.Name.Equals("iY"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                    _iY = (short)basicNode.Value;
                }
                else if (visuNode.Name.Equals("iWidth"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                    _iWidth = (short)basicNode.Value;
                }
                else if (visuNode.Name.Equals("iHeight"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                    _iHeight = (short)basicNode.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// Collecting the Scale information
        /// </summary>
        private void CollectScaleInformation(ITypeNode node)
        {
            // Scale children are matched by name; children that come after unitLabelFormat are not
            // read, because of the return further down.
            for (int i = 0; i < node.ChildCount; i++)
            {
                ITypeNode visuNode = node.GetChild(i);
                if (visuNode.Name.Equals("ShowScale"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                    // A null ShowScale counts as hidden; null range bounds, by contrast, keep
                    // whatever value the fields already held.
                    if (basicNode.Value != null)
                        _bShowScale = (bool)basicNode.Value;
                    else
                        _bShowScale = false;
                }
                else if (visuNode.Name.Equals("rScaleStart"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                    if(basicNode.Value != null)
                        _rScaleStart = (float)basicNode.Value;
                }
                else if (visuNode.Name.Equals("rScaleEnd"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                    if (basicNode.Value != null)
                        _rScaleEnd = (float)basicNode.Value;
                }
                else if (visuNode.Name.Equals("unitLabelFormat"))
                {
                    // The label format sits one level deeper, as the child pstUnitLabelFormat of
                    // unitLabelFormat.
                    for (int j = 0; j < visuNode.ChildCount; j++)
                    {
                        ITypeNode visuNode2 = visuNode.GetChild(j);
                        if (visuNode2.Name.Equals("pstUnitLabelFormat"))
                        {
                            IBasicTypeNode basicNode = visuNode2 as IBasicTypeNode;
                            if (basicNode != null)
                            {
                                // Labels count as shown only when the format string is not empty.
                                // _bShowScaleLabels is reset for each slider in Update.
                                if (basicNode.Value != null && !String.IsNullOrEmpty(basicNode.Value.ToString()))
                                {
                                    _bShowScaleLabels = true;
                                    _stScaleFormat = basicNode.Value.ToString();
                                }
                            }
                            // Returns as soon as pstUnitLabelFormat is found, whatever its value,
                            // which ends the scan of the whole scale node.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collectiong the bar information
        /// </summary>
        private void CollectBarInformation(ITypeNode node)
        {
            for (int i = 0; i < node.ChildCount; i++)
            {
                ITypeNode visuNode = node.GetChild(i);

                // "TOP" and "BOTTOM" map directly; any other string, null included, gives
                // TopAndBottom.
                if (visuNode.Name.Equals("DiagramTypeHorizontal"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;

                    string str = (string)basicNode.Value;
                    if (str == "TOP")
                        _eScalePositionHorizontal = eScalePositionHorizontal.Top;
                    else if (str == "BOTTOM")
                        _eScalePositionHorizontal = eScalePositionHorizontal.Bottom;
                    else
                        _eScalePositionHorizontal = eScalePositionHorizontal.TopAndBottom;
                }
                else if (visuNode.Name.Equals("DiagramTypeVertical"))
                {
                    // "LEFT" and "RIGHT" map directly; any other string, null included, gives
                    // LeftAndRight.
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;

                    string str = (string)basicNode.Value;
                    if (str == "LEFT")
                        _eScalePositionVertical = eScalePositionVertical.Left;
                    else if (str == "RIGHT")
                        _eScalePositionVertical = eScalePositionVertical.Right;
                    else
                        _eScalePositionVertical = eScalePositionVertical.LeftAndRight;
                }
                else if (visuNode.Name.Equals("BarOrientation"))
                {
                    IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                    // Only the exact string "HORIZONTAL" gives a horizontal bar; everything else,
                    // null included, is treated as vertical.
                    if ((string)basicNode.Value == "HORIZONTAL")
                        _eBarOrientation = eBarOrientation.Horizontal;
                    else
                        _eBarOrientation = eBarOrientation.Vertical;

                    // The loop ends at BarOrientation, so the diagram types are only read when
                    // they come before it among the children.
                    break;
                }
            }
        }

        /// <summary>
        /// Will calculate und set the new values for the slider
        /// </summary>
        /// <param name="PositionNode"></param>
        private void CalculateAndSetNewValues(ITypeNode PositionNode)
        {
            // Every branch follows the same order: reset to the old rectangle, compute bar and
            // knob, apply the layout, write the position. The layout reads the bar and knob edges,
            // so it must run after them. A shown scale also writes the scale proportion;
            // both-sides placement uses the top or left layout with bSingleScale false.
            if (_eBarOrientation == eBarOrientation.Horizontal)
            {
                if (_bShowScale == false)
                {
                    SetOldSizeValuesAsDefault();
                    CalculateHorizontalBarAndKnob();
                    SliderHorizontalNoScale();
                    SetStaticPositionValues(PositionNode);
                }
                // else Top and Bottom same like only Top
                else if (_eScalePositionHorizontal == eScalePositionHorizontal.Top)
                {
                    SetOldSizeValuesAsDefault();
                    CalculateHorizontalBarAndKnob();
                    SliderHorizontalScaleAtTop(true);
                    SetStaticPositionValues(PositionNode);
                    SetScaleProportion();
                }
                else if (_eScalePositionHorizontal == eScalePositionHorizontal.Bottom)
                {
                    SetOldSizeValuesAsDefault();
                    CalculateHorizontalBarAndKnob();
                    SliderHorizontalScaleAtBottom();
                    SetStaticPositionValues(PositionNode);
                    SetScaleProportion();
                }
                else
                {
                    SetOldSizeValuesAsDefault();
                    CalculateHorizontalBarAndKnob();
                    SliderHorizontalScaleAtTop(false);
                    SetStaticPositionValues(PositionNode);
                    SetScaleProportion();
                }
            }
            else
            {
                if (_bShowScale == false)
                {
                    SetOldSizeValuesAsDefault();
                    CalculateVerticalBarAndKnob();
                    SliderVerticalNoScale();
                    SetStaticPositionValues(PositionNode);
                }
                // else Left and Right same like only Left
                else if (_eScalePositionVertical == eScalePositionVertical.Left)
                {
                    SetOldSizeValuesAsDefault();
                    CalculateVerticalBarAndKnob();
                    SliderVerticalScaleAtLeft(true);
                    SetStaticPositionValues(PositionNode);
                    SetScaleProportion();
                }
                else if (_eScalePositionVertical == eScalePositionVertical.Right)
                {
                    SetOldSizeValuesAsDefault();
                    CalculateVerticalBarAndKnob();
                    SliderVerticalScaleAtRight();
                    SetStaticPositionValues(PositionNode);
                    SetScaleProportion();
                }
                else
                {
                    SetOldSizeValuesAsDefault();
                    CalculateVerticalBarAndKnob();
                    SliderVerticalScaleAtLeft(false);
                    SetStaticPositionValues(PositionNode);
                    SetScaleProportion();
                }
            }
        }

        /// <summary>
        /// Copies the old rectangle into the new one, so each layout only has to overwrite the axis
        /// it changes.
        /// </summary>
        private void SetOldSizeValuesAsDefault()
        {
            _NewiX = _iX;
            _NewiY = _iY;
            _NewiWidth = _iWidth;
            _NewiHeight = _iHeight;
        }

        private void CalculateHorizontalBarAndKnob()
        {
            // The bar sits a quarter down the height when the scale is at the bottom, three
            // quarters down when it is at the top, and in the middle otherwise. Example: _iHeight
            // 60 is raised to 90, and with the scale at the top the bar sits at 90 - 22 = 68.
            int iBarPositionY = 0;
            // what for a height do we have so?
            int iHeight = Math.Max((short)90, _iHeight);
            // place the bar 1/4 from the top
            if (_eScalePositionHorizontal == eScalePositionHorizontal.Bottom)
                iBarPositionY = iHeight / 4;
            // place the bar 1/4 from the Bottom
            else if (_eScalePositionHorizontal == eScalePositionHorizontal.Top)
                iBarPositionY = iHeight - iHeight / 4;
            else
                iBarPositionY = (iHeight / 2);

            // The bar reaches 2 pixels each side of its position (6 in flat style); in the example
            // it spans 66 to 70.
            int iBarPlus = 2;
            if (_bUpdateForFlatStyle)
                iBarPlus = 6;

            _iBarTopY = iBarPositionY - iBarPlus;
            _iBarBottomY = iBarPositionY + iBarPlus;

            // The knob reaches 11 pixels beyond the bar (4 in flat style), and its bottom one
            // pixel less: 55 to 80 in the example.
            int iKnobPlus = 11;
            if (_bUpdateForFlatStyle)
                iKnobPlus = 4;

            _iKnobTopY = (_iBarTopY - iKnobPlus);
            _iKnobBottomY = (_iBarBottomY + iKnobPlus - 1);
            // In flat style with a scale shown, the knob bottom gains back that pixel; flat
            // example: bar 62 to 74, knob 58 to 78.
            if (_bShowScale && _bUpdateForFlatStyle)
                _iKnobBottomY += 1;
        }

        /// <summary>
        /// Mirrors CalculateHorizontalBarAndKnob on the X axis with a minimum width of 120.
        /// Example: _iWidth 100 becomes 120; with the scale on the left the bar sits at 120 - 30 =
        /// 90, spans 88 to 92, and the knob spans 77 to 102.
        /// </summary>
        private void CalculateVerticalBarAndKnob()
        {
            int iBarPositionX = 0;
            // what for a width do we have so?
            int iWidth = Math.Max((short)120, _iWidth);
            // place the bar 1/4 from the Left side
            if (_eScalePositionVertical == eScalePositionVertical.Right)
                iBarPositionX = iWidth / 4;
            // place the bar 1/4 from the Right
            else if (_eScalePositionVertical == eScalePositionVertical.Left)
                iBarPositionX = iWidth - iWidth / 4;
            else
                iBarPositionX = (iWidth / 2);

            int iBarPlus = 2;
            if (_bUpdateForFlatStyle)
                iBarPlus = 6;

            _iBarLeftX = iBarPositionX - iBarPlus;
            _iBarRightX = iBarPositionX + iBarPlus;

            int iKnobPlus = 11;
            if (_bUpdateForFlatStyle)
                iKnobPlus = 4;

            _iKnobLeftX = (_iBarLeftX - iKnobPlus);
            _iKnobRightX = (_iBarRightX + iKnobPlus - 1);
            if (_bShowScale && _bUpdateForFlatStyle)
                _iKnobRightX += 1;
        }

        /// <summary>
        /// Width for scale Bits Above and below the bar
        /// Hight for scale Digital Text and minimum knob hight
        /// </summary>
        private void SliderHorizontalNoScale()
        {
            // Shrinks the element to the knob, counting both edges. Example: a knob from 55 to 80
            // gives Y = _iY + 55 and a height of 26.
            _NewiY = _iY + _iKnobTopY;
            _NewiHeight = _iKnobBottomY - _iKnobTopY + 1;
        }

        /// <summary>
        /// Width for scale bits above and below the bar
        /// Hight For scale bits above the bar and Digital Text and minimum knob hight
        /// </summary>
        private void SliderHorizontalScaleAtTop(bool bSingleScale)
        {
            int iSpaceAbove, iSpaceAboveHight, iSpaceBelowHight, iBarToScale;
            iSpaceAbove = iSpaceAboveHight = iSpaceBelowHight = iBarToScale = 0;

            int iScaleOriginalWidth = 14;

            iSpaceAboveHight = iSpaceBelowHight = 14;

            // The scale keeps at least 25 pixels above the bar top (14 in flat style); with the
            // bar top at 66 this gives 41.
            int iMinimumBarToScaleAbove = _iBarTopY - (11 + 14);
            if (_bUpdateForFlatStyle)
            {
                iSpaceAboveHight = iSpaceBelowHight = 10;
                iMinimumBarToScaleAbove = _iBarTopY - 10 - 4;
                iScaleOriginalWidth = 10;
            }

            // iBarToScale is that minimum minus 2 and minus iScaleBits: 41 - 4 = 37 in the
            // example, and iSpaceAboveHight becomes 14 + 2 + 37 + 2 = 55.
            int iScaleBits = 2;

            // bewteen the bar and the scale 
            iBarToScale = iMinimumBarToScaleAbove - 2 - iScaleBits;
            iSpaceAboveHight += 2;
            iSpaceAboveHight += iBarToScale;
            // /1******/
            iSpaceAboveHight += 2;

            // get the digital text size
            iSpaceAbove = _iFontSize;

            // /2******/
            iSpaceBelowHight += 2;
            // The label band is the font height plus 2 pixels each side: 14 + 2 + 12 + 2 = 30 for
            // a 12-pixel font.
            iSpaceBelowHight += iSpaceAbove;
            // /2******/
            iSpaceBelowHight += 2;

            // Knob height without the +1 used elsewhere: 25 for a knob from 55 to 80.
            int knobHeight = _iKnobBottomY - _iKnobTopY;

            if (bSingleScale)
            {
                // Single scale without labels. Height = 25 + 14 = 39, Y = _iY + 55 - 14 = _iY +
                // 41, proportion = 1400 / 39 = 35.9, rounded to 36 by adding 0.5 before
                // truncation.
                if (!_bShowScaleLabels)
                {
                    iSpaceBelowHight = 14;
                    if (_bUpdateForFlatStyle)
                        iSpaceBelowHight = 10;
                    _NewiHeight = knobHeight + iSpaceBelowHight;

                    _NewiY = _iY + ((iSpaceAboveHight - iScaleOriginalWidth));
                    float i = ((float)(iSpaceBelowHight * 100) / (float)_NewiHeight);
                    _NewiScaleProportion = (int)(i + 0.5);
                }
                else
                {
                    // Single scale with labels. Height = 25 + 30 = 55, Y = _iY + 37 - 12 = _iY +
                    // 25, proportion = 3000 / 55 = 54.5, rounded to 55. In flat style the 2 extra
                    // pixels go into the proportion only, after the height has been set.
                    _NewiHeight = knobHeight + iSpaceBelowHight;

                    _NewiY = _iY + ((iBarToScale - iSpaceAbove));
                    if (_bUpdateForFlatStyle)
                        iSpaceBelowHight += 2;

                    float i = ((float)(iSpaceBelowHight * 100) / (float)_NewiHeight);
                    _NewiScaleProportion = (int)(i + 0.5);
                }
            }
            else
            {
                if (!_bShowScaleLabels)
                {
                    // Two scales without labels use twice the scale band: height = 25 + 28 = 53.
                    // The proportion adds one pixel and is halved: (2900 / 53 + 0.5) / 2 = 27.6,
                    // truncated to 27.
                    iSpaceBelowHight = 14 * 2;
                    if (_bUpdateForFlatStyle)
                        iSpaceBelowHight = 10 * 2;
                    _NewiHeight = knobHeight + iSpaceBelowHight;
                    _NewiY = _iY + ((iSpaceAboveHight - 14));
                    float i = ((float)((iSpaceBelowHight + 1) * 100) / (float)_NewiHeight);
                    _NewiScaleProportion = (int)(((double)(i + 0.5)) / 2.0);
                }
                else
                {
                    // Two scales with labels double the label band to 60, giving a height of 85
                    // and a proportion of (6100 / 85 + 0.5) / 2 = 36.1, truncated to 36.
                    iSpaceBelowHight = iSpaceBelowHight * 2;
                    _NewiHeight = knobHeight + iSpaceBelowHight;

                    _NewiY = _iY + ((iBarToScale - iSpaceAbove));
                    if (_bUpdateForFlatStyle)
                        iSpaceBelowHight += 2;

                    float i = ((float)((iSpaceBelowHight + 1) * 100) / (float)_NewiHeight);
                    _NewiScaleProportion = (int)(((double)(i + 0.5)) / 2.0);
                }
            }
        }

        /// <summary>
        /// Width for scale bits above and below the bar
        /// Hight For scale bits below the bar and Digital Text And minimum knob hight
        /// </summary>
        private void SliderHorizontalScaleAtBottom()
        {
            int iSpaceAbove, iSpaceAboveHight, iSpaceBelowHight;
            iSpaceAbove = iSpaceAboveHight = iSpaceBelowHight = 0;

            iSpaceAboveHight = iSpaceBelowHight = 14;
            // The base band is 14 pixels, or 11 in flat style, which also shortens the minimum gap
            // below the bar.
            int iMinimumBarToScaleBelow = _iBarBottomY + 10 + 14;
            if (_bUpdateForFlatStyle)
            {
                iSpaceAboveHight = iSpaceBelowHight = 11;
                iMinimumBarToScaleBelow = _iBarBottomY + 10 + 4;
            }

            int iHeight = Math.Max((short)90, _iHeight);
            int baseline = iMinimumBarToScaleBelow - 2;

            // between the bar and the scale 
            iSpaceAbove = iHeight - 2 - baseline;

            // /1******/
            iSpaceAboveHight += 2;
            iSpaceAboveHight += iSpaceAbove;
            // /1******/
            iSpaceAboveHight += 2;

            // get the digital text size
            int iTextHeight = _iFontSize;

            // /2******/
            iSpaceBelowHight += 2;
            iSpaceBelowHight += iTextHeight;
            // /2******/
            iSpaceBelowHight += 2;

            // Example with the scale at the bottom: _iHeight 60 becomes 90, so the bar sits at 22,
            // spans 20 to 24, the knob spans 9 to 34, and its height is 25.
            int knobHeight = _iKnobBottomY - _iKnobTopY;

            // Without labels: height = 25 + 14 = 39, proportion 36. In both cases Y starts at the
            // knob top, _iY + 9 in the example.
            if (!_bShowScaleLabels)
            {
                iSpaceBelowHight = 14;
                if (_bUpdateForFlatStyle)
                    iSpaceBelowHight = 11;
                _NewiHeight = knobHeight + iSpaceBelowHight;

                _NewiY = _iY + _iKnobTopY;
                float i = ((float)(iSpaceBelowHight * 100) / (float)_NewiHeight);
                _NewiScaleProportion = (int)(i + 0.5);
            }
            else
            {
                // With labels: height = 25 + 30 = 55, proportion 55 for a 12-pixel font; flat
                // style adds 2 to the proportion only.
                _NewiHeight = knobHeight + iSpaceBelowHight;

                _NewiY = _iY + _iKnobTopY;
                if (_bUpdateForFlatStyle)
                    iSpaceBelowHight += 2;

                float i = ((float)(iSpaceBelowHight * 100) / (float)_NewiHeight);
                _NewiScaleProportion = (int)(i + 0.5);
            }
        }

        /// <summary>
        /// Width for scale bits above and below the bar
        /// Hight For scale bits below the bar and Digital Text 
        /// </summary>
        private void SliderVerticalNoScale()
        {
            // Shrinks the element to the knob on the X axis: a knob from 77 to 102 gives X = _iX +
            // 77 and a width of 26.
            _NewiX = _iX + _iKnobLeftX;
            _NewiWidth = _iKnobRightX - _iKnobLeftX + 1;
        }

        /// <summary>
        /// Width for scale bits above the bar and Digital Text
        /// Hight For scale bits below and above the bar
        /// </summary>
        private void SliderVerticalScaleAtLeft(bool bSingleScale)
        {
            int iSpaceAbove, iSpaceAboveWidth, iSpaceBelowWidth, iBarToScale;
            iSpaceAbove = iSpaceAboveWidth = iSpaceBelowWidth = iBarToScale = 0;

            iSpaceAboveWidth = iSpaceBelowWidth = 14;
            int iScaleOriginalWidth = 14;

            // Keeps at least 25 pixels left of the bar (14 in flat style): with the bar left edge
            // at 88, this gives 63, iBarToScale is 59, and iSpaceAboveWidth is 77.
            int iMinmumBarToScaleLeft = _iBarLeftX - (11 + 14);
            if (_bUpdateForFlatStyle)
            {
                iSpaceAboveWidth = iSpaceBelowWidth = 10;
                iMinmumBarToScaleLeft = _iBarLeftX - 10 - 4;
                iScaleOriginalWidth = 10;
            }

            int iScaleBits = 2;

            // bewteen the bar and the scale 
            iBarToScale = iMinmumBarToScaleLeft - 2 - iScaleBits;
            iSpaceAboveWidth += 2;
            iSpaceAboveWidth += iBarToScale;
            // /1******/
            iSpaceAboveWidth += 2;

            // get the digital text Width
            if (_bShowScaleLabels)
                iSpaceAbove = GetVerticalTextSize();
            else
                iSpaceAbove = iBarToScale;

            // The label band width is the measured label text when labels are shown; otherwise
            // iBarToScale is used in its place.
            iSpaceBelowWidth += 2;
            iSpaceBelowWidth += iSpaceAbove;
            iSpaceBelowWidth += 2;

            // Vertical offset by integer division: _iHeight 150 with a 12-pixel font gives 10 - 6
            // = 4. _iHeight 60 gives 4 - 6 = -2, which makes the element grow by 2 pixels at each
            // end.
            int iVertOffset = _iHeight / 15 - _iFontSize / 2;

            int knobWidth = _iKnobRightX - _iKnobLeftX;

            if (bSingleScale)
            {
                // Single scale without labels: width = 25 + 14 = 39, X = _iX + 77 - 14 = _iX + 63,
                // proportion 36.
                if (!_bShowScaleLabels)
                {
                    iSpaceBelowWidth = 14;
                    if (_bUpdateForFlatStyle)
                        iSpaceBelowWidth = 10;
                    _NewiWidth = knobWidth + iSpaceBelowWidth;
                    _NewiX = _iX + ((iSpaceAboveWidth - iScaleOriginalWidth));
                    float i = ((float)(iSpaceBelowWidth * 100) / (float)_NewiWidth);
                    _NewiScaleProportion = (int)(i + 0.5);
                }
                else
                {
                    // Single scale with labels: a text width of 34 gives a band of 52, a width of
                    // 77, X = _iX + 59 - 34 = _iX + 25, and a proportion of 5200 / 77 = 67.5,
                    // rounded to 68.
                    _NewiWidth = knobWidth + iSpaceBelowWidth;
                    _NewiX = _iX + ((iBarToScale - iSpaceAbove));
                    float i = ((float)(iSpaceBelowWidth * 100) / (float)_NewiWidth);
                    _NewiScaleProportion = (int)(i + 0.5);
                }
            }
            else
            {
                if (!_bShowScaleLabels)
                {
                    // Two scales without labels: width = 25 + 28 = 53 and proportion (2800 / 53 +
                    // 0.5) / 2 = 26.7, truncated to 26; unlike the horizontal case, no extra pixel
                    // is added.
                    iSpaceBelowWidth = 14 * 2;
                    if (_bUpdateForFlatStyle)
                        iSpaceBelowWidth = 10 * 2;
                    _NewiWidth = knobWidth + iSpaceBelowWidth;
                    _NewiX = _iX + ((iSpaceAboveWidth - iScaleOriginalWidth));
                    float i = ((float)(iSpaceBelowWidth * 100) / (float)_NewiWidth);
                    _NewiScaleProportion = (int)(((double)(i + 0.5)) / 2.0);
                }
                else
                {
                    iSpaceBelowWidth = iSpaceBelowWidth * 2;
                    _NewiWidth = knobWidth + iSpaceBelowWidth;
                    _NewiX = _iX + ((iBarToScale - iSpaceAbove));

                    float i = ((float)(iSpaceBelowWidth * 100) / (float)_NewiWidth);
                    _NewiScaleProportion = (int)(((double)(i + 0.5)) / 2.0);
                }
            }

            // Applied on every path through this method: Y moves by the offset and the height
            // loses it at both ends, for example _iY + 4 and 150 - 8 = 142.
            _NewiY = _iY + iVertOffset;
            _NewiHeight = _iHeight - 2 * iVertOffset;
        }

        /// <summary>
        /// Width for scale bits bellow the bar and Digital Text
        /// Hight For scale bits below and above the bar
        /// </summary>
        private void SliderVerticalScaleAtRight()
        {
            int iSpaceAbove, iSpaceAboveWidth, iSpaceBelowWidth;
            iSpaceAbove = iSpaceAboveWidth = iSpaceBelowWidth = 0;

            iSpaceAboveWidth = iSpaceBelowWidth = 14;
            // The base band is 14 pixels, or 11 in flat style, which also shortens the minimum gap
            // right of the bar.
            int iMinimumBarToScaleRight = _iBarRightX + 10 + 14;
            if (_bUpdateForFlatStyle)
            {
                iSpaceAboveWidth = iSpaceBelowWidth = 11;
                iMinimumBarToScaleRight = _iBarRightX + 10 + 4;
            }

            int iBaseline = iMinimumBarToScaleRight + 2;

            // between the bar and the scale 
            iSpaceAbove = Math.Max((short)120, _iWidth) - 2 - iBaseline;

            // /1******/
            iSpaceAboveWidth += 2;
            iSpaceAboveWidth += iSpaceAbove;
            // /1******/
            iSpaceAboveWidth += 2;

            // get the digital text Width          
            int iTextWidth = GetVerticalTextSize();

            // /2******/
            iSpaceBelowWidth += 2;
            // The label text is measured even when labels are hidden, though only the labelled
            // path uses the resulting band.
            iSpaceBelowWidth += iTextWidth;
            // /2******/
            iSpaceBelowWidth += 2;

            int iVertOffset = _iHeight / 15 - _iFontSize / 2;

            int knobWidth = _iKnobRightX - _iKnobLeftX;

            // Without labels the band is 14 in both styles. Example: _iWidth 100 becomes 120, the
            // bar sits at 30 and spans 28 to 32, the knob spans 17 to 42, so the width is 25 + 14
            // = 39 and X = _iX + 17.
            if (!_bShowScaleLabels)
            {
                iSpaceBelowWidth = 14;
                _NewiWidth = knobWidth + iSpaceBelowWidth;
                _NewiX = _iX + _iKnobLeftX;
                float i = ((float)(iSpaceBelowWidth * 100) / (float)_NewiWidth);
                _NewiScaleProportion = (int)(i + 0.5);
            }
            else
            {
                // With labels and a 34-pixel text: band 14 + 2 + 34 + 2 = 52, width 77, proportion
                // 68; X still starts at the knob's left edge.
                _NewiWidth = knobWidth + iSpaceBelowWidth;
                _NewiX = _iX + _iKnobLeftX;
                float i = ((float)(iSpaceBelowWidth * 100) / (float)_NewiWidth);
                _NewiScaleProportion = (int)(i + 0.5);
            }

            // Same vertical offset as in SliderVerticalScaleAtLeft, applied to both label cases.
            _NewiY = _iY + iVertOffset;
            _NewiHeight = _iHeight - 2 * iVertOffset;
        }

        /// <summary>
        /// Write the new values in the Elementdescription
        /// </summary>
        private void SetStaticPositionValues(ITypeNode node)
        {
            // The current element must implement IVisualElemMemberProvider, since the provider is
            // called below without a check.
            IVisualElemMemberProvider provider = _CurrentElem as IVisualElemMemberProvider;

            for (int i = 0; i < node.ChildCount; i++)
            {
                ITypeNode visuNode = node.GetChild(i);

                if (visuNode.Name.Equals("iX"))
                {
                    // X and Y are clamped to 0, and the clamped value is also stored in the field;
                    // width and height are written as computed.
                    if (_NewiX < 0)
                        _NewiX = 0;

                    // When the member wrapper is available, the write goes through it. Otherwise
                    // the value is written onto the child node directly.
                    IVisualElemMember member = provider.GetVisualElemMember(visuNode.CRCIdNumber, null, true, _NewiX);
                    if (member != null)
                    {
                        member.Value = _NewiX;
                    }
                    else
                    {
                        IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                        if (basicNode != null)
                            basicNode.Value = _NewiX;
                    }
                }
                else if (visuNode.Name.Equals("iY"))
                {
                    if (_NewiY < 0)
                        _NewiY = 0;

                    IVisualElemMember member = provider.GetVisualElemMember(visuNode.CRCIdNumber, null, true, _NewiY);

                    if (member != null)
                    {
                        member.Value = _NewiY;
                    }
                    else
                    {
                        IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                        if (basicNode != null)
                            basicNode.Value = _NewiY;
                    }
                }
                else if (visuNode.Name.Equals("iWidth"))
                {
                    IVisualElemMember member = provider.GetVisualElemMember(visuNode.CRCIdNumber, null, true, _NewiWidth);

                    if (member != null)
                    {
                        member.Value = _NewiWidth;
                    }
                    else
                    {
                        IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                        if (basicNode != null)
                            basicNode.Value = _NewiWidth;
                    }
                }
                else if (visuNode.Name.Equals("iHeight"))
                {
                    IVisualElemMember member = provider.GetVisualElemMember(visuNode.CRCIdNumber, null, true, _NewiHeight);
                    if (member != null)
                    {
                        member.Value = _NewiHeight;
                    }
                    else
                    {
                        IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                        if (basicNode != null)
                            basicNode.Value = _NewiHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Write the new values in the Scaledescription
        /// </summary>
        private void SetScaleProportion()
        {
            // Uses the scale index recorded during the walk in Update to reach the m_Scale node
            // again.
            IVisualElemMemberProvider provider = _CurrentElem as IVisualElemMemberProvider;
            ITypeNode node = _CurrentElem.DescriptionTree.TypeNodes[_iIndexScaleNode] as ITypeNode;
            if (node != null)
            {
                for (int i = 0; i < node.ChildCount; i++)
                {
                    ITypeNode visuNode = node.GetChild(i);
                    // The loop does not stop at the first match, so every child named
                    // iScaleProportion receives the value.
                    if (visuNode.Name.Equals("iScaleProportion"))
                    {
                        IVisualElemMember member = provider.GetVisualElemMember(visuNode.CRCIdNumber, null, true, _NewiScaleProportion);
                        if (member != null)
                        {
                            member.Value = _NewiScaleProportion;
                        }
                        else
                        {
                            IBasicTypeNode basicNode = visuNode as IBasicTypeNode;
                            if (basicNode != null)
                                basicNode.Value = _NewiScaleProportion;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Calculates the Textsize with the used style
        /// </summary>        
        private int GetVerticalTextSize()
        {
            // A 1x1 bitmap only supplies a Graphics object for measuring text; nothing is drawn on
            // it.
            Bitmap _b = new Bitmap(1, 1);
            Graphics graph;
            graph = Graphics.FromImage(_b);

            SizeF OnSizeF = SizeF.Empty, OffSizeF = SizeF.Empty;
            // Formatting and measuring both happen inside the try block, so any exception from
            // either leaves the sizes empty and leads to the fallback width.
            try
            {
                OnSizeF = graph.MeasureString(FormatValue(_rScaleStart, _stScaleFormat), _StyleFont);
                OffSizeF = graph.MeasureString(FormatValue(_rScaleEnd, _stScaleFormat), _StyleFont);
            }
            catch
            {

            }

            // The widths are truncated and the larger is kept: 23.4 and 31.8 give 31, and 31 + 3 =
            // 34 is returned.
            int iSize = Math.Max((int)(OnSizeF.Width), (int)(OffSizeF.Width));
            // A zero width, from empty texts or a caught exception, becomes 50, so 53 is returned.
            if (iSize == 0)
                iSize = 50;

            // add some pixel
            iSize += 3;

            return iSize;
        }

        /// <summary>
        /// Format the Scaletext like the Slider
        /// </summary>
        static string FormatValue(float value, string formatString)
        {
            // Formats the value with the scale's own label format string through
            // PrintFImplementation, so the measured text matches what the slider shows.
            PrintFImplementation printF = new PrintFImplementation(formatString);

            string strRet = "";
            strRet = printF.Printf(value);
            return strRet;
        }

        /// <summary>
        /// Decoded from BarOrientation: only "HORIZONTAL" gives Horizontal.
        /// </summary>
        enum eBarOrientation
        {
            Horizontal = 0,
            Vertical,
        }

        /// <summary>
        /// Decoded from DiagramTypeHorizontal: TopAndBottom also covers any string other than "TOP"
        /// and "BOTTOM".
        /// </summary>
        enum eScalePositionHorizontal
        {
            Top = 0,
            Bottom,
            TopAndBottom,
        }

        /// <summary>
        /// Decoded from DiagramTypeVertical: LeftAndRight also covers any string other than "LEFT"
        /// and "RIGHT".
        /// </summary>
        enum eScalePositionVertical
        {
            Left = 0,
            Right,
            LeftAndRight,
        }
    }
}
