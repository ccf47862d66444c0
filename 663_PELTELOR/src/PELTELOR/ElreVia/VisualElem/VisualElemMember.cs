using System;
using System.Collections;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;


using PELTELOR.ElreVia.Controls;

using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Stores one property value of a visual element under a numeric id; the path string is kept
    /// only for debugger output. Values are converted back to older formats in BeforeSerialize and
    /// migrated on read, so the same stored value can look different inside and outside this class.
    /// </summary>
    [TypeGuid("{C694E3A2-5C0B-4177-AB35-CB06BD5A6A02}")]
    [StorageVersion("3.3.0.0")]
    [System.Diagnostics.DebuggerDisplay("{DebugInfo}")]
    public class VisualElemMember : PELTELOR.ElreVia.Core.Objects.GenericObject2, IVisualElemMember
    {
        #region Members of VisualElem itself

        /*
         * COMMON VISUALELEMMEMBERS
         */
        public const string TEXT = "m_StaticTexts.pstText";
        public const string TOOLTIP = "m_StaticTexts.pstToolTip";

        public const string POSITION_X = "m_StaticPosition.iX";
        public const string POSITION_Y = "m_StaticPosition.iY";
        public const string WIDTH = "m_StaticPosition.iWidth";
        public const string HEIGHT = "m_StaticPosition.iHeight";
        public const string ANGLE = "m_StaticPosition.m_iAngle";

        public const string LINE_WIDTH = "m_StaticElementLook.iLineWidth";
        /// <summary>
        /// Path strings with a double dot are matched as written, so any change here must follow
        /// the stored member path exactly, not a tidied-up spelling.
        /// </summary>
        public const string TOGGLE_COLOR = "m_pColorVariables..ToggleColor";

        public const string NORMAL_COLOR = "m_pColorVariables..ColorVars.dwNormalColor";
        public const string ALARM_COLOR = "m_pColorVariables..ColorVars.dwAlarmColor";

        /* COLOR 3.5.1 and higher */
        public const string NORMAL_COLOR_EX = "m_pColorVariables..ColorVars.NormalColors.dwFillColor";
        public const string NORMAL_COLOR_FRAME_EX = "m_pColorVariables..ColorVars.NormalColors.dwFrameColor";
        public const string ALARM_COLOR_EX = "m_pColorVariables..ColorVars.AlarmColors.dwFillColor";
        public const string ALARM_COLOR_FRAME_EX = "m_pColorVariables..ColorVars.AlarmColors.dwFrameColor";

        public const string FILL_COLOR = "m_StaticColors.NormalColors.dwFillColor";
        public const string FRAME_COLOR = "m_StaticColors.NormalColors.dwFrameColor";
        public const string FILL_COLOR_ALARM = "m_StaticColors.AlarmColors.dwFillColor";
        public const string FRAME_COLOR_ALARM = "m_StaticColors.AlarmColors.dwFrameColor";

        public const string CENTER_X = "m_StaticCenter.iX";
        public const string CENTER_Y = "m_StaticCenter.iY";

        public const string FRAME_COLOR_SINGLE = "m_StaticColors.dwNormalColor";
        public const string FRAME_COLOR_ALARM_SINGLE = "m_StaticColors.dwAlarmColor";

        /*
         * Frame -specific visualelemmembers
         */
        public const string FRAME_TAB_SCROLL_BAR_SIZE = "m_pScrollPosition.ScrollbarSize";

        public const string FONT = "m_pStaticTextProperties..Font";
        public const string HORIZONTAL_ALIGNMENT = "m_pStaticTextProperties..HorizontalAlignment";
        public const string VERTICAL_ALIGNMENT = "m_pStaticTextProperties..VerticalAlignment";

        public const string ELEMENT_TYPE = "m_StaticType";

        public const string FRAME_REFERENCES = "m_References";

        public const string TAB_REFERENCES = "Tabs";

        /*
         * Polygon
         */
        public const string POLYGON_POINTS = "m_StaticPosition";
        public const string POLYGON_POINTS_2 = "m_StaticPositionPolygon";
        public const string LINE_DIRECTION = "m_StaticElementLook._bLineFromTopLeft";
        public const string POLYGON_ANGLE = "m_iAngle";

        /* Bitmap */
        public const string BITMAP_SHOW_FRAME = "m_bShowFrame";
        public const string ISOTROPIC_TYPE = "m_nIsotropicType";

        /* OLD Frame (BitmapFrame) */
        public const string FRAME_DRAW_FRAME = "m_bDrawFrame";
        public const string FRAME_SHOW_FRAME_TYPE = "m_nShowFrameType";

        public const string FRAME_TABCONTROL_SWIPE_PREVIEW = "m_bSwipingPreview";

        public const string USE_GRADIENT = "m_bUseGradient";
        public const string GRADIENT_DATA = "m_GradientData";

        /* Switch */
        public const string SWITCH_OR_LAMP_VARIABLE = "m_pVariable..pVariable";
        public const string SWITCH_OR_LAMP_BACKGROUND_IMAGE = "m_Background.m_stBitmapID";
        public const string PATH_INVISIBLE = "m_pStateVariables..State.bInvisible";
        public const string SWITCH_BEHAVIOUR = "m_ElemType";
        public const string SWITCH_DEACTIVATE_INPUTS = "m_pStateVariables..State.bInputDeactivated";

        public const string BITMAP_ISOTROPIC_TYPE = "m_BitmapInfo.m_nIsotropicType";

        public const string ROTARY_SWITCH_COLOR_CHANGE = "m_bColorChange";

        public const string ROTARY_SWITCH_DIRECTION = "m_ElemDirection";

        /* Combobox/numeric up down */
        public const string COMBOBOX_INTEGER_VARIABLE = "m_pVariable..pVarNumber";
        public const string COMBOBOX_INTEGER_IMAGEPOOL = "m_pDynamicImagePool..m_stImagePool";
        public const string COMBOBOX_INTEGER_MAX_VALUE = "m_iMaxValue";
        public const string COMBOBOX_INTEGER_SUBRANGE_ENDINDEX = "m_SubRange.iEndIndex";
        public const string COMBOBOX_INTEGER_SUBRANGE_STARTINDEX = "m_SubRange.iStartIndex";

        /* Combobox/numeric up down AND table*/
        public const string COMBOBOX_ARRAY_VARIABLE = "m_pVariable..pVarNumber";
        public const string COMBOBOX_ARRAY_DATA_ARRAY = "DataArray";
        public const string COMBOBOX_ARRAY_COLUMNS = "Columns.Column";
        public const string COMBOBOX_ARRAY_COLUMNS_COUNT = "Columns.iColumnCount";
        public const string COMBOBOX_ARRAY_COL_WIDTH = "Width";
        public const string COMBOBOX_ARRAY_SCROLLBAR_SIZE = "ScrollbarSize";
        public const string COMBOBOX_ARRAY_ROW_HEIGHT = "RowHeight";
        public const string COMBOBOX_ARRAY_MAX_ARRAY_INDEX = "m_pMaxArrayIndex..pVarNumber";
        public const string COMBOBOX_ARRAY_NUM_ROWS_VISIBLE = "m_iVisibleRows";


        /* Dynamic text */
        public const string DYNAMIC_TEXT_TEXTLIST = "m_pDynamicText..stTextList";


        public const string COMBOBOX_INTEGER_USE_SUBRANGE = "m_SubRange.bSubRange";

        public const string DYNAMIC_TEXT_TEXTINDEX = "m_pDynamicText..stTextIndex";





        /// <summary>
        /// Ends in a colon, unlike the other paths here, so it is used as written and must not be
        /// changed to match the others.
        /// </summary>
        internal const string ANTIALIASED_DRAWING = "AntialiasedDrawing:";

        /* Table */
        public const string TABLE_COLUMNS = "Columns";
        public const string ROW_HEIGHT = "RowHeight";
        public const string SCROLLBAR_SIZE = "ScrollbarSize";
        public const string SHOW_ROW_HEADER = "ShowRowHeader";
        public const string SHOW_COLUMN_HEADER = "ShowColumnHeader";
        public const string FIRST_ROW_INDEX = "FirstRowIndex";
        public const string FIRST_ROW_INDEX_EXPRESSION = "FirstRowIndexExpression";
        public const string ROW_COUNT_EXPRESSION = "RowCountExpression";
        public const string COL_COUNT_EXPRESSION = "ColCountExpression";
        public const string ARRAY_INDEX_EXPRESSION = "ArrayIndexExpression";
        public const string ROW_HEADER_CELLS = "RowHeaderCells";
        public const string ROW_HEADER_LABELS = "RowHeaderLabels";
        /// <summary>
        /// The "@@" prefix makes this key different from every stored member path listed in this
        /// class.
        /// </summary>
        public const string IVISUAL_ELEM_DELEGATE = "@@IVisualElemDelegate";
        public const string ARRAY_VAR_TYPE_MEMBER = "m_DataArrayType.dwVarType";
        public const string ARRAY_START_INDEX_MEMBER = "m_DataArrayType.iStartIndex";
        public const string ARRAY_END_INDEX_MEMBER = "m_DataArrayType.iEndIndex";
        public const string ARRAY_VAR_TYPE_AS_STRING_MEMBER = "m_DataArrayTypeAsString";
        public const string ARRAY_VAR_AS_STRING = "m_DataArrayVarName";

        private GenericVisualElem _owner;
        protected Int64 _Id;

        /// <summary>
        /// Value of the VisualElemMember
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Value")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private object _Value;

        private IVisualElem _parentElement;

        #region Method to administrate backward compatibility while executing when serializing into IdForSave
        /// <summary>
        /// This private Property contains the id as it is to be serialized into the storage
        /// When setting it, certain "old" Id's are converted to their "new" equivalents - see while comment below
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected Int64 IdForSave
        {
            get
            {
                return this._Id;
            }
            // Old ids are mapped on every set, whatever the archive version, so a project saved
            // before the change still loads under the new ids. Ids that are not listed are stored
            // unchanged.
            set
            {
                /*ALWAYS overwrite old-old id's with new ones when deserializing - this also means it is not enough
                 * to check for prior versions*/
                if (value == 3096537052)
                {
                    this._Id = 390574330;
                    return;
                }
                if (value == 3206511478)
                {
                    this._Id = 571893170;
                    return;
                }
                if (value == 3750217316)
                {
                    this._Id = VisualElemMember.IdIextId;
                    return;
                }
                if (value == 2953584269)
                {
                    this._Id = VisualElemMember.IdTooltipId;
                    return;
                }
                this._Id = value;
            }
        }
        #endregion

        public VisualElemMember()
        {
        }

        /// <summary>
        /// Sets _Id directly and does not go through IdForSave, so an old id passed here is kept as
        /// it is and is not mapped.
        /// </summary>
        public VisualElemMember(Int64 Id, string stPathForDebuggingOnly, object Value)
        {
            this._Id = Id;
            this._stPathForDebugOutputOnly = stPathForDebuggingOnly;
            this._Value = Value;
        }



        #region Members for debug output only
        protected string _stPathForDebugOutputOnly = String.Empty;

        /// <summary>
        /// This is the important part: while debugging, the VisualElemMember entries are displayed directly with
        /// their values - since the values mostly are arrays (Int32[]), the value shown is the type of the array,
        /// i.e. "System.Int32[]", which is not all that helpful
        /// this DebugInfo is displayed as of DebuggerDisplayAttribute
        /// </summary>
        private string DebugInfo
        {
            get
            {
                StringBuilder sbrDebugInfo = new StringBuilder();

                sbrDebugInfo.Append("Path: ");
                if (String.IsNullOrEmpty(this._stPathForDebugOutputOnly))
                    sbrDebugInfo.Append("(null)");
                else
                    sbrDebugInfo.Append(this._stPathForDebugOutputOnly);

                sbrDebugInfo.Append(", ID: ").Append(this._Id);

                sbrDebugInfo.Append(", Value: ");
                // Only the first entry of an ArrayList is shown, because the value is mostly an
                // array; an empty list would throw here while the debugger shows it.
                if (this._Value is ArrayList)
                {
                    sbrDebugInfo.Append("(ArrayList) ").Append(((ArrayList)this._Value)[0]);
                }
                else
                    sbrDebugInfo.Append(this._Value);

                return sbrDebugInfo.ToString();
            }
        }
        #endregion

        #region public Properties
        public IVisualElem ParentElement
        {
            get
            {
                return _parentElement;
            }
            set
            {
                _parentElement = value;
            }
        }
        /// <summary>
        /// this Id cannot be set from ElreVia - it should be set by language model iteration component only
        /// when copying a visualelem - no deep copy is needed here since Int64 are copied by value
        /// </summary>
        public Int64 Id
        {
            get { return this._Id; }
        }

        /// <summary>
        /// The owner is passed down to a TypeNode value too, so edits inside a nested colour list
        /// also reach the owner.
        /// </summary>
        internal void SetOwner(GenericVisualElem genericVisualElem)
        {
            this._owner = genericVisualElem;

            /* for ArrayList in ArrayList Color */
            TypeNode OuterTypeNode = this._Value as TypeNode;
            if (OuterTypeNode != null)
                OuterTypeNode.SetOwner(genericVisualElem);
        }
        #endregion

        #region Serialization stuff
        public override void BeforeSerialize()
        {
            this.BeforeSerialize(null); // parameter info not supported
        }
        /// <summary>
        /// The order matters: each step reads the _Value left by the one before it. For example,
        /// the font-size expression step runs last and sees whatever the earlier steps left in
        /// place.
        /// </summary>
        public override void BeforeSerialize(IArchiveVersionInfo info)
        {
            this.BeforeSerializeStructuredNode();
            this.BeforeSerialize3440(info);
            this.BeforeSerialize3540(info);
            this.BeforeSerialize35120(info);
            this.BeforeSerializeString(info);
            this.BeforeSerialize35930(info);
        }

        /// <summary>
        /// Applies only when the node has exactly two children, a dynamic array followed by a basic
        /// size node. If any SubElement node exists, the array children and template are cleared
        /// and the size value read earlier is written back so it is kept.
        /// </summary>
        private void BeforeSerializeStructuredNode()
        {
            if (this._Value is IStructuredTypeNode)
            {
                TypeNode OuterTypeNode = (TypeNode)this._Value;
                if (OuterTypeNode.ChildCount == 2)
                {
                    if (OuterTypeNode.GetChild(0) is DynamicArrayNode && OuterTypeNode.GetChild(1) is BasicTypeNode)
                    {
                        DynamicArrayNode ArrayNode = (DynamicArrayNode)OuterTypeNode.GetChild(0);
                        BasicTypeNode SizeNode = (BasicTypeNode)OuterTypeNode.GetChild(1);
                        object valueSizeNode = SizeNode.Value;
                        int maxChildCount = 0;
                        foreach (ITypeNode tn in ArrayNode)
                        {
                            maxChildCount = Math.Max(tn.ChildCount, maxChildCount);
                        }
                        ITypeNode[] SubElementTypeNodes = Utilities.FindTypeNodesByAttribute(ArrayNode, "SubElement");
                        if (SubElementTypeNodes != null && SubElementTypeNodes.Length > 0)
                        {
                            ArrayNode.RemoveAllChilds();
                            ArrayNode.ChildTemplate = null;
                            if (valueSizeNode != null)
                            {
                                SizeNode.Value = valueSizeNode;
                            }
                        }
                    }
                }
            }
        }

        private void BeforeSerialize3440(IArchiveVersionInfo info)
        {
            /* When saving an old version (< 3.4.4.0), convert back to old uint value that color had for deserializing in old projects! */
            if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 4, 4, 0)))
            {
                // An empty list is left alone. A colour becomes a one-item list holding its
                // original ARGB as uint, and a font is rebuilt as a font list.
                if (this._Value is ArrayList && ((ArrayList)this._Value).Count >= 1)
                {
                    // old archive version - convert back from ArrayList (RGBStyleColor) to uint
                    ArrayList alValue = (ArrayList)this._Value;
                    object item0 = alValue[0];
                    if (item0 is NamedStyleColor)
                    {
                        alValue.Clear();
                        alValue.Add((uint)((NamedStyleColor)item0).OriginalColor.ToArgb());
                    }
                    else if (item0 is IFontDescription)
                    {
                        this._Value = FontArrayListHelper.CreateArrayListFont((IFontDescription)item0);
                    }
                }
            }
        }

        private void BeforeSerialize3540(IArchiveVersionInfo info)
        {
            //objects containing variables migrated? write "old" format (just the variable) for backw comp
            /* AS OF 3.5.2: THIS ALSO WRITES "OLD" FORMAT FOR SAVING, 
             * AND SINCE THERE IS A VARIABLE IN IVariableWithConversion CONTAINING A VARIABLE AS OPPOSED TO AN EXPRESSION,
             * THIS VARIABLE IS GETTING MIGRATED TO EXPRESSION AGAIN WHEN OPENING A PREVIOUS (3.5.2 OR LOWER) VERSION! */
            if (this._Value is IVariableWithConversion)
            {
                if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 4, 0)))
                {
                    IVariableWithConversion ivwc = (IVariableWithConversion)this._Value;
                    this._Value = ivwc.Variable;
                }
            }
        }

        private void BeforeSerialize35120(IArchiveVersionInfo info)
        {
            //3.5.12: IConstantWithOptionalExpression is new
            if (this._Value is IConstantWithOptionalExpression)
            {
                if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 12, 0)))
                {
                    IConstantWithOptionalExpression ivwc = (IConstantWithOptionalExpression)this._Value;
                    this._Value = ivwc.Constant;
                }
            }
        }
        
        private void BeforeSerializeString(IArchiveVersionInfo info)
        {
            if (this._Value is string)
            {
                if ("<NOT toggle/tap variable>".Equals(this._Value))
                {
                    if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 9, 0)))
                    {
                        /* 3.5.9: <NOT toggle/tap variable> string is dropped on saving - we need an instance of this MvcConst 
                         * if we need to restore for instance an old <NOT toggle/tap variable>-Color Slider
                         * to which we cannot add a variable afterwards (because only the instance of the
                         * (single) editor item for this MvcConst can be added as a variable to something)
                         * we need an MvcConst with that string instead
                         * This means that an old <NOT toggle/tap variable> Color Slider will be restored to a
                         * NAMED Color Slider with variable <toggle/tap variable> when opening a previous version
                         * .NET serialization doesn't get that string AT ALL, and that's why we need the for now
                         * somewhat clumsy mechanism of migration in MigrateAfterRestoreV35..() (VisualElemPropertyAssistant) which we can recognize from here
                         * THOSE will convert the "migrated" <toggle/tap variable> expression to something alike a un-edited
                         * <NOT toggle/tap variable> such that it resembles again the behaviour of the old <NOT toggle/tap variable> assigned Color Sliders
                         * NOTE: this works only for the <toggle/tap variable> expression in the context of target-visualization Color Sliders
                         */
                        this._Value = "<toggle/tap variable>";
                    }
                }
                if ("<toggle/tap variable>".Equals(this._Value))
                {
                    if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 7, 0)))
                    {
                        this._Value = null;
                    }
                }
            }
        }
        private void BeforeSerialize35930(IArchiveVersionInfo info)
        {
            if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 9, 30)))
            {
                if (this._Value is IFontSizeObject)
                {
                    IFontSizeObject ifso = (IFontSizeObject)this._Value;
                    this._Value = ifso.Expression;
                }
            }
        }

        /// <summary>
        /// This is needed because the storing in the list happens during deserialization
        /// and since the __value of PropertyViewBrowserItemImages is deserialized first,
        /// when accessing the deserialized ElementMemberList the elements that were stored there are already
        /// available - i.e. no additional "last" call (1 before.. and 1 after desrialiation)
        /// necessary as in other deserializations
        /// </summary>
        public object Value
        {
            get
            {
                // Only this id holding a list is migrated, and the list is changed in place each
                // time it is read, so the first read already returns the migrated form.
                if (_Id == 3729828405 && this._Value is ArrayList)
                {
                    // only migrate if font had been deserialized - it is not known when.. and after.. are entered during deserialization,
                    // so the workaround here is the only possibility that works to convert and make it look to any outside observer as if it had been converted BEFORE DESERIALIZATION!!!
                    if (((ArrayList)_Value).Count == 5) // 3540+: font color has been changed to uint from Color, so uint has to be retrieved from argb to conform to cast in IVisualElem
                    {
                        if (CompilerVersions.GE_V35_6_60)
                        {
                            ArrayList al = _Value as ArrayList;
                            TypeSafeInteger tsint = new TypeSafeInteger(al[4]);
                            uint intColor = tsint.AsUInt;
                            if ((intColor & 0xff000000) == 0)
                            {
                                intColor |= 0xff000000;
                            }
                            al[4] = intColor;
                        }
                    }
                    else if (((ArrayList)_Value).Count == 1)
                    {
                        // For a single named font, a font colour with A == 0 is set again with
                        // alpha 255.
                        if (CompilerVersions.GE_V35_8)
                        {
                            ArrayList al = _Value as ArrayList;
                            Object item0 = al[0];
                            INamedStyleFont2 nsf = al[0] as INamedStyleFont2;
                            if (nsf != null)
                            {
                                object c = nsf.FontColor;
                                if (c is System.Drawing.Color)
                                {
                                    System.Drawing.Color cc = (System.Drawing.Color)c;
                                    if (cc.A == 0)
                                    {
                                        nsf.SetFontColor(System.Drawing.Color.FromArgb(255, cc));
                                    }
                                }
                            }
                        }
                    }
                    return _Value;
                }
                else
                {
                    return this._Value;
                }
            }
            set
            {
                // For this id a StructuredTypeNode is ignored, and the existing value and the
                // owner's description tree are left unchanged.
                if (_Id == 1223594359 && value is StructuredTypeNode)
                {
                    /* with 3.5.7.92 we fix a bug in bitmap where the "PLACEHOLDER" typenode "shall be replaced in code by something more specific (see implementation bitmap)
                     * but the fact is that this currently is NOT happening, we have a dummy structuredtypenode in BitmapPool
                     * so we just don't replace it which fixes bug 0008313 (3.5.7.92, 3.5.8.36) */
                }
                else
                {
                    _Value = value;

                    // nur wenn Owner bekannt ist
                    if (this._owner != null)
                    {
                        this._owner.InvalidateDescriptionTree();
                    }
                }
            }
        }
        #endregion
          
        #region Methods to prepare for de/serialization
        /// <summary>
        /// This method checks for no longer used guids, which will be cut off..
        /// </summary>
        public override void AfterDeserialize()
        {
            this.CheckAndRemoveOldTextGuids();
        }

        /// <summary>
        /// Check for projects saved prior to SP5(?) where the Guids for ToolTip are serialized - these guids were no longer in use but
        /// still saved - whithout being read ever. Now the Guids are no longer serialized,
        /// but we need to cut off old ones which would be read as if they were pure text
        /// </summary>
        private void CheckAndRemoveOldTextGuids()
        {
            // A tooltip or text value that equals the all-zero Guid string is cleared to empty, so
            // it is not shown as text.
            if (this._Id == VisualElemMember.IdTooltipId && this._Value is String)
            {
                string myValue = (String)this._Value;
                if (myValue == System.Guid.Empty.ToString())
                {
                    this._Value = string.Empty;
                }
            }
            if (this._Id == VisualElemMember.IdIextId && this._Value is String)
            {
                string myValue = (String)this._Value;
                if (myValue == System.Guid.Empty.ToString())
                {
                    this._Value = string.Empty;
                }
            }
        }
        #endregion

        #region NEW 3.5.7 NEW IDs for text and tooltip
        /// <summary>
        /// These are the targets of the old-id mapping in IdForSave, so changing them changes what
        /// old projects load as.
        /// </summary>
        public const Int64 IdTooltipId = 3438453433;
        public const Int64 IdIextId = 823443203;
        #endregion

        #region Frame Visualization
        public const string ANGLE_BEGIN = "m_AngleBegin";
        public const string ANGLE_END = "m_AngleEnd";
        public const string SHOW_ONLY_LINE = "m_ShowOnlyLine";

        #endregion

        #endregion
    }
}
