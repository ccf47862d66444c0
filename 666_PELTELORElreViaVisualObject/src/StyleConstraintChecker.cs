/*
 * Checks element properties against what the compilation target supports. Each checker reads its
 * target limits in Init and is then called with one type node at a time in Check, reporting
 * problems through the error handler. The font checker resolves name, size and style from several
 * property layouts or from style entries, scales the size, and looks for a matching target font.
 * The color checker resolves a raw or named style color and looks for it in the target's color
 * list. The gradient and button-image checkers warn about gradient fills, gradient styles and
 * non-default bitmap alignments on targets that lack support. When no target constraint provider
 * is found, the font and color checks are skipped, while the gradient and alignment support flags
 * stay false, so those warnings can fire.
 */
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
// The style bits Utilities.ConvertFontStyle gives (the paint commands' font style flags).
using FontStyleFlags = PELTELOR.ElreVia.VisualPaintCommands.FontStyleFlags;

namespace PELTELOR.ElreVia.VisualObject
{
    #region Fonts

    internal class FontConstraintChecker : StyleBaseConstraintChecker
    {
        public FontConstraintChecker()
            : base()
        {
        }

        /// <summary>
        /// Null when there is no constraint provider or the target lists no fonts; Check then does
        /// nothing.
        /// </summary>
        private IVisualTargetFont[] _fonts = null;
        private IVisualErrorHandler _errorHandler = null;

        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            IAvailableTargetConstraintsProvider2 targetConstraints = BaseConstraintChecker.FindTargetConstraintProvider(targetProviders);
            if (targetConstraints != null)
            {
                IVisualTargetFonts fonts = targetConstraints.TargetFonts;
                if (fonts != null && fonts.TargetFonts.Length > 0)
                    _fonts = fonts.TargetFonts;
                else
                    _fonts = null;
            }
            else
                _fonts = null;

            _errorHandler = errorHandler;
        }

        public override bool CheckOnlyElement()
        {
            return false;
        }

        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            // Only properties whose path ends in "Font" are checked.
            if (node.CompletePath.EndsWith("Font")
                && _fonts != null)
            {
                // These defaults stand in for any part the property layout leaves unset.
                string stFontName = "Arial";
                string stFontSize = "12";
                string stFontStyleCalculated = "regular";

                bool doCheck = false;

				IFontDescription style = null;
				// New format: the structured value is a list whose first element is an
				// IFontDescription.
				if (IsNewFormatFont(node, out style)) // new format
				{
					doCheck = true;
					INamedFontDescription namedFontDescription = style as INamedFontDescription;
					IVisualizationStyleEntry fontEntry;
					// A named font that maps to a Font entry in the active style is checked with
					// the style's font; otherwise the description's own name, size and style are
					// used.
					if (namedFontDescription != null
						&& _style != null
						&& _style.TryGetEntry(namedFontDescription.Identifier, out fontEntry)
						&& fontEntry.Type == VisualizationStyleEntryType.Font)
					{
						IVisualizationStyleFont font = (IVisualizationStyleFont)fontEntry.Value;
						stFontName = font.Name;
						stFontSize = font.Size.ToString();
						UInt32 resultStyle = Utilities.ConvertFontStyle(font.Style);
						stFontStyleCalculated = DeriveStringFontStyle(resultStyle);
					}
					else
					{
						stFontName = style.Name;
						// DoubleFontSize is used only when the description implements
						// IFontDescription3, the value exceeds 0.1 and the compiler-version flag
						// is set; otherwise Size is used.
						float sizeToCompare = (style is IFontDescription3 && ((IFontDescription3)style).DoubleFontSize > 0.1 && CodeGeneration.CompilerVersions.GE_V35_11_10)
							? (float)((IFontDescription3)style).DoubleFontSize : style.Size;
						stFontSize = string.Format("{0}", sizeToCompare);
						UInt32 resultStyle = Utilities.ConvertFontStyle(style);
						stFontStyleCalculated = DeriveStringFontStyle(resultStyle);
					}
				}
                else if (node.ChildCount == 5 && node is IStructuredTypeNodeHasValue
                    && ((IStructuredTypeNodeHasValue)node).Value is System.Collections.ArrayList
                    && ((System.Collections.ArrayList)((IStructuredTypeNodeHasValue)node).Value).Count == 5)
                {
                    doCheck = true;
                    System.Collections.ArrayList list = (System.Collections.ArrayList)((IStructuredTypeNodeHasValue)node).Value;
                    object name = list[0];
                    object size = list[1];
                    object nStyle = list[2];

                    if (name != null
                        && !string.IsNullOrEmpty((string)name))
                    {
                        stFontName = name.ToString();
                    }
                    if (size != null)
                    {
                        stFontSize = size.ToString();
                    }
                    if (nStyle != null)
                    {
                        // This unboxes, so the stored style must be a boxed uint.
                        stFontStyleCalculated = DeriveStringFontStyle((uint)nStyle);
                    }
                }
                else if (node.ChildCount == 5)
                {
                    doCheck = true;
                    ITypeNode nameNode = node.GetChild(0);
                    object name = ((IBasicTypeNode)node.GetChild(0)).Value;
                    object size = ((IBasicTypeNode)node.GetChild(1)).Value;
                    object nStyle = ((IBasicTypeNode)node.GetChild(2)).Value;

                    if (name != null
                        && !string.IsNullOrEmpty((string)name))
                    {
                        stFontName = name.ToString();;
                    }
                    if (size != null)
                    {
                        stFontSize = size.ToString();
                    }
                    if (nStyle != null)
                    {
                        stFontStyleCalculated = DeriveStringFontStyle((uint)nStyle);
                    }
                }
                if (doCheck)
                {
                    bool bFontAvail = false;
                    // The size is compared at three quarters, rounded with Math.Round's default
                    // half-to-even rule. For example, "16" becomes "12", "13" (9.75) becomes "10"
                    // and "14" (10.5) becomes "10". The conversion gives the same result on every
                    // loop pass.
                    string stFontSizeLower = stFontSize;

                    foreach (IVisualTargetFont font in _fonts)
                    {
                        int nSize = 0;
						double doubleSize = 0.0;

						if (Double.TryParse(stFontSize, out doubleSize))
						{
							int roundedDouble = (int) Math.Round(doubleSize * 3.0 / 4.0);
							stFontSizeLower = roundedDouble.ToString();
						}
						else if (Int32.TryParse(stFontSize, out nSize))
						{
							stFontSizeLower = ((nSize * 3) / 4).ToString();
						}
						// The name must match exactly, including case; sizes and styles are
						// matched as strings.
						if(font.FontName.Equals(stFontName)
                            && font.Sizes.Contains(stFontSizeLower)
							&& font.Styles.Contains(stFontStyleCalculated))
                        {
                            bFontAvail = true;
                            break;
                        }
                    }

                    if (!bFontAvail)
                    {
                        
                        // The message reports the converted size, not the size stored in the
                        // property.
                        string stErrorMessage = String.Format(Strings.UnsupportedTargetFont_Error, stFontName,
                            stFontSizeLower, stFontStyleCalculated);

                        _errorHandler.AddError(VisualErrorSeverity.Warning, stErrorMessage,
                            GetSourcePosition(iElemIndexOrID, node));
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, with font null, for any value that is not a non-empty list whose first
        /// element is an IFontDescription.
        /// </summary>
        private bool IsNewFormatFont(ITypeNode node, out IFontDescription font)
        {
            font = null;

            IStructuredTypeNodeHasValue structField = node as IStructuredTypeNodeHasValue;
            if (structField == null || structField.Value == null)
                return false;
            
            System.Collections.ArrayList nodeObj = structField.Value as System.Collections.ArrayList;
            
            if (nodeObj == null || nodeObj.Count < 1)
                return false;

            font = nodeObj[0] as IFontDescription;
            return font != null;
        }

        /// <summary>
        /// Bold and italic together give "bold_italic"; any bits other than these two are ignored,
        /// so a value with neither yields "regular".
        /// </summary>
        private string DeriveStringFontStyle(UInt32 uiValue)
        {
            if ((uiValue & (UInt32)FontStyleFlags.Bold) != 0 && (uiValue & (UInt32)FontStyleFlags.Italic) != 0)
            {
                return "bold_italic";
            }
            else if ((uiValue & (UInt32)FontStyleFlags.Bold) != 0)
            {
                return "bold";
            }
            else if ((uiValue & (UInt32)FontStyleFlags.Italic) != 0)
            {
                return "italic";
            }
            else
                return "regular";
        }
    }

    #endregion

    #region Color

    internal class ColorConstraintChecker : StyleBaseConstraintChecker
    {
        public ColorConstraintChecker()
            : base()
        {
        }

        /// <summary>
        /// Null only without a provider or color list. An empty list is kept, so every color is
        /// then reported.
        /// </summary>
        private IVisualTargetColor[] _colors = null;
        private IVisualErrorHandler _errorHandler = null;

        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            IAvailableTargetConstraintsProvider2 targetConstraints = BaseConstraintChecker.FindTargetConstraintProvider(targetProviders);
            if (targetConstraints != null)
            {
                IVisualTargetColors colors = targetConstraints.TargetColors;
                if (colors != null)
                {
                    _colors = colors.TargetColors;
                }
                else
                    _colors = null;
            }
            else
                _colors = null;

            _errorHandler = errorHandler;
        }

        public override bool CheckOnlyElement()
        {
            return false;
        }

        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            // Only basic properties whose path ends in "Color" are checked.
            if (node.CompletePath.EndsWith("Color")
                && _colors != null
                && node is IBasicTypeNode)
            {
                IBasicTypeNode colorType = (IBasicTypeNode)node;
                uint? ARGB = null;

                if (colorType.Value != null)
                {
                    // A raw uint is used as is. A named color takes the active style's Color entry
                    // when one exists, otherwise its original color; other value types are
                    // skipped.
                    if (colorType.Value is uint)
                    {
                        ARGB = (uint)colorType.Value;
                    }
                    else if (colorType.Value is INamedStyleColor)
                    {
                        INamedStyleColor namedColor = (INamedStyleColor)colorType.Value;

                        IVisualizationStyleEntry colorEntry;
                        System.Drawing.Color color;
                        if (_style != null && _style.TryGetEntry(namedColor.CanonicalName, out colorEntry)
                            && colorEntry.Type == VisualizationStyleEntryType.Color)
                        {
                            color = (System.Drawing.Color)colorEntry.Value;
                        }
                        else
                        {
                            color = namedColor.OriginalColor;
                        }

                        ARGB = (uint)color.ToArgb();
                    }
                }

                if (ARGB != null)
                {
                    bool bColorAvail = false;
                    // Alpha is forced to FF, so 0x00FF0000 is compared as 0xFFFF0000, and target
                    // colors match only if they carry alpha FF.
                    ARGB = ARGB | 0xff000000;
                    foreach (IVisualTargetColor col in _colors)
                    {
                        uint colorValue = col.ColorValue;

                        if (colorValue == ARGB)
                        {
                            bColorAvail = true;
                            break;
                        }
                    }

                    if (!bColorAvail)
                    {
                        // Formats the color as a base-16 literal, such as 16#FFFF0000.
                        string stErrorMessage = String.Format(Strings.UnsupportedTargetColor_Error,
                            String.Format("16#{0:X}", ARGB));

                        _errorHandler.AddError(VisualErrorSeverity.Warning, stErrorMessage,
                            GetSourcePosition(iElemIndexOrID, node));
                    }
                }
            }
        }
    }

    #endregion

    #region Gradient

    internal class GradientConstraintChecker : StyleBaseConstraintChecker
    {
        public GradientConstraintChecker()
            : base()
        {
        }

        private IVisualErrorHandler _errorHandler = null;
        /// <summary>
        /// Stays false when no constraint provider is found, so the gradient warnings below can
        /// fire.
        /// </summary>
        private bool bSupportGradient = false;

        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            IAvailableTargetConstraintsProvider4 targetConstraints = BaseConstraintChecker.FindTargetConstraintProvider(targetProviders);
            if (targetConstraints != null)
            {
                bSupportGradient = targetConstraints.SupportGradientFill;
            }

            _errorHandler = errorHandler;
        }

        public override bool CheckOnlyElement()
        {
            return false;
        }

        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            // Warns when a set m_bUseGradient flag meets a target without gradient fill.
            if (node.CompletePath.Equals("m_bUseGradient") && node is IBasicTypeNode 
                && !bSupportGradient && ((IBasicTypeNode)node).Value != null
                && (bool)((IBasicTypeNode)node).Value == true)
            {   
                _errorHandler.AddError(VisualErrorSeverity.Warning, Strings.UnsupportetGradientFill_Error,
                        GetSourcePosition(iElemIndexOrID, node));
            }

            // Bar display elements keep a second gradient flag under m_Colors.
            if (elem.TypeName.Equals("VisuFbElemBarDisplayImage") || elem.TypeName.Equals("VisuFbElemBarDisplay"))
            {
                if (node.CompletePath.Equals("m_Colors.bUseGradient") && node is IBasicTypeNode 
                    && !bSupportGradient && ((IBasicTypeNode) node).Value != null
                    && (bool) ((IBasicTypeNode) node).Value == true)
                {
                    _errorHandler.AddError(VisualErrorSeverity.Warning, Strings.UnsupportetGradientFill_Error,
                        GetSourcePosition(iElemIndexOrID, node));
                }
            }

            // This style check does not depend on the node, so with a gradient style on an
            // unsupported target the warning is added on every Check call.
            IVisualizationStyleEntry styleEntry;
            if (_style != null && _style.TryGetEntry("Style", out styleEntry))
            {
                if (styleEntry.Value.ToString().Equals("STYLE3_GRADIENT1_LINEAR1") ||
                    styleEntry.Value.ToString().Equals("STYLE4_GRADIENT2_LINEAR2") ||
                    styleEntry.Value.ToString().Equals("STYLE5_GRADIENT3_AXIAL1") ||
                    styleEntry.Value.ToString().Equals("STYLE6_GRADIENT4_AXIAL2") ||
                    styleEntry.Value.ToString().Equals("STYLE7_GRADIENT5_DOUBLELINEAR1") ||
                    styleEntry.Value.ToString().Equals("STYLE8_GRADIENT6_DOUBLELINEAR2") ||
                    styleEntry.Value.ToString().Equals("STYLE_BASIC") ||
                    styleEntry.Value.ToString().Equals("STYLE_WHITE"))
                {
                    if (!bSupportGradient)
                    {
                        _errorHandler.AddError(VisualErrorSeverity.Warning, Strings.UnsupportetGradientStyle_Error,
                        GetSourcePosition(iElemIndexOrID, node));
                    }
                }
            }
        }
    }

    #endregion

    #region ButtonImagePosition

    internal class ButtonImagePositionChecker : StyleBaseConstraintChecker
    {
        public ButtonImagePositionChecker()
            : base()
        {
        }

        private IVisualErrorHandler _errorHandler = null;
        private bool bSupportImagePosition = false;

        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            IAvailableTargetConstraintsProvider5 targetConstraints = BaseConstraintChecker.FindTargetConstraintProvider(targetProviders);
            if (targetConstraints != null)
            {
                bSupportImagePosition = targetConstraints.SupportButtonImagePosition;
            }

            _errorHandler = errorHandler;
        }

        public override bool CheckOnlyElement()
        {
            return false;
        }

        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            // Only the two bitmap alignment properties are checked.
            if (node.CompletePath.Equals("m_BitmapInfo.m_eHorizontalAlignment")
                || node.CompletePath.Equals("m_BitmapInfo.m_eVerticalAlignment"))
            {
                if (node is IBasicTypeNode && !bSupportImagePosition && ((IBasicTypeNode) node).Value != null)
                {
                    // VCENTER, BOTTOM, HCENTER and RIGHT raise an Information entry when the
                    // target lacks image positioning; any other value passes.
                    if (((IBasicTypeNode)node).Value.ToString().Equals("VCENTER") || ((IBasicTypeNode)node).Value.ToString().Equals("BOTTOM") ||
                       ((IBasicTypeNode)node).Value.ToString().Equals("HCENTER") || ((IBasicTypeNode)node).Value.ToString().Equals("RIGHT"))
                    {
                        _errorHandler.AddError(VisualErrorSeverity.Information, Strings.UnsupportetButtonImagePosition_Warning,
                        GetSourcePosition(iElemIndexOrID, node));
                    }
                }
            }
        }

    }

    #endregion
}
