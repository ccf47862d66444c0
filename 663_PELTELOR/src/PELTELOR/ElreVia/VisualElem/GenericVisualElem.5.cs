using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using System.Windows.Forms;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Description of VICSharpCode.VisuElem.GenericVisualElem.
    /// </summary>
    public partial class GenericVisualElem : GenericObject2, IVisualElem26
    {
        /// <summary>
        /// Adapts the node/node object in case of a complex node with constant/expression.
        /// Is used to ensure diff of inner values.
        /// </summary>
        bool AdaptConstantOrExpressionNodeObjectsForDiff(IStructuredTypeNode typeNode, ref object currentValue, out ITypeNode typeNodeToUse)
        {
            // The out parameter is set first so that every return path leaves it defined.
            typeNodeToUse = null;

            if (typeNode == null)
            {
                return false; // we can not adapt anything
            }

            // The value is unwrapped only for nodes marked ConstantOrExpression that also carry a
            // value, and only in constant mode with exactly one child. That lets the diff compare
            // the inner constant and not the wrapper.
            if (typeNode.Attributes.HasAttribute("ConstantOrExpression")
                && typeNode is IStructuredTypeNodeHasValue2)
            {
                IConstantWithOptionalExpression2 constantWithOptionalExpression = currentValue as IConstantWithOptionalExpression2;
                if (constantWithOptionalExpression != null
                    && constantWithOptionalExpression.UsingType == ConstantWithOptionalExpressionType.Constant
                    && typeNode.ChildCount == 1)
                {
                    // set current value to constant from constant-with-optional-expression and use complex object node of constant/expression as node/node object
                    currentValue = constantWithOptionalExpression.Constant;
                    typeNodeToUse = typeNode.GetChild(0);

                    IVisualElemMember vem = GetVisualElemMember(typeNode.CRCIdNumber, string.Empty, true, null);
                    ResetMemberForConstantWithOptionalExpressionIfNecessary(currentValue, vem, typeNode);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the steps of a value change in a fixed order. The placeholder substitution and the
        /// attached-node update come first, then the constant/expression unwrapping, which may
        /// replace id and typeNode. The change listener and HandleValueChange then work on the
        /// adapted node and id. Returns true when the caller has to rebuild state.
        /// </summary>
        bool HandleBaseTypeChange(GenericVisualElem elemTopLevel, IPropertyViewNode pn, long id, ITypeNode typeNode, ref object currentValue, ArrayList oldValues)
        {
            bool bResult = false;

            bResult |= InsertToggleTapPlaceholder(pn, ref currentValue);

            IStructuredTypeNode structTypeNode = typeNode as IStructuredTypeNode;

            // Change General.Symbol
            if (typeNode.Attributes.HasAttribute("ConfigurationType"))
            {
                bResult |= ModifyAttachedNode(typeNode, currentValue);
            }

            ITypeNode typeNodeTransformedForDiff;
            if (AdaptConstantOrExpressionNodeObjectsForDiff(structTypeNode, ref currentValue, out typeNodeTransformedForDiff))
            {
                // From here on the child node's id is used, so the member for the inner constant
                // is the one looked up and changed.
                id = typeNodeTransformedForDiff.CRCIdNumber;
                typeNode = typeNodeTransformedForDiff;
            }

            IComplexPropertyChangeListener changeListener = this.GetComplexPropertyChangeListener(typeNode);
            if (changeListener != null)
            {
                // The listener may replace currentValue, and the changed value is the one
                // HandleValueChange stores.
                bResult |= changeListener.PropertyChanged(this, this._guidOwningObject, pn, typeNode, id, DescriptionTree, ref currentValue);
            }

            bResult |= HandleValueChange(elemTopLevel, pn, id, typeNode, currentValue, oldValues);

            // Text keys are handled after the value is stored, so the GUID table and the message
            // storage see the new key.
            if (typeNode.Attributes.HasAttribute("I18nText"))
            {
                // update GUID table and correct texts in MessageStorage if text key is changed
                HandleTextChange(typeNode, currentValue);
            }

            return bResult;
        }

        /// <summary>
        /// Stores the new value on the member and keeps the element center in step with it. Returns
        /// true when a constant-with-optional-expression is on either side of the change, or when a
        /// string/variable conversion took place.
        /// </summary>
        bool HandleValueChange(GenericVisualElem elemTopLevel, IPropertyViewNode pn, long id, ITypeNode typeNode, object currentValue, ArrayList oldValues)
        {
            bool bResult = false;

            // name of visual element member for complete path of property view node
            string vemName = GetCompletePath(pn);

            IVisualElemMember vem = GetVisualElemMember(id, vemName, true, null);
            Debug.Assert(vem != null);
            // A null value is ignored, and no old value is recorded for undo in that case.
            if (vem == null || currentValue == null)
            {
                return bResult;
            }

            // visual element member of toplevel element if current view node refers to a subelement
            IVisualElemMember vemTopLevel = elemTopLevel?.GetVisualElemMember(id, vemName, false, null);

            // Switching to or from a constant-with-optional-expression changes the member's
            // structure, so the caller is told to rebuild.
            bResult = vem.Value is IConstantWithOptionalExpression || currentValue is IConstantWithOptionalExpression;

            // Combo-plus-dialog nodes edit the transparency part of a color, so they are merged
            // into the existing color and not stored directly.
            if (pn.Item.Type == PropertyViewType.ComboBoxPlusDialog)
            {
                HandleTransparencyValueChange(pn, currentValue, oldValues, vem);
            }
            else
            {
                // This check runs before the value is set, so it compares the center from before
                // the change.
                bool centerUpdated = this.UpdateVisualElemCenter(vem);

                bResult |= this.SetVisualElemMemberValue(pn, typeNode, currentValue, oldValues, vem, vemTopLevel);
                
                if (centerUpdated)
                {
                    this._veVisualElem.UpdateRectCenter();
                }
                else if (IsCenterMember(vem))
                {
                    this._veVisualElem.CenterModifiedFromOutside();
                }
            }

            return bResult;
        }

        /// <summary>
        /// The old value is added to oldValues before anything is changed, and the top-level
        /// member's value takes priority so that undo restores what the top level held. The return
        /// value tells whether the member switched between a string and a variable with conversion.
        /// </summary>
        bool SetVisualElemMemberValue(IPropertyViewNode pn, ITypeNode typeNode, object currentValue, ArrayList oldValues, IVisualElemMember vem, IVisualElemMember vemTopLevel)
        {
            object valueForUndo = currentValue;
            object valueBeforeChange = vem.Value;
            if (vemTopLevel != null)
            {
                valueBeforeChange = vemTopLevel.Value;
            }
            // put action in a queue for undo/redo functionality
            oldValues.Add(valueBeforeChange);

            bool convertMemberToString = (vem.Value is string && currentValue is IVariableWithConversion)
                                         || (vem.Value is IVariableWithConversion && currentValue is string);

            // The constant-with-optional-expression adjustments have to run before the new value
            // is assigned to vem.
            this.SetCorrectConstantValueForConstantWithOptionalExpression(currentValue, vem, typeNode, pn.Item);
            ResetMemberForConstantWithOptionalExpressionIfNecessary(currentValue, vem, typeNode);

            // update data object of property view node
            pn.Item.DataObject = currentValue;

            // update value of visual element member
            vem.Value = valueForUndo;

            // update value of (typenode of) node object
            IStructuredTypeNodeHasValue2 valueTypeNode = typeNode as IStructuredTypeNodeHasValue2;
            // The type node's value is copied from vem after the assignment, so both hold the same
            // object.
            if (valueTypeNode != null)
            {
                valueTypeNode.Value = vem.Value;
            }

            // update value of name member recursively
            if (vemTopLevel != null)
            {
                vemTopLevel.Value = valueForUndo;
            }

            return convertMemberToString;
        }

        private bool UpdateVisualElemCenter(IVisualElemMember vem)
        {
            if (this.IsPositionMember(vem))
            {
                Point pntCenter = Point.Empty;

                // compute center and compare it with the current center
                this._veVisualElem.CalculateCenter(ref pntCenter);

                return this._veVisualElem.Center.Equals(pntCenter);
            }
            else
                return false;
        }

        void HandleTransparencyValueChange(IPropertyViewNode pn, object currentValue, ArrayList oldValues, IVisualElemMember vem)
        {
            // The old data object is recorded for undo before the node is overwritten.
            oldValues.Add(pn.Item.DataObject);
            object valueNew = vem.Value;
            ArrayList valueArrayList = vem.Value as ArrayList;
            // Color/font wrappers keep the value as an ArrayList; it is turned into the standard
            // object first, so the transparency merge works on a plain color value.
            if (pn.ParentNode.Item.ObjectWrapper is ColorFontPropertyWrapper && valueArrayList != null)
            {
                valueNew = new ArrayList() { pn.ParentNode.Item.ObjectWrapper.ConvertToStandardObject(valueArrayList) };
            }
            if (pn.ParentNode.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper && valueArrayList != null)
            {
                valueNew = new ArrayList() { pn.ParentNode.Item.ObjectWrapper.ConvertToStandardObject(valueArrayList) };
            }

            vem.Value = this.HandleBaseTypeChangeForTransparencyValue(valueNew, currentValue);
            pn.Item.DataObject = currentValue;

            if (pn.ParentNode.Item.ObjectWrapper is ColorFontPropertyWrapper)
            {
                // The merged value goes through the parent wrapper, and vem stores the wrapper's
                // ArrayList form, so the member stays in the format the wrapper expects.
                pn.ParentNode.Item.ObjectWrapper.StandardObject = vem.Value;
                vem.Value = pn.ParentNode.Item.ObjectWrapper.ArrayListObject;
            }
            else
            if (pn.ParentNode.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper fontDescriptionNamedColorPropertyWrapper)
            {
                // A uint ARGB is turned into a Color before it is handed to the font color
                // wrapper.
                if (vem.Value is uint)
                {
                    uint test = Convert.ToUInt32(vem.Value);
                    vem.Value = Color.FromArgb((int)test);
                }

                pn.ParentNode.Item.ObjectWrapper.StandardObject = vem.Value;
                vem.Value = pn.ParentNode.Item.ObjectWrapper.ArrayListObject;

                // The sibling font wrapper is told about the new color so that both views stay in
                // step.
                NamedFontPropertyWrapper colorFontPropertyWrapper = this.FindFirstSiblingObjectWrapper<NamedFontPropertyWrapper>(pn.ParentNode);
                if (colorFontPropertyWrapper != null)
                {
                    colorFontPropertyWrapper.NotifyFontColorChanged(fontDescriptionNamedColorPropertyWrapper);
                }
            }
            else
            {
                // With no color wrapper, the parent node shows the merged color directly.
                pn.ParentNode.Item.DataObject = vem.Value;
            }
        }

        /// <summary>
        /// Replaces the toggle/tap marker value with the placeholder text. The text depends on the
        /// bTapFalse flag under the Tap node of the input configuration, two levels up. Returns
        /// true only when a replacement took place.
        /// </summary>
        bool InsertToggleTapPlaceholder(IPropertyViewNode pn, ref object currentValue)
        {
            if (currentValue.Equals("{D139B76C-DEC6-4DCA-8E27-475A24B5E5C5}"))
            {
                // The node two levels up is expected to hold the children tagged
                // "InputConfigurationRoot". If it or any node on the way is missing, the value is
                // left as it is.
                IPropertyViewNode3 basicNode = this.GetParentN(pn, 2) as IPropertyViewNode3;
                IPropertyViewNode3 inputConfigNode = null;
                IPropertyViewNode3 tapNode = null;
                IPropertyViewNode3 tapFalseNode = null;

                if (basicNode != null)
                {
                    IPropertyViewNode3 tempNode = null;
                    for (int n = 0; n < basicNode.ChildCount; n++)
                    {
                        tempNode = basicNode.GetChild(n) as IPropertyViewNode3;
                        if (tempNode != null && tempNode.Item != null && tempNode.Item.Tag != null && tempNode.Item.Tag is string
                            && tempNode.Item.Tag.Equals("InputConfigurationRoot"))
                        {
                            inputConfigNode = tempNode;
                            break;
                        }
                    }
                }

                if (inputConfigNode != null)
                {
                    IPropertyViewNode3 tempNode = null;
                    for (int n = 0; n < inputConfigNode.ChildCount; n++)
                    {
                        tempNode = inputConfigNode.GetChild(n) as IPropertyViewNode3;
                        if (tempNode != null && tempNode.Item != null && tempNode.Item.Tag != null && tempNode.Item.Tag is string
                            && tempNode.Item.Tag.Equals("Tap"))
                        {
                            tapNode = tempNode;
                            break;
                        }
                    }
                }

                if (tapNode != null)
                {
                    IPropertyViewNode3 tempNode = null;
                    for (int n = 0; n < tapNode.ChildCount; n++)
                    {
                        tempNode = tapNode.GetChild(n) as IPropertyViewNode3;

                        if (tempNode != null && tempNode.GetId().Equals("bTapFalse"))
                        {
                            tapFalseNode = tempNode;
                            break;
                        }
                    }
                }

                if (tapFalseNode != null)
                {
                    // The DataObject of bTapFalse must be a boxed bool, or this cast throws.
                    if ((bool)tapFalseNode.Item.DataObject)
                    {
                        currentValue = "<NOT toggle/tap variable>";
                    }
                    else
                    {
                        currentValue = "<toggle/tap variable>";
                    }
                    return true;
                }
            }
            return false;
        }

        object HandleBaseTypeChangeForTransparencyValue(object ElemColor, object transparencyValue)
        {
            uint elemColorValue = 0x000000;
            uint transparencyValueUint = 0x000000;
            // Records which representation the color came in, so the merged ARGB can be written
            // back in the same type further down.
            ColorValueTypes colorType = ColorValueTypes.IntAsColor;

            NamedStyleColor actualNamedStyleColor = null;
            NamedStyleFont actualNamedStyleFont = null;
            ColorFontView colorFontView = null;
            object[] actualArray = null;

            object newValue = ElemColor;
            object actualElemColorObjectWrapperValue;
            // The element color can come wrapped in a one-item ArrayList; only element 0 is read,
            // so an empty list would throw.
            if (ElemColor.GetType() == typeof(ArrayList))
            {
                actualElemColorObjectWrapperValue = ((ArrayList)ElemColor)[0];
            }
            else
            {
                actualElemColorObjectWrapperValue = ElemColor;
            }

            // Exact type checks are used, so a subclass of one of these types falls through, and
            // the color value stays 0 with only the transparency applied.
            if (actualElemColorObjectWrapperValue.GetType() == typeof(uint))
            {
                elemColorValue = Convert.ToUInt32(actualElemColorObjectWrapperValue);
                colorType = ColorValueTypes.IntAsColor;
            }
            else if (actualElemColorObjectWrapperValue.GetType() == typeof(Color))
            {
                Color actualColor = (Color)actualElemColorObjectWrapperValue;
                elemColorValue = (uint)actualColor.ToArgb();
                colorType = ColorValueTypes.ColorAsColor;
            }
            else if (actualElemColorObjectWrapperValue.GetType() == typeof(NamedStyleColor))
            {
                actualNamedStyleColor = (NamedStyleColor)actualElemColorObjectWrapperValue;
                Color actualColor = actualNamedStyleColor.OriginalColor;
                elemColorValue = (uint)actualColor.ToArgb();
                colorType = ColorValueTypes.NamedStyleColorAsColor;
            }
            else if (actualElemColorObjectWrapperValue.GetType() == typeof(NamedStyleFont))
            {
                actualNamedStyleFont = (NamedStyleFont)actualElemColorObjectWrapperValue;
                object valueOfColor = actualNamedStyleFont.Color;
                if (valueOfColor.GetType() == typeof(uint))
                {
                    elemColorValue = Convert.ToUInt32(valueOfColor);
                    colorType = ColorValueTypes.NamedStyleFontColorAsInt;
                }
                else if (valueOfColor.GetType() == typeof(Color))
                {
                    Color actualColor = (Color)valueOfColor;
                    elemColorValue = (uint)actualColor.ToArgb();
                    colorType = ColorValueTypes.NamedStyleFontColorAsColor;
                }
                else if (valueOfColor.GetType() == typeof(NamedStyleColor))
                {
                    actualNamedStyleColor = (NamedStyleColor)valueOfColor;
                    Color actualColor = actualNamedStyleColor.OriginalColor;
                    elemColorValue = (uint)actualColor.ToArgb();
                    colorType = ColorValueTypes.NamedStyleFontColorAsNamedStyleColor;
                }
            }
            else if (actualElemColorObjectWrapperValue.GetType() == typeof(ColorFontView))
            {
                colorFontView = (ColorFontView)actualElemColorObjectWrapperValue;

                Color actualColor = colorFontView.Color;
                elemColorValue = (uint)actualColor.ToArgb();
                colorType = ColorValueTypes.NamedStyleFontColorAsColorFontView;
            }
            else if (actualElemColorObjectWrapperValue.GetType() == typeof(object[]))
            {
                actualArray = (object[])actualElemColorObjectWrapperValue;
                colorType = ColorValueTypes.ColorAsNamedColor;
                // In an object[], element 0 holds the color as a uint or a Color; any other type
                // leaves the RGB as 0.
                if (actualArray[0].GetType() == typeof(uint))
                {
                    elemColorValue = Convert.ToUInt32(actualArray[0]);
                }
                else if (actualArray[0].GetType() == typeof(Color))
                {
                    elemColorValue = (uint)((Color)actualArray[0]).ToArgb();
                }
            }
            
            // Only the low 24 bits (RGB) of the element color are kept; the new alpha replaces
            // whatever alpha it had. Example: color 0x80FF0000 with transparency 0x40 gives
            // 0x00FF0000 | 0x40000000 = 0x40FF0000.
            elemColorValue &= 0x00FFFFFF;
            transparencyValueUint = Convert.ToUInt32(transparencyValue);
            // The transparency value is a single byte moved into the alpha position, so it is
            // expected to be in 0..255; larger values lose their high bits in the shift.
            transparencyValueUint <<= 24;
            elemColorValue |= transparencyValueUint;
            if (colorType == ColorValueTypes.IntAsColor)
            {
                newValue = elemColorValue;
            }
            else if (colorType == ColorValueTypes.ColorAsColor)
            {
                newValue = Color.FromArgb((int)elemColorValue);
            }
            else if (colorType == ColorValueTypes.NamedStyleColorAsColor)
            {
                if (actualNamedStyleColor != null)
                {
                    // A new NamedStyleColor keeps the canonical name, so the style link survives
                    // while the color gets the new alpha.
                    newValue = new NamedStyleColor(Color.FromArgb((int)elemColorValue), actualNamedStyleColor.CanonicalName);
                }
            }
            else if (colorType == ColorValueTypes.NamedStyleFontColorAsInt)
            {
                if (actualNamedStyleFont != null)
                {
                    // The NamedStyleFont is changed in place and stored as Color, even when its
                    // color used to be a uint.
                    actualNamedStyleFont.Color = Color.FromArgb((int)elemColorValue);
                    newValue = actualNamedStyleFont;
                }
            }
            else if (colorType == ColorValueTypes.NamedStyleFontColorAsColor)
            {
                if (actualNamedStyleFont != null)
                {
                    actualNamedStyleFont.Color = Color.FromArgb((int)elemColorValue);
                    newValue = actualNamedStyleFont;
                }
            }
            else if (colorType == ColorValueTypes.NamedStyleFontColorAsNamedStyleColor)
            {
                if (actualNamedStyleFont != null && actualNamedStyleColor != null)
                {
                    NamedStyleColor namedStyleColor =
                        new NamedStyleColor(Color.FromArgb((int)elemColorValue), actualNamedStyleColor.CanonicalName);
                    actualNamedStyleFont.Color = namedStyleColor;
                    // In this branch the returned value is the font's color, not the font itself.
                    newValue = actualNamedStyleFont.Color;
                }
            }
            else if (colorType == ColorValueTypes.NamedStyleFontColorAsColorFontView)
            {
                if (colorFontView != null)
                {
                    colorFontView.Color = Color.FromArgb((int)elemColorValue);
                    newValue = colorFontView;
                }
            }
            // ColorWithNamedColorButton
            else if (colorType == ColorValueTypes.ColorAsNamedColor && actualArray != null)
            {
                // The array is changed in place, so the caller's array reference already holds the
                // new color.
                actualArray[0] = Color.FromArgb((int)elemColorValue);
                newValue = actualArray;
            }
            return newValue;
        }

        /// <summary>
        /// Maps the internal names of simple element types to the subelement names used by the
        /// subelement description. Static and dynamic creation then produce the same name. Unknown
        /// names are returned unchanged.
        /// </summary>
        private static string GetCanonicalSubelementName(string stName)
        {
            // Fix for simple Element object type SubelementName...
            // Subelements of simple element object types must use the subelement name as returned by           Subelement description (because of static/dynamic creation)
            // SE vector elements simple elements <-> static add/dynamic add
            if (stName == "VISU_ST_RECTANGLE")
            {
                return "Rectangle";
            }
            else if (stName == "VISU_ST_ROUNDRECT")
            {
                return "Rounded Rectangle";
            }
            else if (stName == "VISU_ST_CIRCLE")
            {
                return "Ellipse";
            }
            else if (stName == "VISU_PT_POLYGON")
            {
                return "Polygon";
            }
            else if (stName == "VISU_PT_POLYLINE")
            {
                return "Polyline";
            }
            else if (stName == "VISU_PT_POLYBEZIERS")
            {
                return "Curve";
            }
            else
                return stName;
        }

        /// <summary>
        /// Keeps the first member with the given id and removes every later one. The duplicates are
        /// collected first, because removing from _memberList during the index loop would skip
        /// entries.
        /// </summary>
        private void RemoveDuplicateIds(long id)
        {
            int counter = 0;
            List<IVisualElemMember> duplicates = new List<IVisualElemMember>();
            for (int i = 0; i < _memberList.Count; i++)
            {
                IVisualElemMember vem = _memberList[i];
                if (vem.Id == id)
                {
                    if (counter > 0)
                    {
                        duplicates.Add(vem);
                    }
                    counter++;
                }
            }

            foreach (IVisualElemMember iVisualElemMember in duplicates)
            {
                _memberList.Remove(iVisualElemMember);
            }
        }

        /// <summary>
        /// Changes a value that is edited through an object wrapper. The old value is recorded in
        /// standard form for undo, the color transparency is merged, and the wrapper's ArrayList
        /// form is written back to the member.
        /// </summary>
        void HandleObjectWrapperChange(IPropertyViewNode pn, long id, ITypeNode typeNode, object currentValue, ArrayList oldValues)
        {
            // name of visual element member == complete path of view node
            string vemName = GetCompletePath(pn);

            // Duplicates are removed before the lookup, so the member that gets changed is the
            // only one with this id.
            RemoveDuplicateIds(id);
            IVisualElemMember vem = GetVisualElemMember(id, vemName, true, null);

            bool rebuildPropertyTreeOfThisVisuElem = false;
            if (vem.Value is IConstantWithOptionalExpression || currentValue is IConstantWithOptionalExpression)
            {
                rebuildPropertyTreeOfThisVisuElem = true;
            }

            if (typeNode.CompletePath == "m_StaticType")
            {
                IVisualElementIdentification ve = APEnvironment.VisualElementRepository.FindInstalledElement(this._stTypeName);

                bool isTargetVisu = false;
                ITargetVisuLight tv = null;
                if (((IEngine)APEnvironment.Engine).Projects.PrimaryProject != null)
                {
                    int nHandle = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;
                    tv = APEnvironment.TryCreateTargetVisuLight();
                    if (tv != null)
                    {
                        tv.Initialize(nHandle, this._guidOwningObject);
                        isTargetVisu = tv.IsTargetVisuLight();
                    }
                }

                // The index goes into ve.SubElementTypes. When the value is a string, it ends up
                // at the position of the last matching name; with no match it stays 0.
                int index = 0;
                if (currentValue is string)
                {
                    int i = 0;
                    foreach (string actualValue in ve.SubElementTypes)
                    {
                        if (actualValue.Equals((string)currentValue))
                        {
                            index = i;
                        }
                        else
                        {
                            ++i;
                        }
                    }
                }
                else
                {
                    index = (int)currentValue;
                }
                // currentValue is cast to int here, so this line requires currentValue to be an
                // int even when the string branch was taken.
                if (isTargetVisu && ve.TypeName == "VisuFbElemSimple" && (int)currentValue == 1)
                {
                    ++index;
                }

                #region fix for simple Element object type SubelementName

                // Fixed the following issues:
                // Subelements of simple element object types must use the subelement name as returned by           Subelement description (because of static/dynamic creation)
                // SE vector elements simple elements <-> static add/dynamic add

                if (ve != null && ve.SubElementTypes.Length != 0)
                {
                    this._stName = GetCanonicalSubelementName(ve.SubElementTypes[index]);
                }

                #endregion
            }

            // The old value is recorded in the wrapper's standard form so that undo can restore it
            // through the wrapper.
            if (vem.Value is ArrayList)
            {
                oldValues.Add(pn.Item.ObjectWrapper.ConvertToStandardObject((ArrayList)vem.Value));
            }
            else
            {
                if (vem.Value is IConstantWithOptionalExpression)
                {
                    oldValues.Add(vem.Value);
                }
                else
                {
                    var temp = new ArrayList();
                    temp.Add(vem.Value);
                    oldValues.Add(pn.Item.ObjectWrapper.ConvertToStandardObject(temp));
                }
            }

            // Named font wrappers are skipped; only transparency-enabled nodes and font color
            // wrappers get the alpha merge.
            if (!(pn.Item.ObjectWrapper is NamedFontPropertyWrapper))
            {
                if (typeNode.Attributes.HasAttribute("ShowTransparencyNode") || pn.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper)
                {
                    object oldValuesObj = oldValues;
                    // For named color wrappers the alpha is read from the member's current value
                    // and not from the oldValues list.
                    if (pn.Item.ObjectWrapper is NamedColorPropertyWrapper || pn.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper)
                    {
                        oldValuesObj = vem.Value;
                    }
                    currentValue = this.HandleObjectWrapperChangeForColorsWithTransparencyValue(oldValuesObj, currentValue);

                    if (!(pn.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper) && !(pn.Item.ObjectWrapper is ColorFontPropertyWrapper))
                    {
                        pn.Item.DataObject = currentValue;
                    }
                }
            }

            // The wrapper has to receive the new standard object before its ArrayList form is read
            // back into vem below.
            pn.Item.ObjectWrapper.StandardObject = currentValue;

            if (pn.Item.ObjectWrapper is EnumPropertyWrapper)
            {
                var enumWrapper = pn.Item.ObjectWrapper as EnumPropertyWrapper;
                if (enumWrapper.ConstantWithOptionalExpression != null)
                {
                    var constantOptExpr = enumWrapper.ConstantWithOptionalExpression;
                    // A non-string constant is taken as an index into the wrapper's list and
                    // replaced by the item at that index.
                    if (constantOptExpr.Constant.GetType() != typeof(string))
                    {
                        var typeSafeInteger = new TypeSafeInteger(constantOptExpr.Constant);
                        int index = typeSafeInteger.AsInt;
                        var value = pn.Item.ObjectWrapper.ArrayListObject[index];
                        constantOptExpr.Constant = value;
                    }

                    vem.Value = constantOptExpr;
                }
                else
                {
                    // Without a constant expression, the wrapper's standard object must be an int
                    // index into its list.
                    vem.Value = pn.Item.ObjectWrapper.ArrayListObject[(int)pn.Item.ObjectWrapper.StandardObject];
                }
            }
            else
            {
                vem.Value = pn.Item.ObjectWrapper.ArrayListObject;
            }

            IComplexPropertyChangeListener changeListener = this.GetComplexPropertyChangeListener(typeNode);
            if (changeListener != null)
            {
                // A true result from the listener means the property tree is out of date and has
                // to be rebuilt.
                if (changeListener.PropertyChanged(this, this._guidOwningObject, pn, typeNode, id, DescriptionTree, ref currentValue))
                {
                    CreatePropertyTree();
                }
            }

            // Font and font color wrappers under the same parent tell each other about changes, so
            // the shown font and color stay in step.
            if (pn.Item.ObjectWrapper is NamedFontPropertyWrapper)
            {
                FontDescriptionNamedColorPropertyWrapper colorFontPropertyWrapper = this.FindFirstSiblingObjectWrapper<FontDescriptionNamedColorPropertyWrapper>(pn);
                if (colorFontPropertyWrapper != null)
                {
                    colorFontPropertyWrapper.NotifyFontChanged((NamedFontPropertyWrapper)pn.Item.ObjectWrapper);
                }
            }
            else
            {
                if (pn.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper)
                {
                    NamedFontPropertyWrapper namedFontPropertyWrapper = this.FindFirstSiblingObjectWrapper<NamedFontPropertyWrapper>(pn);
                    if (namedFontPropertyWrapper != null)
                    {
                        namedFontPropertyWrapper.NotifyFontColorChanged((FontDescriptionNamedColorPropertyWrapper)pn.Item.ObjectWrapper);
                    }
                }
            }

            // A switch to or from a constant-with-optional-expression changes which nodes are
            // shown, so the element is redrawn and its tree rebuilt.
            if (rebuildPropertyTreeOfThisVisuElem)
            {
                Update(VisualUpdateFlags.Drawing);
                CreatePropertyTree();
            }
        }

        object HandleObjectWrapperChangeForColorsWithTransparencyValue(object oldValuesObj, object currentValue)
        {
            // Both start fully opaque, so if the previous value has an unrecognized type the
            // result keeps alpha 0xFF.
            uint elemColorValue = 0xFF000000;
            uint transparencyValue = 0xFF000000;

            object actualTransparentValueObjectWrapperValue;
            if (oldValuesObj.GetType() == typeof(ArrayList))
            {
                actualTransparentValueObjectWrapperValue = ((ArrayList)oldValuesObj)[0];
            }
            else
            {
                actualTransparentValueObjectWrapperValue = oldValuesObj;
            }

            if (actualTransparentValueObjectWrapperValue.GetType() == typeof(uint))
            {
                transparencyValue = Convert.ToUInt32(actualTransparentValueObjectWrapperValue);
                // For uint colors only the alpha byte is kept here; the RGB comes from the current
                // value below.
                transparencyValue &= 0xFF000000;
            }
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(Color))
            {
                Color actualColor = (Color)actualTransparentValueObjectWrapperValue;
                // Color.A is a byte, so it is shifted into bits 24..31 to match the uint ARGB
                // layout.
                transparencyValue = actualColor.A;
                transparencyValue <<= 24;
            }
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(NamedStyleColor))
            {
                Color actualColor = ((NamedStyleColor)actualTransparentValueObjectWrapperValue).OriginalColor;
                transparencyValue = actualColor.A;
                transparencyValue <<= 24;
            }
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(NamedStyleFont))
            {
                object valueOfColor = ((NamedStyleFont)actualTransparentValueObjectWrapperValue).Color;
                if (valueOfColor.GetType() == typeof(uint))
                {
                    transparencyValue = Convert.ToUInt32(valueOfColor);
                    transparencyValue &= 0xFF000000;
                }
                else if (valueOfColor.GetType() == typeof(Color))
                {
                    Color actualColor = (Color)valueOfColor;
                    transparencyValue = actualColor.A;
                    transparencyValue <<= 24;
                }
                else if (valueOfColor.GetType() == typeof(NamedStyleColor))
                {
                    Color actualColor = ((NamedStyleColor)valueOfColor).OriginalColor;
                    transparencyValue = actualColor.A;
                    transparencyValue <<= 24;
                }
            }
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(ColorFontView))
            {
                Color actualColor = ((ColorFontView)actualTransparentValueObjectWrapperValue).Color;
                transparencyValue = actualColor.A;
                transparencyValue <<= 24;
            }
            else if (actualTransparentValueObjectWrapperValue is FontDescription)
            {
                object valueOfColor = ((FontDescription)actualTransparentValueObjectWrapperValue).Color;
                if (valueOfColor.GetType() == typeof(uint))
                {
                    transparencyValue = Convert.ToUInt32(valueOfColor);
                    transparencyValue &= 0xFF000000;
                }
                else if (valueOfColor.GetType() == typeof(Color))
                {
                    Color actualColor = (Color)valueOfColor;
                    transparencyValue = actualColor.A;
                    transparencyValue <<= 24;
                }
                else if (valueOfColor.GetType() == typeof(NamedStyleColor))
                {
                    Color actualColor = ((NamedStyleColor)valueOfColor).OriginalColor;
                    transparencyValue = actualColor.A;
                    transparencyValue <<= 24;
                }
            }
            // ColorWithNamedColorButton
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(object[]))
            {
                object[] actualArray = (object[])actualTransparentValueObjectWrapperValue;
                if (actualArray[0].GetType() == typeof(uint))
                {
                    transparencyValue = Convert.ToUInt32(actualArray[0]);
                    transparencyValue &= 0xFF000000;
                }
                else if (actualArray[0].GetType() == typeof(Color))
                {
                    Color actualColor = (Color)actualArray[0];
                    transparencyValue = actualColor.A;
                    transparencyValue <<= 24;
                }
            }

            object[] actualArrayWrapper2 = null;
            ColorFontView colorFontView2 = null;
            ColorValueTypes colorType = ColorValueTypes.IntAsColor;
            Color actualColor2;

            // change from ARGB to either ARGB uint value or Color or NamedStyleColor or NamedStyleFont
            // type of ElemColor retain as is and compose transparent value here
            if (currentValue.GetType() == typeof(ArrayList))
            {
                actualTransparentValueObjectWrapperValue = ((ArrayList)currentValue)[0];
            }
            else if (currentValue.GetType() == typeof(object[]))
            {
                actualTransparentValueObjectWrapperValue = (object[])currentValue;
            }
            else
            {
                actualTransparentValueObjectWrapperValue = currentValue;
            }

            if (actualTransparentValueObjectWrapperValue.GetType() == typeof(uint))
            {
                elemColorValue = Convert.ToUInt32(actualTransparentValueObjectWrapperValue);
                colorType = ColorValueTypes.IntAsColor;
            }
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(Color))
            {
                actualColor2 = (Color)actualTransparentValueObjectWrapperValue;
                elemColorValue = (uint)actualColor2.ToArgb();
                colorType = ColorValueTypes.ColorAsColor;
            }
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(NamedStyleColor))
            {
                elemColorValue = (uint)((NamedStyleColor)actualTransparentValueObjectWrapperValue).OriginalColor.ToArgb();
                colorType = ColorValueTypes.NamedStyleColorAsColor;
            }
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(object[]))
            {
                actualArrayWrapper2 = (object[])actualTransparentValueObjectWrapperValue;
                actualTransparentValueObjectWrapperValue = actualArrayWrapper2[0];
                // An object[] holds the color in element 0. It is cast to Color directly, so it
                // must be a Color and not a uint here.
                colorType = ColorValueTypes.NamedStyleColorAsColor;
                actualColor2 = (Color)actualTransparentValueObjectWrapperValue;
                elemColorValue = (uint)actualColor2.ToArgb();
            }
            else if (actualTransparentValueObjectWrapperValue.GetType() == typeof(ColorFontView))
            {
                colorType = ColorValueTypes.NamedStyleFontColorAsColorFontView;
                colorFontView2 = (ColorFontView)actualTransparentValueObjectWrapperValue;
                actualColor2 = colorFontView2.Color;
                elemColorValue = (uint)actualColor2.ToArgb();
            }

            // The RGB of the newly chosen color is combined with the alpha taken from the previous
            // value, so picking a new color keeps the existing transparency. Example: previous
            // 0x80112233 and new 0xFFAABBCC give 0x80AABBCC.
            elemColorValue &= 0x00FFFFFF;
            elemColorValue |= transparencyValue;
            if (colorType == ColorValueTypes.IntAsColor)
            {
                // A constant-with-optional-expression is passed through unchanged, since it is not
                // a plain ARGB value.
                if (!(currentValue is IConstantWithOptionalExpression))
                {
                    currentValue = elemColorValue;
                }
            }
            else if (colorType == ColorValueTypes.ColorAsColor)
            {
                currentValue = Color.FromArgb((int)elemColorValue);
            }
            else if (colorType == ColorValueTypes.NamedStyleColorAsColor)
            {
                // The array is changed in place and returned as the new value, so any other holder
                // of the same array sees the new color too.
                if (actualArrayWrapper2 != null)
                {
                    Color colorValueNew = Color.FromArgb((int)elemColorValue);
                    actualArrayWrapper2[0] = colorValueNew;
                    currentValue = actualArrayWrapper2;
                }
            }
            else if (colorType == ColorValueTypes.NamedStyleFontColorAsColorFontView)
            {
                if (colorFontView2 != null)
                {
                    Color colorValueNew = Color.FromArgb((int)elemColorValue);
                    colorFontView2.Color = colorValueNew;
                    currentValue = colorFontView2;
                }
            }
            return currentValue;
        }

        /// <summary>
        /// Returns the wrapper of the first child of the parent node that has the type T, or null
        /// if there is no parent or no such child.
        /// </summary>
        private T FindFirstSiblingObjectWrapper<T>(IPropertyViewNode node) where T : class
        {
            Debug.Assert(node != null, "node != null");

            
            IPropertyViewNode2 propertieViewNode2 = node.ParentNode as IPropertyViewNode2;
            if (propertieViewNode2 == null)
            {
                return null;
            }

            for (int i = 0; i < propertieViewNode2.ChildCount; i++)
            {
                IPropertyViewNode currentChild = propertieViewNode2.GetChild(i);
                if (currentChild.Item != null && currentChild.Item.ObjectWrapper is T)
                {
                    return (T)currentChild.Item.ObjectWrapper;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the image and, unless NoResizeOnValueChange is present, resizes the element to the
        /// image's size.
        /// </summary>
        void HandleImageChange(ref object currentValue, ITypeNode node)
        {
            if (node.Attributes.HasAttribute("EditorType") && node.Attributes.GetAttributeValue("EditorType").Equals("ImageWithDefaultValue"))
            {
                // For ImageWithDefaultValue editors, "<default>" and the empty string are stored
                // as they are, with no image lookup and no resize.
                if (currentValue.ToString().Equals("<default>"))
                {
                    _vemImageId.Value = "<default>";
                    return;
                }
                else if (currentValue.ToString().Equals(string.Empty))
                {
                    _vemImageId.Value = string.Empty;
                    return;
                }
            }
            // Needs a primary project; the Handle access throws when there is none.
            int handle = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;

            IImagePoolSearcher imagePoolSearch = APEnvironment.CreateImagePoolSearcher();

            imagePoolSearch.Initialize(handle, _guidOwningObject, false);
            IImagePoolObject4 imgPool = imagePoolSearch.SearchForImagePool(currentValue.ToString()) as IImagePoolObject4;

            IVisualElemMember vemAnisotropicType = GetVisualElemMember("m_nIsotropicType");
            IImageInfo imgInfo = null;

            if (imgPool == null)
            {
                // check, if image is in global media pool; copy if yes
                string idNew = Utilities.AddGlobalImagePoolItem(_guidOwningObject, currentValue.ToString());
                // The id returned when the item is copied into the project replaces the chosen
                // value. If nothing was copied, the value is kept and no resize happens.
                if (!string.IsNullOrEmpty(idNew))
                {
                    imgPool = imagePoolSearch.SearchForImagePool(idNew) as IImagePoolObject4;
                    if (imgPool != null)
                    {
                        imgInfo = imgPool.GetImageInfoFromID(idNew);
                    }
                    currentValue = idNew;
                    _vemImageId.Value = idNew;
                }
            }
            else
            {
                // Only the part after the last dot is used as the image id inside the pool.
                string[] texts = currentValue.ToString().Split('.');
                string id = texts[texts.Length - 1];
                imgInfo = imgPool.GetImageInfoFromID(id); 
            }
            
            // No resize happens when the image could not be loaded, so an unreadable image does
            // not set the size to zero.
            if (!node.Attributes.HasAttribute("NoResizeOnValueChange") && imgInfo != null && imgInfo.ImageAccessException == null)
            {
                // Vector images give their intrinsic size, and bitmaps give their pixel size.
                Size imgSize = imgInfo is IImageInfoVectorBased imgInfoVecBased ? imgInfoVecBased.IntrinsicSize : imgInfo.Image.Size;

                // only update rect size => topleft point does not change; update centerpoint accordingly
                Rectangle rect = this._veVisualElem.GetRect();
                // The top-left corner stays where it is and only the size changes, so the center
                // nodes are recomputed afterwards.
                this._veVisualElem.SetRect(rect.X, rect.Y, imgSize.Width, imgSize.Height);
                this._veVisualElem.UpdateCenterNodesWithCurrentRect();
            }
        }

        private IPropertyViewNode GetParent3(IPropertyViewNode propertyViewNode)
        {
            int n = 3;
            IPropertyViewNode ret = propertyViewNode.ParentNode;
            for (; ret != null && n > 1; ret = ret.ParentNode, --n)
            { }
            return ret;
        }

        /// <summary>
        /// Returns the ancestor n levels up, where n = 1 is the direct parent. It stops early and
        /// returns null when the tree runs out. Values of n below 1 still return the parent.
        /// </summary>
        private IPropertyViewNode GetParentN(IPropertyViewNode propertyViewNode, int n)
        {
            IPropertyViewNode ret = propertyViewNode.ParentNode;
            for (; ret != null && n > 1; ret = ret.ParentNode, --n)
            { }
            return ret;
        }
    }
}
