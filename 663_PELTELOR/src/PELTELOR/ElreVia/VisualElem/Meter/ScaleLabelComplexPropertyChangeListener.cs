namespace PELTELOR.ElreVia.VisualElem.Meter
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Text;
	using DW = System.Drawing;
	using WF = System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Engine;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.PropertyView;
	// The element model's own service locator and strings (the visual object's are of the same names).
	using APEnvironment = PELTELOR.ElreVia.VisualElem.APEnvironment;
	using Strings = PELTELOR.ElreVia.VisualElem.Strings;
	
    /// <summary>
    /// Instance of this class is called when the scale of a visualization element of the gauge type changes.
    /// It adjusts the main scale, width of the scale labels and does several checks on the input.
    /// </summary>
    [TypeGuidAttribute("{2156A21C-D1C5-4ae6-94A9-FA30ED64C114}")]
    internal sealed class ScaleLabelComplexPropertyChangeListener : IComplexPropertyChangeListener
    {
        /// <summary>The property path to start value of the scale.</summary>
        private static readonly string PATH_SCALE_START;
        /// <summary>The property path to end value of the scale.</summary>
        private static readonly string PATH_SCALE_END;
        /// <summary>The property path to main scale of the scale.</summary>
        private static readonly string PATH_MAIN_SCALE;
        /// <summary>The property path to sub scale of the scale.</summary>
        private static readonly string PATH_SUB_SCALE;
        /// <summary>The property path to the font of the scale labels.</summary>
        private static readonly string PATH_FONT;
        /// <summary>The property path to the visualization element with the format of the scale labels.</summary>
        private static readonly string PATH_LABEL_FORMAT;
        /// <summary>The property path to the visualization element with the width of the scale labels.</summary>
        private static readonly string PATH_X_TEXT_SIZE;
        /// <summary>The property path to the visualization element with the hight of the scale labels.</summary>
        private static readonly string PATH_Y_TEXT_SIZE;
        
        /// <summary>The maximum number of scale lines.</summary>
        private static readonly int MAX_NUM_OF_SCALELINES;
        
        /// <summary>A hash table with all paths to properties, which use <c>GetLongestStringSize</c>.</summary>
        private static readonly Hashtable STRING_WIDTH_PATHS;
        /// <summary>A hash table with all paths to properties, which use <c>AdjustMainScale</c>.</summary>
        private static readonly Hashtable SCALE_PATHS;
        /// <summary>A hash table with all paths to properties, which use <c>CheckValues</c>.</summary>
        private static readonly Hashtable CHECK_PATHS;
        
        /// <summary>
        /// Static constructor, used for initialization of static fields.
        /// </summary>
        static ScaleLabelComplexPropertyChangeListener()
        {
            // These paths are compared against typeNode.CompletePath and must match it exactly.
            PATH_SCALE_START = "m_Scale.rScaleStart";
            PATH_SCALE_END = "m_Scale.rScaleEnd";
            PATH_MAIN_SCALE = "m_Scale.rMainScale";
            PATH_SUB_SCALE = "m_Scale.rSubScale";
            PATH_FONT = "m_Labels.Font";
            PATH_LABEL_FORMAT = "m_Labels.unitLabelFormat.pstUnitLabelFormat";
            PATH_X_TEXT_SIZE = "m_Labels.iXTextSize";
            PATH_Y_TEXT_SIZE = "m_Labels.iYTextSize";

            // Upper bound on main plus sub scale lines together, checked in CheckValues.
            MAX_NUM_OF_SCALELINES = 500;
            
            // Properties whose change can alter the measured label size: font, format and the two
            // range ends.
            STRING_WIDTH_PATHS = new System.Collections.Hashtable();
            STRING_WIDTH_PATHS.Add(PATH_FONT, null);
            STRING_WIDTH_PATHS.Add(PATH_LABEL_FORMAT, null);
            STRING_WIDTH_PATHS.Add(PATH_SCALE_END, null);
            STRING_WIDTH_PATHS.Add(PATH_SCALE_START, null);
            
            // Properties whose change can leave the range no longer a whole multiple of the main
            // scale.
            SCALE_PATHS = new System.Collections.Hashtable();
            SCALE_PATHS.Add(PATH_SCALE_END, null);
            SCALE_PATHS.Add(PATH_SCALE_START, null);
            SCALE_PATHS.Add(PATH_MAIN_SCALE, null);
            
            // The sub scale is checked but triggers neither label measuring nor main scale
            // adjustment.
            CHECK_PATHS = new System.Collections.Hashtable();
            CHECK_PATHS.Add(PATH_SCALE_END, null);
            CHECK_PATHS.Add(PATH_SCALE_START, null);
            CHECK_PATHS.Add(PATH_MAIN_SCALE, null);
            CHECK_PATHS.Add(PATH_SUB_SCALE, null);
            CHECK_PATHS.Add(PATH_LABEL_FORMAT, null);
        }
        
        #region IComplexPropertyChangeListener Member 
        
        /// <summary>
        /// This method is called when the property changes.
        /// </summary>
        /// <param name="visualElemMemberProvider">Can be used to get access to the visualization element.</param>
        /// <param name="guidOwningObject">Identifies the object from which the property view was opened.</param>
        /// <param name="propertyViewNode">Can be used to get information about the edited property ("Display Name" or "Value").</param>
        /// <param name="typeNode">Identifies the edited property.</param>
        /// <param name="lTypeNodeId">Additional identification for the edited property.</param>
        /// <param name="typeNodeTree">Needed to get the type of VisualElemTypes of objects selected in the property view.</param>
        /// <param name="currentValue">The current value after going through the property change listener.
        /// Can be changed by the property change listener. The changed value will be the new value of the edited property.
        /// </param>
        /// <returns>If the returned value is "true" the current value will be written to the editor and
        /// the "Input Assistant" will be opened.</returns>
        public bool PropertyChanged(
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            IPropertyViewNode propertyViewNode,
            ITypeNode typeNode, long lTypeNodeId,
            ITypeNodeTree typeNodeTree, ref object currentValue)
        {
            bool bReturn = false;
            // The original wrapper is kept so that the checked, possibly corrected constant can be
            // put back into it at the end.
            object objCurrentValue = currentValue;
            
            // From here on all checks work on the bare constant, not on the expression wrapper.
            if (currentValue is IConstantWithOptionalExpression)
            {
                currentValue = ((IConstantWithOptionalExpression) currentValue).Constant;
            }
            
            bReturn = true;
            
            string stPath = typeNode.CompletePath;
            
            if (CHECK_PATHS.ContainsKey(stPath))
            {
                // On failure CheckValues has already restored the stored value; the method returns
                // the bare value at once, without rewrapping it and without measuring or
                // adjusting.
                if (!CheckValues(visualElemMemberProvider, typeNode, ref currentValue))
                {
                    return true;
                }
            }

            if (STRING_WIDTH_PATHS.ContainsKey(stPath))
            {
                // Label size is computed before AdjustMainScale, so it uses the scale end as
                // entered, not the adjusted end.
                GetLongestStringSize(visualElemMemberProvider, typeNode, currentValue);
                bReturn = true;
            }
            
            if (SCALE_PATHS.ContainsKey(stPath))
            {
                AdjustMainScale(visualElemMemberProvider, typeNode, ref currentValue);
                bReturn = true;
            }
            
            // Writes the possibly corrected constant back into the wrapper and hands the wrapper
            // back to the caller.
            if (objCurrentValue is IConstantWithOptionalExpression)
            {
                ((IConstantWithOptionalExpression)objCurrentValue).Constant = currentValue;
                currentValue = objCurrentValue;
            }
            
            return bReturn;
        }
        
        /// <summary>
        /// Can be used to replace an text when auto-completion is used.
        /// </summary>
        /// <param name="nPositionOffset">Text position</param>
        /// <param name="nLength">Length</param>
        /// <param name="stReplacement">Replacement</param>
        /// <param name="visualElemMemberProvider">Delivers the visualization element, where the property change listener is used.</param>
        /// <param name="guidOwningObject">Identification of the source of the property view (the program which is visualized).</param>
        /// <param name="typeNode">Node, which has the property change listener.</param>
        /// <param name="lTypeNodeId">Identification of the property in the visualization element.</param>
        /// <param name="typeNodeTree">Can be used to get the involved types.</param>
        public void Replace(
            int nPositionOffset,
            int nLength,
            string stReplacement,
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree)
        {
            // Empty
        }
        
        #endregion
        
        #region Own Private Methods
        
        /// <summary>The different flags and combinations thereof that can can be assigned to 
        /// <c>T_OPC_FONT_FLAGS.usFontFlags</c>.</summary>
        private enum FontStyleFlags : ushort
        {
            /// <summary>
            /// Bit values of the device font flags; they differ from the System.Drawing FontStyle
            /// values.
            /// </summary>
            Italic      =  1,
            Bold        =  2,
            Underline   =  4,
            StrikeOut   =  8
        }
        
        /// <summary>
        /// Maps device flag bits to FontStyle; bits not listed in FontStyleFlags are ignored.
        /// </summary>
        private static FontStyle GetFontFlags(uint dwFlags)
        {
            FontStyle styleRet = FontStyle.Regular;
            if ((dwFlags & (uint)FontStyleFlags.Bold) == (uint)FontStyleFlags.Bold)
            {
                styleRet = styleRet | FontStyle.Bold;
            }
            if ((dwFlags & (uint)FontStyleFlags.Italic) == (uint)FontStyleFlags.Italic)
            {
                styleRet = styleRet | FontStyle.Italic;
            }
            if ((dwFlags & (uint)FontStyleFlags.Underline) == (uint)FontStyleFlags.Underline)
            {
                styleRet = styleRet | FontStyle.Underline;
            }
            if ((dwFlags & (uint)FontStyleFlags.StrikeOut) == (uint)FontStyleFlags.StrikeOut)
            {
                styleRet = styleRet | FontStyle.Strikeout;
            }
            return styleRet;
        }
        
        /// <summary>
        /// Inverse of the uint overload: builds device flag bits from a Font's style.
        /// </summary>
        private static UInt32 GetFontFlags(Font font)
        {
            UInt32 retFlags = 0;
            if (font.Bold)
            {
                retFlags = retFlags | (uint)FontStyleFlags.Bold;
            }
            if (font.Italic)
            {
                retFlags = retFlags | (uint)FontStyleFlags.Italic;
            }
            if (font.Underline)
            {
                retFlags = retFlags | (uint)FontStyleFlags.Underline;
            }
            if (font.Strikeout)
            {
                retFlags = retFlags | (uint)FontStyleFlags.StrikeOut;
            }
            return retFlags;
        }
        
        /// <summary>
        /// Reads the value of the specified visualization element property.
        /// Only specified element is set to the given value.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides the member access to the visualization element.</param>
        /// <param name="stPath">Path of the visualization element property to read.</param>
        /// <param name="typeNode">Node of the property to be edited.</param>
        /// <param name="currentValue">Value of the property to be edited.</param>
        /// <param name="bAssignToMember">Flag to set the member value. Expression handling of "currentValue" will be
        /// performed when value is set to the member. State of "currentValue" is not changed by this method.</param>
        /// <returns>The value of the given member.</returns>
        /// <remarks>"currentValue" can also hold a value without type "IConstantWithOptionalExpression".</remarks>
        private object GetVisualElemMemberValue(
            IVisualElemMemberProvider visualElemMemberProvider,
            string stPath, ITypeNode typeNode, object currentValue,
            bool bAssignToMember)
        {
            object objReturn = null;
            
            IVisualElemMember visualElemMember =
                    visualElemMemberProvider.GetVisualElemMember(stPath, true, currentValue);
            if (visualElemMember != null)
            {
                if (bAssignToMember && currentValue != null && stPath == typeNode.CompletePath)
                {
                    visualElemMember.Value = currentValue;
                }
                objReturn = visualElemMember.Value;
            }
            return objReturn;
        }
        
        /// <summary>
        /// Converts C-style format-entry into .Net format-statement.
        /// </summary>
        /// <param name="stCFormat">Format as C-style.</param>
        /// <returns>Format as Net-style.</returns>
        private string ConvertFormatString(string stCFormat)
        {
            StringBuilder sbResult = new StringBuilder();
            sbResult.Append("{0:0.");

            string stPercent = "%.";
            string stT = "f";
            int nPercentPos = stCFormat.IndexOf(stPercent);
            int nPointPos = 0;
            if (nPercentPos >= 0)
            {
                nPercentPos += stPercent.Length;
                if (nPercentPos < stCFormat.Length)
                {
                    nPointPos = stCFormat.IndexOf(stT, nPercentPos);
                }
            }
            
            string stValue = string.Empty;
            if (nPercentPos >= 0 && nPercentPos < nPointPos)
            {
                stValue = stCFormat.Substring(nPercentPos, nPointPos - nPercentPos);
            }
            
            // Only FormatException is caught; an empty string also throws it, so a missing
            // precision means zero decimal places.
            int nDecimalPlaces = 0;
            try
            {
                nDecimalPlaces = int.Parse(stValue);
            }
            catch (FormatException)
            {
                // not relevant, default value nDecimalPlaces = 0: no decimal places
            }
            for (int i = 0; i < nDecimalPlaces; i++)
            {
                sbResult.Append("0");
            }
            sbResult.Append("}");
            
            // Skips the "f"; when none was found nPointPos goes from 0 to 1 and the first
            // character of the format is dropped.
            nPointPos++;

            if (stCFormat.Length > nPointPos)
            {
                sbResult.Append(stCFormat.Substring(nPointPos));
            }

            return sbResult.ToString();
        }

        /// <summary>
        /// Get the maximum width and height of formatted scale labels.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides the member access to the visualization element.</param>
        /// <param name="typeNode">Node of the property to be edited.</param>
        /// <param name="currentValue">Value of the property to be edited.</param>
        void GetLongestStringSize(
            IVisualElemMemberProvider visualElemMemberProvider,
            ITypeNode typeNode, object currentValue)
        {
            float fScaleStart = GetScaleStart(visualElemMemberProvider, typeNode, currentValue);
            float fScaleEnd = GetScaleEnd(visualElemMemberProvider, typeNode, currentValue);
            string stFormat = GetLabelFormat(visualElemMemberProvider, typeNode, currentValue);
            
            // Fallback font when the font property is missing or in an unrecognised form.
            string fontName = "Arial";
            System.Single fontSize = 11;
            System.Drawing.FontStyle fontStyle = FontStyle.Regular;
            // The edited value is assigned only when it belongs to the font property.
            System.Collections.ArrayList aFontConfig =
                GetVisualElemMemberValue(
                    visualElemMemberProvider,
                    PATH_FONT, typeNode, currentValue, true) as System.Collections.ArrayList;
            if (aFontConfig != null)
            {
                if (FontArrayListHelper.IsArrayListFontConfiguration(aFontConfig))
                {
                    fontName = (string) aFontConfig[0];
                    fontSize = (System.Single) aFontConfig[1];
                    fontStyle = GetFontFlags((uint) aFontConfig[2]);
                }
                else
                {
                    if (aFontConfig.Count == 1 && aFontConfig[0] is IFontDescription)
                    {
                        IFontDescription font = (IFontDescription) aFontConfig[0];
                        fontName = font.Name;
                        fontSize = font.Size;
                        fontStyle = font.Style;
                    }
                }
            }
            
            // The size is truncated to whole pixels, e.g. 11.7 becomes 11.
            ushort usFontSize = (ushort) fontSize;
            DW.Font labelFont = new DW.Font(fontName, usFontSize, fontStyle, DW.GraphicsUnit.Pixel);

            stFormat = ConvertFormatString(stFormat);
            
            // Both ends are measured; labels between them are not, so a longer inner label is not
            // taken into account.
            string stBegin = string.Format(stFormat, fScaleStart);
            string stEnd = string.Format(stFormat, fScaleEnd);
            
            DW.Size beginSize = WF.TextRenderer.MeasureText(stBegin, labelFont);
            DW.Size endSize = WF.TextRenderer.MeasureText(stEnd, labelFont);
    
            int nMaxWidth = Math.Max(beginSize.Width, endSize.Width);
            int nMaxHeight = Math.Max(beginSize.Height, endSize.Height);
            
            IVisualElemMember visualElemMember;
            
            // Width and height are written straight to the element, not through currentValue.
            visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_X_TEXT_SIZE, true, nMaxWidth);
            if (visualElemMember != null)
            {
                visualElemMember.Value = nMaxWidth;
            }
            
            visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_Y_TEXT_SIZE, true, nMaxHeight);
            if (visualElemMember != null)
            {
                visualElemMember.Value = nMaxHeight;
            }
        }

        /// <summary>
        /// Gives the start value of the scale in the property of the element.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides the member access to the visualization element.</param>
        /// <param name="typeNode">Property to check.</param>
        /// <param name="currentValue">Value of the property to be edited.</param>
        /// <returns>The scale start value in floating point format.</returns>
        private float GetScaleStart(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            float fScaleStart = 0;
            
            object objTemp = GetVisualElemMemberValue(
                                   visualElemMemberProvider, PATH_SCALE_START,
                                   typeNode, currentValue, true);
            if (objTemp != null)
            {
                // The local value is passed as default, so an unrecognised type keeps 0.
                fScaleStart = GetConstantValue(objTemp, fScaleStart);
            }
            
            return fScaleStart;
        }

        /// <summary>
        /// Gives the end value of the scale in the property of the element.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides the member access to the visualization element.</param>
        /// <param name="typeNode">Property to check.</param>
        /// <param name="currentValue">Value of the property to be edited.</param>
        /// <returns>The scale end value in floating point format.</returns>
        private float GetScaleEnd(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            float fScaleEnd = 0;
            
            object objTemp = GetVisualElemMemberValue(
                                   visualElemMemberProvider, PATH_SCALE_END,
                                   typeNode, currentValue, true);
            if (objTemp != null)
            {
                fScaleEnd = GetConstantValue(objTemp, fScaleEnd);
            }
            return fScaleEnd;
        }

        /// <summary>
        /// Gives the main scale value of the element.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides the member access to the visualization element.</param>
        /// <param name="typeNode">Property to check.</param>
        /// <param name="currentValue">Value of the property to be edited.</param>
        /// <returns>The main scale value.</returns>
        private float GetMainScale(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            // Defaults to 1 rather than 0, so a missing member does not cause a division by zero
            // in AdjustMainScale.
            float fMainScale = 1f;
            
            object objTemp = GetVisualElemMemberValue(
                                   visualElemMemberProvider, PATH_MAIN_SCALE,
                                   typeNode, currentValue, true);
            if (objTemp != null)
            {
                fMainScale = GetConstantValue(objTemp, fMainScale);
            }
            return fMainScale;
        }

        /// <summary>
        /// Gives the label format of the element.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides the member access to the visualization element.</param>
        /// <param name="typeNode">Property to check.</param>
        /// <param name="currentValue">Value of the property to be edited.</param>
        /// <returns>The label format.</returns>
        private string GetLabelFormat(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            string stLabelFormat = string.Empty;
            
            object objTemp = GetVisualElemMemberValue(
                                   visualElemMemberProvider, PATH_LABEL_FORMAT,
                                   typeNode, currentValue, true);
            if (objTemp != null && objTemp is string)
            {
                stLabelFormat = (string) objTemp;
            }
            return stLabelFormat;
        }
        
        /// <summary>
        /// Gives the float value of a news value object. The object can be of type float or
        /// IConstantWithOptionalExpression.
        /// </summary>
        /// <param name="value">The value to calculate with.</param>
        /// <param name="initValue">The initial value to use.</param>
        /// <returns>The evaluated value.</returns>
        private float GetConstantValue(object value, float initValue)
        {
            // Any type other than float or a wrapper returns initValue; the wrapper's constant is
            // cast to float and must hold a float.
            float retValue = initValue;
            
            if (value != null && value is float)
            {
                retValue = (float) value;
            }
            else if (value != null && value is IConstantWithOptionalExpression)
            {
                retValue = (float) ((IConstantWithOptionalExpression) value).Constant;
            }
            return retValue;
        }

        /// <summary>
        /// Scale range and main scale are checked for validity.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides the member access to the visualization element.</param>
        /// <param name="typeNode">Node of the property to be edited.</param>
        /// <param name="currentValue">Value of the property to be edited.</param>
        /// <returns>True if the values are OK.</returns>
        private bool CheckValues(
            IVisualElemMemberProvider visualElemMemberProvider,
            ITypeNode typeNode, ref object currentValue)
        {
            // Label format.
            string stLabelFormat = GetLabelFormat(visualElemMemberProvider, typeNode, null);
            
            // Range from scale start to scale end.
            float fScaleStart = GetScaleStart(visualElemMemberProvider, typeNode, null);
            // Stored values are read with null so nothing is written before validation; the edited
            // value is applied below.
            float fScaleEnd = GetScaleEnd(visualElemMemberProvider, typeNode, null);
            
            // Dimensions of main and sub scale.
            float fMainScale = GetMainScale(visualElemMemberProvider, typeNode, null);
            float fSubScale = 1;
            object objTemp = GetVisualElemMemberValue(
                visualElemMemberProvider, PATH_SUB_SCALE, typeNode, null, true);
            if (objTemp != null)
            {
                fSubScale = GetConstantValue(objTemp, fSubScale);
            }
            
            string stPath = typeNode.CompletePath;
            
            if (PATH_MAIN_SCALE.Equals(stPath))
            {
                if (currentValue != null && currentValue is float)
                {
                    fMainScale = (float) currentValue;
                }
            }
            else
            {
                if (PATH_SUB_SCALE.Equals(stPath))
                {
                    if (currentValue != null && currentValue is float)
                    {
                        fSubScale = (float) currentValue;
                    }
                }
                else
                {
                    if (PATH_SCALE_END.Equals(stPath))
                    {
                        if (currentValue != null && currentValue is float)
                        {
                            fScaleEnd = (float) currentValue;
                        }
                    }
                    else
                    {
                        if (PATH_SCALE_START.Equals(stPath))
                        {
                            if (currentValue != null && currentValue is float)
                            {
                                fScaleStart = (float) currentValue;
                            }
                        }
                    }
                }
            }

            string stError = null;

            if (fScaleEnd <= fScaleStart)
            {
                stError = "InvalidScaleMaximumLowerMinimum_Message";
            }
            else if (fMainScale == 0)
            {
                stError = "InvalidScaleMainScaleZero_Message";
            }
            else if (fSubScale > fMainScale)
            {
                stError = "InvalidScaleMainScaleLowerSubScale_Message";
            }
            else
            {
                float fSubScaleLines = 0;
                float fMainScaleLines = 0;
                
                // Guards against dividing by zero; a zero sub scale adds no sub scale lines to the
                // count.
                if (0 != fSubScale)
                {
                    // Example: range 0..100 with sub scale 1 gives 101 lines, with main scale 10
                    // gives 11 more: 112 in total.
                    fSubScaleLines = 1 + ((fScaleEnd - fScaleStart) / fSubScale);
                }
                if (0 != fMainScale)
                {
                    fMainScaleLines = 1 + ((fScaleEnd - fScaleStart) / fMainScale);
                }
                // limits the number of scale lines
                if (Math.Abs(fSubScaleLines + fMainScaleLines) > MAX_NUM_OF_SCALELINES)
                {
                    stError = "InvalidScaleTooManyElements_Message";
                }
            }
            
            if (stError != null)
            {
                // stError is a resource key; the same key is also passed along with the error
                // message.
                string stMessage = string.Format(
                    ((IEngine) APEnvironment.Engine).ResourceManager.GetString(
                        typeof(Strings), stError));
                
                APEnvironment.MessageService.Error(stMessage, stError);
                
                IVisualElemMember visualElemMember =
                    visualElemMemberProvider.GetVisualElemMember(typeNode.CompletePath, false, null);
                if (visualElemMember != null)
                {
                    currentValue = visualElemMember.Value;
                }
                return false;
            }
            
            // Only a missing "%" is flagged, and only as a warning; the value is still accepted.
            if (stLabelFormat.IndexOf("%") < 0)
            {
                string stMessage = string.Format(
                    Strings.InvalidScaleFormat_Message);
                
                APEnvironment.MessageService.Warning(stMessage, string.Empty);
            }
            return true;
        }
        
        /// <summary>
        /// Adjusts the scale end so that the scale range is a multiple of the main scale.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides the member access to the visualization element.</param>
        /// <param name="typeNode">Node of the property to be edited.</param>
        /// <param name="currentValue">Value of the property to be edited.</param>
        private void AdjustMainScale(
            IVisualElemMemberProvider visualElemMemberProvider,
            ITypeNode typeNode, ref object currentValue)
        {
            float fScaleStart = GetScaleStart(visualElemMemberProvider, typeNode, currentValue);
            float fScaleEnd = GetScaleEnd(visualElemMemberProvider, typeNode, currentValue);
            float fMainScale = GetMainScale(visualElemMemberProvider, typeNode, currentValue);

            // Example: start 0, end 95, main scale 10: 9.5 is not whole, so end becomes (9 + 1) *
            // 10 + 0 = 100.
            if (Math.Abs((fScaleEnd - fScaleStart) / fMainScale - (int) ((fScaleEnd - fScaleStart) / fMainScale)) > 0.000001)
            {
                fScaleEnd = (((int) ((fScaleEnd - fScaleStart) / fMainScale)) + 1) * fMainScale + fScaleStart;

                IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(
                    PATH_SCALE_END, true, fScaleEnd);
                if (visualElemMember != null)
                {
                    // A wrapped value keeps its expression object and only its constant is
                    // replaced.
                    if (visualElemMember.Value is IConstantWithOptionalExpression)
                    {
                        ((IConstantWithOptionalExpression) visualElemMember.Value).Constant = fScaleEnd;
                    }
                    else
                    {
                        visualElemMember.Value = fScaleEnd;
                    }
                }
                
                // Only when the scale end is being edited does the caller receive the adjusted
                // value; otherwise it is written directly to the member.
                if (PATH_SCALE_END.Equals(typeNode.CompletePath))
                {
                    currentValue = fScaleEnd;
                }
            }
        }
        
        #endregion
    }
}
