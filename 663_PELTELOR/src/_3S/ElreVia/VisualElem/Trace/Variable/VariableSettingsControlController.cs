/*
 * Connects a variable settings view to one trace variable. Initialize(VariableNode) takes the
 * node's Variable as the working copy, then fills every editor of the view through the model
 * listener. After that, each handler writes one user edit into the working copy and sends the
 * resulting value, enabled state or error text back through the same listener. Features of newer
 * variable versions are reached by casting to ITraceMgrVariable2 through ITraceMgrVariable8; when
 * a cast fails, that setting is skipped. _eSignal is shared by several paths: it decides whether
 * the main variable is looked up as a parameter, how it is validated, and which IntelliSense
 * categories are offered. For XYChartObject consumers, some curve changes ask the user a yes/no
 * question, and each kind of question is asked at most once per controller.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
using PELTELOR.ElreVia.VisualElem.Trend;
using PELTELOR.ElreVia.VisualElem.XYChart;
using PELTELOR.ElreVia.VisualStyles;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    // controller for configuration of Trace variable settings
    internal sealed class VariableSettingsControlController : AbstractTraceConfigController, IVariableSettingsControlViewListener
    {
        #region IVariableSettingsControlViewListener Members

        #region Tab General

        /// <summary>
        /// Switching the signal kind clears the variable in both the view and the working copy.
        /// _eSignal is set before VariableChanged runs because VariableChanged and ValidateVariable
        /// both read it. The empty name is then validated against the new signal, so the view shows
        /// the error for an empty variable or parameter.
        /// </summary>
        public void SignalChanged(ESignal eSignal)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _eSignal = eSignal;
            _variableSettingsControlModelListener.ShowVariable(string.Empty);

            VariableChanged(string.Empty);
        }

        /// <summary>
        /// Stores the canonical form of the name but shows the display form. A parameter typed as a
        /// display path is first mapped to its canonical location, which is written to the working
        /// copy. The location is then turned back into a visible name for the editor. Plain
        /// variable names pass through unchanged. Validation always runs on the stored name, not on
        /// the text the user sees.
        /// </summary>
        public void VariableChanged(string stVariable)
        {
            RetrieveModifiableObjectOfOwningEditor();

            // An empty or null name skips both parameter lookups, so an empty string is stored and
            // shown.
            bool bIsParam = false;
            if (!string.IsNullOrEmpty(stVariable))
            {
                if (ESignal.Parameter == _eSignal)
                {
                    // Done only for the Parameter signal. If the lookup returns null or empty, the
                    // text is kept exactly as typed, and validation later reports an unknown
                    // parameter when ParameterExists is false.
                    string stCanonicalParam = APEnvironment.ParamHelper.FindParamLocByDisplayPath(_iProjectHandle, _gdApplication, stVariable);
                    if (!string.IsNullOrEmpty(stCanonicalParam))
                    {
                        stVariable = stCanonicalParam;
                    }
                }

                // Checked for every signal, so any name that is already a parameter location is
                // also shown through its visible name.
                bIsParam = APEnvironment.ParamHelper.IsParamLoc(stVariable);
            }

            // Written before the display conversion below, so the working copy never holds the
            // display path of a parameter.
            _traceMgrVariableWorkingCopy.VariableName = stVariable;

            if (bIsParam) // parameter
            {
                stVariable = APEnvironment.ParamHelper.VisibleName(stVariable, false);    // get display path
            }

            _variableSettingsControlModelListener.ShowVariable(stVariable);
            _variableNode.Invalidate();
            // Uses the stored (canonical) name together with the current _eSignal, which selects
            // the parameter check or the trace variable check.
            ValidateVariable(_traceMgrVariableWorkingCopy.VariableName, EditorPosition.Variable);
        }

        /// <summary>
        /// Does nothing at all, not even a view update, unless the working copy implements
        /// ITraceMgrVariable3. An empty name is accepted by ValidateVariable. A non-empty one must
        /// resolve to a BOOL or BIT expression.
        /// </summary>
        public void VisibilityVariableChanged(string stVariable)
        {
            ITraceMgrVariable3 traceMgrVariable3 = _traceMgrVariableWorkingCopy as ITraceMgrVariable3;
            if (traceMgrVariable3 != null)
            {
                RetrieveModifiableObjectOfOwningEditor();

                traceMgrVariable3.VisibilityVariableName = stVariable;
                _variableSettingsControlModelListener.ShowVisibilityVariable(stVariable);
                ValidateVariable(traceMgrVariable3.VisibilityVariableName, EditorPosition.VisibilityVariable);
            }
        }

        /// <summary>
        /// Follows the same pattern as VisibilityVariableChanged, but for ITraceMgrVariable8 and
        /// its record condition. An empty condition produces no error. A non-empty one must be a
        /// BOOL or BIT expression.
        /// </summary>
        public void RecordConditionChanged(string stVariable)
        {
            ITraceMgrVariable8 traceMgrVariable8 = _traceMgrVariableWorkingCopy as ITraceMgrVariable8;
            if (traceMgrVariable8 != null)
            {
                RetrieveModifiableObjectOfOwningEditor();

                traceMgrVariable8.RecordCondition = stVariable;
                _variableSettingsControlModelListener.ShowRecordCondition(stVariable);
                ValidateVariable(traceMgrVariable8.RecordCondition, EditorPosition.RecordCondition);
            }
        }

        /// <summary>
        /// Opens the input assistant for the editor chosen by eForWhichVariable and routes the
        /// selected text to the matching change handler. All three cases offer the same categories:
        /// variables and parameters. A null or empty result, such as a cancelled dialog, leaves
        /// every value unchanged.
        /// </summary>
        public void LauchInputAssistant(System.Windows.Forms.IWin32Window owner, EditorPosition eForWhichVariable)
        {
            string stSelectedVariable = null;
            switch (eForWhichVariable)
            {
                case EditorPosition.LauchInputAssistantVariable:
                    {
                        // Pointer acceptance is set only in this case, from the flag
                        // CreateVarInputCategory returned in the constructor. The other two cases
                        // leave AllowPointers as it is.
                        AllowPointers = _bAllowPointerForVariable;
                        stSelectedVariable = LauchInputAssistant(owner, _inputAssistantCategories);
                        if (!string.IsNullOrEmpty(stSelectedVariable))
                        {
                            // The signal is derived from the selected text and must be stored
                            // before VariableChanged. Otherwise a picked parameter would be looked
                            // up and validated as a plain variable.
                            _eSignal = DetermineSignal(stSelectedVariable);
                            _variableSettingsControlModelListener.ShowSignal(_eSignal);    // signal must be adjusted
                            VariableChanged(stSelectedVariable);
                        }
                        break;
                    }
                case EditorPosition.LauchInputAssistantVisibilityVariable:
                    {
                        stSelectedVariable = LauchInputAssistant(owner, _inputAssistantCategories);
                        if (!string.IsNullOrEmpty(stSelectedVariable))
                        {
                            VisibilityVariableChanged(stSelectedVariable);
                        }
                        break;
                    }
                case EditorPosition.LauchInputAssistantRecordCondition:
                    {
                        stSelectedVariable = LauchInputAssistant(owner, _inputAssistantCategories);
                        if (!string.IsNullOrEmpty(stSelectedVariable))
                        {
                            RecordConditionChanged(stSelectedVariable);
                        }
                        break;
                    }
                default:
                    {
                        // The assert stops only debug builds. In release builds an unknown
                        // position is ignored.
                        System.Diagnostics.Debug.Assert(false, "LauchInputAssistant: Unsupported EditorPosition value passed");
                        break;
                    }
            }
        }
        #endregion

        #region Tab Curve
        /// <summary>
        /// Stores the colour twice: as a named style colour when the working copy is an
        /// ITraceMgrVariable2, and always as the raw ARGB value of OriginalColor. Older variable
        /// versions therefore still receive a colour. color must not be null, because OriginalColor
        /// is read without a check.
        /// </summary>
        public void GraphColorChanged(INamedStyleColor color)
        {
            RetrieveModifiableObjectOfOwningEditor();
            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariableWorkingCopy as ITraceMgrVariable2;
            if (traceMgrVariable2 != null)
            {
                traceMgrVariable2.GraphStyleColor = color;
            }
            // The raw value comes from OriginalColor, not from the current visualization style. It
            // can differ from what GetColorFromStyle would return for the same named colour.
            _traceMgrVariableWorkingCopy.GraphColor = color.OriginalColor.ToArgb();
            _variableNode.Invalidate();
        }

        /// <summary>
        /// Only ITraceMgrVariable7 has a fill colour. The view receives the named colour plus an
        /// ARGB value resolved through the visualization style. GetColorFromStyle falls back to
        /// OriginalColor when the style has no entry of that name.
        /// </summary>
        public void FillColorChanged(INamedStyleColor color)
        {
            RetrieveModifiableObjectOfOwningEditor();
            ITraceMgrVariable7 traceMgrVariable7 = _traceMgrVariableWorkingCopy as ITraceMgrVariable7;
            if (traceMgrVariable7 != null)
            {
                traceMgrVariable7.CurveAreaFillStyleColor = color;
                int originalARGB = GetColorFromStyle(traceMgrVariable7.CurveAreaFillStyleColor);
                _variableSettingsControlModelListener.ShowFillColor(traceMgrVariable7.CurveAreaFillStyleColor, originalARGB);
            }
        }

        /// <summary>
        /// The stored graph type combines a line kind and a point kind. This handler keeps the
        /// current point kind and replaces only the line kind. For example, LineAndCross with Step
        /// chosen gives point Cross, then StepAndCross. None with point None gives None, which
        /// ConvertToGraphType turns into LineAndDot.
        /// </summary>
        public void LineTypeChanged(ELineType eLineType)
        {
            RetrieveModifiableObjectOfOwningEditor();
            EPointType ePointType = Utils.ConvertToPointType(_traceMgrVariableWorkingCopy.GraphType);
            EGraphType eGraphType = ConvertToGraphType(eLineType, ePointType);
            _traceMgrVariableWorkingCopy.GraphType = eGraphType;
            // Also refreshes the point editor and the enabled state of the line style and width
            // editors, because the combined type can change both halves.
            ShowGraphType(eGraphType);
        }

        /// <summary>
        /// Only ITraceMgrVariable5 stores a line width. For an XYChartObject consumer whose warning
        /// is still pending, a change from width 1 to a larger width asks the user. Yes keeps the
        /// old width in both the view and the working copy; No keeps the new one. For example: old
        /// 1, new 3, Yes gives 1; No gives 3. A change such as 2 to 3 never asks and leaves the
        /// warning pending.
        /// </summary>
        public void LineWidthChanged(byte byLineWidth)
        {
            ITraceMgrVariable5 traceMgrVariable5 = _traceMgrVariableWorkingCopy as ITraceMgrVariable5;
            if (traceMgrVariable5 != null)
            {
                if (ETraceMgrPacketConsumer.XYChartObject == _eConsumer)
                {
                    if (_bShowTrendLineWidthWarning)
                    {
                        byte oldVal = traceMgrVariable5.LineWidth;
                        if ((1 == oldVal) && (1 < byLineWidth))    // changed line width from 1 to > 1
                        {
                            if (PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.TrendChangeLineProperty_Message,
                                                                             PromptChoice.YesNo,
                                                                             PromptResult.Yes))
                            {
                                _variableSettingsControlModelListener.ShowLineWidth(oldVal);
                                byLineWidth = oldVal;
                            }
                            // Cleared only after the question was actually shown, whatever the
                            // answer. The width question is therefore asked at most once per
                            // controller.
                            _bShowTrendLineWidthWarning = false;
                        }
                    }
                }
                traceMgrVariable5.LineWidth = byLineWidth;
            }
        }

        /// <summary>
        /// Mirrors LineWidthChanged for the pen style. The trigger is a change away from Solid, and
        /// Yes restores Solid. The line style question has its own flag, so it is asked at most
        /// once, independently of the width question.
        /// </summary>
        public void LineStyleChanged(EPenStyle eLineStyle)
        {
            ITraceMgrVariable5 traceMgrVariable5 = _traceMgrVariableWorkingCopy as ITraceMgrVariable5;
            if (traceMgrVariable5 != null)
            {
                if (ETraceMgrPacketConsumer.XYChartObject == _eConsumer)
                {
                    if (_bShowTrendLineStyleWarning)
                    {
                        EPenStyle oldVal = traceMgrVariable5.LineStyle;
                        if ((EPenStyle.Solid == oldVal) && (EPenStyle.Solid != eLineStyle))    // changed line style from solid to another style
                        {
                            if (PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.TrendChangeLineProperty_Message,
                                                                             PromptChoice.YesNo,
                                                                             PromptResult.Yes))
                            {
                                _variableSettingsControlModelListener.ShowLineStyle(oldVal);
                                eLineStyle = oldVal;
                            }
                            _bShowTrendLineStyleWarning = false;
                        }
                    }
                }
                traceMgrVariable5.LineStyle = eLineStyle;
            }
        }

        /// <summary>
        /// Keeps the current line kind and replaces only the point kind, after converting the
        /// display enum to EPointType. For example, Step with Cross chosen gives StepAndCross. None
        /// with point None again becomes LineAndDot.
        /// </summary>
        public void PointTypeChanged(EPointTypeDisplay ePointTypeDisp)
        {
            RetrieveModifiableObjectOfOwningEditor();
            ELineType eLineType = Utils.ConvertToLineType(_traceMgrVariableWorkingCopy.GraphType);
            EPointType ePointType = Utils.PointTypeDisplay_to_PointType(ePointTypeDisp);
            EGraphType eGraphType = ConvertToGraphType(eLineType, ePointType);
            _traceMgrVariableWorkingCopy.GraphType = eGraphType;
            ShowGraphType(eGraphType);
        }

        /// <summary>
        /// The limit value and colour editors are enabled or disabled together with the checkbox.
        /// The stored MinWarningArea and colours are not cleared when the warning is switched off.
        /// </summary>
        public void ActivateMinWarningOptionChanged(bool bActiveWarning)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _traceMgrVariableWorkingCopy.ActivateMinWarning = bActiveWarning;
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinWarningArea, bActiveWarning);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinColor, bActiveWarning);
        }

        /// <summary>
        /// Parses the text as an IEC numeric literal. When parsing fails, the working copy keeps
        /// its previous lower limit and the view shows NumericValueExpected. When it succeeds, the
        /// value is stored and the empty error text clears any earlier message. Each call therefore
        /// ends with exactly one ShowError for this editor.
        /// </summary>
        public void LowerLimitChanged(string stValue)
        {
            RetrieveModifiableObjectOfOwningEditor();

            bool bError = false;
            string stError = string.Empty;
            float fMinWarningArea = APEnvironment.TraceConfigurationUtilities.ConvertFromIEC(stValue, out bError);
            if (bError)
            {
                stError = Strings.NumericValueExpected;
            }
            else
            {
                _traceMgrVariableWorkingCopy.MinWarningArea = fMinWarningArea;
            }

            _variableSettingsControlModelListener.ShowError(EditorPosition.MinWarningArea, stError);
        }

        /// <summary>
        /// Uses the same two-way storage as GraphColorChanged: a named colour for
        /// ITraceMgrVariable2, plus the raw ARGB of OriginalColor for every version.
        /// </summary>
        public void MinWarningColorChanged(INamedStyleColor color)
        {
            RetrieveModifiableObjectOfOwningEditor();
            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariableWorkingCopy as ITraceMgrVariable2;
            if (traceMgrVariable2 != null)
            {
                traceMgrVariable2.MinStyleColor = color;
            }
            _traceMgrVariableWorkingCopy.MinColor = color.OriginalColor.ToArgb();
        }

        /// <summary>
        /// The counterpart of ActivateMinWarningOptionChanged for the upper warning area and its
        /// colour editor.
        /// </summary>
        public void ActivateMaxWarningOptionChanged(bool bActiveWarning)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _traceMgrVariableWorkingCopy.ActivateMaxWarning = bActiveWarning;
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxWarningArea, bActiveWarning);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxColor, bActiveWarning);
        }

        /// <summary>
        /// The counterpart of LowerLimitChanged. A text that fails to parse leaves MaxWarningArea
        /// as it was and shows NumericValueExpected.
        /// </summary>
        public void UpperLimitChanged(string stValue)
        {
            RetrieveModifiableObjectOfOwningEditor();

            bool bError = false;
            string stError = string.Empty;
            float fMaxWarningArea = APEnvironment.TraceConfigurationUtilities.ConvertFromIEC(stValue, out bError);
            if (bError)
            {
                stError = Strings.NumericValueExpected;
            }
            else
            {
                _traceMgrVariableWorkingCopy.MaxWarningArea = fMaxWarningArea;
            }
            _variableSettingsControlModelListener.ShowError(EditorPosition.MaxWarningArea, stError);
        }

        /// <summary>
        /// Stores the maximum warning colour both as a named style colour (ITraceMgrVariable2 only)
        /// and as raw ARGB.
        /// </summary>
        public void MaxWarningColorChanged(INamedStyleColor color)
        {
            RetrieveModifiableObjectOfOwningEditor();
            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariableWorkingCopy as ITraceMgrVariable2;
            if (traceMgrVariable2 != null)
            {
                traceMgrVariable2.MaxStyleColor = color;
            }
            _traceMgrVariableWorkingCopy.MaxColor = color.OriginalColor.ToArgb();
        }
        #endregion

        /// <summary>
        /// Only ITraceMgrVariable4 has this flag. DescriptionChanged may overwrite it when the
        /// description becomes empty.
        /// </summary>
        public void DisplayVariableNameChanged(bool bDisplayVariableName)
        {
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;
            if (traceMgrVariable4 != null)
            {
                traceMgrVariable4.DisplayVariableName = bDisplayVariableName;
            }
        }

        /// <summary>
        /// With bApplyChanges false, only the DisplayVariableName checkbox state is updated and the
        /// stored description is left as it is. With bApplyChanges true, the text is stored through
        /// the global text list. Before that, an XYChartObject consumer whose warning is pending is
        /// asked once when the description is being added or removed. Yes restores the original
        /// text.
        /// </summary>
        public void DescriptionChanged(string stDescription, bool bApplyChanges)
        {
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;
            if (traceMgrVariable4 != null)
            {
                if (bApplyChanges && (ETraceMgrPacketConsumer.XYChartObject == _eConsumer) && _bShowTrendVariableDescriptionWarning)
                {
                    // Compares only whether a text is present, not its content. Changing "A" to
                    // "B" does not ask; changing "" to "A", or "A" to "", does.
                    bool bOldDescriptionWasText = !string.IsNullOrEmpty(traceMgrVariable4.DescriptionTextID);
                    bool bNewTextIsText = !string.IsNullOrEmpty(stDescription);
                    if (bOldDescriptionWasText != bNewTextIsText)
                    {
                        if (PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.TrendAddRemoveVariableDescription_Message,
                                                                         PromptChoice.YesNo,
                                                                         PromptResult.Yes))
                        {
                            bool bSuccess = false;
                            // The original is read again from the global text list using the
                            // description id still stored in the working copy. If the lookup
                            // fails, the error is shown, but whatever text the lookup returned is
                            // still restored.
                            _stDescriptionOriginal = _globalTextListAdapter.GetDefaultText(traceMgrVariable4.DescriptionTextID, out bSuccess);
                            if (!bSuccess)
                            {
                                _variableSettingsControlModelListener.ShowError(EditorPosition.Description, Strings.TraceTextInGlobalTextListNotFound_Error);
                            }
                            _variableSettingsControlModelListener.ShowDescription(_stDescriptionOriginal);
                            stDescription = _stDescriptionOriginal;
                        }
                        // Cleared only after the question was shown, so the description question
                        // is asked at most once per controller.
                        _bShowTrendVariableDescriptionWarning = false;
                    }
                }

                // The DisplayVariableName checkbox is usable only while a description exists.
                bool bEnable = !string.IsNullOrEmpty(stDescription);
                _variableSettingsControlModelListener.SetEnabled(EditorPosition.DisplayVariableName, bEnable);
                bool bEmpty = !bEnable;
                // bEmpty is true inside this branch. An empty description therefore forces
                // DisplayVariableName to true, in the working copy and in the disabled checkbox.
                if (bEmpty)
                {
                    traceMgrVariable4.DisplayVariableName = bEmpty;
                    _variableSettingsControlModelListener.ShowDisplayVariableName(bEmpty);
                }

                if (bApplyChanges)
                {
                    // An empty description clears both the text id and, for ITraceMgrVariable6,
                    // the plain text copy.
                    if (string.IsNullOrEmpty(stDescription))
                    {
                        traceMgrVariable4.DescriptionTextID = string.Empty;
                        ITraceMgrVariable6 traceMgrVariable6 = traceMgrVariable4 as ITraceMgrVariable6;
                        if (traceMgrVariable6 != null)
                        {
                            traceMgrVariable6.DescriptionText = string.Empty;
                        }
                    }
                    else
                    {
                        // AddDefaultText returns the id that is stored. ITraceMgrVariable6
                        // additionally keeps the text itself.
                        traceMgrVariable4.DescriptionTextID = _globalTextListAdapter.AddDefaultText(stDescription);
                        ITraceMgrVariable6 traceMgrVariable6 = traceMgrVariable4 as ITraceMgrVariable6;
                        if (traceMgrVariable6 != null)
                        {
                            traceMgrVariable6.DescriptionText = stDescription;
                        }
                    }

                    _variableSettingsControlModelListener.ShowError(EditorPosition.Description, string.Empty);
                }
            }
        }

        /// <summary>
        /// Stores the description string of the chosen axis, one of the entries ShowAdditionalYAxes
        /// listed. The call is ignored unless the working copy is an ITraceMgrVariable4.
        /// </summary>
        public void AttacedYAxisChanged(string stYAxisDescription)
        {
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;
            if (traceMgrVariable4 != null)
            {
                traceMgrVariable4.AttachedYAxis = stYAxisDescription;
            }
        }

        /// <summary>
        /// Needs both a listener and an ITraceMgrVariable7. For an XYChartObject consumer whose
        /// warning is pending, a change away from Normal asks once, and Yes keeps Normal. The
        /// stored type is then shown back, which puts the editor back to Normal after a Yes.
        /// </summary>
        public void CurveTypeChanged(ECurveType curveType)
        {
            ITraceMgrVariable7 traceMgrVariable7 = _traceMgrVariableWorkingCopy as ITraceMgrVariable7;
            if (null != _variableSettingsControlModelListener && null != traceMgrVariable7)
            {
                if (ETraceMgrPacketConsumer.XYChartObject == _eConsumer)
                {
                    if (_bShowTrendCurveTypeWarning)
                    {
                        ECurveType oldVal = traceMgrVariable7.CurveType;
                        if ((ECurveType.Normal == oldVal) && (ECurveType.Normal != curveType))
                        {
                            if (APEnvironment.MessageService.Prompt(Strings.TrendChangeLineProperty_Message,
                                                     PromptChoice.YesNo,
                                                     PromptResult.Yes)
                                == PromptResult.Yes)
                            {
                                curveType = oldVal;
                            }
                            _bShowTrendCurveTypeWarning = false;
                        }
                    }
                }

                traceMgrVariable7.CurveType = curveType;
                _variableSettingsControlModelListener.ShowCurveType(traceMgrVariable7.CurveType);
                // Impulse curves force the line part to Line and keep the point part. For example,
                // StepAndCross becomes LineAndCross, and None becomes LineAndDot through
                // ConvertToGraphType.
                if (ECurveType.Impulse == traceMgrVariable7.CurveType)
                {
                    EPointType ePointType = Utils.ConvertToPointType(traceMgrVariable7.GraphType);
                    EGraphType eGraphType = ConvertToGraphType(ELineType.Line, ePointType);
                    traceMgrVariable7.GraphType = eGraphType;
                    ShowGraphType(traceMgrVariable7.GraphType);
                }
            }
        }

        /// <summary>
        /// Stores the area filling type and echoes the stored value to the view. It does nothing
        /// without a listener or without ITraceMgrVariable7.
        /// </summary>
        public void FillingTypeChanged(EFillingType fillType)
        {
            ITraceMgrVariable7 traceMgrVariable7 = _traceMgrVariableWorkingCopy as ITraceMgrVariable7;
            if (null != _variableSettingsControlModelListener && null != traceMgrVariable7)
            {
                traceMgrVariable7.CurveAreaFillingType = fillType;
                _variableSettingsControlModelListener.ShowFillingType(traceMgrVariable7.CurveAreaFillingType);
            }
        }

        /// <summary>
        /// Stores whether the curve area uses the fill colour, and echoes it back under the same
        /// conditions as FillingTypeChanged.
        /// </summary>
        public void UseColorChanged(bool status)
        {
            ITraceMgrVariable7 traceMgrVariable7 = _traceMgrVariableWorkingCopy as ITraceMgrVariable7;
            if (null != _variableSettingsControlModelListener && null != traceMgrVariable7)
            {
                traceMgrVariable7.CurveAreaUseFillColor = status;
                _variableSettingsControlModelListener.ShowUseColor(traceMgrVariable7.CurveAreaUseFillColor);
            }
        }


        /// <summary>
        /// The alpha value is stored as given and shown back to the view. No range is checked here.
        /// </summary>
        public void CurveAreaFillAlphaColorChanged(int value)
        {
            ITraceMgrVariable7 traceMgrVariable7 = _traceMgrVariableWorkingCopy as ITraceMgrVariable7;
            if (null != traceMgrVariable7)
            {
                traceMgrVariable7.CurveAreaFillAlphaColor = value;
                _variableSettingsControlModelListener.ShowCurveAreaFillAlphaColor(traceMgrVariable7.CurveAreaFillAlphaColor);
            }
        }

        /// <summary>
        /// The view's gradient is converted into a GradientViewEx before it is stored. Initialize
        /// does the reverse conversion when it shows the stored gradient.
        /// </summary>
        public void CurveAreaFillGradientChanged(GradientView gradient)
        {
            ITraceMgrVariable7 traceMgrVariable7 = _traceMgrVariableWorkingCopy as ITraceMgrVariable7;
            if (null != traceMgrVariable7)
            {
                GradientViewEx gradientEx = GradientHelper.CreateGradientViewEx(gradient);
                traceMgrVariable7.CurveAreaFillGradient = gradientEx;
            }
        }

        #endregion

        /// <summary>
        /// Shows both halves of a combined graph type. The line style and line width editors are
        /// enabled only for ITraceMgrVariable5 working copies and for the Line or Step line kinds.
        /// </summary>
        private void ShowGraphType(EGraphType eGraphType)
        {
            ELineType eLineType = Utils.ConvertToLineType(eGraphType);
            _variableSettingsControlModelListener.ShowLineType(eLineType);
            EPointType ePointType = Utils.ConvertToPointType(eGraphType);
            _variableSettingsControlModelListener.ShowPointType(Utils.PointType_to_PointTypeDisplay(ePointType));
            bool bEnable = false;
            // For example, line kind Step enables both line editors, while None disables them.
            // Variables older than ITraceMgrVariable5 have the editors disabled for any line kind.
            if (_traceMgrVariableWorkingCopy is ITraceMgrVariable5)
            {
                bEnable = (ELineType.Line == eLineType) || (ELineType.Step == eLineType);
            }
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.LineStyle, bEnable);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.LineWidth, bEnable);
        }

        /// <summary>
        /// Combines a line kind (None, Line, Step) with a point kind (None, Dot, Cross, BigCircle,
        /// SmallCircle) into one of fifteen graph types. Unknown enum values fall through and leave
        /// None. Because of the final replacement, the method never returns None: None with no
        /// points, and any unmatched pair, yields LineAndDot.
        /// </summary>
        private static EGraphType ConvertToGraphType(ELineType eLineType, EPointType ePointType)
        {
            EGraphType eGraphType = EGraphType.None;
            switch (eLineType)
            {
                case ELineType.None:
                    {
                        switch (ePointType)
                        {
                            case EPointType.None:
                                {
                                    eGraphType = EGraphType.None;
                                    break;
                                }
                            case EPointType.Dot:
                                {
                                    eGraphType = EGraphType.Dot;
                                    break;
                                }
                            case EPointType.Cross:
                                {
                                    eGraphType = EGraphType.Cross;
                                    break;
                                }
                            case EPointType.BigCircle:
                                {
                                    eGraphType = EGraphType.BigCircle;
                                    break;
                                }
                            case EPointType.SmallCircle:
                                {
                                    eGraphType = EGraphType.SmallCircle;
                                    break;
                                }
                            default:
                                break;
                        }

                        break;
                    }
                case ELineType.Line:
                    {
                        switch (ePointType)
                        {
                            case EPointType.None:
                                {
                                    eGraphType = EGraphType.Line;
                                    break;
                                }
                            case EPointType.Dot:
                                {
                                    eGraphType = EGraphType.LineAndDot;
                                    break;
                                }
                            case EPointType.Cross:
                                {
                                    eGraphType = EGraphType.LineAndCross;
                                    break;
                                }
                            case EPointType.BigCircle:
                                {
                                    eGraphType = EGraphType.LineAndBigCircle;
                                    break;
                                }
                            case EPointType.SmallCircle:
                                {
                                    eGraphType = EGraphType.LineAndSmallCircle;
                                    break;
                                }
                            default:
                                break;
                        }

                        break;
                    }
                case ELineType.Step:
                    {
                        switch (ePointType)
                        {
                            case EPointType.None:
                                {
                                    eGraphType = EGraphType.Step;
                                    break;
                                }
                            case EPointType.Dot:
                                {
                                    eGraphType = EGraphType.StepAndDot;
                                    break;
                                }
                            case EPointType.Cross:
                                {
                                    eGraphType = EGraphType.StepAndCross;
                                    break;
                                }
                            case EPointType.BigCircle:
                                {
                                    eGraphType = EGraphType.StepAndBigCircle;
                                    break;
                                }
                            case EPointType.SmallCircle:
                                {
                                    eGraphType = EGraphType.StepAndSmallCircle;
                                    break;
                                }
                            default:
                                break;
                        }

                        break;
                    }
                default:
                    break;
            }

            if (EGraphType.None == eGraphType)    // convert GraphType which does not exist in new version
            {
                eGraphType = EGraphType.LineAndDot;
            }

            return eGraphType;
        }

        /// <summary>
        /// Resolves a named colour against the current visualization style by its canonical name.
        /// Color.Empty means the style has no such entry, and the ARGB stored in the named colour
        /// itself is returned instead. styleColor must not be null; Initialize sets a default fill
        /// colour before calling this.
        /// </summary>
        private int GetColorFromStyle(INamedStyleColor styleColor)
        {
            System.Drawing.Color color = Utils.GetColorFromStyle(_visualizationStyle, styleColor.CanonicalName);
            if (System.Drawing.Color.Empty != color)
            {
                return color.ToArgb();
            }
            return styleColor.OriginalColor.ToArgb();
        }

        /// <summary>
        /// Delegates to Utils with the style colour list loaded in the constructor.
        /// </summary>
        internal INamedStyleColor DeriveNamedStyleColor(INamedStyleColor color, int iColor)
        {
            return Utils.DeriveNamedStyleColor(_styleColors, color, iColor);
        }

        /// <summary>
        /// Must run before any handler, because it sets both _variableNode and the working copy
        /// that every handler edits. For non-XYChart consumers, Initialize(IAppearanceSettings) has
        /// to be called first, since the axis provider built at the end reads _appearanceSettings.
        /// Calling it again rebinds the controller to another node and replaces the axis provider.
        /// </summary>
        internal void Initialize(VariableNode variableNode)
        {
            _variableNode = variableNode;
            _traceMgrVariableWorkingCopy = variableNode.Variable;

            // The visibility variable editor is shown only for the ObjTrace consumer.
            _variableSettingsControlModelListener.SetVisible(EditorPosition.VisibilityVariable,
                (ETraceMgrPacketConsumer.ObjTrace == _eConsumer));
            _variableSettingsControlModelListener.InitializeVariableSelection(_inputAssistantCategories, IntelliSenseItemsCallback);
            // The signal is derived from the stored name before VariableChanged. The lookup and
            // validation then treat a stored parameter location as a parameter.
            _eSignal = DetermineSignal(_traceMgrVariableWorkingCopy.VariableName);
            _variableSettingsControlModelListener.ShowSignal(_eSignal);    // signal must be adjusted
            _variableSettingsControlModelListener.ShowVariable(_traceMgrVariableWorkingCopy.VariableName);
            // Runs the normal change path on the stored name. It re-stores the canonical form,
            // replaces the text shown just above with the display path, invalidates the node set
            // at the top, and shows the validation result.
            VariableChanged(_traceMgrVariableWorkingCopy.VariableName);
            if (_traceMgrVariableWorkingCopy is ITraceMgrVariable8)
            {
                _variableSettingsControlModelListener.ShowRecordCondition(((ITraceMgrVariable8)_traceMgrVariableWorkingCopy).RecordCondition);
                // Re-stores the existing condition so that its BOOL/BIT validation result appears
                // as soon as the dialog opens.
                RecordConditionChanged(((ITraceMgrVariable8)_traceMgrVariableWorkingCopy).RecordCondition);
            }

            INamedStyleColor graphStyleColor = null;
            INamedStyleColor minStyleColor = null;
            INamedStyleColor maxStyleColor = null;
            // Raw ARGB colours exist on every version. The named style colours are read only from
            // ITraceMgrVariable2 and stay null otherwise, and that null is passed on to the Show
            // calls together with the raw value.
            int iGraphColor = _traceMgrVariableWorkingCopy.GraphColor;
            int iMinColor = _traceMgrVariableWorkingCopy.MinColor;
            int iMaxColor = _traceMgrVariableWorkingCopy.MaxColor;
            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariableWorkingCopy as ITraceMgrVariable2;
            ITraceMgrVariable3 traceMgrVariable3 = _traceMgrVariableWorkingCopy as ITraceMgrVariable3;
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;
            ITraceMgrVariable5 traceMgrVariable5 = _traceMgrVariableWorkingCopy as ITraceMgrVariable5;
            ITraceMgrVariable7 traceMgrVariable7 = _traceMgrVariableWorkingCopy as ITraceMgrVariable7;
            if (traceMgrVariable2 != null)
            {
                graphStyleColor = traceMgrVariable2.GraphStyleColor;
                minStyleColor = traceMgrVariable2.MinStyleColor;
                maxStyleColor = traceMgrVariable2.MaxStyleColor;
            }

            if (traceMgrVariable3 != null)
            {
                _variableSettingsControlModelListener.ShowVisibilityVariable(traceMgrVariable3.VisibilityVariableName);
            }

            if (traceMgrVariable4 != null)
            {
                _variableSettingsControlModelListener.ShowDisplayVariableName(traceMgrVariable4.DisplayVariableName);
                bool bSuccess = false;
                // The description is stored as a text id. The shown text comes from the global
                // text list, and a failed lookup is reported on the description editor.
                _stDescriptionOriginal = _globalTextListAdapter.GetDefaultText(traceMgrVariable4.DescriptionTextID, out bSuccess);
                if (!bSuccess)
                {
                    _variableSettingsControlModelListener.ShowError(EditorPosition.Description, Strings.TraceTextInGlobalTextListNotFound_Error);
                }
                _variableSettingsControlModelListener.ShowDescription(_stDescriptionOriginal);
                _variableSettingsControlModelListener.SetEnabled(EditorPosition.DisplayVariableName,
                    !string.IsNullOrEmpty(_stDescriptionOriginal));
            }
            else // only consumer trend has property CurveDisplayVariableName and CurveDescriptionText, invisible for others
            {
                _variableSettingsControlModelListener.SetVisible(EditorPosition.DisplayVariableName, false);
                _variableSettingsControlModelListener.SetVisible(EditorPosition.Description, false);
                _stDescriptionOriginal = string.Empty;
            }

            _variableSettingsControlModelListener.ShowStyleColors(_styleColors);
            _variableSettingsControlModelListener.ShowGraphColor(graphStyleColor, iGraphColor);
            ShowGraphType(_traceMgrVariableWorkingCopy.GraphType);
            if (traceMgrVariable5 != null)
            {
                _variableSettingsControlModelListener.ShowLineStyle(traceMgrVariable5.LineStyle);
                _variableSettingsControlModelListener.ShowLineWidth(traceMgrVariable5.LineWidth);
            }

            if (traceMgrVariable7 != null)
            {
                _variableSettingsControlModelListener.ShowCurveType(traceMgrVariable7.CurveType);
                _variableSettingsControlModelListener.ShowFillingType(traceMgrVariable7.CurveAreaFillingType);
                // A missing fill colour is replaced by the default in the working copy itself.
                // GetColorFromStyle below needs a non-null value.
                if (null == traceMgrVariable7.CurveAreaFillStyleColor)
                {
                    traceMgrVariable7.CurveAreaFillStyleColor = TraceDefaultValues.FillColor;
                }

                int originalARGB = GetColorFromStyle(traceMgrVariable7.CurveAreaFillStyleColor);
                _variableSettingsControlModelListener.ShowFillColor(traceMgrVariable7.CurveAreaFillStyleColor, originalARGB);

                _variableSettingsControlModelListener.ShowUseColor(traceMgrVariable7.CurveAreaUseFillColor);
                _variableSettingsControlModelListener.ShowCurveAreaFillAlphaColor(traceMgrVariable7.CurveAreaFillAlphaColor);

                GradientView gradient = null;
                // A missing gradient is likewise stored as a new GradientViewEx before it is
                // converted for the view.
                if (null == traceMgrVariable7.CurveAreaFillGradient)
                {
                    traceMgrVariable7.CurveAreaFillGradient = new GradientViewEx();
                }
                gradient = GradientHelper.CreateGradientView(traceMgrVariable7.CurveAreaFillGradient as GradientViewEx);
                // The converted gradient receives the named colours of the visualization style.
                gradient.NamedColors = Utils.GetNamedColors(_styleColors);
                _variableSettingsControlModelListener.ShowCurveAreaFillGradient(gradient);
            }
            bool bActiveWarning = _traceMgrVariableWorkingCopy.ActivateMinWarning;

            _variableSettingsControlModelListener.ShowActivateMinWarningOption(bActiveWarning);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinWarningArea, bActiveWarning);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinColor, bActiveWarning);
            // The stored limit is shown as an IEC literal formatted as LREAL. LowerLimitChanged
            // parses the edited text back with ConvertFromIEC.
            _variableSettingsControlModelListener.ShowLowerLimit(
                APEnvironment.TraceConfigurationUtilities.ConvertToIEC(_traceMgrVariableWorkingCopy.MinWarningArea, TypeClass.LReal));

            _variableSettingsControlModelListener.ShowMinWarningColor(minStyleColor, iMinColor);

            bActiveWarning = _traceMgrVariableWorkingCopy.ActivateMaxWarning;

            _variableSettingsControlModelListener.ShowActivateMaxWarningOption(bActiveWarning);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxWarningArea, bActiveWarning);
            _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxColor, bActiveWarning);
            _variableSettingsControlModelListener.ShowUpperLimit(
                APEnvironment.TraceConfigurationUtilities.ConvertToIEC(_traceMgrVariableWorkingCopy.MaxWarningArea, TypeClass.LReal));

            _variableSettingsControlModelListener.ShowMaxWarningColor(maxStyleColor, iMaxColor);

            // The previous provider, if any, is closed before it is replaced. A repeated
            // Initialize therefore leaves only one provider active.
            if (_additionalYAxesProvider != null)
            {
                _additionalYAxesProvider.BeforeClose();
            }
            _additionalYAxesProvider = null;
            if (ETraceMgrPacketConsumer.XYChartObject == _eConsumer)
            {
                // Trend axes come from the packet, and the provider also receives this controller.
                _additionalYAxesProvider = new TrendAdditionalYAxesProvider(_packet, _iProjectHandle, _gdApplication, this);
            }
            else
            {
                // Other consumers take their axes from the appearance settings given to
                // Initialize(IAppearanceSettings).
                _additionalYAxesProvider = new TraceAdditionalYAxesProvider(_appearanceSettings);
            }
            // Needs the provider just created.
            ShowAdditionalYAxes();
        }


        /// <summary>
        /// Always copies the base fields. Each optional group is copied only when both source and
        /// target implement the same interface version. A group that only one side implements is
        /// left unchanged on the target. The text behind DescriptionTextID is not touched, only the
        /// id.
        /// </summary>
        internal static void CopyTo(ITraceMgrVariable source, ITraceMgrVariable target)
        {
            target.ActivateMaxWarning = source.ActivateMaxWarning;
            target.ActivateMinWarning = source.ActivateMinWarning;
            target.GraphColor = source.GraphColor;
            target.GraphType = source.GraphType;
            target.MaxColor = source.MaxColor;
            target.MaxWarningArea = source.MaxWarningArea;
            target.MinColor = source.MinColor;
            target.MinWarningArea = source.MinWarningArea;
            target.VariableName = source.VariableName;
            ITraceMgrVariable2 traceMgrVariable2Source = source as ITraceMgrVariable2;
            ITraceMgrVariable3 traceMgrVariable3Source = source as ITraceMgrVariable3;
            ITraceMgrVariable4 traceMgrVariable4Source = source as ITraceMgrVariable4;
            ITraceMgrVariable5 traceMgrVariable5Source = source as ITraceMgrVariable5;
            ITraceMgrVariable6 traceMgrVariable6Source = source as ITraceMgrVariable6;
            ITraceMgrVariable7 traceMgrVariable7Source = source as ITraceMgrVariable7;
            ITraceMgrVariable8 traceMgrVariable8Source = source as ITraceMgrVariable8;
            ITraceMgrVariable2 traceMgrVariable2Target = target as ITraceMgrVariable2;
            ITraceMgrVariable3 traceMgrVariable3Target = target as ITraceMgrVariable3;
            ITraceMgrVariable4 traceMgrVariable4Target = target as ITraceMgrVariable4;
            ITraceMgrVariable5 traceMgrVariable5Target = target as ITraceMgrVariable5;
            ITraceMgrVariable6 traceMgrVariable6Target = target as ITraceMgrVariable6;
            ITraceMgrVariable7 traceMgrVariable7Target = target as ITraceMgrVariable7;
            ITraceMgrVariable8 traceMgrVariable8Target = target as ITraceMgrVariable8;

            if (null != traceMgrVariable2Source && null != traceMgrVariable2Target)
            {
                traceMgrVariable2Target.GraphStyleColor = traceMgrVariable2Source.GraphStyleColor;
                traceMgrVariable2Target.MinStyleColor = traceMgrVariable2Source.MinStyleColor;
                traceMgrVariable2Target.MaxStyleColor = traceMgrVariable2Source.MaxStyleColor;
            }
            if (null != traceMgrVariable3Source && null != traceMgrVariable3Target)
            {
                traceMgrVariable3Target.VisibilityVariableName = traceMgrVariable3Source.VisibilityVariableName;
            }
            if (null != traceMgrVariable4Source && null != traceMgrVariable4Target)
            {
                traceMgrVariable4Target.DisplayVariableName = traceMgrVariable4Source.DisplayVariableName;
                traceMgrVariable4Target.DescriptionTextID = traceMgrVariable4Source.DescriptionTextID;
                traceMgrVariable4Target.AttachedYAxis = traceMgrVariable4Source.AttachedYAxis;
            }
            if (null != traceMgrVariable5Source && null != traceMgrVariable5Target)
            {
                traceMgrVariable5Target.LineStyle = traceMgrVariable5Source.LineStyle;
                traceMgrVariable5Target.LineWidth = traceMgrVariable5Source.LineWidth;
            }
            if (null != traceMgrVariable6Source && null != traceMgrVariable6Target)
            {
                traceMgrVariable6Target.DescriptionText = traceMgrVariable6Source.DescriptionText;
            }
            if (null != traceMgrVariable7Source && null != traceMgrVariable7Target)
            {
                traceMgrVariable7Target.CurveType = traceMgrVariable7Source.CurveType;
                traceMgrVariable7Target.CurveAreaFillingType = traceMgrVariable7Source.CurveAreaFillingType;
                traceMgrVariable7Target.CurveAreaFillStyleColor = traceMgrVariable7Source.CurveAreaFillStyleColor;
                traceMgrVariable7Target.CurveAreaFillAlphaColor = traceMgrVariable7Source.CurveAreaFillAlphaColor;
                traceMgrVariable7Target.CurveAreaUseFillColor = traceMgrVariable7Source.CurveAreaUseFillColor;
                traceMgrVariable7Target.CurveAreaFillGradient = traceMgrVariable7Source.CurveAreaFillGradient;
            }
            if (null != traceMgrVariable8Source && null != traceMgrVariable8Target)
            {
                traceMgrVariable8Target.RecordCondition = traceMgrVariable8Source.RecordCondition;
            }
        }

        /// <summary>
        /// Written from its caller (the trace configuration editor): keeps the view, the consumer and the packet
        /// (whose trend axes a trend's variable reads), the visualization's style colours and the global text list of the
        /// application (the variable's description), builds the input assistant categories of the variable (variables of
        /// the primitive types, or parameters); each trend warning is asked once per controller.
        /// </summary>
        internal VariableSettingsControlController(IVariableSettingsControlModelListener variableSettingsControlModelListener, int iProjectHandle, Guid gdApplication,
            Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, ITraceMgrPacket traceMgrPacket, ElreVia.DataSourcesObject.IDataSourceObject dataSource)
            : base(iProjectHandle, gdApplication, gdVisualization, dataSource)
        {
            _variableSettingsControlModelListener = variableSettingsControlModelListener;
            _eConsumer = eConsumer;
            _packet = traceMgrPacket;
            _globalTextListAdapter = new GlobalTextListAdapter(gdApplication, iProjectHandle);
            string stStyleNotInstalled;
            ICollection<IVisualizationStyleEntry> styleColors = Utils.GetStyleColors(iProjectHandle, gdVisualization, out stStyleNotInstalled);
            // A null result from GetStyleColors becomes an empty list, so later calls can pass
            // _styleColors on without a null check.
            _styleColors = styleColors != null ? new List<IVisualizationStyleEntry>(styleColors) : new List<IVisualizationStyleEntry>();

            // Variables are limited to the primitive type classes. The out flag decides later
            // whether the input assistant accepts pointers for the main variable.
            IInputAssistantCategory variables = CreateVarInputCategory(Strings.Variable, s_PrimitiveTypeClasses,
                new AcceptVariableEventHandler(OnInputAssistantVariable), out _bAllowPointerForVariable);
            IInputAssistantCategory parameters = CreateParamInputCategory();
            // The input assistant offers both categories at once. IntelliSense offers only the one
            // that matches the current signal.
            _inputAssistantCategories = new IInputAssistantCategory[] { variables, parameters };
            _intellisenseCategoriesVariable = new IInputAssistantCategory[] { variables };
            _intellisenseCategoriesParameters = new IInputAssistantCategory[] { parameters };

            // Every trend question starts armed and is disarmed after it has been asked once.
            _bShowTrendVariableDescriptionWarning = true;
            _bShowTrendLineStyleWarning = true;
            _bShowTrendLineWidthWarning = true;
            _bShowTrendCurveTypeWarning = true;
        }

        #region member variables
        private IVariableSettingsControlModelListener _variableSettingsControlModelListener;
        /// <summary>
        /// The variable object taken from the node in Initialize. Every handler writes into it
        /// directly.
        /// </summary>
        private ITraceMgrVariable _traceMgrVariableWorkingCopy;
        /// <summary>
        /// The description text read from the global text list in Initialize. It is refreshed when
        /// the description question restores the old text.
        /// </summary>
        private string _stDescriptionOriginal;

        private GlobalTextListAdapter _globalTextListAdapter;
        private VariableNode _variableNode;
        private IInputAssistantCategory[] _inputAssistantCategories;
        private IInputAssistantCategory[] _intellisenseCategoriesVariable;
        private IInputAssistantCategory[] _intellisenseCategoriesParameters;
        private bool _bAllowPointerForVariable;
        /// <summary>
        /// Signal kind of the main variable. It decides the parameter lookup in VariableChanged,
        /// the check in ValidateVariable and the categories in IntellisenseCategories.
        /// </summary>
        private ESignal _eSignal;
        private List<IVisualizationStyleEntry> _styleColors;
        private ETraceMgrPacketConsumer _eConsumer;

        /// <summary>
        /// One flag per trend question. Each is reset to false by its handler after the question
        /// has been shown once.
        /// </summary>
        private bool _bShowTrendVariableDescriptionWarning;
        private bool _bShowTrendLineStyleWarning;
        private bool _bShowTrendLineWidthWarning;
        private bool _bShowTrendCurveTypeWarning;

        private IAppearanceSettings _appearanceSettings;
        private ITraceMgrPacket _packet;
        /// <summary>
        /// Null until Initialize(VariableNode) has run, so BeforeClose checks it and
        /// ShowAdditionalYAxes expects it to be set.
        /// </summary>
        private IAdditionalYAxesProvider _additionalYAxesProvider;
        #endregion

        /// <summary>
        /// Forwards to the current axis provider. Before Initialize(VariableNode) there is none,
        /// and nothing happens.
        /// </summary>
        internal void BeforeClose()
        {
            if (null != _additionalYAxesProvider)
            {
                _additionalYAxesProvider.BeforeClose();
            }
        }

        /// <summary>
        /// Builds the y axis list. The first entry is always the default axis, with the provider's
        /// default description appended after ": " when there is one. For example, a default
        /// description "Temp" gives the default axis text followed by ": Temp". One entry is then
        /// added per additional axis, in provider order.
        /// </summary>
        internal void ShowAdditionalYAxes()
        {
            List<string> yAxesDescriptions = new List<string>();
            string stDescription = Strings.TraceDefaultYAxis_Text;
            string stDefaultYAxisDescription = _additionalYAxesProvider.GetDefaultYAxisDescription();
            if (!string.IsNullOrEmpty(stDefaultYAxisDescription))
            {
                stDescription += ": " + stDefaultYAxisDescription;
            }
            yAxesDescriptions.Add(stDescription);

            Dictionary<string, object> cachedDescriptions = new Dictionary<string, object>();
            // fill combobox with descriptions of y axes
            foreach (IAxisSettings yAxis in _additionalYAxesProvider.GetAdditionalYAxes())
            {
                // An axis without a drawn, non-empty description still gets a placeholder entry.
                // The list positions therefore stay aligned with the provider's axes.
                stDescription = "(Invalid y axis, has no description)";
                if (yAxis.DrawDescription && !string.IsNullOrEmpty(yAxis.Description))
                {
                    stDescription = yAxis.Description;
                    cachedDescriptions[stDescription] = null;
                }
                yAxesDescriptions.Add(stDescription);
            }
            _variableSettingsControlModelListener.ShowYAxesDescriptions(yAxesDescriptions);
            // Stays null for variables without ITraceMgrVariable4, so the view receives null as
            // the attached axis.
            string stAttachedYAxis = null;
            ITraceMgrVariable4 traceMgrVariable4 = _traceMgrVariableWorkingCopy as ITraceMgrVariable4;
            if (traceMgrVariable4 != null)
            {
                stAttachedYAxis = traceMgrVariable4.AttachedYAxis;
            }
            _variableSettingsControlModelListener.ShowAttacedYAxis(stAttachedYAxis);
        }

        /// <summary>
        /// Computes one error text for the given editor and always sends it, so an empty text
        /// clears an earlier error. Positions other than the three handled here always report no
        /// error.
        /// </summary>
        private void ValidateVariable(string stVariable, EditorPosition eWhichVariable)
        {
            string stError = string.Empty;

            switch (eWhichVariable)
            {
                case EditorPosition.Variable:
                    {
                        IType type = null;
                        bool bConstant = false;
                        // A parameter only has to exist. Any other signal goes through
                        // IsTraceVariable, which sets stError; its type and constant outputs are
                        // not used here.
                        if (ESignal.Parameter == _eSignal && EditorPosition.Variable == eWhichVariable)
                        {
                            if (APEnvironment.ParamHelper.ParameterExists(stVariable))
                            {
                                stError = string.Empty;
                            }
                            else
                            {
                                stError = Strings.UnknownTraceParameter;
                            }
                        }
                        else
                        {
                            IsTraceVariable(stVariable, out type, out stError, out bConstant);
                        }
                        break;
                    }
                case EditorPosition.VisibilityVariable:
                    {
                        // An empty visibility variable is accepted. When no precompile context is
                        // available, no error is reported either.
                        if (!string.IsNullOrEmpty(stVariable))
                        {
                            IPreCompileContext context = ((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).GetPrecompileContext(_gdApplication);
                            if (null != context)
                            {
                                IExpressionInfo exprInfo = context.GetExpressionInfo(Guid.Empty, stVariable);
                                // The expression must resolve to a type of class BOOL or BIT. An
                                // unresolved expression gets the unknown variable error, and any
                                // other type gets the type error.
                                if (null == exprInfo || null == exprInfo.Type)
                                {
                                    stError = Strings.TraceUnknownVariable_Error;
                                }
                                else if (TypeClass.Bool != exprInfo.Type.Class && TypeClass.Bit != exprInfo.Type.Class)
                                {
                                    stError = Strings.TraceNoBoolOrBitType_Error;
                                }
                            }
                        }
                        break;
                    }
                case EditorPosition.RecordCondition:
                    {
                        // Checked exactly like the visibility variable: empty is accepted, and
                        // otherwise the expression must be of class BOOL or BIT.
                        if (!string.IsNullOrEmpty(stVariable))
                        {
                            IPreCompileContext context = ((ILanguageModelManager21)(APEnvironment.LanguageModelMgr)).GetPrecompileContext(_gdApplication);
                            if (null != context)
                            {
                                IExpressionInfo exprInfo = context.GetExpressionInfo(Guid.Empty, stVariable);
                                if (null == exprInfo || null == exprInfo.Type)
                                {
                                    stError = Strings.TraceUnknownVariable_Error;
                                }
                                else if (TypeClass.Bool != exprInfo.Type.Class && TypeClass.Bit != exprInfo.Type.Class)
                                {
                                    stError = Strings.TraceNoBoolOrBitType_Error;
                                }
                            }
                        }
                        break;
                    }
            }

            _variableSettingsControlModelListener.ShowError(eWhichVariable, stError);
        }

        /// <summary>
        /// Follows _eSignal. The Parameter signal offers only the parameter category; every other
        /// signal offers only the variable category.
        /// </summary>
        protected override IInputAssistantCategory[] IntellisenseCategories
        {
            get
            {
                if (ESignal.Parameter == _eSignal)
                {
                    return _intellisenseCategoriesParameters;
                }
                else
                {
                    return _intellisenseCategoriesVariable;
                }
            }
        }

        /// <summary>
        /// Only stores the settings. They are read when Initialize(VariableNode) builds the axis
        /// provider for non-XYChart consumers, so this call has to come first.
        /// </summary>
        public void Initialize(IAppearanceSettings appearanceSettings)
        {
            _appearanceSettings = appearanceSettings;
        }
    }
}
