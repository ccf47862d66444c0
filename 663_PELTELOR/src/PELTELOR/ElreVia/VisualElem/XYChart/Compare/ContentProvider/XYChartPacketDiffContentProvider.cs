/*
 * Builds a comparison tree for one XY chart properties packet and records which differences are
 * accepted, so they can later be written back to the compared object. GetTree stores the snippet
 * context and its packet, then builds a root holding a background subtree, one CurveNode per curve
 * and one AxisNode per axis. Each leaf carries the packet's current value plus a delegate or
 * static routine that writes an accepted value into a destination packet. AcceptSingle routes list
 * insertions, list deletions and value changes into a shared modifications table, and Finish
 * applies that table to the object only when committing and dirty. Static helpers build the
 * gradient and level-line subtrees, convert between raw packet fields and the editor's value
 * shapes, and fetch the matching curve or axis from the right-hand node's provider so that related
 * fields are copied along with a changed variable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.ContentProvider
{
    /// <summary>
    /// This provider shows to the user any modification in the XY-Chart element that occurred in the latest version packet of the project.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{84C07BFC-BED5-4439-B57F-FCB454F58679}")]
    sealed class XYChartPacketDiffContentProvider : IDiffGenericSnippetProvider, IDiffGenericContentProviderBase, IDiffGenericContentProviderBlockAccept, IXYChartPacketDiffContentProvider
    {
        /// <summary>
        /// Set by GetTree from the context it receives; DiffGenericContentProvider reads through
        /// it, so that property can only be used after GetTree has run.
        /// </summary>
        private IXYChartPacketDiffGenericSnippetContext _snippetContext;
        /// <summary>
        /// Owning provider, injected through the Parent property. AcceptSingle casts it to
        /// IDiffGenericContentProvider to reach the parent viewer when it resolves list insertions
        /// and deletions; if the cast fails, those branches return false.
        /// </summary>
        private IDiffGenericContentProviderBase _parent;

        /// <summary>
        /// Last node pair handed to the value-modification branch of AcceptSingle, exposed as
        /// LeftRightNodes. The insertion and deletion branches do not update it.
        /// </summary>
        private IDiffGenericNodePair _selection;

        /// <summary>
        /// Packet taken from the snippet context in GetTree. Other providers read it through Packet
        /// when they look up the right-hand curve or axis in GetCurvePropertiesRightNode and
        /// GetAxisPropertiesRightNode.
        /// </summary>
        private IXYChartPropertiesPacket _packet;
        /// <summary>
        /// Collects every accepted insertion, deletion and value change for this provider's
        /// lifetime; IsDirty queries it and Finish applies it. It is readonly and created once in
        /// the constructor, so all accept calls share one table.
        /// </summary>
        private readonly IDiffGenericModificationsTable _modifications;

        #region specific class implementation methods

        #region IXYChartPacketDiffContentProvider inerface implementation

        /// <summary>
        /// Read by GetCurvePropertiesRightNode and GetAxisPropertiesRightNode on the provider of a
        /// right-hand node. This is how an assignment routine reaches the source packet of the file
        /// being compared.
        /// </summary>
        public IXYChartPropertiesPacket Packet { get { return _packet; } }

        /// <summary>
        /// Returns the pair stored by the value branch of AcceptSingle, or null if that branch has
        /// not run yet.
        /// </summary>
        public IDiffGenericNodePair LeftRightNodes { get { return _selection; } }

        /// <summary>
        /// Forwards to the snippet context, so it dereferences _snippetContext and needs GetTree to
        /// have been called first.
        /// </summary>
        public IXYChartPacketDiffGenericContentProvider DiffGenericContentProvider
        {
            get { return _snippetContext.DiffGenericContentProvider; }
        }

        #endregion

        /// <summary>
        /// Only the modifications table is created here. Packet and context stay null until GetTree
        /// assigns them.
        /// </summary>
        public XYChartPacketDiffContentProvider()
        {
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        #endregion

        #region specific class private methods

        /// <summary>
        /// Assignment routine for a whole gradient node: copies every gradient field from value
        /// into gradient in one step. The child nodes from AddGradientTree cover the same fields
        /// one at a time.
        /// </summary>
        internal static void GradientPacket(IXYGradientViewEx gradient, object value)
        {
            // A value that is not an IXYGradientViewEx fails the as-cast, and the whole method
            // then does nothing, leaving gradient unchanged.
            IXYGradientViewEx tmpGradient = value as IXYGradientViewEx;
            if (tmpGradient != null)
            {
                gradient.Color1 = tmpGradient.Color1;
                // Named colors are copied entry by entry into three slots. An existing destination
                // array is overwritten in place, and a new one is only allocated when the
                // destination has none. A null source entry sets the destination to null, so a
                // plain color replaces a named one.
                if (tmpGradient.NamedColor1 != null)
                {
                    if (gradient.NamedColor1 == null) { gradient.NamedColor1 = new object[3]; }
                    gradient.NamedColor1[0] = tmpGradient.NamedColor1[0];
                    gradient.NamedColor1[1] = tmpGradient.NamedColor1[1];
                    gradient.NamedColor1[2] = tmpGradient.NamedColor1[2];
                }
                else
                {
                    gradient.NamedColor1 = null;
                }
                gradient.Color2 = tmpGradient.Color2;
                if (tmpGradient.NamedColor2 != null)
                {
                    if (gradient.NamedColor2 == null) { gradient.NamedColor2 = new object[3]; }
                    gradient.NamedColor2[0] = tmpGradient.NamedColor2[0];
                    gradient.NamedColor2[1] = tmpGradient.NamedColor2[1];
                    gradient.NamedColor2[2] = tmpGradient.NamedColor2[2];
                }
                else
                {
                    gradient.NamedColor2 = null;
                }
                // Plain scalar fields are copied directly, with no conversion or range check.
                gradient.Angle = tmpGradient.Angle;
                gradient.CenterX = tmpGradient.CenterX;
                gradient.CenterY = tmpGradient.CenterY;
                gradient.GradientType = tmpGradient.GradientType;
                gradient.UseTwoColors = tmpGradient.UseTwoColors;
                gradient.Brightness = tmpGradient.Brightness;
                gradient.ColorBrightness = tmpGradient.ColorBrightness;
                if (tmpGradient.NamedColorBrightness != null)
                {
                    if (gradient.NamedColorBrightness == null) { gradient.NamedColorBrightness = new object[3]; }
                    gradient.NamedColorBrightness[0] = tmpGradient.NamedColorBrightness[0];
                    gradient.NamedColorBrightness[1] = tmpGradient.NamedColorBrightness[1];
                    gradient.NamedColorBrightness[2] = tmpGradient.NamedColorBrightness[2];
                }
                else
                {
                    gradient.NamedColorBrightness = null;
                }
            }
        }

        #region packet assignments

        /// <summary>
        /// Assignment routine for a curve's X data variable. It writes the new variable name into
        /// the destination curve at index, then copies the fields that describe that variable
        /// (path, base type, element, array dimension, borders and array descriptors) from the
        /// right-hand curve at the same index. This keeps the destination's metadata consistent
        /// with the variable it now names.
        /// </summary>
        internal static void CV_DataX(IXYChartPropertiesPacket packetDest, Object value, int index, IDiffGenericNodePair LeftRightNodes)
        {
            //assign value
            IXYChartPropertiesCurve cv = AbstractDiffGenericNode.GetCurveProperties(packetDest, index);
            //This will get curve packet from current compared file
            IXYChartPropertiesCurve cvSource = GetCurvePropertiesRightNode(LeftRightNodes, index);
            
            // If packetDest has no curve at index, nothing is written, not even the variable name.
            if (cv != null)
            {
                cv.DataXVariable = (string)value;
                // If no right-hand curve can be resolved, only the name changes and the existing
                // metadata stays as it was.
                if (cvSource != null)
                {
                    cv.DataXVariablePath = cvSource.DataXVariablePath;
                    cv.DataXVariableBaseType = cvSource.DataXVariableBaseType;
                    cv.DataXVariableElement = cvSource.DataXVariableElement;
                    cv.ArrayDimX = cvSource.ArrayDimX;
                    cv.LowerBorderX1 = cvSource.LowerBorderX1;
                    cv.LowerBorderX2 = cvSource.LowerBorderX2;
                    cv.UpperBorderX1 = cvSource.UpperBorderX1;
                    cv.UpperBorderX2 = cvSource.UpperBorderX2;
                    
                    //specific packet
                    IXYChartPropertiesCurve2 cvPackDest = cv as IXYChartPropertiesCurve2;
                    IXYChartPropertiesCurve2 cvPackSource = cvSource as IXYChartPropertiesCurve2;
                    // Array descriptors exist only on the extended curve interface. Both curves
                    // must implement it, otherwise the descriptors are left untouched while the
                    // other metadata has already been copied.
                    if (cvPackDest != null && cvPackSource != null)
                    {
                        // The source descriptor array sets the size of the new array. Each entry
                        // is replaced by its CloneInterface result, so the destination gets its
                        // own descriptor objects rather than references to the source's. Example:
                        // three source descriptors give a new three-element array of clones.
                        int count = cvPackSource.ArrayDescDataXVariable.Length;
                        IXYChartPropertiesArrayDesc[] arrayDescArrayDataX = new IXYChartPropertiesArrayDesc[count];
                        for (int i = 0; i < count; i++)
                        {
                            arrayDescArrayDataX[i] = cvPackSource.ArrayDescDataXVariable[i].CloneInterface() as IXYChartPropertiesArrayDesc;
                        }
                        cvPackDest.ArrayDescDataXVariable = arrayDescArrayDataX;
                    }
                }
            }
        }

        /// <summary>
        /// Y-axis counterpart of CV_DataX. It follows the same order: write the variable name, then
        /// copy the Y path, base type, element, dimension, borders and cloned Y array descriptors
        /// from the right-hand curve at the same index.
        /// </summary>
        internal static void CV_DataY(IXYChartPropertiesPacket packetDest, Object value, int index, IDiffGenericNodePair LeftRightNodes)
        {
            //assign value
            IXYChartPropertiesCurve cv = AbstractDiffGenericNode.GetCurveProperties(packetDest, index);
            //This will get curve packet from current compared file
            IXYChartPropertiesCurve cvSource = GetCurvePropertiesRightNode(LeftRightNodes, index);
            if (cv != null)
            {
                cv.DataYVariable = (string)value;
                
                //This will get curve packet from current compared file
                if (cvSource != null)
                {
                    cv.DataYVariablePath = cvSource.DataYVariablePath;
                    cv.DataYVariableBaseType = cvSource.DataYVariableBaseType;
                    cv.DataYVariableElement = cvSource.DataYVariableElement;
                    cv.ArrayDimY = cvSource.ArrayDimY;
                    cv.LowerBorderY1 = cvSource.LowerBorderY1;
                    cv.LowerBorderY2 = cvSource.LowerBorderY2;
                    cv.UpperBorderY1 = cvSource.UpperBorderY1;
                    cv.UpperBorderY2 = cvSource.UpperBorderY2;

                    //specific packet
                    IXYChartPropertiesCurve2 cvPackDest = cv as IXYChartPropertiesCurve2;
                    IXYChartPropertiesCurve2 cvPackSource = cvSource as IXYChartPropertiesCurve2;
                    if (cvPackDest != null && cvPackSource != null)
                    {
                        int count = cvPackSource.ArrayDescDataYVariable.Length;
                        IXYChartPropertiesArrayDesc[] arrayDescArrayDataY = new IXYChartPropertiesArrayDesc[count];
                        for (int i = 0; i < count; i++)
                        {
                            arrayDescArrayDataY[i] = cvPackSource.ArrayDescDataYVariable[i].CloneInterface() as IXYChartPropertiesArrayDesc;
                        }
                        cvPackDest.ArrayDescDataYVariable = arrayDescArrayDataY;
                    }
                }
            }
        }

        /// <summary>
        /// Assignment routine for the minimum array index. The destination curve must implement the
        /// extended curve interface, otherwise nothing is written; the value is stored as a string.
        /// </summary>
        internal static void CV_DataIxMin(IXYChartPropertiesPacket packetDest, Object value, int index, IDiffGenericNodePair LeftRightNodes)
        {
            IXYChartPropertiesCurve2 cv = AbstractDiffGenericNode.GetCurveProperties(packetDest, index) as IXYChartPropertiesCurve2;
            //This will get curve packet from current compared file
            IXYChartPropertiesCurve2 cvSource = GetCurvePropertiesRightNode(LeftRightNodes, index) as IXYChartPropertiesCurve2;
            if (cv != null)
            {
                cv.DataIxMinValue = (string)value;
                //This will get curve packet from current compared file
                if (cvSource != null)
                {
                    // The attribute that belongs to the minimum index is taken from the right-hand
                    // curve, not from value, so it stays paired with the text that was accepted.
                    cv.DataIxMinValueAttrib = cvSource.DataIxMinValueAttrib;
                }
            }
        }

        /// <summary>
        /// Mirror of CV_DataIxMin for the maximum array index. It writes the string, then copies
        /// DataIxMaxValueAttrib from the right-hand curve when one resolves.
        /// </summary>
        internal static void CV_DataIxMax(IXYChartPropertiesPacket packetDest, Object value, int index, IDiffGenericNodePair LeftRightNodes)
        {
            IXYChartPropertiesCurve2 cv = AbstractDiffGenericNode.GetCurveProperties(packetDest, index) as IXYChartPropertiesCurve2;
            //This will get curve packet from current compared file
            IXYChartPropertiesCurve2 cvSource = GetCurvePropertiesRightNode(LeftRightNodes, index) as IXYChartPropertiesCurve2;
            if (cv != null)
            {
                cv.DataIxMaxValue = (string)value;
                //This will get curve packet from current compared file
                if (cvSource != null)
                {
                    cv.DataIxMaxValueAttrib = cvSource.DataIxMaxValueAttrib;
                }
            }
        }

        #endregion

        #region generic methods

        /// <summary>
        /// Adds one titled child per gradient property under parentNode: type, color 1, color 2,
        /// angle, center X, center Y, the two-color flag, brightness and brightness color. index
        /// and context are passed to every leaf. In this file the chart background uses -1/-1, an
        /// axis background uses the axis index and 1, and a curve's area fill uses the curve index
        /// and 2.
        /// </summary>
        private static void AddGradientTree(IDiffGenericContentProviderBase provider, AbstractDiffGenericNode parentNode, IXYGradientViewEx gradientView, int index, int context)
        {
            // A missing gradient adds no children, and parentNode is left as the caller built it.
            if (gradientView == null) { return; }

            TitledDiffNode nodeGroup = new TitledDiffNode(provider, Resources.CompareGradientType);

            // The gradient type is boxed as an int, and the delegate unboxes it back to int. The
            // value delivered here must therefore be a boxed int, or the cast throws.
            nodeGroup.AddChild(new EnumGradientLookType(provider, (object)gradientView.GradientType, index,
                context, delegate(IXYGradientViewEx gdView, object value)
                {
                    gdView.GradientType = (int)value;
                }));
            parentNode.AddChild(nodeGroup);

            //INamedColor
            INamedStyleColor nmColorOut;
            // Display name of the color: when the gradient has no named color, it is the Color's
            // own ToString text; otherwise it is the second named-color entry.
            if (gradientView.NamedColor1 == null)
                nmColorOut = new NamedStyleColor(Color.FromArgb(gradientView.Color1), Color.FromArgb(gradientView.Color1).ToString());
            else
                nmColorOut = new NamedStyleColor(Color.FromArgb(gradientView.Color1), gradientView.NamedColor1[1].ToString());

            // Four-slot shape that GenericColor shows and that GradientCol1 reads back. Slots 0 to
            // 2 mirror NamedColor1, or are all null when there is none; slot 3 holds the
            // INamedStyleColor with the actual color.
            object[] namedColor1 = new object[4];
            namedColor1[3] = nmColorOut;
            if (gradientView.NamedColor1 == null)
            {
                namedColor1[0] = namedColor1[1] = namedColor1[2] = null;
            }
            else
            {
                namedColor1[0] = gradientView.NamedColor1[0];
                namedColor1[1] = gradientView.NamedColor1[1];
                namedColor1[2] = gradientView.NamedColor1[2];
            }

            // The title is the localized color text plus " 1". GradientCol1 is the routine that
            // turns an accepted four-slot value back into Color1 and NamedColor1.
            nodeGroup = new TitledDiffNode(provider, string.Format("{0} 1", Resources.GenericText_Color));
            nodeGroup.AddChild(new GenericColor(provider, namedColor1, index, context, new AssignGDDelegate(GradientCol1)));
            parentNode.AddChild(nodeGroup);

            //INamedColor
            INamedStyleColor nmColorOut1;
            // Color 2 uses the same four-slot scheme as color 1 and is written back by
            // GradientCol2.
            if (gradientView.NamedColor2 == null)
                nmColorOut1 = new NamedStyleColor(Color.FromArgb(gradientView.Color2), Color.FromArgb(gradientView.Color2).ToString());
            else
                nmColorOut1 = new NamedStyleColor(Color.FromArgb(gradientView.Color2), gradientView.NamedColor2[1].ToString());

            //INamedColor
            object[] namedColor2 = new object[4];
            namedColor2[3] = nmColorOut1;
            if (gradientView.NamedColor2 == null)
            {
                namedColor2[0] = namedColor2[1] = namedColor2[2] = null;
            }
            else
            {
                namedColor2[0] = gradientView.NamedColor2[0];
                namedColor2[1] = gradientView.NamedColor2[1];
                namedColor2[2] = gradientView.NamedColor2[2];
            }

            nodeGroup = new TitledDiffNode(provider, string.Format("{0} 2", Resources.GenericText_Color));
            nodeGroup.AddChild(new GenericColor(provider, namedColor2, index, context, new AssignGDDelegate(GradientCol2)));
            parentNode.AddChild(nodeGroup);

            nodeGroup = new TitledDiffNode(provider, Resources.CompareGradientAngle);
            nodeGroup.AddChild(new GenericValue(provider, (object)gradientView.Angle, index, context,
                delegate(IXYGradientViewEx gdView, object value)
                {
                    gdView.Angle = (int)value;
                }));
            parentNode.AddChild(nodeGroup);

            nodeGroup = new TitledDiffNode(provider, Resources.CompareGradientCenterX);
            nodeGroup.AddChild(new GenericValue(provider, (object)gradientView.CenterX, index, context,
                delegate(IXYGradientViewEx gdView, object value)
                {
                    gdView.CenterX = (int)value;
                }));
            parentNode.AddChild(nodeGroup);

            nodeGroup = new TitledDiffNode(provider, Resources.CompareGradientCenterY);
            nodeGroup.AddChild(new GenericValue(provider, (object)gradientView.CenterY, index, context,
                delegate(IXYGradientViewEx gdView, object value)
                {
                    gdView.CenterY = (int)value;
                }));
            parentNode.AddChild(nodeGroup);

            // The node shows true when UseTwoColors is 0. The delegate below applies the reverse
            // mapping, so accepting a value gives the same stored number as the original: true
            // becomes 0, false becomes 1.
            bool bUseSingleCols = (gradientView.UseTwoColors == 0);
                
            nodeGroup = new TitledDiffNode(provider, Resources.CompareGradientTwoColor);
            nodeGroup.AddChild(new GenericBool(provider, bUseSingleCols, index, context,
                delegate(IXYGradientViewEx gdView, object value)
                {
                    // Any true value is written as 0 and false as 1. A stored value other than 0
                    // or 1 is shown as false and written back as 1.
                    gdView.UseTwoColors = (bool)value ? 0 : 1;
                }));
            parentNode.AddChild(nodeGroup);

            nodeGroup = new TitledDiffNode(provider, Resources.CompareGradientBrightness);
            nodeGroup.AddChild(new GenericValue(provider, (object)gradientView.Brightness, index, context,
                delegate(IXYGradientViewEx gdView, object value)
                {
                    gdView.Brightness = (int)value;
                }));
            parentNode.AddChild(nodeGroup);

            //INamedColor
            INamedStyleColor nmColorBrightness;
            // The brightness color uses the same display-name rule and four-slot array as the two
            // gradient colors, and GradientColBr writes it back.
            if (gradientView.NamedColorBrightness == null)
                nmColorBrightness = new NamedStyleColor(Color.FromArgb(gradientView.ColorBrightness), Color.FromArgb(gradientView.ColorBrightness).ToString());
            else
                nmColorBrightness = new NamedStyleColor(Color.FromArgb(gradientView.ColorBrightness), gradientView.NamedColorBrightness[1].ToString());

            //INamedColor
            object[] namedColorBright = new object[4];
            namedColorBright[3] = nmColorBrightness;
            if (gradientView.NamedColorBrightness == null)
            {
                namedColorBright[0] = namedColorBright[1] = namedColorBright[2] = null;
            }
            else
            {
                namedColorBright[0] = gradientView.NamedColorBrightness[0];
                namedColorBright[1] = gradientView.NamedColorBrightness[1];
                namedColorBright[2] = gradientView.NamedColorBrightness[2];
            }

            nodeGroup = new TitledDiffNode(provider, Resources.CompareGradientBrightnessCol);
            nodeGroup.AddChild(new GenericColor(provider, namedColorBright, index, context, new AssignGDDelegate(GradientColBr)));
            parentNode.AddChild(nodeGroup);
        }

        /// <summary>
        /// Reverses the four-slot array built by AddGradientTree. Slot 3's OriginalColor becomes
        /// Color1 as an ARGB int. Slots 0 to 2 become NamedColor1 only when all three are non-null.
        /// Example: {null, null, null, c} sets Color1 from c and clears NamedColor1.
        /// </summary>
        internal static void GradientCol1(IXYGradientViewEx gradient, object value)
        {
            object[] values = value as object[];
            INamedStyleColor nmColor = values[3] as INamedStyleColor;
            gradient.Color1 = nmColor.OriginalColor.ToArgb();
            // A partly filled triple counts as no named color and clears NamedColor1 instead of
            // storing a partial entry.
            if (values[0] != null && values[1] != null && values[2] != null)
            {
                if (gradient.NamedColor1 == null) { gradient.NamedColor1 = new object[3]; }
                gradient.NamedColor1[0] = values[0];
                gradient.NamedColor1[1] = values[1];
                gradient.NamedColor1[2] = values[2];
            }
            else
            {
                gradient.NamedColor1 = null;
            }
        }

        /// <summary>
        /// Same conversion as GradientCol1, targeting Color2 and NamedColor2.
        /// </summary>
        internal static void GradientCol2(IXYGradientViewEx gradient, object value)
        {
            object[] values = value as object[];
            INamedStyleColor nmColor = values[3] as INamedStyleColor;
            gradient.Color2 = nmColor.OriginalColor.ToArgb();
            if (values[0] != null && values[1] != null && values[2] != null)
            {
                if (gradient.NamedColor2 == null) { gradient.NamedColor2 = new object[3]; }
                gradient.NamedColor2[0] = values[0];
                gradient.NamedColor2[1] = values[1];
                gradient.NamedColor2[2] = values[2];
            }
            else
            {
                gradient.NamedColor2 = null;
            }
        }

        /// <summary>
        /// Same conversion as GradientCol1, targeting ColorBrightness and NamedColorBrightness.
        /// </summary>
        internal static void GradientColBr(IXYGradientViewEx gradient, object value)
        {
            object[] values = value as object[];
            INamedStyleColor nmColor = values[3] as INamedStyleColor;
            gradient.ColorBrightness = nmColor.OriginalColor.ToArgb();
            if (values[0] != null && values[1] != null && values[2] != null)
            {
                if (gradient.NamedColorBrightness == null) { gradient.NamedColorBrightness = new object[3]; }
                gradient.NamedColorBrightness[0] = values[0];
                gradient.NamedColorBrightness[1] = values[1];
                gradient.NamedColorBrightness[2] = values[2];
            }
            else
            {
                gradient.NamedColorBrightness = null;
            }
        }

        /// <summary>
        /// Builds the child nodes for one level line under parentNode. index is the owning axis and
        /// indexLvLn is the line number; both are passed to every leaf so its delegate gets the
        /// matching IXYChartPropertiesLevelLine.
        /// </summary>
        private static void AddLevelLineTree(IDiffGenericContentProviderBase provider, AbstractDiffGenericNode parentNode, IXYChartPropertiesLevelLine llPack, int index, int indexLvLn)
        {
            TitledDiffNode nodeGroup;

            // The value is shown as text. An unused value shows as an empty string; otherwise it
            // is formatted with FloatFormat.Free. LevelLineValue parses that text back, so an
            // empty string turns LineUseValue off again.
            String stLvlLine = string.Empty;
            if (llPack.LineUseValue)
                stLvlLine = FloatFormat.Free(llPack.LineValue);

            nodeGroup = new TitledDiffNode(provider, Resources.CompareLL_Value);
            // The delegate goes through LevelLineValue, so a single text node sets both
            // LineUseValue and LineValue.
            nodeGroup.AddChild(new GenericValue(provider, stLvlLine, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    LevelLineValue(pack, value);
                }));
            parentNode.AddChild(nodeGroup);
            nodeGroup = new TitledDiffNode(provider, Resources.GenericText_LineStyle);
            nodeGroup.AddChild(new EnumEPenStyle(provider, (object)llPack.LineStyle, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    pack.LineStyle = (EPenStyle)value;
                }));
            parentNode.AddChild(nodeGroup);
            nodeGroup = new TitledDiffNode(provider, Resources.GenericText_LineWidth);
            nodeGroup.AddChild(new EnumLineWidth(provider, (object)llPack.LineWidth, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    pack.LineWidth = (byte)value;
                }));
            parentNode.AddChild(nodeGroup);
            nodeGroup = new TitledDiffNode(provider, Resources.GenericText_ColUsed);
            nodeGroup.AddChild(new GenericBool(provider, (object)llPack.LineUseColor, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    pack.LineUseColor = (bool)value;
                }));
            parentNode.AddChild(nodeGroup);
            nodeGroup = new TitledDiffNode(provider, Resources.GenericText_Color);
            nodeGroup.AddChild(new GenericColor(provider, (object)llPack.StyleColor, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    pack.StyleColor = (INamedStyleColor)value;
                }));
            parentNode.AddChild(nodeGroup);
            nodeGroup = new TitledDiffNode(provider, Resources.CompareLL_TextId);
            nodeGroup.AddChild(new GenericValue(provider, llPack.LabelID, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    pack.LabelID = (string)value;
                }));
            parentNode.AddChild(nodeGroup);
            nodeGroup = new TitledDiffNode(provider, Resources.CompareLL_LbPos);
            nodeGroup.AddChild(new EnumEXYLvLLabelPosition(provider, (object)llPack.LabelPosition, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    pack.LabelPosition = (EXYLvLLabelPosition)value;
                }));
            parentNode.AddChild(nodeGroup);

            // Only 90 and 270 have their own enum members; any other stored angle, for example 45
            // or 180, is shown as Rot_0.
            EAxLabelRotation tmpRotation = EAxLabelRotation.Rot_0;
            if (llPack.LabelRotation == 90)
            {
                tmpRotation = EAxLabelRotation.Rot_90;
            }
            else if (llPack.LabelRotation == 270)
            {
                tmpRotation = EAxLabelRotation.Rot_270;
            }
            nodeGroup = new TitledDiffNode(provider, Resources.CompareLL_LbRot);
            nodeGroup.AddChild(new EnumEAxLabelRotation(provider, (object)tmpRotation, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    // The reset to 0 comes first so that every value other than Rot_90 or Rot_270
                    // is stored as 0. Accepting Rot_0 for a stored 45 therefore writes 0.
                    pack.LabelRotation = 0;
                    if ((EAxLabelRotation)value == EAxLabelRotation.Rot_90)
                    {
                        pack.LabelRotation = 90;
                    }
                    else if ((EAxLabelRotation)value == EAxLabelRotation.Rot_270)
                    {
                        pack.LabelRotation = 270;
                    }
                }));
            parentNode.AddChild(nodeGroup);
            nodeGroup = new TitledDiffNode(provider, Resources.CompareLB_Font);
            nodeGroup.AddChild(new GenericFont(provider, (object)llPack.LabelFont, index, indexLvLn,
                delegate(IXYChartPropertiesLevelLine pack, object value)
                {
                    pack.LabelFont = (IXYNamedFontDescription)value;
                }));
            parentNode.AddChild(nodeGroup);
        }

        /// <summary>
        /// Turns the level-line text back into the two packet fields. Empty or null text gives
        /// LineUseValue false and 0.0. Text that ParseIECToDouble accepts gives true and the parsed
        /// number. Text it rejects falls back to false and 0.0.
        /// </summary>
        internal static void LevelLineValue(IXYChartPropertiesLevelLine pack, object value)
        {
            string stLvlLine = string.Empty;
            double valueDouble = 0.0;
            bool bUse = false;
            stLvlLine = (string)value;
            // Unparsable text is handled like empty text, so a bad entry switches the value off
            // rather than keeping an old number.
            if (!string.IsNullOrEmpty(stLvlLine))
            {
                bUse = true;
                if (!APEnvironment.TraceConfigurationUtilities.ParseIECToDouble(stLvlLine, out valueDouble))
                {
                    valueDouble = 0.0;
                    bUse = false;
                }
            }
            // Both fields are written on every call, so LineValue is reset to 0.0 whenever
            // LineUseValue ends up false.
            pack.LineUseValue = bUse;
            pack.LineValue = valueDouble;
        }

        /// <summary>
        /// Finds the curve at index in the right-hand node's packet. It follows the chain: pair,
        /// then right node as a simple-value node, then its provider as this provider interface,
        /// then Packet, then the curve. A null at any step returns null, and the assignment
        /// routines then update only the value itself.
        /// </summary>
        private static IXYChartPropertiesCurve GetCurvePropertiesRightNode(IDiffGenericNodePair LeftRightNodes, int index)
        {
            IXYChartPropertiesCurve cvSource = null;
            if (LeftRightNodes != null)
            {
                AbstractDiffGenericNodeWithSimpleValue valueNodeRight = LeftRightNodes.Right as AbstractDiffGenericNodeWithSimpleValue;
                if (valueNodeRight != null)
                {
                    IXYChartPacketDiffContentProvider provider = valueNodeRight.Provider as IXYChartPacketDiffContentProvider;
                    if (provider != null)
                    {
                        IXYChartPropertiesPacket packetSource = provider.Packet;
                        if (packetSource != null)
                        {
                            cvSource = AbstractDiffGenericNode.GetCurveProperties(packetSource, index);
                        }
                    }
                }
            }

            return cvSource;
        }

        /// <summary>
        /// Axis counterpart of GetCurvePropertiesRightNode, with the same null chain, ending in
        /// GetAxisProperties for the axis at index.
        /// </summary>
        private static IXYChartPropertiesAxis GetAxisPropertiesRightNode(IDiffGenericNodePair LeftRightNodes, int index)
        {
            IXYChartPropertiesAxis axisSource = null;
            if (LeftRightNodes != null)
            {
                AbstractDiffGenericNodeWithSimpleValue valueNodeRight = LeftRightNodes.Right as AbstractDiffGenericNodeWithSimpleValue;
                if (valueNodeRight != null)
                {
                    IXYChartPacketDiffContentProvider provider = valueNodeRight.Provider as IXYChartPacketDiffContentProvider;
                    if (provider != null)
                    {
                        IXYChartPropertiesPacket packetSource = provider.Packet;
                        if (packetSource != null)
                        {
                            axisSource = AbstractDiffGenericNode.GetAxisProperties(packetSource, index);
                        }
                    }
                }
            }

            return axisSource;
        }

        #endregion
        #endregion
        #region interface impl

        #region IDiffGenericContentProviderBase methods

        /// <summary>
        /// Plain storage. AcceptSingle reads the stored provider only for list insertions and
        /// deletions.
        /// </summary>
        public IDiffGenericContentProviderBase Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        #endregion

        #region IDiffGenericSnippetProvider methods

        #region ITreeComparerNodeProvider methods

        /// <summary>
        /// Entry point that builds the whole tree. It stores the context and packet first, because
        /// the nested node constructors and later accept calls depend on this provider's state. The
        /// root gets the background subtree, then a curves container, then an axes container.
        /// </summary>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            // Hard cast: a context that is not the XY chart snippet context throws
            // InvalidCastException before any state is changed.
            _snippetContext = (IXYChartPacketDiffGenericSnippetContext)ctx;
            _packet = _snippetContext.Packet;

            int count;
            int i;
            // Every node receives this provider, which gives the nodes and the static assignment
            // routines a route back to Packet.
            TitledDiffNode treePacket = new TitledDiffNode(this, Resources.XYChart_Name);

            // Background Node
            treePacket.AddChild(new BackGroundNode(this, _packet));

            // Curves Node
            CurvesRootNode treeCurves = new CurvesRootNode(this, Resources.XYChartCurves_Name);
            // Each curve node gets its array position. The assignment routines use that position
            // to find the curve in both destination and source packets, so order and index stay
            // tied to the packet's array. An empty array gives an empty container.
            IXYChartPropertiesCurve[] curves = _packet.Curves;
            count = curves.Length;
            for (i = 0; i < count; i++)
                treeCurves.AddChild(new CurveNode(this, curves[i], i));
            treePacket.AddChild(treeCurves);

            // Axes Node
            AxesRootNode treeAxes = new AxesRootNode(this, Resources.XYChartAxes_Name);
            // Axes follow the same position-based scheme as curves.
            IXYChartPropertiesAxis[] axes = _packet.Axes;
            count = axes.Length;
            for (i = 0; i < count; i++)
                treeAxes.AddChild(new AxisNode(this, axes[i], i));
            treePacket.AddChild(treeAxes);


            return treePacket;
        }

        /// <summary>
        /// Writes nothing on cancel or when no change was accepted. Otherwise the modifications
        /// table applies every recorded change to obj.
        /// </summary>
        public void Finish(IObject obj, bool commit)
        {
            // Both conditions must hold; IsDirty alone does not trigger a write when commit is
            // false.
            if (!commit || !IsDirty())
                return;
            _modifications.AssignModifications(obj);
        }

        #endregion

        #endregion

        #region IDiffGenericContentProviderBlockAccept Members

        /// <summary>
        /// Decides which pairs may be accepted one at a time. Example: left null with a right
        /// CurveSingleNode is a curve present only on the right and returns true. Two
        /// CurvesRootNode containers return false. Two property leaves return true.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            // Both sides null means nothing to accept.
            if ((selection.Left == null) && (selection.Right == null))
                return false; // no selection or root selected
            // A node present only on the right can be accepted only if it is a whole curve or
            // axis, which is what AcceptSingle inserts into a list.
            if (selection.Left == null)
            {
                if (selection.Right is CurveSingleNode || selection.Right is AxisSingleNode)
                    return true;
                return false;
            }
            // A node present only on the left can be accepted only if it is a whole curve or axis,
            // which is what AcceptSingle removes from a list.
            if (selection.Right == null)
            {
                if (selection.Left is CurveSingleNode || selection.Left is AxisSingleNode)
                    return true;
                return false;
            }
            // Matching container or whole-item pairs are rejected here. The shown checks use
            // CurveSingleNode for curves and AxisNode for axes.
            if ((selection.Left is CurvesRootNode) && (selection.Right is CurvesRootNode))
                return false;
            if ((selection.Left is CurveSingleNode) && (selection.Right is CurveSingleNode))
                return false;
            if ((selection.Left is AxesRootNode) && (selection.Right is AxesRootNode))
                return false;
            if ((selection.Left is AxisNode) && (selection.Right is AxisNode))
                return false;
            return true;
        }

        /// <summary>
        /// Records one accepted change. Right only is handled as an insertion into the parent list;
        /// left only as a deletion from it; both sides present as a value change. Only the
        /// insertion and deletion branches return true, and every path except the first early
        /// return adds to the same modifications table.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if ((selection.Left == null) && (selection.Right == null))
                return false; // no selection or root selected
            if (selection.Left == null)
            {
                IDiffGenericContentProvider igp = _parent as IDiffGenericContentProvider;
                if (igp != null)
                {
                    // The list is the right side of the parent of the selected right node, found
                    // through the parent viewer. It is passed with the member node so the table
                    // records which list receives the insertion. If either cast fails, nothing is
                    // recorded.
                    IDiffGenericListNode nodeCurveAxis = igp.ParentViewer.GetParentNode(selection.Right).Right as IDiffGenericListNode;
                    IDiffGenericListMemberNode nodeRight = selection.Right as IDiffGenericListMemberNode;
                    if (nodeCurveAxis != null && nodeRight != null)
                    {
                        _modifications.AcceptInsertionToList(nodeCurveAxis, nodeRight);
                        return true;
                    }
                }
                return false;
            }
            if (selection.Right == null)
            {
                IDiffGenericContentProvider igp = _parent as IDiffGenericContentProvider;
                if (igp != null)
                {
                    // Deletion mirrors insertion: the list is the left side of the parent of the
                    // selected left node.
                    IDiffGenericListNode nodeCurveAxis = igp.ParentViewer.GetParentNode(selection.Left).Left as IDiffGenericListNode;
                    IDiffGenericListMemberNode nodeLeft = selection.Left as IDiffGenericListMemberNode;
                    if (nodeCurveAxis != null && nodeLeft != null)
                    {
                        _modifications.AcceptDeletionFromList(nodeCurveAxis, nodeLeft);
                        return true;
                    }
                }
                return false;
            }
            // The pair is stored before recording. This makes LeftRightNodes reflect the latest
            // value change, which is the pair the assignment routines use to reach the source
            // packet.
            _selection = selection;
            _modifications.AcceptValueModification(selection);
            return false;
        }

        /// <summary>
        /// Reports whether the table holds any accepted change; Finish uses it to skip an empty
        /// write.
        /// </summary>
        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }

        /// <summary>
        /// See the visualisation example in the compare analyzer. The visualisation is not needed here. Therfore nothing is implemented.
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            return false;
        }

        /// <summary>
        /// See the visualisation example in the compare analyzer. The visualisation is not needed here. Therfore nothing is implemented.
        /// </summary>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            // Callers get null, not an empty sequence.
            return null;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Loads an icon embedded next to this type. The name is placed into a fixed resource path
        /// with an .ico suffix, so "VarSmall" becomes the VarSmall.ico resource under the
        /// VisualElem resources namespace.
        /// </summary>
        private static Icon GetIcon(string stIconName)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(XYChartPacketDiffContentProvider), string.Format("PELTELOR.ElreVia.VisualElem.Resources.{0}.ico", stIconName));
        }

        #endregion

        #region GroupStarts

        #region BackGroundNode

        /// <summary>
        /// Subtree for chart-level properties. Its leaves carry no curve or axis index, and their
        /// delegates write straight into the destination packet.
        /// </summary>
        private class BackGroundNode : TitledDiffNode
        {
            /// <summary>
            /// Only used through the public constructor below; it passes the title and icon to the
            /// base class.
            /// </summary>
            private BackGroundNode(IDiffGenericContentProviderBase provider, string stTitle, Icon icon) : base(provider, stTitle, icon)
            {
                //Empty
            }

            /// <summary>
            /// Uses the background title with no icon, then fills the children from packet right
            /// away, so the tree reflects the packet as it was at construction.
            /// </summary>
            public BackGroundNode(IDiffGenericContentProviderBase provider, IXYChartPropertiesPacket packet)
                : this(provider, Resources.XYChartBack_Name, null)
            {
                PopulateTree(packet);
            }

            /// <summary>
            /// Adds seven groups in display order: update, background, main cursor, external
            /// variables, secondary cursor, grid and zero line. Each leaf boxes the current field
            /// and supplies a delegate that casts an accepted value back to the field's type, so
            /// the value type must match the cast.
            /// </summary>
            private void PopulateTree(IXYChartPropertiesPacket packet)
            {
                TitledDiffNode nodeGroup = null;
                TitledDiffNode nodeGroup2 = null;
                TitledDiffNode node2 = null;
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareBG_Update);

                // Update Type
                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Type);
                // These leaf constructors take no index, unlike the curve and axis leaves, because
                // their delegates receive the packet itself.
                nodeGroup2.AddChild(new EnumEXYUpdateType(_provider, (object)packet.UpdateType,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    {
                        pack.UpdateType = (EXYUpdateType)value;
                    }));
                nodeGroup.AddChild(nodeGroup2);

                // Update Var
                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Variable, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                nodeGroup2.AddChild(new GenericValue(_provider, (object)packet.VariableUpdate,
                                    delegate(IXYChartPropertiesPacket pack, object value)
                                    {
                                        pack.VariableUpdate = (string)value;
                                    }));

                nodeGroup.AddChild(nodeGroup2);
                AddChild(nodeGroup);

                // Background
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareBackground);

                // Background Type
                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Type);
                nodeGroup2.AddChild(new EnumEXYBackgroundType(_provider, (object)packet.BackgroundType,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    {
                        pack.BackgroundType = (EXYBackgroundType)value;
                    }));
                nodeGroup.AddChild(nodeGroup2);

                // Background Draw
                nodeGroup2 = new TitledDiffNode(_provider, Common.GetLocalizedName(EXYBackgroundTypeDisplay.DrawBackground));

                // The draw-background group holds only the fill color and transparency; the image
                // settings and the gradient are separate sibling groups under the same background
                // heading.
                node2 = new TitledDiffNode(_provider, Resources.GenericText_Color);
                node2.AddChild(new GenericColor(_provider, (object)packet.BackgroundStyleColor,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    {
                        pack.BackgroundStyleColor = (INamedStyleColor)value;
                    }));
                nodeGroup2.AddChild(node2);

                node2 = new TitledDiffNode(_provider, Resources.GenericText_Transparency);
                node2.AddChild(new GenericValue(_provider, (object)packet.BackgroundAlphaColor,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    {
                        pack.BackgroundAlphaColor = (int)value;
                    }));
                nodeGroup2.AddChild(node2);

                nodeGroup.AddChild(nodeGroup2);

                // Background Image
                nodeGroup2 = new TitledDiffNode(_provider, Common.GetLocalizedName(EXYBackgroundTypeDisplay.Image));

                node2 = new TitledDiffNode(_provider, Resources.CompareImageID);
                node2.AddChild(new GenericValue(_provider, (object)packet.BackgroundImageID,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.BackgroundImageID = (string)value; }));
                nodeGroup2.AddChild(node2);

                node2 = new TitledDiffNode(_provider, Resources.CompareTranspColorUse);
                node2.AddChild(new GenericBool(_provider, (object)packet.BackgroundUseImageTranspColor,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.BackgroundUseImageTranspColor = (bool)value; }));
                nodeGroup2.AddChild(node2);

                node2 = new TitledDiffNode(_provider, Resources.CompareTranspColor);
                node2.AddChild(new GenericColor(_provider, (object)packet.BackgroundImageTranspColor,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.BackgroundImageTranspColor = (INamedStyleColor)value; }));
                nodeGroup2.AddChild(node2);

                node2 = new TitledDiffNode(_provider, Resources.CompareImageScaling);
                node2.AddChild(new EnumEXYBackgroundImageStyle(_provider, (object)packet.BackgroundImageStyle,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.BackgroundImageStyle = (EXYBackgroundImageStyle)value; }));
                nodeGroup2.AddChild(node2);

                nodeGroup.AddChild(nodeGroup2);

                // Background Gradient
                GradientDiffNode gradientNode = new GradientDiffNode(_provider, (object)packet.BackgroundGradient,
                    -1, -1, new AssignGDDelegate(GradientPacket));
                // Fills the gradient node's children with the -1/-1 pair used for the chart
                // background. The node itself copies the whole gradient through GradientPacket
                // when it is accepted.
                AddGradientTree(_provider, gradientNode, packet.BackgroundGradient, -1, -1);
                nodeGroup.AddChild(gradientNode);

                AddChild(nodeGroup);

                // X Cursor Main
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareBG_CursorM);

                // The main cursor group covers type, line style, color and the variable that gives
                // the cursor's position.
                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Type);
                nodeGroup2.AddChild(new EnumECursorTypes(_provider, (object)packet.MainCursorType,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.MainCursorType = (ECursorTypes)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_LineStyle);
                nodeGroup2.AddChild(new EnumEPenStyle(_provider, (object)packet.MainCursorLine,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.MainCursorLine = (EPenStyle)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Color);
                nodeGroup2.AddChild(new GenericColor(_provider, (object)packet.MainCursorStyleColor,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.MainCursorStyleColor = (INamedStyleColor)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareBG_XCursVar, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                nodeGroup2.AddChild(new GenericValue(_provider, (object)packet.MainCursorPosVariable,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.MainCursorPosVariable = (string)value; }));
                nodeGroup.AddChild(nodeGroup2);

                AddChild(nodeGroup);

                // Extern Variabels
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareExtVars);

                // These external-variable leaves store variable names as plain strings. Unlike
                // CV_DataX, no related metadata is copied with them.
                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareBG_ExtVarsElem, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                nodeGroup2.AddChild(new GenericValue(_provider, (object)packet.VariableElement,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.VariableElement = (string)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareBG_ExtVarsAuto, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                nodeGroup2.AddChild(new GenericValue(_provider, (object)packet.AutoUpdEnaVariable,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.AutoUpdEnaVariable = (string)value; }));
                nodeGroup.AddChild(nodeGroup2);

                AddChild(nodeGroup);

                // Y Cursor Secondary
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareBG_CursorS);

                // The secondary cursor group has no type entry, only line style and color.
                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_LineStyle);
                nodeGroup2.AddChild(new EnumEPenStyle(_provider, (object)packet.SecondCursorLine,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.SecondCursorLine = (EPenStyle)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Color);
                nodeGroup2.AddChild(new GenericColor(_provider, (object)packet.SecondCursorStyleColor,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.SecondCursorStyleColor = (INamedStyleColor)value; }));
                nodeGroup.AddChild(nodeGroup2);

                AddChild(nodeGroup);

                // Grid
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareBG_Grid);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Type);
                nodeGroup2.AddChild(new EnumEGridTypes(_provider, (object)packet.GridType,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.GridType = (EGridTypes)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_LineStyle);
                nodeGroup2.AddChild(new EnumEPenStyle(_provider, (object)packet.GridLine,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.GridLine = (EPenStyle)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Color);
                nodeGroup2.AddChild(new GenericColor(_provider, (object)packet.GridStyleColor,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.GridStyleColor = (INamedStyleColor)value; }));
                nodeGroup.AddChild(nodeGroup2);

                AddChild(nodeGroup);

                // Zero Line
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareBG_ZL);

                // The zero-line width goes through the byte cast in its delegate, matching how
                // curve and level-line widths are written.
                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareBG_ZLPos);
                nodeGroup2.AddChild(new EnumEZeroLineTypes(_provider, (object)packet.ZeroType,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.ZeroType = (EZeroLineTypes)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_LineStyle);
                nodeGroup2.AddChild(new EnumEPenStyle(_provider, (object)packet.ZeroLineStyle,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.ZeroLineStyle = (EPenStyle)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_LineWidth);
                nodeGroup2.AddChild(new EnumLineWidth(_provider, (object)packet.ZeroLineWidth,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.ZeroLineWidth = (byte)value; }));
                nodeGroup.AddChild(nodeGroup2);

                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Color);
                nodeGroup2.AddChild(new GenericColor(_provider, (object)packet.ZeroStyleColor,
                    delegate(IXYChartPropertiesPacket pack, object value)
                    { pack.ZeroStyleColor = (INamedStyleColor)value; }));
                nodeGroup.AddChild(nodeGroup2);

                AddChild(nodeGroup);

                return;
            }
        }

        #endregion

        #region CurvesRootNode

        /// <summary>
        /// Subtree for one curve. _index is the curve's position in the packet; every leaf gets it
        /// so its delegate or routine can address the same curve in the destination packet.
        /// </summary>
        private class CurveNode : CurveSingleNode
        {
            /// <summary>
            /// The base title is replaced by the curve's own name before the children are built.
            /// </summary>
            public CurveNode(IDiffGenericContentProviderBase provider, IXYChartPropertiesCurve packet, int index) : base(provider, Resources.CompareCurve, null, index)
            {
                Title = packet.CurveName;
                PopulateTree(packet);
            }

            /// <summary>
            /// Builds the basic curve properties for any curve. Array-index, area-fill and
            /// filling-gradient entries are added only when the curve also implements
            /// IXYChartPropertiesCurve2.
            /// </summary>
            private void PopulateTree(IXYChartPropertiesCurve packet)
            {
                TitledDiffNode nodeGroup = null;
                TitledDiffNode nodeGroup2 = null;
                TitledDiffNode node2 = null;
                TitledDiffNode node3 = null;
                TitledDiffNode node4 = null;
                //xyChart
                IXYChartPropertiesCurve2 packetX = packet as IXYChartPropertiesCurve2;
                //--------------------------------------
                //Basis XY-Chart Packet
                //--------------------------------------

                // Name
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareCV_Name);
                // Each of these leaf delegates receives the destination curve that matches _index,
                // not the whole packet.
                nodeGroup.AddChild(new GenericValue(_provider, (object)packet.CurveName, _index,
                               delegate(IXYChartPropertiesCurve pack, object value)
                               {
                                   pack.CurveName = (string)value;
                               }));
                AddChild(nodeGroup);

                // Axis
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareCV_AxAtt);
                nodeGroup.AddChild(new GenericValue(_provider, (object)packet.AxisToUse, _index,
                               delegate(IXYChartPropertiesCurve pack, object value)
                               {
                                   pack.AxisToUse = (string)value;
                               }));
                AddChild(nodeGroup);

                // Data
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareCV_DataX);
                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Variable, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                // The X variable uses the static CV_DataX routine instead of an inline delegate,
                // because changing it also has to copy the variable's metadata from the right-hand
                // curve.
                nodeGroup2.AddChild(new GenericValue(_provider, (object)packet.DataXVariable, _index, CV_DataX));
                nodeGroup.AddChild(nodeGroup2);
                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareCV_ElementToUse);
                nodeGroup2.AddChild(new GenericValue(_provider, (object)packet.DataXVariableElement, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.DataXVariableElement = (string)value;
                    }));
                nodeGroup.AddChild(nodeGroup2);
                AddChild(nodeGroup);
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareCV_DataY);
                nodeGroup2 = new TitledDiffNode(_provider, Resources.GenericText_Variable, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                // CV_DataY does for the Y variable what CV_DataX does for X.
                nodeGroup2.AddChild(new GenericValue(_provider, (object)packet.DataYVariable, _index, CV_DataY));
                nodeGroup.AddChild(nodeGroup2);
                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareCV_ElementToUse);
                nodeGroup2.AddChild(new GenericValue(_provider, (object)packet.DataYVariableElement, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.DataYVariableElement = (string)value;
                    }));
                nodeGroup.AddChild(nodeGroup2);
                AddChild(nodeGroup);

                // The array index range only exists on the extended curve, so plain curves get no
                // range group.
                if (packetX != null)
                {
                    nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareCV_ArrayIx);
                    nodeGroup = new TitledDiffNode(_provider, Resources.Compare_Minimum, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                    nodeGroup.AddChild(new GenericValue(_provider, (object)packetX.DataIxMinValue, _index, CV_DataIxMin));
                    nodeGroup2.AddChild(nodeGroup);
                    nodeGroup = new TitledDiffNode(_provider, Resources.Compare_Maximum, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                    nodeGroup.AddChild(new GenericValue(_provider, (object)packetX.DataIxMaxValue, _index, CV_DataIxMax));
                    nodeGroup2.AddChild(nodeGroup);

                    AddChild(nodeGroup2);
                }

                // Chart
                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareCV_Chart);
                // Chart type, then the line and bar groups, are added to nodeGroup2 for every
                // curve; the area group is added only for extended curves.
                nodeGroup = new TitledDiffNode(_provider, Resources.GenericText_Type);
                nodeGroup.AddChild(new EnumEXYCurveChartType(_provider, (object)packet.ChartType, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartType = (EXYCurveChartType)value;
                    }));
                nodeGroup2.AddChild(nodeGroup);
                //
                // Chart Line
                //
                nodeGroup = new TitledDiffNode(_provider, Resources.ChartType_Line);
                // Leaves under the line group write ChartUseLineColor, ChartLineStyleColor, the
                // line type, width, style and point type.
                node2 = new TitledDiffNode(_provider, Resources.GenericText_ColUsed);
                node2.AddChild(new GenericBool(_provider, (object)packet.ChartUseLineColor, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartUseLineColor = (bool)value;
                    }));
                nodeGroup.AddChild(node2);
                node2 = new TitledDiffNode(_provider, Resources.GenericText_LineColor);
                node2.AddChild(new GenericColor(_provider, (object)packet.ChartLineStyleColor, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartLineStyleColor = (INamedStyleColor)value;
                    }));
                nodeGroup.AddChild(node2);
                node2 = new TitledDiffNode(_provider, Resources.GenericText_LineType);
                node2.AddChild(new EnumEXYCurveLineType(_provider, (object)packet.ChartLineLineType, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartLineLineType = (EXYCurveLineType)value;
                    }));
                nodeGroup.AddChild(node2);
                node2 = new TitledDiffNode(_provider, Resources.GenericText_LineWidth);
                node2.AddChild(new EnumLineWidth(_provider, (object)packet.ChartLineLineWidth, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartLineLineWidth = (byte)value;
                    }));
                nodeGroup.AddChild(node2);
                node2 = new TitledDiffNode(_provider, Resources.GenericText_LineStyle);
                node2.AddChild(new EnumEPenStyle(_provider, (object)packet.ChartLineLineStyle, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartLineLineStyle = (EPenStyle)value;
                    }));
                nodeGroup.AddChild(node2);
                node2 = new TitledDiffNode(_provider, Resources.GenericText_PointStyle);
                node2.AddChild(new EnumEXYPointType(_provider, (object)packet.ChartLinePointType, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartLinePointType = (EXYPointType)value;
                    }));
                nodeGroup.AddChild(node2);
                nodeGroup2.AddChild(nodeGroup);
                //
                // Chart Bar
                //
                nodeGroup = new TitledDiffNode(_provider, Resources.ChartType_Bar);
                // The bar group holds shape plus three colors: main, alternate and border.
                node3 = new TitledDiffNode(_provider, Resources.CompareCV_BarShape);
                node3.AddChild(new EnumEXYChartBarType(_provider, (object)packet.ChartBarType, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartBarType = (EXYChartBarType)value;
                    }));
                nodeGroup.AddChild(node3);
                node3 = new TitledDiffNode(_provider, Resources.CompareCV_BarMainColor);
                node3.AddChild(new GenericColor(_provider, (object)packet.ChartBarStyleColorMain, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartBarStyleColorMain = (INamedStyleColor)value;
                    }));
                nodeGroup.AddChild(node3);
                node3 = new TitledDiffNode(_provider, Resources.CompareCV_BarAltColor);
                node3.AddChild(new GenericColor(_provider, (object)packet.ChartBarStyleColorAlt, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartBarStyleColorAlt = (INamedStyleColor)value;
                    }));
                nodeGroup.AddChild(node3);
                node3 = new TitledDiffNode(_provider, Resources.CompareCV_BarBorColor);
                node3.AddChild(new GenericColor(_provider, (object)packet.ChartBarStyleColorBorder, _index,
                    delegate(IXYChartPropertiesCurve pack, object value)
                    {
                        pack.ChartBarStyleColorBorder = (INamedStyleColor)value;
                    }));
                nodeGroup.AddChild(node3);
                nodeGroup2.AddChild(nodeGroup);

                // The area group reads its filling fields from packetX, while its line-related
                // leaves still read from packet.
                if (packetX != null)
                {

                    //
                    // Chart Area
                    //
                    nodeGroup = new TitledDiffNode(_provider, Resources.ChartType_Area);
                    node2 = new TitledDiffNode(_provider, Resources.GenericText_ColUsed);
                    // The area group builds another set of leaves on the same ChartUseLineColor
                    // and ChartLineStyleColor fields as the line group, so accepting either one
                    // writes the same packet property.
                    node2.AddChild(new GenericBool(_provider, (object)packet.ChartUseLineColor, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            pack.ChartUseLineColor = (bool)value;
                        }));
                    nodeGroup.AddChild(node2);
                    node2 = new TitledDiffNode(_provider, Resources.GenericText_LineColor);
                    node2.AddChild(new GenericColor(_provider, (object)packet.ChartLineStyleColor, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            pack.ChartLineStyleColor = (INamedStyleColor)value;
                        }));
                    nodeGroup.AddChild(node2);
                    node2 = new TitledDiffNode(_provider, Resources.CompareCV_FillingType);
                    node2.AddChild(new EnumEXYCurveFillingType(_provider, (object)packetX.ChartAreaFillingType, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            // The destination curve is type-checked before the cast; if it lacks
                            // the extended interface, the accepted value is dropped instead of
                            // throwing.
                            if (pack is IXYChartPropertiesCurve2)
                            {
                                ((IXYChartPropertiesCurve2)pack).ChartAreaFillingType = (EXYCurveFillingType)value;
                            }
                        }));
                    nodeGroup.AddChild(node2);
                    node3 = new TitledDiffNode(_provider, Resources.GenericText_Draw);

                    node4 = new TitledDiffNode(_provider, Resources.CompareCV_UseFillingColor);
                    node4.AddChild(new GenericBool(_provider, (object)packetX.ChartAreaUseFillColor, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            if (pack is IXYChartPropertiesCurve2)
                            {
                                ((IXYChartPropertiesCurve2)pack).ChartAreaUseFillColor = (bool)value;
                            }
                        }));
                    node3.AddChild(node4);
                    node4 = new TitledDiffNode(_provider, Resources.CompareCV_FillingColor);
                    node4.AddChild(new GenericColor(_provider, (object)packetX.ChartAreaFillStyleColor, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            if (pack is IXYChartPropertiesCurve2)
                            {
                                ((IXYChartPropertiesCurve2)pack).ChartAreaFillStyleColor = (INamedStyleColor)value;
                            }
                        }));
                    node3.AddChild(node4);
                    node4 = new TitledDiffNode(_provider, Resources.GenericText_Transparency);
                    node4.AddChild(new GenericValue(_provider, (object)packetX.ChartAreaFillAlphaColor, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            if (pack is IXYChartPropertiesCurve2)
                            {
                                ((IXYChartPropertiesCurve2)pack).ChartAreaFillAlphaColor = (int)value;
                            }
                        }));
                    node3.AddChild(node4);

                    // The draw group sits under the filling-type node rather than directly under
                    // the area group, and the gradient node below goes there too.
                    node2.AddChild(node3);

                    //gradient
                    GradientDiffNode gradientNode = new GradientDiffNode(_provider, packetX.ChartAreaFillGradient,
                        _index, 2, new AssignGDDelegate(GradientPacket));
                    // Area fill gradients use the curve index with context 2, which differs from
                    // the axis background (1) and the chart background (-1).
                    AddGradientTree(_provider, gradientNode, packetX.ChartAreaFillGradient, _index, 2);
                    node2.AddChild(gradientNode);


                    // The area group also repeats width, style and point type on the same line
                    // fields as the line group.
                    node2 = new TitledDiffNode(_provider, Resources.GenericText_LineWidth);
                    node2.AddChild(new EnumLineWidth(_provider, (object)packet.ChartLineLineWidth, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            pack.ChartLineLineWidth = (byte)value;
                        }));
                    nodeGroup.AddChild(node2);
                    node2 = new TitledDiffNode(_provider, Resources.GenericText_LineStyle);
                    node2.AddChild(new EnumEPenStyle(_provider, (object)packet.ChartLineLineStyle, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            pack.ChartLineLineStyle = (EPenStyle)value;
                        }));
                    nodeGroup.AddChild(node2);
                    node2 = new TitledDiffNode(_provider, Resources.GenericText_PointStyle);
                    node2.AddChild(new EnumEXYPointType(_provider, (object)packet.ChartLinePointType, _index,
                        delegate(IXYChartPropertiesCurve pack, object value)
                        {
                            pack.ChartLinePointType = (EXYPointType)value;
                        }));
                    nodeGroup.AddChild(node2);
                    nodeGroup2.AddChild(nodeGroup);
                }

                // Added after the optional area branch, so extended and plain curves share one
                // chart group.
                AddChild(nodeGroup2);

                // Value Source
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareCV_ValueVariable, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                // The value source and the external curve variable store plain strings with no
                // metadata copy, unlike the data variables.
                nodeGroup.AddChild(new GenericValue(_provider, (object)packet.ValueVariable, _index,
                               delegate(IXYChartPropertiesCurve pack, object value)
                               {
                                   pack.ValueVariable = (string)value;
                               }));
                AddChild(nodeGroup);

                // Ext. Variable
                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareExtVars);
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareCV_CurveVariable, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                nodeGroup.AddChild(new GenericValue(_provider, (object)packet.CurveVariable, _index,
                               delegate(IXYChartPropertiesCurve pack, object value)
                               {
                                   pack.CurveVariable = (string)value;
                               }));
                nodeGroup2.AddChild(nodeGroup);

                AddChild(nodeGroup2);

                // Ref. Curve
                nodeGroup2 = new TitledDiffNode(_provider, Resources.CompareCV_RefCurve);
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareCurve);
                // The reference curve is stored as a string, and no check against the curve list
                // is made here.
                nodeGroup.AddChild(new GenericValue(_provider, (object)packet.ReferenceCurveToUse, _index,
                               delegate(IXYChartPropertiesCurve pack, object value)
                               {
                                   pack.ReferenceCurveToUse = (string)value;
                               }));
                nodeGroup2.AddChild(nodeGroup);
                nodeGroup = new TitledDiffNode(_provider, Resources.GenericText_Color);
                nodeGroup.AddChild(new GenericColor(_provider, (object)packet.ReferenceCurveColor, _index,
                               delegate(IXYChartPropertiesCurve pack, object value)
                               {
                                   pack.ReferenceCurveColor = (INamedStyleColor)value;
                               }));
                nodeGroup2.AddChild(nodeGroup);

                AddChild(nodeGroup2);
            }
        }

        #endregion

        #region AxesRootNode

        /// <summary>
        /// Subtree for one axis. _index is its position in the packet's axis array, passed to every
        /// leaf just as for curves.
        /// </summary>
        private class AxisNode : AxisSingleNode
        {
            /// <summary>
            /// The base title is replaced by the axis name before the children are built.
            /// </summary>
            public AxisNode(IDiffGenericContentProviderBase provider, IXYChartPropertiesAxis packet, int index) : base(provider, Resources.CompareAxis, null, index)
            {
                Title = packet.AxisName;
                PopulateTree(packet);
            }

            /// <summary>
            /// Builds name, display mode, color, background, external variable, extended options,
            /// label and ten level lines. Which fields appear depends on whether the axis also
            /// implements IXYChartPropertiesAxis2, IXYChartPropertiesAxis3 or
            /// IXYChartPropertiesAxis4.
            /// </summary>
            private void PopulateTree(IXYChartPropertiesAxis packet)
            {
                TitledDiffNode nodeGroup = null;
                TitledDiffNode nodeGroup1 = null;
                TitledDiffNode node2 = null;
                // Axis packet
                IXYChartPropertiesAxis2 packetX = packet as IXYChartPropertiesAxis2;

                // Name
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareAX_Name);
                nodeGroup.AddChild(new GenericValue(_provider, (object)packet.AxisName, _index,
                               delegate(IXYChartPropertiesAxis pack, object value)
                               {
                                   pack.AxisName = (string)value;
                               }));
                AddChild(nodeGroup);

                // Position, min, max and autoscale are grouped under this display-mode heading.
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_DisplayMode);
                // Axis
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareAX_Position);
                nodeGroup.AddChild(new EnumEXYAxisPosition(_provider, (object)packet.AxisPosition, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.AxisPosition = (EXYAxisPosition)value;
                    }));
                nodeGroup1.AddChild(nodeGroup);

                // Min
                if (packetX == null)
                {
                    // Plain axes compare the numeric minimum, and the delegate unboxes a double.
                    nodeGroup = new TitledDiffNode(_provider, Resources.CompareAX_Min);
                    nodeGroup.AddChild(new GenericValue(_provider, (object)packet.MinValue, _index,
                        delegate(IXYChartPropertiesAxis pack, object value)
                        {
                            pack.MinValue = (double)value;
                        }));
                    nodeGroup1.AddChild(nodeGroup);
                }
                else
                {
                    // Extended axes show the minimum as a variable string and write it through
                    // AX_MinValue, which also copies its attribute from the right-hand axis.
                    nodeGroup = new TitledDiffNode(_provider, Resources.Compare_Minimum, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                    nodeGroup.AddChild(new GenericValue(_provider, (object)packetX.MinValueVar, _index, AX_MinValue));
                    nodeGroup1.AddChild(nodeGroup);
                }

                // Max
                if (packetX == null)
                {
                    nodeGroup = new TitledDiffNode(_provider, Resources.CompareAX_Max);
                    nodeGroup.AddChild(new GenericValue(_provider, (object)packet.MaxValue, _index,
                        delegate(IXYChartPropertiesAxis pack, object value)
                        {
                            pack.MaxValue = (double)value;
                        }));
                    nodeGroup1.AddChild(nodeGroup);
                }
                else
                {
                    nodeGroup = new TitledDiffNode(_provider, Resources.Compare_Maximum, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                    nodeGroup.AddChild(new GenericValue(_provider, (object)packetX.MaxValueVar, _index, AX_MaxValue));
                    nodeGroup1.AddChild(nodeGroup);
                }

                // Autoscale
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareAX_Autoscale);
                // Autoscale sits in the display-mode group after min and max and is written as a
                // plain bool.
                nodeGroup.AddChild(new GenericBool(_provider, (object)packet.Autoscale, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.Autoscale = (bool)value;
                    }));
                nodeGroup1.AddChild(nodeGroup);
                AddChild(nodeGroup1);

                // Color
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareAX_Color);
                nodeGroup.AddChild(new GenericColor(_provider, (object)packet.AxisColor, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.AxisColor = (INamedStyleColor)value;
                    }));
                AddChild(nodeGroup);

                // Background
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareBackground);

                // Background Type
                nodeGroup = new TitledDiffNode(_provider, Resources.GenericText_Type);
                nodeGroup.AddChild(new EnumEXYAxisBackgroundType(_provider, (object)packet.BackgroundType, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.BackgroundType = (EXYAxisBackgroundType)value;
                    }));
                nodeGroup1.AddChild(nodeGroup);

                // Background Draw
                nodeGroup = new TitledDiffNode(_provider, Common.GetLocalizedName(EXYAxisBackgroundTypeDisplay.DrawBackground));

                node2 = new TitledDiffNode(_provider, Resources.GenericText_Color);
                node2.AddChild(new GenericColor(_provider, (object)packet.BackgroundStyleColor, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.BackgroundStyleColor = (INamedStyleColor)value;
                    }));
                nodeGroup.AddChild(node2);

                node2 = new TitledDiffNode(_provider, Resources.GenericText_Transparency);
                node2.AddChild(new GenericValue(_provider, (object)packet.BackgroundAlphaColor, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.BackgroundAlphaColor = (int)value;
                    }));
                nodeGroup.AddChild(node2);

                nodeGroup1.AddChild(nodeGroup);

                // Background Image
                nodeGroup = new TitledDiffNode(_provider, Common.GetLocalizedName(EXYAxisBackgroundTypeDisplay.Image));

                node2 = new TitledDiffNode(_provider, Resources.CompareImageID);
                node2.AddChild(new GenericValue(_provider, (object)packet.BackgroundImageID, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    { pack.BackgroundImageID = (string)value; }));
                nodeGroup.AddChild(node2);

                node2 = new TitledDiffNode(_provider, Resources.CompareTranspColorUse);
                node2.AddChild(new GenericBool(_provider, (object)packet.BackgroundUseImageTranspColor, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    { pack.BackgroundUseImageTranspColor = (bool)value; }));
                nodeGroup.AddChild(node2);

                node2 = new TitledDiffNode(_provider, Resources.CompareTranspColor);
                node2.AddChild(new GenericColor(_provider, (object)packet.BackgroundImageTranspColor, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    { pack.BackgroundImageTranspColor = (INamedStyleColor)value; }));
                nodeGroup.AddChild(node2);

                node2 = new TitledDiffNode(_provider, Resources.CompareImageScaling);
                node2.AddChild(new EnumEXYBackgroundImageStyle(_provider, (object)packet.BackgroundImageStyle, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    { pack.BackgroundImageStyle = (EXYBackgroundImageStyle)value; }));
                nodeGroup.AddChild(node2);

                nodeGroup1.AddChild(nodeGroup);

                // Background Gradient
                GradientDiffNode gradientNode = new GradientDiffNode(_provider, (object)packet.BackgroundGradient,
                    _index, 1, new AssignGDDelegate(GradientPacket));
                // The axis background gradient uses the axis index with context 1.
                AddGradientTree(_provider, gradientNode, packet.BackgroundGradient, _index, 1);
                nodeGroup1.AddChild(gradientNode);

                AddChild(nodeGroup1);

                // Extern Variabels
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareExtVars);

                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_AxisVariable, XYChartPacketDiffContentProvider.GetIcon("VarSmall"));
                nodeGroup1.AddChild(new GenericValue(_provider, (object)packet.VariableAxis, _index,
                               delegate(IXYChartPropertiesAxis pack, object value)
                               {
                                   pack.VariableAxis = (string)value;
                               }));
                nodeGroup.AddChild(nodeGroup1);

                AddChild(nodeGroup);

                // Extended Parameter
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareAX_ExtPar);

                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_OptRuler);
                // The option bits disable features, so this node shows the negated bit: set means
                // false. Accepting true clears only VIS_AXIS_DISABLE, and false sets it; other
                // bits in Options are kept.
                nodeGroup1.AddChild(new GenericBool(_provider, (object)!GetOption(EXYAxisOption.VIS_AXIS_DISABLE, packet.Options), _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        if ((bool)value)
                            pack.Options &= (int)(~EXYAxisOption.VIS_AXIS_DISABLE);
                        else
                            pack.Options |= (int)EXYAxisOption.VIS_AXIS_DISABLE;
                    }));
                nodeGroup.AddChild(nodeGroup1);

                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_OptExtraSpace);
                // Unlike its neighbours, this option is shown as stored: true means
                // EXTRA_SPACE_DISABLE is set, and accepting true sets the bit.
                nodeGroup1.AddChild(new GenericBool(_provider, (object)GetOption(EXYAxisOption.EXTRA_SPACE_DISABLE, packet.Options), _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        if ((bool)value)
                            pack.Options |= (int)EXYAxisOption.EXTRA_SPACE_DISABLE;
                        else
                            pack.Options &= (int)(~EXYAxisOption.EXTRA_SPACE_DISABLE);
                    }));
                nodeGroup.AddChild(nodeGroup1);

                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_OptAxesOverOrig);
                // Negated like the ruler option: the overlap is shown as allowed while
                // ORIG_AXES_OVERLAP_DISABLE is clear.
                nodeGroup1.AddChild(new GenericBool(_provider, (object)!GetOption(EXYAxisOption.ORIG_AXES_OVERLAP_DISABLE, packet.Options), _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        if ((bool)value)
                            pack.Options &= (int)(~EXYAxisOption.ORIG_AXES_OVERLAP_DISABLE);
                        else
                            pack.Options |= (int)EXYAxisOption.ORIG_AXES_OVERLAP_DISABLE;
                    }));
                nodeGroup.AddChild(nodeGroup1);

                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_OptDispNum);
                // Number display, and the min, max and middle numbers below, each show true while
                // the matching disable bit is clear and flip only that bit when written.
                nodeGroup1.AddChild(new GenericBool(_provider, (object)!GetOption(EXYAxisOption.NUM_DISABLE, packet.Options), _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        if ((bool)value)
                            pack.Options &= (int)(~EXYAxisOption.NUM_DISABLE);
                        else
                            pack.Options |= (int)EXYAxisOption.NUM_DISABLE;
                    }));
                nodeGroup.AddChild(nodeGroup1);
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_OptDispMin);
                nodeGroup1.AddChild(new GenericBool(_provider, (object)!GetOption(EXYAxisOption.MIN_NUM_DISABLE, packet.Options), _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        if ((bool)value)
                            pack.Options &= (int)(~EXYAxisOption.MIN_NUM_DISABLE);
                        else
                            pack.Options |= (int)EXYAxisOption.MIN_NUM_DISABLE;
                    }));
                nodeGroup.AddChild(nodeGroup1);
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_OptDispMax);
                nodeGroup1.AddChild(new GenericBool(_provider, (object)!GetOption(EXYAxisOption.MAX_NUM_DISABLE, packet.Options), _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        if ((bool)value)
                            pack.Options &= (int)(~EXYAxisOption.MAX_NUM_DISABLE);
                        else
                            pack.Options |= (int)EXYAxisOption.MAX_NUM_DISABLE;
                    }));
                nodeGroup.AddChild(nodeGroup1);
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_OptDispMiddle);
                nodeGroup1.AddChild(new GenericBool(_provider, (object)!GetOption(EXYAxisOption.MIDDLE_NUM_DISABLE, packet.Options), _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        if ((bool)value)
                            pack.Options &= (int)(~EXYAxisOption.MIDDLE_NUM_DISABLE);
                        else
                            pack.Options |= (int)EXYAxisOption.MIDDLE_NUM_DISABLE;
                    }));
                nodeGroup.AddChild(nodeGroup1);
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_OptOverW);
                // OVERNUMBER_ENABLE is a positive flag, so it is shown and written without
                // negation.
                nodeGroup1.AddChild(new GenericBool(_provider, (object)GetOption(EXYAxisOption.OVERNUMBER_ENABLE, packet.Options), _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        if ((bool)value)
                            pack.Options |= (int)(EXYAxisOption.OVERNUMBER_ENABLE);
                        else
                            pack.Options &= (int)(~EXYAxisOption.OVERNUMBER_ENABLE);
                    }));
                nodeGroup.AddChild(nodeGroup1);

                // XY-Chart3 packet
                IXYChartPropertiesAxis3 packetX3 = packet as IXYChartPropertiesAxis3;
                // Rotation and the TLNumRep text are only listed for axes that implement
                // IXYChartPropertiesAxis3. Their delegates cast the destination directly, so they
                // rely on the destination axis implementing the same interface.
                if (packetX3 != null)
                {
                    // Rotation Angle
                    nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_RotAngle);
                    nodeGroup1.AddChild(new GenericValue(_provider, (object)packetX3.RotAngle, _index,
                        delegate(IXYChartPropertiesAxis pack, object value)
                        {
                            ((IXYChartPropertiesAxis3)pack).RotAngle = (double)value;
                        }));
                    nodeGroup.AddChild(nodeGroup1);

                    // Rotation Align
                    nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_RotAlign);
                    nodeGroup1.AddChild(new GenericBool(_provider, (object)packetX3.RotAligned, _index,
                        delegate(IXYChartPropertiesAxis pack, object value)
                        {
                            ((IXYChartPropertiesAxis3)pack).RotAligned = (bool)value;
                        }));
                    nodeGroup.AddChild(nodeGroup1);

                    // TLNumRep
                    nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_TLRepNum);
                    nodeGroup1.AddChild(new GenericValue(_provider, (object)packetX3.TLNumRep, _index,
                        delegate(IXYChartPropertiesAxis pack, object value)
                        {
                            ((IXYChartPropertiesAxis3)pack).TLNumRep = (string)value;
                        }));
                    nodeGroup.AddChild(nodeGroup1);
                }

                // XY-Chart4 packet
                IXYChartPropertiesAxis4 packetX4 = packet as IXYChartPropertiesAxis4;
                // The format string appears only for IXYChartPropertiesAxis4 axes and uses the
                // same direct cast on the destination.
                if (packetX4 != null)
                {
                    // Format String
                    nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareAX_FormatStr);
                    nodeGroup1.AddChild(new GenericValue(_provider, (object)packetX4.FormatStr, _index,
                        delegate(IXYChartPropertiesAxis pack, object value)
                        {
                            ((IXYChartPropertiesAxis4)pack).FormatStr = (string)value;
                        }));
                    nodeGroup.AddChild(nodeGroup1);
                }

                AddChild(nodeGroup);

                // Text
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareAX_Label);
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareTextID);
                nodeGroup1.AddChild(new GenericValue(_provider, (object)packet.LabelID, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.LabelID = (string)value;
                    }));
                nodeGroup.AddChild(nodeGroup1);
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareLB_ColUsed);
                nodeGroup1.AddChild(new GenericBool(_provider, (object)packet.LabelUseColor, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.LabelUseColor = (bool)value;
                    }));
                nodeGroup.AddChild(nodeGroup1);
                nodeGroup1 = new TitledDiffNode(_provider, Resources.GenericText_Color);
                nodeGroup1.AddChild(new GenericColor(_provider, (object)packet.LabelColor, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.LabelColor = (INamedStyleColor)value;
                    }));
                nodeGroup.AddChild(nodeGroup1);
                // Axis label rotation uses the same mapping as level lines: only 90 and 270 keep
                // their value, and any other angle is shown and written back as 0.
                EAxLabelRotation tmpRotation = EAxLabelRotation.Rot_0;
                if (packet.LabelRotation == 90)
                {
                    tmpRotation = EAxLabelRotation.Rot_90;
                }
                else if (packet.LabelRotation == 270)
                {
                    tmpRotation = EAxLabelRotation.Rot_270;
                }
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareLB_Rotation);
                nodeGroup1.AddChild(new EnumEAxLabelRotation(_provider, (object)tmpRotation, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.LabelRotation = 0;
                        if ((EAxLabelRotation)value == EAxLabelRotation.Rot_90)
                        {
                            pack.LabelRotation = 90;
                        }
                        else if ((EAxLabelRotation)value == EAxLabelRotation.Rot_270)
                        {
                            pack.LabelRotation = 270;
                        }
                    }));
                nodeGroup.AddChild(nodeGroup1);
                nodeGroup1 = new TitledDiffNode(_provider, Resources.CompareLB_Font);
                nodeGroup1.AddChild(new GenericFont(_provider, (object)packet.LabelFont, _index,
                    delegate(IXYChartPropertiesAxis pack, object value)
                    {
                        pack.LabelFont = (IXYNamedFontDescription)value;
                    }));
                nodeGroup.AddChild(nodeGroup1);
                AddChild(nodeGroup);

                // Level Lines
                nodeGroup = new TitledDiffNode(_provider, Resources.CompareLevelLines);
                // Exactly ten level lines are listed per axis. GetLevelLineProperties is called
                // with 0 to 9, and the titles are numbered 1 to 10.
                for (int i = 0; i < 10; i++)
                {
                    nodeGroup1 = new TitledDiffNode(_provider, string.Format("{0} {1}", Resources.CompareLL_Line, i + 1));
                    AddLevelLineTree(_provider, nodeGroup1, packet.GetLevelLineProperties(i), _index, i);
                    nodeGroup.AddChild(nodeGroup1);
                }
                AddChild(nodeGroup);
            }

            /// <summary>
            /// Variable-based minimum for extended axes. It writes the string into the destination
            /// axis at index, then copies MinValueVarAttrib from the right-hand axis when one
            /// resolves. A destination axis without IXYChartPropertiesAxis2 gets nothing.
            /// </summary>
            internal static void AX_MinValue(IXYChartPropertiesPacket packetDest, Object value, int index, IDiffGenericNodePair LeftRightNodes)
            {
                IXYChartPropertiesAxis2 ax = AbstractDiffGenericNode.GetAxisProperties(packetDest, index) as IXYChartPropertiesAxis2;
                //This will get axis packet from current compared file
                IXYChartPropertiesAxis2 axSource = GetAxisPropertiesRightNode(LeftRightNodes, index) as IXYChartPropertiesAxis2;
                if (ax != null)
                {
                    ax.MinValueVar = (string)value;
                    if (axSource != null)
                    {
                        ax.MinValueVarAttrib = axSource.MinValueVarAttrib;
                    }
                }
            }

            /// <summary>
            /// Maximum counterpart of AX_MinValue; it writes MaxValueVar and copies
            /// MaxValueVarAttrib from the right-hand axis.
            /// </summary>
            internal static void AX_MaxValue(IXYChartPropertiesPacket packetDest, Object value, int index, IDiffGenericNodePair LeftRightNodes)
            {
                IXYChartPropertiesAxis2 ax = AbstractDiffGenericNode.GetAxisProperties(packetDest, index) as IXYChartPropertiesAxis2;
                //This will get axis packet from current compared file
                IXYChartPropertiesAxis2 axSource = GetAxisPropertiesRightNode(LeftRightNodes, index) as IXYChartPropertiesAxis2;
                if (ax != null)
                {
                    ax.MaxValueVar = (string)value;
                    if (axSource != null)
                    {
                        ax.MaxValueVarAttrib = axSource.MaxValueVarAttrib;
                    }
                }
            }

            /// <summary>
            /// Returns true when any bit of option is set in packetValue. Example: Options 0b0101
            /// tested with 0b0100 gives true, and tested with 0b0010 gives false.
            /// </summary>
            private bool GetOption(EXYAxisOption option, int packetValue)
            {
                bool bUse = false;
                if ((packetValue & (int)option) != 0)
                {
                    bUse = true;
                }
                return bUse;
            }

        }

        #endregion
        #endregion
        #endregion
    }
}
