/*
 * Connects the axis page of an XY chart configuration dialog to an axis property packet. The
 * TreeNode setter binds the packet and casts it to the optional IXYChartPropertiesAxis2/3/4
 * interfaces; Initialize builds the input assistant categories and calls UpdateData, which pushes
 * every value to the view through IAxisControlModelListener. The view then calls the
 * IAxisControlViewListener handlers. Each handler writes into the packet, usually shows the stored
 * value again, and may re-validate it, which sets error markers on the packet and error text in
 * the view. Up to ten level lines share the view's level-line controls, and the field
 * _levelLineSelected decides which one every level-line handler edits. TreeNode must be set before
 * Initialize or any handler, because nearly every method does nothing while the packet is null.
 */
using System;
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart;

using Res = PELTELOR.ElreVia.VisualElem.XYChart.Resources;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.Core.LanguageModel;
using VisuUtilities;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.IECTextEditor;
using AdditionalTimeTypes = VisuUtilities.Enums.AdditionalTimeTypes;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Axis
{
    /// <summary>
    /// Unqualified members not declared in this sealed class, such as GetColorFromStyle,
    /// CreateVarInputCategory, IsVariableOk, IntelliSenseItemsCallback, AllowPointers, _styleColors
    /// and the s_ type arrays, come from AbstractXYController or its ancestors. The view drives the
    /// class only through the IAxisControlViewListener methods.
    /// </summary>
    internal sealed class AxisUserController : AbstractXYController, IAxisControlViewListener
    {
        #region Fields
        /// <summary>
        /// The actual packet
        /// </summary>
        IXYChartPropertiesAxis _packet = null;

        /// <summary>
        /// The actual packet
        /// </summary>
        IXYChartPropertiesAxis2 _packet2 = null;

        /// <summary>
        /// Handles the backward signals from Main page
        /// </summary>
        readonly IAxisControlModelListener _modelListener = null;

        /// <summary>
        /// Handles the backward signals from Main page
        /// </summary>
        readonly IXYChartConfigDialogModelListener _modelListenerMainPage = null;



        /// <summary>
        /// The node corresponding to this controller
        /// </summary>
        AbstractTreeTableNode _treeNode = null;


        /// <summary>
        /// Input assistant categories for user defined variables.
        /// </summary>
        IInputAssistantCategory[] _inpAssCategoriesUserdef = null;

        /// <summary>
        /// Input assistant categories for numeric variables.
        /// </summary>
        IInputAssistantCategory[] _inpAssCategoriesNumeric = null;

        /// <summary>
        /// Input assistant categories for format string.
        /// </summary>
        IInputAssistantCategory[] _inpAssCategoriesFormatStr = null;

        /// <summary>
        /// Both pointer flags are filled through the out parameter of CreateVarInputCategory in
        /// Initialize. LauchInputAssistant copies them into AllowPointers before it opens the
        /// assistant, so they stay false until Initialize has run.
        /// </summary>
        bool _allowPointerForUserdefVariable = false;
        bool _allowPointerForNumericVariable = false;

        /// <summary>
        /// The number of the level line selected (0 to 9)
        /// </summary>
        int _levelLineSelected = 0;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AxisUserController(IAxisControlModelListener modelListener,
                                  IXYChartConfigDialogModelListener modelMainPage,
                                    int projectHandle, Guid gdApplication, Guid gdVisualization)
            : base(projectHandle, gdApplication, gdVisualization)
		{
            // Either listener may be null. Most handlers then do nothing, and main-page
            // notifications are skipped where a null check guards them.
            _modelListener = modelListener;
            _modelListenerMainPage = modelMainPage;
		}
		#endregion //Constructor

        #region Overrides
        /// <summary>
        /// Updates the data from the Packet to the control
        /// </summary>
        internal override void UpdateData() 
		{
            // Both the view listener and the bound packet are needed; without them nothing is
            // shown and the packet is left untouched.
            if (_modelListener != null && _packet != null)
            {
                _modelListener.ShowAxisPosition(_packet.AxisPosition);
                // The axis position is validated right after it is shown, so any position error
                // marker stored on the packet appears next to the position control.
                ValidateAxisPosition();
                // The "no extra space" option is visible only when the axis sits on the left;
                // AxisPositionChanged repeats this rule whenever the position changes.
                _modelListener.SetOptionVisible(_packet.AxisPosition == EXYAxisPosition.Axis_Left, EAxControlPosition.OptNoExtraSpace);
                string stNumText;
                // A packet without IXYChartPropertiesAxis2 has only numeric limits. They are
                // formatted with FloatFormat.Free and shown, but not validated, because no
                // variable text exists.
                if (_packet2 == null)
                {
                    stNumText = PELTELOR.ElreVia.Utilities.FloatFormat.Free(_packet.MinValue);
                    _modelListener.ShowVariableName(stNumText, EAxControlPosition.Min);
                    stNumText = PELTELOR.ElreVia.Utilities.FloatFormat.Free(_packet.MaxValue);
                    _modelListener.ShowVariableName(stNumText, EAxControlPosition.Max);
                }
                else
                {
                    // An empty limit text is seeded from the numeric MinValue and marked Literal.
                    // Showing the page therefore writes into the packet, and later validation sees
                    // a literal instead of reporting ValueNeed.
                    if (_packet2.MinValueVar == string.Empty)
                    {
                        _packet2.MinValueVar = PELTELOR.ElreVia.Utilities.FloatFormat.Free(_packet.MinValue);
                        _packet2.MinValueVarAttrib = EXYVariableAttrib.Literal;
                    }
                    // Min is validated before Max on purpose. CheckAxisDataType stores Min's type
                    // in AxisDataType, and Max is then checked against that stored type, unless
                    // autoscale is on.
                    ValidateVariable(_packet2.MinValueVar, EAxControlPosition.Min);
                    _modelListener.ShowVariableName(_packet2.MinValueVar, EAxControlPosition.Min);
                    if (_packet2.MaxValueVar == string.Empty)
                    {
                        _packet2.MaxValueVar = PELTELOR.ElreVia.Utilities.FloatFormat.Free(_packet.MaxValue);
                        _packet2.MaxValueVarAttrib = EXYVariableAttrib.Literal;
                    }
                    ValidateVariable(_packet2.MaxValueVar, EAxControlPosition.Max);
                    _modelListener.ShowVariableName(_packet2.MaxValueVar, EAxControlPosition.Max);
                }
                _modelListener.ShowAutoscale(_packet.Autoscale);
                // A missing axis color is replaced by black and stored in the packet, so
                // GetColorFromStyle and the view always receive a color object.
                if (_packet.AxisColor == null)
                {
                    _packet.AxisColor = new NamedStyleColor(Color.Black, Color.Black.Name);
                }
                // GetColorFromStyle turns the named style color into the int the view needs next
                // to the style object itself.
                int color = GetColorFromStyle(_packet.AxisColor);
                _modelListener.ShowSimpleColor(_packet.AxisColor, color, EAxControlPosition.AxisCol);
                // A missing background color defaults to light gray and, like the axis color, is
                // written back into the packet.
                if (_packet.BackgroundStyleColor == null)
                {
                    _packet.BackgroundStyleColor = new NamedStyleColor(Color.LightGray, Color.LightGray.Name);
                }
                color = GetColorFromStyle(_packet.BackgroundStyleColor);
                _modelListener.ShowBackgroundColor(_packet.BackgroundStyleColor, color);
                // The stored background type goes through Common.BgType_to_BgTypeDisplay, because
                // the view works with the display enumeration; BackgroundChanged converts the
                // other way.
                _modelListener.ShowBackgroundType(Common.BgType_to_BgTypeDisplay(_packet.BackgroundType));
                _modelListener.ShowBackgroundAlphaColor(_packet.BackgroundAlphaColor);
                GradientView gradient = null;
                // A missing gradient is replaced by an empty GradientViewEx, which is stored
                // before it is converted into the GradientView the view edits.
                if (_packet.BackgroundGradient == null)
                {
                    _packet.BackgroundGradient = new GradientViewEx();
                }
                gradient = GradientHelper.CreateGradientView(_packet.BackgroundGradient as GradientViewEx);
                // The gradient view gets the named colors from the inherited style color list, so
                // the gradient editor can offer them.
                gradient.NamedColors = GetNamedColors(_styleColors);
                _modelListener.ShowBackgroundGradient(gradient);
                _modelListener.ShowVariableName(_packet.VariableAxis, EAxControlPosition.AxisVariable);
                ValidateVariable(_packet.VariableAxis, EAxControlPosition.AxisVariable);
                // Each checkbox shows one bit of the packet's Options mask through GetOption;
                // OptionChanged uses the same option-to-control pairs when it writes.
                _modelListener.ShowOption(GetOption(EXYAxisOption.NUM_DISABLE), EAxControlPosition.OptDispNum);
                _modelListener.ShowOption(GetOption(EXYAxisOption.MIN_NUM_DISABLE), EAxControlPosition.OptDispMin);
                _modelListener.ShowOption(GetOption(EXYAxisOption.MAX_NUM_DISABLE), EAxControlPosition.OptDispMax);
                _modelListener.ShowOption(GetOption(EXYAxisOption.MIDDLE_NUM_DISABLE), EAxControlPosition.OptDispMid);
                _modelListener.ShowOption(GetOption(EXYAxisOption.OVERNUMBER_ENABLE), EAxControlPosition.OptOverW);
                _modelListener.ShowOption(GetOption(EXYAxisOption.VIS_AXIS_DISABLE), EAxControlPosition.OptDispRuler);
                _modelListener.ShowOption(GetOption(EXYAxisOption.EXTRA_SPACE_DISABLE), EAxControlPosition.OptNoExtraSpace);
                _modelListener.ShowOption(GetOption(EXYAxisOption.ORIG_AXES_OVERLAP_DISABLE), EAxControlPosition.OptNoAxesOverlapOnOrigin);

                // Rotation angle, rotation alignment and the text-list field exist only when the
                // packet also implements IXYChartPropertiesAxis3; otherwise their controls are not
                // filled.
                IXYChartPropertiesAxis3 packet3 = _packet as IXYChartPropertiesAxis3;
                if (packet3 != null)
                {
                    stNumText = PELTELOR.ElreVia.Utilities.FloatFormat.Free(packet3.RotAngle);
                    _modelListener.ShowNumRotAngle(stNumText);
                    _modelListener.ShowRotAligned(packet3.RotAligned);
                    _modelListener.ShowVariableName(packet3.TLNumRep, EAxControlPosition.TLNumRep);
                    // The text list is validated here so that an error in it shows as soon as the
                    // page opens.
                    ValidateVariable(packet3.TLNumRep, EAxControlPosition.TLNumRep);
                }
                // The format string and the two-line label flag need IXYChartPropertiesAxis4. The
                // format string is shown but, unlike other variable fields, not validated here.
                IXYChartPropertiesAxis4 packet4 = _packet as IXYChartPropertiesAxis4;
                if (packet4 != null)
                {
                    _modelListener.ShowVariableName(packet4.FormatStr, EAxControlPosition.FormatStr);
                    _modelListener.ShowTwoLineLabels(packet4.TwoLineLabels);
                }
                // Background image ID and its error marker are refreshed together;
                // ValidateVariable also enforces the 80 character limit for this field.
                _modelListener.ShowVariableName(_packet.BackgroundImageID, EAxControlPosition.ImageID);
                ValidateVariable(_packet.BackgroundImageID, EAxControlPosition.ImageID);
                // A missing transparent color for the background image defaults to white and is
                // stored in the packet.
                if (_packet.BackgroundImageTranspColor == null)
                {
                    _packet.BackgroundImageTranspColor = new NamedStyleColor(Color.White, Color.White.Name);
                }
                color = GetColorFromStyle(_packet.BackgroundImageTranspColor);
                _modelListener.ShowSimpleColor(_packet.BackgroundImageTranspColor, color, EAxControlPosition.ImageTrasparentCol);
                _modelListener.ShowBackgroundImageStyle(_packet.BackgroundImageStyle);
                _modelListener.ShowUseColor(_packet.BackgroundUseImageTranspColor, EAxControlPosition.ImageTrasparentCol);
                _modelListener.ShowVariableName(_packet.LabelID, EAxControlPosition.LabelID);
                ValidateVariable(_packet.LabelID, EAxControlPosition.LabelID);
                // A missing label color also defaults to white and is stored before it is shown.
                if (_packet.LabelColor == null)
                {
                    _packet.LabelColor = new NamedStyleColor(Color.White, Color.White.Name);
                }
                color = GetColorFromStyle(_packet.LabelColor);
                _modelListener.ShowSimpleColor(_packet.LabelColor, color, EAxControlPosition.LabelCol);
                _modelListener.ShowUseColor(_packet.LabelUseColor, EAxControlPosition.LabelCol);
                _modelListener.ShowLabelRotation(_packet.LabelRotation, EAxControlPosition.LabelRotation);
                // When LabelFont is missing or is not a NamedFontDescription, a new default
                // description is shown. Unlike the colors, it is not written back into the packet.
                NamedFontDescription packet = _packet.LabelFont as NamedFontDescription;
                if (packet == null)
                {
                    packet = new NamedFontDescription();                 
                }
                _modelListener.ShowSimpleFont(packet, EAxControlPosition.LabelFont);

                #region Level Lines part
                // Level-line selection: the scan looks for the first of the ten lines whose
                // properties report an error, so the page opens on a faulty line. Null entries are
                // skipped.
                _levelLineSelected = 0;
                IXYChartPropertiesLevelLine lvlProp;
                while (_levelLineSelected < 10)
                {
                    lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                    if (lvlProp != null)
                    {
                        if (lvlProp.IsErrorPresent() == true)
                            break;
                    }
                    _levelLineSelected++;
                }
                // If no line reports an error, the loop ends at 10, which is outside the 0 to 9
                // range, so the selection falls back to the first line.
                if (_levelLineSelected >= 10)
                    _levelLineSelected = 0;

                // The view counts level lines from 1, while the field and GetLevelLineProperties
                // count from 0.
                _modelListener.ShowLevelLineNumber(_levelLineSelected + 1);
                ShowLvLinePacket(_levelLineSelected);

                #endregion //Level Lines part
            }
            return ;
		}


		/// <summary>
		/// Retrieves data from the control and return it to the packet
		/// </summary>
		internal override void ValidateData() 
		{
            // ValidateData re-checks every variable field with validationOnly set, so error
            // markers on the packet are refreshed but no error text is pushed to the view.
            if (_packet != null)
            {
                // The selection is saved because the loop below uses _levelLineSelected itself as
                // its counter. SetErrorPosition reads that field for LvLLabelID, so each line's
                // marker lands on the line being checked.
                int numLvlLinePreserved = _levelLineSelected;
                ValidateVariable(_packet.VariableAxis, EAxControlPosition.AxisVariable, true);
                ValidateVariable(_packet.BackgroundImageID, EAxControlPosition.ImageID, true);
                ValidateVariable(_packet.LabelID, EAxControlPosition.LabelID, true);
                _levelLineSelected = 0;
                while (_levelLineSelected < 10)
                {
                    IXYChartPropertiesLevelLine lvlProp = 
                        _packet.GetLevelLineProperties(_levelLineSelected);
                    // A null level line entry is skipped, and its counter step still runs, so all
                    // ten indices are visited.
                    if (lvlProp != null)
                    {
                        ValidateVariable(lvlProp.LabelID, EAxControlPosition.LvLLabelID, true);
                    }
                        
                    _levelLineSelected++;
                }

                // Restoring the saved index keeps the level line shown in the view and the one
                // edited by the handlers the same after validation.
                _levelLineSelected = numLvlLinePreserved;

                // Limits are only checked on packets with IXYChartPropertiesAxis2. Empty texts are
                // skipped here, whereas ValidateVariable would report ValueNeed for them.
                if (_packet2 != null)
                {
                    if (_packet2.MinValueVar != string.Empty)
                    {
                        ValidateVariable(_packet2.MinValueVar, EAxControlPosition.Min, true);
                    }
                    if (_packet2.MaxValueVar != string.Empty)
                    {
                        ValidateVariable(_packet2.MaxValueVar, EAxControlPosition.Max, true);
                    }
                }       
            }
		}

        /// <summary>
        /// Forwards IntelliSense requests from the format string field to the inherited callback,
        /// using the string-typed categories. Initialize registers this method for
        /// EAxControlPosition.FormatStr.
        /// </summary>
        void IntelliSenseFormatStrVarCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            IntelliSenseItemsCallback(
                _inpAssCategoriesFormatStr,
                stAccessPath,
                out icons,
                out texts,
                out descriptions,
                out bIncludeKeywordsIfAppropriate);
        }

        /// <summary>
        /// Appends allowed type names to the caller's list and returns true only for Min, Max and
        /// AxisVariable. Other positions leave the list unchanged and return false.
        /// </summary>
        internal bool GetVariableTypes(EAxControlPosition position, ArrayList types)
        {
            bool bRetVal = false;

            switch (position)
            {
            case EAxControlPosition.Min:
            case EAxControlPosition.Max:
                // Both limits accept every numeric type class, added by its enum name.
                foreach (TypeClass clType in s_NumericTypeClasses)
                {
                    types.Add(clType.ToString());
                }
                bRetVal = true;
                break;

            case EAxControlPosition.AxisVariable:
                // A new initialization object is created on each call only to read the axis
                // structure name, which the axis variable accepts next to ARRAY.
                IXYChartElementInitialization init = APEnvironment.CreateXYChartElementInitialization();
                types.Add(TypeClass.ARRAY.ToString());
                types.Add(init.AxisStructName);
                bRetVal = true;
                break;
            }

            return bRetVal;
        }

        #endregion //Overrides
        
        /// <summary>
        /// The input assistant categories of the axis page's variable fields, each with its IntelliSense callback,
        /// as the background page creates its own; then the packet's values are shown.
        /// </summary>
        public void Initialize()
        {
            // Each category array holds one category built from a resource title, the allowed
            // types and the same accept handler. The pointer permission comes back through the out
            // parameter into the matching field.
            _inpAssCategoriesNumeric = new IInputAssistantCategory[] { CreateVarInputCategory(Res.NumericVars,
                s_AxisMinMaxDataAllowed, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForNumericVariable) };
            _inpAssCategoriesUserdef = new IInputAssistantCategory[] { CreateVarInputCategory(Res.UserdefVars,
                s_UserDefTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForUserdefVariable) };
            bool bAllowPointerForFormatStr;
            // The format string category allows only String and WString. Its pointer permission
            // goes into a local and is not kept.
            _inpAssCategoriesFormatStr = new IInputAssistantCategory[] { CreateVarInputCategory(Res.GenericText_Variable,
                new TypeClass[] { TypeClass.String, TypeClass.WString }, new AcceptVariableEventHandler(OnInputAssistantVariable), out bAllowPointerForFormatStr) };

            // Min and Max share one category array and one IntelliSense callback, so both offer
            // the same numeric variables.
            _modelListener.InitializeISVariableSelection(EAxControlPosition.Min, _inpAssCategoriesNumeric, new IntelliSenseItemsCallback(IntelliSenseNumVarCallback));
            _modelListener.InitializeISVariableSelection(EAxControlPosition.Max, _inpAssCategoriesNumeric, new IntelliSenseItemsCallback(IntelliSenseNumVarCallback));
            _modelListener.InitializeISVariableSelection(EAxControlPosition.AxisVariable, _inpAssCategoriesUserdef, new IntelliSenseItemsCallback(IntelliSenseUserdefVarCallback));
            _modelListener.InitializeISVariableSelection(EAxControlPosition.FormatStr, _inpAssCategoriesFormatStr, new IntelliSenseItemsCallback(IntelliSenseFormatStrVarCallback));

            // UpdateData runs last, so every IntelliSense selector is set up before values are
            // shown. The packet must already be bound through TreeNode or nothing is displayed.
            UpdateData();
        }

        #region IAxisControlViewListener Members
        /// <summary>
        /// Handler for input assistant button clicks
        /// </summary>
        /// <param name="variable">Specifies the string the input assistant should deliver</param>
        public void LauchInputAssistant(System.Windows.Forms.IWin32Window owner, EAxControlPosition variable)
        {
            // Only Min, Max, AxisVariable and FormatStr have an input assistant. Any other
            // position leaves the categories null and the method returns without opening a dialog.
            string stRes = null;
            IInputAssistantCategory[] inpAssCategories = null;
            switch (variable)
            {
                case EAxControlPosition.Min:
                case EAxControlPosition.Max:
                    // AllowPointers is set just before the assistant opens, because the inherited
                    // LauchInputAssistant overload uses one shared setting for all fields.
                    AllowPointers = _allowPointerForNumericVariable;
                    inpAssCategories = _inpAssCategoriesNumeric;
                    break;
                case EAxControlPosition.AxisVariable:
                    AllowPointers = _allowPointerForUserdefVariable;
                    inpAssCategories = _inpAssCategoriesUserdef;
                    break;
                case EAxControlPosition.FormatStr:
                    AllowPointers = _allowPointerForUserdefVariable;
                    inpAssCategories = _inpAssCategoriesFormatStr;
                    break;
                default:
                    break;
            }

            if (inpAssCategories != null)
            {
                // A null or empty result, for example when the dialog is cancelled, changes
                // nothing. A selected name goes through VariableChanged exactly as if it had been
                // typed.
                stRes = LauchInputAssistant(owner, inpAssCategories);
                if (!string.IsNullOrEmpty(stRes))
                {
                    VariableChanged(stRes, variable);
                }
            }
        }

        /// <summary>
        /// Handler for variable changes
        /// </summary>
        /// <param name="variableName">New name of the variable</param>
        /// <param name="variable">The control the variable refers to</param>
        public void VariableChanged(string variableName, EAxControlPosition variable)
        {
            // Two switches run in turn. The first handles fields present on every packet or on the
            // Axis3/Axis4 extensions; the second handles Min and Max, which are stored only when
            // IXYChartPropertiesAxis2 is present.
            if (_modelListener != null && _packet != null)
            {
                switch (variable)
                {
                    case EAxControlPosition.AxisVariable:
                        // Storing, showing and validating in this order means the view shows the
                        // value as stored, with the error state that belongs to it.
                        _packet.VariableAxis = variableName;
                        _modelListener.ShowVariableName(_packet.VariableAxis, variable);
                        ValidateVariable(_packet.VariableAxis, variable);
                        break;
                    case EAxControlPosition.ImageID:
                        _packet.BackgroundImageID = variableName;
                        _modelListener.ShowVariableName(variableName, variable);
                        ValidateVariable(variableName, variable);
                        break;
                    case EAxControlPosition.LabelID:
                        _packet.LabelID = variableName;
                        _modelListener.ShowVariableName(variableName, variable);
                        ValidateVariable(variableName, variable);
                        break;
                    case EAxControlPosition.LvLLabelID:
                        // Level-line fields always go to the line currently selected in
                        // _levelLineSelected. A missing line entry discards the change without
                        // feedback.
                        IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                        if (lvlProp != null)
                        {
                            lvlProp.LabelID = variableName;
                            _modelListener.ShowVariableName(variableName, variable);
                            ValidateVariable(variableName, variable);
                        }
                        break;
                    // Without IXYChartPropertiesAxis3 a text-list change is dropped silently.
                    case EAxControlPosition.TLNumRep:
                        IXYChartPropertiesAxis3 packet3 = _packet as IXYChartPropertiesAxis3;
                        if (packet3 != null)
                        {
                            packet3.TLNumRep = variableName;
                            _modelListener.ShowVariableName(variableName, variable);
                            ValidateVariable(variableName, variable);
                        }
                        break;
                    case EAxControlPosition.FormatStr:
                        FormatStrVariableChanged(variableName, variable);
                        break;
                    default:
                        break;
                }
                #region Old Axis packet controls
                // Min and Max edits are ignored when the packet lacks IXYChartPropertiesAxis2.
                // UpdateData then shows only read-only numeric limits.
                if (_packet2 != null)
                {
                    EXYVariableAttrib myType = default(EXYVariableAttrib);
                    switch (variable)
                    {
                        case EAxControlPosition.Min:
                            _packet2.MinValueVar = variableName;
                            _modelListener.ShowVariableName(_packet2.MinValueVar, variable);
                            // The attribute found during validation, such as Literal, is stored
                            // with the text. The other limit is then re-validated, because the
                            // type match between Min and Max depends on both values.
                            ValidateVariable(_packet2.MinValueVar, variable, out myType);
                            _packet2.MinValueVarAttrib = myType;
                            ValidateVariable(_packet2.MaxValueVar, EAxControlPosition.Max, out myType);
                            _packet2.MaxValueVarAttrib = myType;
                            break;
                        case EAxControlPosition.Max:
                            _packet2.MaxValueVar = variableName;
                            _modelListener.ShowVariableName(_packet2.MaxValueVar, variable);
                            // When Max changes, Max is checked against the stored axis data type
                            // first; the following Min validation then sets AxisDataType from Min
                            // again.
                            ValidateVariable(_packet2.MaxValueVar, variable, out myType);
                            _packet2.MaxValueVarAttrib = myType;
                            ValidateVariable(_packet2.MinValueVar, EAxControlPosition.Min, out myType);
                            _packet2.MinValueVarAttrib = myType;
                            break;
                    }
                } 
                #endregion //Old Axis packet controls
            }
        }

        /// <summary>
        /// Format string changes are stored only on packets that implement IXYChartPropertiesAxis4,
        /// then shown and validated like the other variable fields.
        /// </summary>
        private void FormatStrVariableChanged(string variableName, EAxControlPosition variable)
        {
            IXYChartPropertiesAxis4 packet4 = _packet as IXYChartPropertiesAxis4;
            if (packet4 != null)
            {
                packet4.FormatStr = variableName;
                _modelListener.ShowVariableName(variableName, variable);
                ValidateVariable(variableName, variable);
            }
        }

        /// <summary>
        /// Handler for color changes
        /// </summary>
        /// <param name="colorStyle">New NamedStyleColor</param>
        /// <param name="control">The control the NamedStyleColor refers to</param> 
        public void SimpleStyleColorChanged(INamedStyleColor colorStyle, EAxControlPosition control)
        {
            // The nullable position stays empty for an unknown control, or when the selected level
            // line is missing. In that case nothing is redrawn, but the node is still invalidated.
            EAxControlPosition? refreshPosition = new EAxControlPosition?();
            INamedStyleColor refreshStyleColor = null;
            bool isAxisColor = false;
            if (_modelListener != null && _packet != null)
            {
                switch (control)
                {
                    case EAxControlPosition.AxisCol:
                        // Only the axis color sets isAxisColor, so only this control notifies the
                        // main page after the view is refreshed.
                        _packet.AxisColor = colorStyle;
                        refreshPosition = control;
                        refreshStyleColor = _packet.AxisColor;
                        isAxisColor = true;
                        break;
                    case EAxControlPosition.ImageTrasparentCol:
                        _packet.BackgroundImageTranspColor = colorStyle;
                        refreshPosition = control;
                        refreshStyleColor = _packet.BackgroundImageTranspColor;
                        break;
                    case EAxControlPosition.LabelCol:
                        _packet.LabelColor = colorStyle;
                        refreshPosition = control;
                        refreshStyleColor = _packet.LabelColor;
                        break;
                    case EAxControlPosition.LvLLineColor:
                        IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                        if(lvlProp != null)
                        {
                            lvlProp.StyleColor = colorStyle;
                            refreshPosition = control;
                            refreshStyleColor = lvlProp.StyleColor;
                        }
                        break;
                }
                if (refreshPosition != null)
                {
                    // The redraw uses the value read back from the packet and its int form from
                    // GetColorFromStyle.
                    _modelListener.ShowSimpleColor(refreshStyleColor, GetColorFromStyle(refreshStyleColor), refreshPosition.Value);
                }
                if (_modelListenerMainPage != null & isAxisColor)
                {
                    _modelListenerMainPage.AxisColorChanged();
                }
                // Invalidating the tree node lets the tree display pick up the changed color;
                // InvalidateNode does nothing without a node.
                InvalidateNode();
            }
        }

        /// <summary>
        /// Handler for font changes
        /// </summary>
        /// <param name="fontStyle">New INamedFontDescription</param>
        /// <param name="control">The control the INamedFontDescription refers to</param> 
        public void SimpleStyleFontChanged(INamedFontDescription fontStyle, EAxControlPosition control)
        {
            // The incoming description is wrapped in a NamedFontDescription built from it before
            // it is stored. The view is refreshed with the incoming description itself.
            EAxControlPosition? refreshPosition = new EAxControlPosition?();
            if (_modelListener != null && _packet != null)
            {
                NamedFontDescription packet = new NamedFontDescription(fontStyle);
                switch (control)
                {
                    case EAxControlPosition.LabelFont:
                        _packet.LabelFont = packet;
                        refreshPosition = control;
                        break;
                    case EAxControlPosition.LvLLabelFont:
                        // Level line fonts apply to the selected line only; with no line entry
                        // there, no refresh takes place.
                        IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                        if (lvlProp != null)
                        {
                            lvlProp.LabelFont = packet;
                            refreshPosition = control;
                        }
                        break;
                }
                if (refreshPosition != null)
                {
                    _modelListener.ShowSimpleFont(fontStyle, refreshPosition.Value);
                }
            }
        }

        public void LineStyleChanged(EPenStyle lineStyle, EAxControlPosition control)
        {
            // The nullable holds the style read back from the packet, so ShowLineStyle runs only
            // after the level line entry has accepted the value.
            EPenStyle? refreshPosition = new EPenStyle?();
            if (_modelListener != null && _packet != null)
            {
                // Only the level-line style control is handled here; any other control leaves the
                // packet and the view unchanged.
                if (control == EAxControlPosition.LvLLineStyle)
                {
                    IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                    if (lvlProp != null)
                    {
                        lvlProp.LineStyle = lineStyle;
                        refreshPosition = lvlProp.LineStyle;
                    }
                }
                if (refreshPosition != null)
                {
                    _modelListener.ShowLineStyle(refreshPosition.Value, control);
                }
            }
        }

        /// <summary>
        /// Handler for Axis position changed
        /// </summary>
        /// <param name="axisPosition"></param>
        public void AxisPositionChanged(EXYAxisPosition axisPosition)
        {
            // The packet is updated and shown first, then the "no extra space" option's visibility
            // is updated, the node is repainted and the main page is informed.
            if (_modelListener != null && _packet != null)
            {
                _packet.AxisPosition = axisPosition;
                _modelListener.ShowAxisPosition(_packet.AxisPosition);
                _modelListener.SetOptionVisible(_packet.AxisPosition == EXYAxisPosition.Axis_Left, EAxControlPosition.OptNoExtraSpace);
                InvalidateNode();
                if (_modelListenerMainPage != null)
                {
                    _modelListenerMainPage.AxisPositionChanged();
                    // Position validation runs after the main page is told of the change, and only
                    // when a main page listener exists.
                    ValidateAxisPosition();
                }
            }
        }

        /// <summary>
        /// Handler for Autoscale changed
        /// </summary>
        /// <param name="status"></param>
        public void AutoscaleChanged(bool status)
        {
            if (_modelListener != null && _packet != null)
            {
                _packet.Autoscale = status;
                _modelListener.ShowAutoscale(_packet.Autoscale);
            }
        }

        /// <summary>
        /// Handler for Background changed
        /// </summary>
        /// <param name="backgroundType"></param>
        public void BackgroundChanged(EXYAxisBackgroundTypeDisplay backgroundType)
        {
            if (_modelListener != null && _packet != null)
            {
                // The display value is converted to the stored type and back, so the view shows
                // exactly what was stored.
                _packet.BackgroundType = Common.BgTypeDisplay_to_BgType(backgroundType);
                _modelListener.ShowBackgroundType(Common.BgType_to_BgTypeDisplay(_packet.BackgroundType));
            }
        }

        /// <summary>
        /// Handler for Background color changed
        /// </summary>
        /// <param name="backgroundStyle"></param>
        public void BackgroundStyleColorChanged(INamedStyleColor backgroundStyle)
        {
            if (_modelListener != null && _packet != null)
            {
                _packet.BackgroundStyleColor = backgroundStyle;
                // The new background color is echoed together with its int form, as UpdateData
                // shows it.
                _modelListener.ShowBackgroundColor(_packet.BackgroundStyleColor, GetColorFromStyle(_packet.BackgroundStyleColor));
            }
        }

        /// <summary>
        /// Handler for Background alpha color changed
        /// </summary>
        /// <param name="color"></param>
        public void BackgroundAlphaColorChanged(int color)
        {
            // The alpha value is stored without a view refresh, and it is not checked against
            // _modelListener.
            if (_packet != null)
            {
                _packet.BackgroundAlphaColor = color;
            }
        }

        /// <summary>
        /// Handler for Background Gradient changed
        /// </summary>
        /// <param name="gradient"></param>
        public void BackgroundGradientChanged(GradientView gradient)
        {
            // The view's GradientView is turned back into the GradientViewEx kept in the packet,
            // the reverse of the conversion in UpdateData.
            GradientViewEx gradientEx = GradientHelper.CreateGradientViewEx(gradient);
            _packet.BackgroundGradient = gradientEx;
        }

        /// <summary>
        /// Handler for Options changed
        /// </summary>
        /// <param name="status"></param>
        /// <param name="control"></param>
        public void OptionChanged(bool status, EAxControlPosition control)
        {
            if (_modelListener != null && _packet != null)
            {
                // An unmapped control leaves opt as 0. Setting or clearing 0 leaves Options
                // unchanged.
                EXYAxisOption opt = 0;
                switch(control)
                {
                    case EAxControlPosition.OptDispNum: opt = EXYAxisOption.NUM_DISABLE;
                        break;
                    case EAxControlPosition.OptDispMin: opt = EXYAxisOption.MIN_NUM_DISABLE; 
                        break;
                    case EAxControlPosition.OptDispMax: opt = EXYAxisOption.MAX_NUM_DISABLE;
                        break;
                    case EAxControlPosition.OptDispMid: opt = EXYAxisOption.MIDDLE_NUM_DISABLE;
                        break;
                    case EAxControlPosition.OptOverW: opt = EXYAxisOption.OVERNUMBER_ENABLE;
                        break;
                    case EAxControlPosition.OptDispRuler: opt = EXYAxisOption.VIS_AXIS_DISABLE;
                        break;
                    case EAxControlPosition.OptNoExtraSpace: opt = EXYAxisOption.EXTRA_SPACE_DISABLE;
                        break;
                    case EAxControlPosition.OptNoAxesOverlapOnOrigin: opt = EXYAxisOption.ORIG_AXES_OVERLAP_DISABLE;
                        break;
                }
                if (status)
                {
                    // Setting ORs the flag into the Options mask and clearing ANDs it with the
                    // complement, so every other option bit keeps its value.
                    _packet.Options |= (int)opt;
                }
                else
                {
                    _packet.Options &= ~(int)opt;
                }
                // GetOption reads the bit back from the packet, so the checkbox shows the stored
                // state. For an unmapped control, opt is 0 and the box shows unchecked.
                _modelListener.ShowOption(GetOption(opt), control);
                // Only the origin overlap option is forwarded to the main page, which reacts to it
                // through AxisOptNoAxesOverlapOnOrigin.
                if (control == EAxControlPosition.OptNoAxesOverlapOnOrigin)
                {
                    _modelListenerMainPage.AxisOptNoAxesOverlapOnOrigin(status);
                }
            }
        }

        /// <summary>
        /// Handler for Background image style changed
        /// </summary>
        /// <param name="imageStyle"></param>
        public void BgImageStyleChanged(EXYBackgroundImageStyle imageStyle)
        {
            if (_modelListener != null && _packet != null)
            {
                _packet.BackgroundImageStyle = imageStyle;
                _modelListener.ShowBackgroundImageStyle(_packet.BackgroundImageStyle);
            }
        }

        /// <summary>
        /// Handler for UseColor changes
        /// </summary>
        /// <param name="status">New status (checked/un-checked) of the UseColor option</param>
        /// <param name="control">The control the UseColor option refers to</param> 
        public void UseColor(bool status, EAxControlPosition control)
        {
            if (_modelListener != null && _packet != null)
            {
                // showStatus stays false for an unmapped control or a missing level line, so the
                // view then shows the option as unchecked.
                bool showStatus = false;
                switch (control)
                {
                    case EAxControlPosition.ImageTrasparentCol:
                        _packet.BackgroundUseImageTranspColor = status;
                        showStatus = _packet.BackgroundUseImageTranspColor;
                        break;
                    case EAxControlPosition.LabelCol:
                        _packet.LabelUseColor = status;
                        showStatus = _packet.LabelUseColor;
                        break;
                    case EAxControlPosition.LvLLineColor:
                        IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                        if (lvlProp != null)
                        {
                            lvlProp.LineUseColor = status;
                            showStatus = lvlProp.LineUseColor;
                        }
                        break;
                }
                _modelListener.ShowUseColor(showStatus, control);
            }
        }

        /// <summary>
        /// Handler for text box rotation changes
        /// </summary>
        /// <param name="value">New label text rotation</param>
        /// <param name="control">The control the special textbox refers to</param>
        public void LabelRotationChanged(int value, EAxControlPosition control)
        {
            if (_modelListener != null && _packet != null)
            {
                // refreshValue falls back to 0 for an unknown control or missing level line, and
                // that 0 is what the view then shows.
                int refreshValue = 0;
                switch (control)
                {
                    case EAxControlPosition.LabelRotation:
                        _packet.LabelRotation = value;
                        refreshValue = _packet.LabelRotation;
                        break;
                    case EAxControlPosition.LvLLabelRotation:
                        IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                        if (lvlProp != null)
                        {
                            lvlProp.LabelRotation = value;
                            refreshValue = lvlProp.LabelRotation;
                        }
                        break;
                }
                _modelListener.ShowLabelRotation(refreshValue, control);
            }
        }

        /// <summary>
        /// Handler for level line number changes
        /// </summary>
        /// <param name="value">New number of level line</param>
        public void LvLineChanged(int value)
        {
            if (_modelListener != null && _packet != null)
            {
                // Converts the view's 1-based number to the 0-based index and clamps it to 0..9.
                // Example: 0 gives -1 and is clamped to 0, shown as 1; 12 gives 11 and is clamped
                // to 9, shown as 10.
                _levelLineSelected = value - 1;
                if (_levelLineSelected < 0)
                    _levelLineSelected = 0;
                if (_levelLineSelected >= 10)
                    _levelLineSelected = 9;
                _modelListener.ShowLevelLineNumber(_levelLineSelected + 1);
                // Showing the clamped number and loading that line's values keeps the view and the
                // selection in step.
                ShowLvLinePacket(_levelLineSelected);
            }
            
        }

        /// <summary>
        /// Handler for level line value changes
        /// </summary>
        /// <param name="value">New value of level line</param>
        public void LvLineValueChanged(string value)
        {
            // Empty text means the line has no value: LineUseValue false and value 0. Unparsable
            // text still sets LineUseValue but stores 0. Example: "abc" gives LineUseValue true,
            // LineValue 0 and the InvalidFormat message.
            string errorMessage = string.Empty;
            double data = 0;
            bool useLineValue = false;
            if (value != string.Empty)
            {
                useLineValue = true;
                if (!ParseAxisVal(value, out data))
                {
                    data = 0;
                    errorMessage = Res.InvalidFormat;
                }
            }
            // Parsing happens before the listener check, so the error marker and message below are
            // updated even when nothing can be stored.
            if (_modelListener != null && _packet != null)
            {
                IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                if (lvlProp != null)
                {
                    lvlProp.LineUseValue = useLineValue;
                    lvlProp.LineValue = data;
                }
            }
            // Error position and error message
            SetErrorPosition(EAxControlPosition.LvLLineValue, errorMessage.Length != 0);
            // An empty message clears any earlier error shown at the value field.
            ShowError(EAxControlPosition.LvLLineValue, errorMessage);
        }

        /// <summary>
        /// Handler for level line width changes
        /// </summary>
        /// <param name="width">New width of level line</param>
        public void LvLineWidthChanged(byte width)
        {
            if (_modelListener != null && _packet != null)
            {
                IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                if (lvlProp != null)
                {
                    lvlProp.LineWidth = width;
                    // The width is echoed from the level line entry, so the view shows the value
                    // as stored.
                    _modelListener.ShowLevelLineWidth(lvlProp.LineWidth);
                }
            }
        }

        /// <summary>
        /// Handler for level line label position changes
        /// </summary>
        /// <param name="position">New position (left, right, extra left, extra right) of level line's label</param>
        public void LvLineLabelPosChanged(EXYLvLLabelPosition position)
        {
            if (_modelListener != null && _packet != null)
            {
                IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(_levelLineSelected);
                if (lvlProp != null)
                {
                    lvlProp.LabelPosition = position;
                    // The label position is read back from the entry before it is shown, as for
                    // the width.
                    _modelListener.ShowLevelLabelPos(lvlProp.LabelPosition);
                }
            }
        }

        /// <summary>
        /// Handler for numeric container rotation angle changes
        /// </summary>
        /// <param name="value">New container rotation angle of the selected axis</param>
        public void NumRotAngle(string value)
        {
            // Empty text stores angle 0 without an error. Unparsable text also stores 0, but with
            // InvalidFormat shown at the rotation control.
            string errorMessage = string.Empty;
            double data = 0;
            if (value != string.Empty)
            {
                if (!ParseAxisVal(value, out data))
                {
                    data = 0;
                    errorMessage = Res.InvalidFormat;
                }
            }
            if (_modelListener != null && _packet != null)
            {
                IXYChartPropertiesAxis3 packet3 = _packet as IXYChartPropertiesAxis3;
                if (packet3 != null)
                {
                    // The angle is stored only on packets implementing IXYChartPropertiesAxis3;
                    // otherwise only the error display below changes.
                    packet3.RotAngle = data;
                }
            }
            // Error position and error message
            SetErrorPosition(EAxControlPosition.RotAngle, errorMessage.Length != 0);
            ShowError(EAxControlPosition.RotAngle, errorMessage);
        }

        /// <summary>
        /// Handler for change container rotation angle changes
        /// </summary>
        /// <param name="value">Changed angle rotation value</param>
        public void RotAlignedChanged(bool value)
        {
            if (_modelListener != null && _packet != null)
            {
                IXYChartPropertiesAxis3 packet3 = _packet as IXYChartPropertiesAxis3;
                if (packet3 != null)
                {
                    // The alignment flag is stored without being echoed to the view.
                    packet3.RotAligned = value;
                }
            }

        }

        /// <summary>
        /// Handler for two line labels changes
        /// </summary>
        /// <param name="value">Changed TwoLineLabels value</param>
        public void TwoLineLabelsChanged(bool value)
        {
            if (_modelListener != null && _packet != null)
            {
                IXYChartPropertiesAxis4 packet4 = _packet as IXYChartPropertiesAxis4;
                if (packet4 != null)
                {
                    // The two-line flag is stored only on IXYChartPropertiesAxis4 packets, without
                    // a view refresh.
                    packet4.TwoLineLabels = value;
                }
            }
        }

        /// <summary>
        /// Handler for label format string variable changes
        /// </summary>
        /// <param name="value">The new name of the format string variable</param>
        public void FormatStrChanged(string value)
        {
            if (_modelListener != null && _packet != null)
            {
                IXYChartPropertiesAxis4 packet4 = _packet as IXYChartPropertiesAxis4;
                if (packet4 != null)
                {
                    // Unlike FormatStrVariableChanged, this stores the text without showing or
                    // validating it.
                    packet4.FormatStr = value;
                }
            }
        }
        #endregion //IAxisControlViewListener Members

        /// <summary>
		/// Sets the corresponding node
		/// </summary>
		public AbstractTreeTableNode TreeNode
        {
            // The node is cast directly to AxisNode, so any other node type throws
            // InvalidCastException. _packet2 stays null when the properties lack
            // IXYChartPropertiesAxis2.
            set
            {
                _treeNode = value;
                if (_treeNode != null)
                {
                    _packet = ((AxisNode)_treeNode).Properties;
                    _packet2 = _packet as IXYChartPropertiesAxis2;
                }
                else
                {
                    // Clearing the node also clears both packet references, which turns every
                    // handler into a no-op. The setter does not refresh the view; UpdateData or
                    // Initialize must be called for that.
                    _packet = _packet2 = null;
                }

            }
        }

        /// <summary>
        /// Supplies IntelliSense entries for the axis variable field from the user-defined type
        /// categories, via the inherited callback.
        /// </summary>
        public void IntelliSenseUserdefVarCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            IntelliSenseItemsCallback(
                _inpAssCategoriesUserdef,
                stAccessPath,
                out icons,
                out texts,
                out descriptions,
                out bIncludeKeywordsIfAppropriate);
        }

        /// <summary>
        /// Supplies IntelliSense entries for both limit fields from the numeric categories.
        /// </summary>
        public void IntelliSenseNumVarCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            IntelliSenseItemsCallback(
                _inpAssCategoriesNumeric,
                stAccessPath,
                out icons,
                out texts,
                out descriptions,
                out bIncludeKeywordsIfAppropriate);
        }


        #region Utilities

        /// <summary>
        /// Parse string to double.
        /// Manage error cases
        /// </summary>
        /// <param name="st">String to parse</param>
        /// <param name="d">Resulting double</param>
        /// <returns>true if string ok, false otherwise</returns>
        bool ParseAxisVal(string st, out double d)
        {
            // The result and the parsed number both come from the environment's ParseIECToDouble;
            // callers store 0 when it returns false.
            return APEnvironment.TraceConfigurationUtilities.ParseIECToDouble(st, out d);
        }

        /// <summary>
        /// Invalidate node managing possible null value.
        /// </summary>
        void InvalidateNode()
        {
            // Guards against an unbound controller, since handlers call this even after TreeNode
            // was cleared.
            if (_treeNode != null)
            {
                _treeNode.Invalidate();
            }
        }


        /// <summary>
        /// Sets the right position of the error marker.
        /// </summary>
        /// <param name="controlPosition">The control position to set the error marker next to it</param>
        /// <param name="isPresent">True if there is an error otherwise false</param>
        private void SetErrorPosition(EAxControlPosition controlPosition, bool isPresent)
        {
            // Error markers are kept on the packet objects, not in this controller. Level-line
            // positions go to the selected line's entry and all other positions go to the axis
            // packet.
            if (_packet != null)
            {
                if (controlPosition == EAxControlPosition.LvLLabelID ||
                    controlPosition == EAxControlPosition.LvLLineValue)
                {
                    IXYChartPropertiesLevelLine iLvlPacket = _packet.GetLevelLineProperties(_levelLineSelected);
                    if (iLvlPacket != null)
                    {
                        // Markers are set only when the entries are the concrete
                        // XYChartPropertiesLevelLine or XYChartPropertiesAxis classes; other
                        // implementations of the interfaces are not marked.
                        XYChartPropertiesLevelLine lvlPacket = iLvlPacket as XYChartPropertiesLevelLine;
                        if (lvlPacket != null)
                            lvlPacket.SetErrorPosition(controlPosition, isPresent);
                    }
                }
                else
                {
                    XYChartPropertiesAxis axisPacket = _packet as XYChartPropertiesAxis;
                    if (axisPacket != null)
                        axisPacket.SetErrorPosition(controlPosition, isPresent);
                }
            }
        }

        /// <summary>
        /// Method to validate if segement has right position for X-Axis
        /// </summary>
        void ValidateAxisPosition()
        {
            // Reads the position marker stored on the axis packet. When there is none, the empty
            // message clears the position error shown in the view.
            string errorMessage = string.Empty;
            XYChartPropertiesAxis axisPacket = _packet as XYChartPropertiesAxis;
            if (axisPacket != null)
                if (axisPacket.IsSpecificErrorPresent(EAxControlPosition.Position))
                    errorMessage = Res.XAxisError;
            ShowError(EAxControlPosition.Position, errorMessage);
        }

        /// <summary>
        /// Convenience overload for callers that do not need the variable attribute; the found
        /// attribute is discarded.
        /// </summary>
        bool ValidateVariable(string variableName, EAxControlPosition controlPosition, bool validationOnly = false)
        {
            EXYVariableAttrib myType;
            return ValidateVariable(variableName, controlPosition, out myType, validationOnly);
        }

        /// <summary>
        /// Accepts a type name matching an additional time type exactly, or an upper-cased
        /// TypeClass time or date name. Only upper-case input can match the second list; null or
        /// unknown names return false.
        /// </summary>
        static bool isDateOrTimeBasedType(string type)
        {
            foreach (AdditionalTimeTypes time in TypeArrays.s_AdditionalTimeTypes)
            {
                if (time.ToString() == type)
                    return true;
            }

            foreach (TypeClass time in TypeArrays.s_TimeDateTypes)
            {
                if (time.ToString().ToUpper() == type)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Type check between the limits. Autoscale bypasses it, Min always wins and sets
        /// AxisDataType, and Max must be numeric-compatible with it. Example: a Min literal goes in
        /// with "REAL", which parses to TypeClass.REAL and is stored as the axis data type.
        /// </summary>
        bool CheckAxisDataType(EAxControlPosition controlPosition, TypeClass type, string literalType)
        {
            XYChartPropertiesAxis axisPacket = _packet as XYChartPropertiesAxis;
            if (axisPacket.Autoscale == true)
                return true;

            // A non-empty literal type name replaces the type parameter through a case-insensitive
            // parse, so literal callers pass TypeClass.INT only as a placeholder.
            if (literalType != string.Empty)
            {
                if (!Enum.TryParse<TypeClass>(literalType, true, out type))
                    return false; // can not find a matching TypeClass!
            }

            // Min can contain all types -> then set DataType to the new type of min
            if (controlPosition == EAxControlPosition.Min)
            {
                axisPacket.AxisDataType = type;
                return true;
            }

            // For Max, a type that IsTypeNumericOrEq accepts against the stored axis data type
            // passes, with both names compared in upper case.
            if (LanguageModelUtils.IsTypeNumericOrEq(type.ToString().ToUpper(), axisPacket.AxisDataType.ToString().ToUpper()))
                return true;

            if (axisPacket.AxisDataType == TypeClass.INT) // In this case Max and min are TIME variable or literal
            {
                // Here Max sets the axis data type as well, overriding the INT that was stored
                // before.
                axisPacket.AxisDataType = type;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Check if the referenced variable is OK.
        /// Validation and Sets the error message with error marker position. 
        /// Then shows the error at the text.
        /// </summary>
        /// <param name="variableName">The referenced variable</param>
        /// <param name="controlPosition">The control position</param>
        /// <returns>True if variable is ok, otherwise false</returns>
        bool ValidateVariable(string variableName, EAxControlPosition controlPosition, out EXYVariableAttrib myType, bool validationOnly = false)
        {
            // Each handled case sets errorPosition to its own control. For any other position it
            // stays None with an empty message, so the marker and display calls below are made for
            // None and the method returns true.
            string errorMessage = string.Empty;
            IType type = null;
            EAxControlPosition errorPosition = EAxControlPosition.None;
            myType = default(EXYVariableAttrib);
            switch (controlPosition)
            {
                case EAxControlPosition.AxisVariable:
                    // An empty axis variable is accepted: the marker is cleared and no error is
                    // shown.
                    if (variableName.Length != 0)
                    {
                        // The variable must resolve without error and carry the Array attribute;
                        // its element type name is then compared with the axis structure name.
                        IsVariableOk(variableName, out type, out errorMessage, out myType);
                        if (errorMessage.Length == 0)
                        {
                            // Neccessary array type
                            if ((myType & EXYVariableAttrib.Array) == 0)
                            {
                                errorMessage = Res.VarTypeNotOk;
                            }
                            else
                            {
                                // Axis value check
                                string[] stTypeArr = type.ToString().Split('.');
                                // Split never returns an empty array, so this picks the last
                                // dot-separated part of the type name. Example: "A.B.C" gives "C",
                                // which must match AxisStructName ignoring case.
                                int i = (stTypeArr.Length != 0) ? stTypeArr.Length - 1 : 0;
                                IXYChartElementInitialization init = APEnvironment.CreateXYChartElementInitialization();
                                if (string.Compare(stTypeArr[i], init.AxisStructName, true) != 0)
                                {
                                    errorMessage = Res.VarTypeNotOk;
                                }
                            }
                        }
                    }
                    errorPosition = controlPosition;
                    break;
                case EAxControlPosition.ImageID:
                    IsImageIdOk(variableName, out errorMessage);
                    errorPosition = controlPosition;
                    // The 80 character limit is checked only after the ID itself was accepted, so
                    // an unknown ID shows its own message first.
                    if (errorMessage == string.Empty && variableName.Length > 80)
                    {
                        errorMessage = Res.StringTooLong;
                    }
                    break;
                case EAxControlPosition.LabelID:
                case EAxControlPosition.LvLLabelID:
                    IsTextListIdOk(variableName, out errorMessage);
                    errorPosition = controlPosition;
                    if (errorMessage == string.Empty && variableName.Length > 80)
                    {
                        errorMessage = Res.StringTooLong;
                    }
                    break;
                case EAxControlPosition.Min:
                case EAxControlPosition.Max:
                    // Min and Max must not be empty; an empty text gives ValueNeed.
                    if (variableName.Length != 0)
                    {
                        Int32 int1;
                        float float1;

                        // Literals are allowed
                        if (!Int32.TryParse(variableName, out int1) && !float.TryParse(variableName, out float1))
                        {
                            string type1;
                            // The literal expression type is computed before the variable lookup.
                            // It is used only when IsVariableOk reports an error, to admit date
                            // and time literals.
                            type1 = LanguageModelUtils.GetLiteralExpressionType(APEnvironment.LanguageModelMgr, variableName);
                            IsVariableOk(variableName, out type, out errorMessage, out myType);
                            if (errorMessage.Length == 0)
                            {
                                // A resolved variable must have a type listed in
                                // s_AxisMinMaxDataAllowed before the Min/Max type match is
                                // checked.
                                if (!IsTypeOk(type, s_AxisMinMaxDataAllowed))
                                {
                                    errorMessage = Res.VarTypeNotOk;
                                }
                                else if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 13, 0))
                                {
                                    if (!CheckAxisDataType(controlPosition, type.Class, string.Empty))
                                    {
                                        errorMessage = Res.TypeNoEqual;
                                    }
                                }
                                else
                                {
                                    errorMessage = Res.VariableIndexNotAllowed;
                                }
                            }
                            else if (isDateOrTimeBasedType(type1))
                            {
                                // A date or time literal passes INT as a placeholder with its
                                // literal type name, so CheckAxisDataType uses the literal's type.
                                // On success the lookup error message is cleared.
                                if (CheckAxisDataType(controlPosition, TypeClass.INT, type1))
                                {
                                    errorMessage = string.Empty;
                                }
                                else
                                {
                                    errorMessage = Res.TypeNoEqual;
                                }
                            }
                        }
                        else
                        {
                            // Text that parses as Int32 or float is a numeric literal and gets the
                            // Literal attribute. It is always compared as REAL, even for an
                            // integer like "10".
                            myType |= EXYVariableAttrib.Literal;
                            // A comma is rejected even where float.TryParse accepted the text.
                            if (variableName.Contains(","))
                            {
                                errorMessage = Res.InvalidLiteral;
                            }
                            else if (!CheckAxisDataType(controlPosition, TypeClass.INT, TypeClass.REAL.ToString().ToUpper()))
                                errorMessage = Res.TypeNoEqual;
                        }
                    }
                    else
                    {
                        errorMessage = Res.ValueNeed;
                    }
                    errorPosition = controlPosition;
                    break;
                case EAxControlPosition.TLNumRep:
                    IsTextListOk(variableName, out errorMessage);
                    errorPosition = controlPosition;
                    if (errorMessage == string.Empty && variableName.Length > 80)
                    {
                        errorMessage = Res.StringTooLong;
                    }
                    break;
            }
            // The marker is updated on every call, while the text is shown only when
            // validationOnly is false; ValidateData relies on this split.
            SetErrorPosition(errorPosition, errorMessage.Length != 0);
            if (!validationOnly)
            {
                ShowError(errorPosition, errorMessage);
            }
            // True means no error message was produced; callers in this class mostly ignore the
            // result and rely on the side effects.
            return errorMessage.Length == 0;
        }

        /// <summary>
        /// Shows the error at the Texbox with belonging error message
        /// </summary>
        /// <param name="controlPosition">The control position to show the error at</param>
        /// <param name="stErrorMsg">The error message</param>
        private void ShowError(EAxControlPosition controlPosition, string stErrorMsg)
        {
            // Every error display, including an empty one that clears an error, is also reported
            // to the main page.
            if (_modelListener != null)
                _modelListener.ShowError(controlPosition, stErrorMsg);
            if (_modelListenerMainPage != null)
                _modelListenerMainPage.ErrorHasBeenShown();
        }

        /// <summary>
        /// Gets one of the option checkboxes status
        /// </summary>
        /// <param name="option">The option to get the status from</param>
        bool GetOption(EXYAxisOption option)
        {
            // Returns false when no packet is bound; for option 0 the AND is always 0, so it
            // returns false as well.
            bool returnData = false;
            if (_packet != null)
            {
                if ((_packet.Options & (int)option) != 0)
                    returnData = true;
            }
            return returnData;
        }

        /// <summary>
        /// Loads one level line into the shared level-line controls; called by UpdateData and
        /// LvLineChanged after they change the selection.
        /// </summary>
        void ShowLvLinePacket(int lvLine)
        {
            if (_modelListener != null && _packet != null)
            {
                IXYChartPropertiesLevelLine lvlProp = _packet.GetLevelLineProperties(lvLine);
                if (lvlProp != null)
                {
                    string stNumText = string.Empty;
                    // Without LineUseValue the value box is left empty, which LvLineValueChanged
                    // reads back as "no value".
                    if (lvlProp.LineUseValue)
                    {
                        stNumText = PELTELOR.ElreVia.Utilities.FloatFormat.Free(lvlProp.LineValue);
                    }
                    _modelListener.ShowLevelLineValue(stNumText);
                    _modelListener.ShowLineStyle(lvlProp.LineStyle, EAxControlPosition.LvLLineStyle);
                    _modelListener.ShowLevelLineWidth(lvlProp.LineWidth);
                    // A missing line color defaults to black and is stored in the entry, matching
                    // the axis color default in UpdateData.
                    if (lvlProp.StyleColor == null)
                    {
                        lvlProp.StyleColor = new NamedStyleColor(Color.Black, Color.Black.Name);
                    }
                    int color = GetColorFromStyle(lvlProp.StyleColor);
                    _modelListener.ShowSimpleColor(lvlProp.StyleColor, color, EAxControlPosition.LvLLineColor);
                    _modelListener.ShowUseColor(lvlProp.LineUseColor, EAxControlPosition.LvLLineColor);
                    _modelListener.ShowVariableName(lvlProp.LabelID, EAxControlPosition.LvLLabelID);
                    // Validating the label ID here shows its error when the user switches to
                    // another line.
                    ValidateVariable(lvlProp.LabelID, EAxControlPosition.LvLLabelID);
                    _modelListener.ShowLevelLabelPos(lvlProp.LabelPosition);
                    _modelListener.ShowLabelRotation(lvlProp.LabelRotation, EAxControlPosition.LvLLabelRotation);
                    // A missing or foreign font type is shown as a new default description but not
                    // stored, as for the axis label font.
                    NamedFontDescription packetLvlLine = lvlProp.LabelFont as NamedFontDescription;
                    if (packetLvlLine == null)
                    {
                        packetLvlLine = new NamedFontDescription();                        
                    }
                    _modelListener.ShowSimpleFont(packetLvlLine, EAxControlPosition.LvLLabelFont);
                }
            }
        }

        #endregion //Utilities



    }
}
