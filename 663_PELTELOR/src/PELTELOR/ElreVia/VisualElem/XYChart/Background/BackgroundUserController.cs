/*
 * Connects a background-settings view of an XY chart to the chart's properties packet. View events
 * arrive through the public *Changed methods. Each writes the value into the packet taken from the
 * TreeNode setter, echoes the stored value back through the model listener's Show* methods and,
 * for variable fields, runs validation. Initialize builds one input-assistant category per
 * variable slot, registers the matching IntelliSense callbacks and calls UpdateData. Validation
 * sets error flags on the packet and, unless it runs in validation-only mode, reports the message
 * to the view and notifies the main page. Most handlers do nothing until both a listener and a
 * packet are attached.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem.XYChart;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Background
{
    internal sealed class BackgroundUserController : AbstractXYController, IBackgroundControlViewListener
    {
        /// <summary>
        /// Packet being edited, set only through TreeNode; while it is null every handler returns
        /// without changing anything.
        /// </summary>
        private IXYChartPropertiesPacket _packet;
        /// <summary>
        /// The same packet seen through the second interface, or null when the packet does not
        /// implement it; only GridBackChanged depends on it.
        /// </summary>
        private IXYChartPropertiesPacket2 _packet2;
        private AbstractTreeTableNode _treeNode;
        private IBackgroundControlModelListener _modelListener;
        /// <summary>
        /// Main-page listener that receives ErrorHasBeenShown after an error is shown and after the
        /// update type changes.
        /// </summary>
        private IXYChartConfigDialogModelListener _modelListenerMainPage;
        /// <summary>
        /// Each category array holds exactly one entry and is built in Initialize. Before that call
        /// they are null, so LauchInputAssistant finds no categories and opens nothing.
        /// </summary>
        private IInputAssistantCategory[] _inpAssCategoriesNumeric;
        private IInputAssistantCategory[] _inpAssCategoriesNumericReduced;
        private IInputAssistantCategory[] _inpAssCategoriesBool;
        private IInputAssistantCategory[] _inpAssCategoriesUserdef;
        /// <summary>
        /// Filled through the out parameter of CreateVarInputCategory and copied into AllowPointers
        /// just before the assistant opens for the matching slot.
        /// </summary>
        private bool _allowPointerForNumericVariable = false;
        private bool _allowPointerForUserdefVariable = false;
        private bool _allowPointerForBoolVariable = false;

        /// <summary>
        /// Only stores the two listeners; categories and callbacks are created later by Initialize.
        /// </summary>
        public BackgroundUserController(IBackgroundControlModelListener modelListener, IXYChartConfigDialogModelListener modelMainPage,
            int projectHandle, Guid gdApplication, Guid gdVisualization) : base(projectHandle, gdApplication, gdVisualization)
        {
            _modelListener = modelListener;
            _modelListenerMainPage = modelMainPage;
        }     

        /// <summary>
        /// Re-checks all five variable fields with validationOnly set, so only the packet's error
        /// flags change and no message reaches the view. The Update and auto-update checks apply
        /// only when the packet's current UpdateType selects them.
        /// </summary>
        internal override void ValidateData()
        {
            if (_packet != null)
            {
                ValidateUpdateVariable(_packet.VariableUpdate, true);
                ValidateAutoUpdEnaVariable(_packet.AutoUpdEnaVariable, true);
                ValidateVariable(_packet.VariableElement, EBgControlPosition.Element, true);
                ValidateVariable(_packet.BackgroundImageID, EBgControlPosition.ImageID, true);
                ValidateVariable(_packet.MainCursorPosVariable, EBgControlPosition.CursorVariable, true);
            }
        }

        /// <summary>
        /// Appends the accepted type names for a slot to the caller's list without clearing it
        /// first, and returns true for the four slots handled. For Element it adds the Userdef
        /// class name followed by the element struct name. ImageID and any other position add
        /// nothing and return false.
        /// </summary>
        internal bool GetVariableTypes(EBgControlPosition position, System.Collections.ArrayList types)
        {
            bool bRet = false;

            switch(position)
            {
                case EBgControlPosition.Element:
                    IXYChartElementInitialization elemInit = APEnvironment.CreateXYChartElementInitialization();
                    types.Add(TypeClass.Userdef.ToString());
                    types.Add(elemInit.ElemStructName);
                    bRet = true;
                    break;
                case EBgControlPosition.Update:
                    foreach (TypeClass tc in s_NumericReducedTypeClasses)
                        types.Add(tc.ToString());
                    bRet = true;
                    break;
                case EBgControlPosition.AutoUpdEnaVar:
                    foreach (TypeClass tc in s_BoolTypeClasses)
                        types.Add(tc.ToString());
                    bRet = true;
                    break;
				case EBgControlPosition.CursorVariable:	
					foreach (TypeClass tc in s_NumericTypeClasses)
						types.Add(tc.ToString());
					bRet = true;
					break;
            }
            return bRet;
        }

        /// <summary>
        /// Categories must exist before the callbacks are registered, because each IntelliSense
        /// callback reads its category field when it runs. UpdateData comes last so the view is
        /// filled only after the selections are wired.
        /// </summary>
        public void Initialize()
        {
            _inpAssCategoriesNumeric = new IInputAssistantCategory[1];
            _inpAssCategoriesNumeric[0] = CreateVarInputCategory(Resources.NumericVars,
                s_NumericTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForNumericVariable);

            _inpAssCategoriesNumericReduced = new IInputAssistantCategory[1];
            _inpAssCategoriesNumericReduced[0] = CreateVarInputCategory(Resources.NumericVars,
                s_NumericReducedTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForNumericVariable);

            _inpAssCategoriesBool = new IInputAssistantCategory[1];
            _inpAssCategoriesBool[0] = CreateVarInputCategory(Resources.BoolVars,
                s_BoolTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForBoolVariable);

            _inpAssCategoriesUserdef = new IInputAssistantCategory[1];
            _inpAssCategoriesUserdef[0] = CreateVarInputCategory(Resources.UserdefVars,
                s_UserDefTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForUserdefVariable);


            // The Update slot uses the reduced numeric set and the cursor slot uses the full
            // numeric set, the same sets ValidateVariable checks against.
            _modelListener.InitializeISVariableSelection(EBgControlPosition.Update, _inpAssCategoriesNumericReduced,
                new IntelliSenseItemsCallback(IntelliSenseNumVarRedCallback));
            
            _modelListener.InitializeISVariableSelection(EBgControlPosition.AutoUpdEnaVar, _inpAssCategoriesBool,
                new IntelliSenseItemsCallback(IntelliSenseBoolVarCallback));
            
            _modelListener.InitializeISVariableSelection(EBgControlPosition.Element, _inpAssCategoriesUserdef,
                new IntelliSenseItemsCallback(IntelliSenseUserdefVarCallback));

			_modelListener.InitializeISVariableSelection(EBgControlPosition.CursorVariable, _inpAssCategoriesNumeric,
				new IntelliSenseItemsCallback(IntelliSenseNumVarCallback));

            UpdateData();
        }

        /// <summary>
        /// Picks the categories and pointer permission for the slot. ImageID and every other
        /// position have no categories, so nothing is launched for them. A non-empty result goes
        /// through VariableChanged, the same path as a typed entry, so it is stored, shown and
        /// validated with its message displayed.
        /// </summary>
        public void LauchInputAssistant(System.Windows.Forms.IWin32Window owner, EBgControlPosition variable)           
        {
            string assistantResult = null;
            IInputAssistantCategory[] categories = null;

            switch(variable) 
            {
                case EBgControlPosition.Update:
                    AllowPointers = _allowPointerForNumericVariable;
                    categories = _inpAssCategoriesNumericReduced;
                    break;
                case EBgControlPosition.AutoUpdEnaVar:
                    AllowPointers = _allowPointerForBoolVariable;
                    categories = _inpAssCategoriesBool;
                    break;
                case EBgControlPosition.Element:
                    AllowPointers = _allowPointerForUserdefVariable;
                    categories = _inpAssCategoriesUserdef;
                    break;
                case EBgControlPosition.CursorVariable:
                    AllowPointers = _allowPointerForNumericVariable;
                    categories = _inpAssCategoriesNumeric;
                    break;
            }

            if (categories != null)
            {
                assistantResult = base.LauchInputAssistant(owner, categories);
                if (!String.IsNullOrEmpty(assistantResult))
                {
                    VariableChanged(assistantResult, variable);
                }               
            }
        }

        /// <summary>
        /// Stores the name in the packet field for the slot, echoes the stored value and validates
        /// it with messages shown. For example, clearing Element to an empty string shows an empty
        /// name, skips the lookup in ValidateVariable and clears that slot's error flag. Other
        /// positions are ignored.
        /// </summary>
        public void VariableChanged(string variableName, EBgControlPosition variable)
        {
            if (_modelListener == null)
                return;
            if (_packet == null)
                return;

            switch(variable)
            {
                case EBgControlPosition.Update:
                    _packet.VariableUpdate = variableName;
                    _modelListener.ShowVariableName(_packet.VariableUpdate, variable);
                    ValidateUpdateVariable(_packet.VariableUpdate);
                break;
                case EBgControlPosition.AutoUpdEnaVar:
                    _packet.AutoUpdEnaVariable = variableName;
                    _modelListener.ShowVariableName(_packet.AutoUpdEnaVariable, variable);
                    ValidateAutoUpdEnaVariable(_packet.AutoUpdEnaVariable);
                    break;
                case EBgControlPosition.Element:
                    _packet.VariableElement = variableName;
                    _modelListener.ShowVariableName(_packet.VariableElement, variable);
                    ValidateVariable(_packet.VariableElement, variable);
                break;
                case EBgControlPosition.ImageID:
                    _packet.BackgroundImageID = variableName;
                    _modelListener.ShowVariableName(_packet.BackgroundImageID, variable);
                    ValidateVariable(_packet.BackgroundImageID, variable);
                break;
                case EBgControlPosition.CursorVariable:
                    _packet.MainCursorPosVariable = variableName;
                    _modelListener.ShowVariableName(_packet.MainCursorPosVariable, variable);
                    ValidateVariable(_packet.MainCursorPosVariable, variable);
             break;
			}
        }

        /// <summary>
        /// After storing the new type, both update-related error flags are cleared before silent
        /// re-validation. Only the slot that matches the new type can raise its flag again (Cyclic
        /// rechecks Update, AutoUpdate rechecks the auto-update variable). Switching from Cyclic to
        /// AutoUpdate therefore leaves any old Update error cleared.
        /// </summary>
        public void UpdateChanged(EXYUpdateType type)
        {           
            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            _packet.UpdateType = type;
            _modelListener.ShowUpdateType(_packet.UpdateType);

            SetErrorPosition(EBgControlPosition.Update, false);
            ValidateUpdateVariable(_packet.VariableUpdate, false);
            SetErrorPosition(EBgControlPosition.AutoUpdEnaVar, false);
            ValidateAutoUpdEnaVariable(_packet.AutoUpdEnaVariable, false);

            if(_modelListenerMainPage != null)
                _modelListenerMainPage.ErrorHasBeenShown();
        }

        /// <summary>
        /// Converts the display value to the stored background type. Choosing Gradient also resets
        /// both colours from the visualization style, with the given ARGB values as defaults when
        /// the style has no entry. The view is shown the stored type converted back, not the raw
        /// argument.
        /// </summary>
        public void BackgroundChanged(EXYBackgroundTypeDisplay backgroundType)
        {
            if (_modelListener == null)
                return;
            if (_packet == null)
                return;

            _packet.BackgroundType = Common.BgTypeDisplay_to_BgType(backgroundType);
            if (_packet.BackgroundType == EXYBackgroundType.Gradient)
            {
                _packet.BackgroundStyleColor = (INamedStyleColor)Common.GetDefColorFromStyleDefinition(_visualizationStyle, "Element-XYChart-Background-FirstColor", (uint)Color.White.ToArgb());
                _packet.BackgroundStyleSecondColor = (INamedStyleColor)Common.GetDefColorFromStyleDefinition(_visualizationStyle, "Element-XYChart-Background-SecondColor", 0xFFE6E6E6u);
            }

            _modelListener.ShowBackgroundType(Common.BgType_to_BgTypeDisplay(_packet.BackgroundType));
        }

        public void BackgroundStyleColorChanged(INamedStyleColor backgroundStyle)
        {
            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            _packet.BackgroundStyleColor = backgroundStyle;
            _modelListener.ShowBackgroundColor(_packet.BackgroundStyleColor, GetColorFromStyle(_packet.BackgroundStyleColor));
        }

        /// <summary>
        /// Unlike most handlers this needs no listener and echoes nothing back to the view.
        /// </summary>
        public void BackgroundAlphaColorChanged(int color)
        {
            if (_packet == null)
                return;
            _packet.BackgroundAlphaColor = color;
        }

        /// <summary>
        /// The gradient is converted to its extended form before storage; nothing is echoed.
        /// </summary>
        public void BackgroundGradientChanged(GradientView gradient)
        {
            if (_packet == null)
                return;

            GradientViewEx gradientEx = GradientHelper.CreateGradientViewEx(gradient);
            _packet.BackgroundGradient = gradientEx;
        }

        public void BgImageStyleChanged(EXYBackgroundImageStyle imageStyle)
        {
            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            _packet.BackgroundImageStyle = imageStyle;
            _modelListener.ShowBackgroundImageStyle(_packet.BackgroundImageStyle);
        }

        public void UseTransp(bool status)
        {
            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            _packet.BackgroundUseImageTranspColor = status;
            _modelListener.ShowUseTransp(_packet.BackgroundUseImageTranspColor);
        }

        public void MainCursorChanged(ECursorTypes cursorType)
        {
            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            _packet.MainCursorType = cursorType;
            _modelListener.ShowCursorType(_packet.MainCursorType);
        }

        /// <summary>
        /// Only the four line-style positions write to the packet. Any other control leaves
        /// pennaPresent null, so the view is not updated.
        /// </summary>
        public void LineStyleChanged(EPenStyle lineStyle, EBgControlPosition control)
        {
            EPenStyle? pennaPresent = null;
            if(_modelListener == null)
                 return;

            if (_packet == null)
                return;

            switch(control)
            {
                case EBgControlPosition.CursorMainLS:
                    _packet.MainCursorLine = lineStyle;
                    pennaPresent = _packet.MainCursorLine;
                    break; 
                case EBgControlPosition.CursorSecondaryLS:
                    _packet.SecondCursorLine = lineStyle;
                    pennaPresent = _packet.SecondCursorLine;
                    break;
                case EBgControlPosition.GridLS:
                    _packet.GridLine = lineStyle;
                    pennaPresent = _packet.GridLine;
                    break;
                case EBgControlPosition.ZeroLS:
                    _packet.ZeroLineStyle = lineStyle;
                    pennaPresent = _packet.ZeroLineStyle;
                    break;
            }

            if (pennaPresent != null)
            {
                _modelListener.ShowLineStyle(pennaPresent.Value, control);
            }            
        }

        public void GridChanged(EGridTypes gridType)
        {
            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            _packet.GridType = gridType;
            _modelListener.ShowGridType(_packet.GridType);
        }

        /// <summary>
        /// The only handler that writes through the second packet interface, so it does nothing
        /// when the packet lacks that interface.
        /// </summary>
        public void  GridBackChanged(bool status)
        {
            if (_modelListener == null)
                return;
            if (_packet2 == null)
                return;
            _packet2.GridBack = status;
            _modelListener.ShowGridBack(_packet2.GridBack);
        }

        public void ZeroChanged(EZeroLineTypes zeroType)
        {
            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            _packet.ZeroType = zeroType;
            _modelListener.ShowZeroType(_packet.ZeroType);
        }

        public void ZeroLineWidthChanged(byte zeroWidth)
        {
            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            _packet.ZeroLineWidth = zeroWidth;
            _modelListener.ShowZeroLineWidth(_packet.ZeroLineWidth);
        }

        /// <summary>
        /// Handles five colour positions. Each one stores the style and echoes both the style and
        /// its resolved colour from GetColorFromStyle. Other positions leave posInteressata null
        /// and change nothing.
        /// </summary>
        public void SimpleStyleColorChanged(INamedStyleColor colorStyle, EBgControlPosition control)
        {
            EBgControlPosition? posInteressata = null;
            INamedStyleColor styleColor = null;

            if (_modelListener == null)
                return;

            if (_packet == null)
                return;

            switch(control)
            {
                case EBgControlPosition.CursorMainCol:
                    _packet.MainCursorStyleColor = colorStyle;
                    posInteressata = control;
                    styleColor = _packet.MainCursorStyleColor;
                    break;
                case EBgControlPosition.CursorSecondaryCol:
                    _packet.SecondCursorStyleColor = colorStyle;
                    posInteressata = control;
                    styleColor = _packet.SecondCursorStyleColor;
                    break;
                case EBgControlPosition.ImageTrasparentCol:
                    _packet.BackgroundImageTranspColor = colorStyle;
                    posInteressata = control;
                    styleColor = _packet.BackgroundImageTranspColor;
                    break;
                case EBgControlPosition.GridCol:
                    _packet.GridStyleColor = colorStyle;
                    posInteressata = control;
                    styleColor = _packet.GridStyleColor;
                    break;
                 case EBgControlPosition.ZeroCol:
                    _packet.ZeroStyleColor = colorStyle;
                    posInteressata = control;
                    styleColor = _packet.ZeroStyleColor;
                    break;
            }

            if (posInteressata != null)
            {
                _modelListener.ShowSimpleColor(styleColor, GetColorFromStyle(styleColor), posInteressata.Value);
            }
        }

        /// <summary>
        /// Write-only. A non-null node must be a RootNodeXY, or the cast throws
        /// InvalidCastException. Null detaches both packet references, which turns the handlers
        /// into no-ops.
        /// </summary>
        public AbstractTreeTableNode TreeNode
        {
            set
            {
                _treeNode = value;
                if (_treeNode != null)
                {
                    _packet = ((RootNodeXY)_treeNode).Properties;
                    _packet2 = _packet as IXYChartPropertiesPacket2;
                }
                else
                {
                    _packet = _packet2 = null;
                }
            }
        }

      
        /// <summary>
        /// Each callback forwards to the base lookup with its own category array, so typed
        /// suggestions match what the input assistant offers for the same slot.
        /// </summary>
        public void IntelliSenseNumVarCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            IntelliSenseItemsCallback(_inpAssCategoriesNumeric, stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
        }
        public void IntelliSenseNumVarRedCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            IntelliSenseItemsCallback(_inpAssCategoriesNumericReduced, stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
        }
        public void IntelliSenseBoolVarCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            IntelliSenseItemsCallback(_inpAssCategoriesBool, stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
        }
        public void IntelliSenseUserdefVarCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            IntelliSenseItemsCallback(_inpAssCategoriesUserdef, stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
        }

        /// <summary>
        /// Validates only while the update type is Cyclic. Otherwise the Update error flag is left
        /// as it is.
        /// </summary>
        private void ValidateUpdateVariable(string variableName, bool validationOnly = false)
        {
            if (_packet != null && _packet.UpdateType == EXYUpdateType.Cyclic)
                ValidateVariable(variableName, EBgControlPosition.Update, validationOnly);
        }

        /// <summary>
        /// Validates only while the update type is AutoUpdate, mirroring ValidateUpdateVariable.
        /// </summary>
        private void ValidateAutoUpdEnaVariable(string variableName, bool validationOnly = false)
        {
            if (_packet != null && _packet.UpdateType == EXYUpdateType.AutoUpdate)
                ValidateVariable(variableName, EBgControlPosition.AutoUpdEnaVar, validationOnly);
        }

        /// <summary>
        /// The checks run in a fixed order: resolve the name, then its type class, then reject
        /// constants. Update is checked even when empty. The other variable slots skip empty names,
        /// so an empty entry clears their error. Positions outside the switch keep an empty message
        /// and the None edit position, so their flag is cleared.
        /// </summary>
        private void ValidateVariable(string variableName, EBgControlPosition variable, bool validationOnly = false)
        {
            string errMsg = String.Empty;
            IType type = null;
            EBgControlPosition editPosition = EBgControlPosition.None;
			EXYVariableAttrib varAttrib = 0;

            switch(variable)
            { 
                case EBgControlPosition.Update:
                    IsVariableOk(variableName, out type, out errMsg, out varAttrib);
					if (errMsg.Length == 0)
					{
						if (!IsTypeOk(type, s_NumericReducedTypeClasses))
							errMsg = Resources.VarTypeNotOk;
						else if ((varAttrib & EXYVariableAttrib.Konstant) != 0)
							errMsg = Resources.VarKonstNotAllowed;
					}
                    editPosition = variable;
                    break;
                case EBgControlPosition.AutoUpdEnaVar:
                    if (variableName.Length > 0)
					{
                        IsVariableOk(variableName, out type, out errMsg, out varAttrib);
						if (errMsg.Length == 0)
						{
							if (!IsTypeOk(type, s_BoolTypeClasses))
								errMsg = Resources.VarTypeNotOk;
							else if ((varAttrib & EXYVariableAttrib.Konstant) != 0)
								errMsg = Resources.VarKonstNotAllowed;
						}
					}
                    editPosition = variable;
                    break;
                case EBgControlPosition.Element:
                    if (variableName.Length > 0)
					{
						IsElementVariableOk(variableName, out type, out errMsg);
                    }
                    editPosition = variable;
                    break;
				case EBgControlPosition.CursorVariable:
					if (variableName.Length > 0)
					{
						IsVariableOk(variableName, out type, out errMsg, out varAttrib);
						if (errMsg.Length == 0)
						{
							if (!IsTypeOk(type, s_NumericTypeClasses))
								errMsg = Resources.VarTypeNotOk;
							else if ((varAttrib & EXYVariableAttrib.Konstant) != 0)
								errMsg = Resources.VarKonstNotAllowed;
						}
					}
					editPosition = variable;
					break;
                // An image ID first goes through IsImageIdOk and is then limited to 80 characters,
                // so an 81-character ID yields StringTooLong.
                case EBgControlPosition.ImageID:
                    IsImageIdOk(variableName, out errMsg);
                    editPosition = variable;
                    if (errMsg == String.Empty)
                    {
                        if (variableName.Length > 80)
                            errMsg = Resources.StringTooLong;
                    }
                    break;
            }

            // The flag follows whether a message exists, even in validation-only mode; only the
            // display step is skipped.
            SetErrorPosition(variable, errMsg.Length > 0);

            if (!validationOnly)
                ShowError(editPosition, errMsg);
        }

        /// <summary>
        /// The variable must carry the UserDefinied attribute, and the last dot-separated part of
        /// its type name must match the element struct name, ignoring case. For example, a type
        /// printed as "Lib.X" is compared using "X".
        /// </summary>
        private void IsElementVariableOk(string variablePath, out IType type, out string errorMsg)
        {
            errorMsg = String.Empty;
            type = null;
            EXYVariableAttrib varAttrib;
            IsVariableOk(variablePath, out type, out errorMsg, out varAttrib);
			if (errorMsg.Length == 0)
			{
				if ((varAttrib & EXYVariableAttrib.UserDefinied) == 0)
				{
					errorMsg = Resources.VarTypeNotOk;
				}
				else
				{
					string[] el = type.ToString().Split('.');
					// Split always returns at least one element, so last is Length - 1.
					int last = (el.Length > 0) ? (el.Length - 1) : 0;
					IXYChartElementInitialization elemInit = APEnvironment.CreateXYChartElementInitialization();
					if (String.Compare(el[last], elemInit.ElemStructName, true) != 0)
						errorMsg = Resources.VarTypeNotOk;
				}
			}
			// Runs after the other checks, so a missing type always ends as VarTypeNotOk,
			// replacing whatever message IsVariableOk gave.
			if (type == null) 
			{
				errorMsg = Resources.VarTypeNotOk;
			}
        }

        /// <summary>
        /// Flags are stored only when the packet is the concrete XYChartPropertiesPacket; other
        /// implementations are left untouched.
        /// </summary>
        private void SetErrorPosition(EBgControlPosition controlPosition, bool isPresent)
        {
            if (_packet == null)
                return;

            XYChartPropertiesPacket xypacket = _packet as XYChartPropertiesPacket;
            if (xypacket != null)
                xypacket.SetErrorPosition(controlPosition, isPresent);
        }

        /// <summary>
        /// An empty message is passed to the view as well, and the main page is notified in either
        /// case.
        /// </summary>
        private void ShowError(EBgControlPosition editPosition, string stErrorMsg)
        {
            if (_modelListener != null)
                _modelListener.ShowError(editPosition, stErrorMsg);

            if (_modelListenerMainPage != null)
                _modelListenerMainPage.ErrorHasBeenShown();
        }

    }
}
