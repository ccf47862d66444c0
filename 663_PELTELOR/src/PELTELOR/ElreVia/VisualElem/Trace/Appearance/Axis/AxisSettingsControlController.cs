/*
 * Edits one trace-chart axis in a settings dialog by holding a working copy of that axis's
 * settings and keeping it in step with a view reached through IAxisSettingsControlModelListener.
 * Initialize must run first: it stores the working copy and axis kind, sets which editors are
 * visible or enabled, and fills every field. Each view callback (…Changed) writes into the working
 * copy, re-runs the checks that depend on the edit, shows any error text, and then calls
 * ValueChanged. ValueChanged raises ConfigChanged and, for a time axis with no recorded errors,
 * recalculates the trace buffer size. Minimum and maximum may name a variable, whose constant
 * value is looked up through the language model's constant evaluator.
 */
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.InputAssistant;
using System.Globalization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    /// <summary>Controller for managing the axis settings control.</summary>
    internal sealed class AxisSettingsControlController : AbstractTraceConfigController, IAxisSettingsControlViewListener
    {
        #region Member

        /// <summary>Model listener.</summary>
        private IAxisSettingsControlModelListener _axisSettingsControlModelListener;

        /// <summary>Local copy of the axis' settings.</summary>
        private IAxisSettings2 _axisSettingsWorkingCopy;

        /// <summary>ITraceMgrPacket data of current control.</summary>
        private ITraceMgrPacket _traceMgrPacketWorkingCopy;

        /// <summary>Task cycle time in us.</summary>
        private ulong? _ulTaskCycleTimeMicros;

        /// <summary>Enumeration value of the axis of concern.</summary>
        private EAxis _eAxis;

        /// <summary>True if time axis is in microseconds.</summary>
        private bool _bMicroSeconds = false;

        /// <summary>String of the edit field tickMarkDistance.</summary>
        private string _stTickMarkDistance;

        /// <summary>Collection of errors and their editor position.</summary>
        private Dictionary<EditorPosition, object> _htErrors;

        /// <summary>Styles of the appearance.</summary>
        private ICollection<IVisualizationStyleEntry> _styleColors;

        /// <summary>Fonts of the appearance.</summary>
        private ICollection<IVisualizationStyleEntry> _styleFonts;

        /// <summary>
        /// Consumer kind from the constructor; Initialize checks it together with the time axis to
        /// decide which editors to hide.
        /// </summary>
        private ETraceMgrPacketConsumer _eConsumer;

        /// <summary>
        /// One-element array holding the variable category; it goes to InitializeVariableSelection
        /// and to the input assistant opened for the minimum and maximum fields.
        /// </summary>
        private IInputAssistantCategory[] _inputAssistantCategories;
        /// <summary>
        /// Holds the same category instance as _inputAssistantCategories and is what
        /// IntellisenseCategories returns.
        /// </summary>
        private IInputAssistantCategory[] _intellisenseCategoriesVariable;
        /// <summary>
        /// Filled through the out parameter of CreateVarInputCategory in the constructor.
        /// </summary>
        private bool _bAllowPointerForVariable;

        #endregion

        #region Construction
        /// <summary>
        /// ctor.
        /// </summary>
        ///<param name="axisSettingsControlModelListener">Model listener.</param>
        ///<param name="traceMgrPacketWorkingCopy">TraceMgrPacket.</param>
        ///<param name="ulTaskCycleTimeMicros">Task cycle time in us.</param>

        internal AxisSettingsControlController(
            IAxisSettingsControlModelListener axisSettingsControlModelListener,
            ITraceMgrPacket traceMgrPacketWorkingCopy,
            UInt64? ulTaskCycleTimeMicros,
            int iProjectHandle,
            Guid gdVisualization,
            ETraceMgrPacketConsumer eConsumer,
            Guid gdApplication,
            IDataSourceObject dataSource
        ) : base (iProjectHandle, gdApplication, gdVisualization, dataSource)
        {
            // The constructor only stores its collaborators; the working copy and axis kind stay
            // unset until Initialize runs.
            _axisSettingsControlModelListener = axisSettingsControlModelListener;
            _traceMgrPacketWorkingCopy = traceMgrPacketWorkingCopy;
            _ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
            // Used as a set of editor positions that currently hold invalid input. It starts
            // empty, so HasValidConfiguration is true before any edit unless the additional-Y-axis
            // description rule fails.
            _htErrors = new Dictionary<EditorPosition, object>();

            string st = null;
            // Style colors and fonts are read once here and are only handed to the view later, in
            // Initialize. The out text from each call is overwritten by the next and not read.
            _styleColors = Utils.GetStyleColors(iProjectHandle, gdVisualization, out st);
            _styleFonts = Utils.GetStyleFonts(iProjectHandle, gdVisualization, out st);

            _eConsumer = eConsumer;

            // A single category limited to the primitive type classes in s_PrimitiveTypeClasses;
            // OnInputAssistantVariable is passed as its callback.
            _inputAssistantCategories = new IInputAssistantCategory[1];
            _inputAssistantCategories[0] = CreateVarInputCategory(Strings.TraceVariablesCategory, s_PrimitiveTypeClasses, OnInputAssistantVariable, out _bAllowPointerForVariable);
            _intellisenseCategoriesVariable = new IInputAssistantCategory[1];
            // Both arrays hold the same category object rather than two separate ones.
            _intellisenseCategoriesVariable[0] = _inputAssistantCategories[0];
        }
        /// <summary>
        /// Returns the same one-element array that the constructor filled.
        /// </summary>
        protected override IInputAssistantCategory[] IntellisenseCategories
        {
            get { return _intellisenseCategoriesVariable; }
        }
        #endregion IAxisSettingsControlViewListener

        #region Methods
        /// <summary>
        /// Values are always null; only the keys matter. Adding a position twice is ignored, so the
        /// count is the number of distinct invalid editors.
        /// </summary>
        private void AddError(EditorPosition eEditorPosition)
        {
            if (!_htErrors.ContainsKey(eEditorPosition))
            {
                _htErrors.Add(eEditorPosition, null);
            }
        }

        /// <summary>
        /// Removing a position that was never added does nothing, so callers can clear without
        /// checking first.
        /// </summary>
        private void RemoveError(EditorPosition eEditorPosition)
        {
            _htErrors.Remove(eEditorPosition);
        }

        /// <summary>
        /// Prefers the named style font. With no named font it wraps fontDesc in an
        /// ExplicitFontDescription, passing the same object again cast to IFontDesc2 (null if it
        /// lacks that interface). If both arguments are null it returns null.
        /// </summary>
        internal INamedFontDescription DeriveNamedStyleFont(INamedFontDescription namedFont, IFontDesc fontDesc)
        {
            if (namedFont == null)
            {
                if (fontDesc == null)
                {
                    return null;
                }
                return new ExplicitFontDescription(fontDesc, fontDesc as IFontDesc2);
            }
            return namedFont;
        }


        #endregion

        #region IAxisSettingsControlViewListener implementation

        /// <summary>
        /// Determines whether user input is valid.
        /// </summary>
        /// <param name="stErrorReason">Reason for invalid user input. May be null.</param>
        /// <returns>True if configuration is valid, otherwise false.</returns>
        public bool HasValidConfiguration(out string stErrorReason)
        {
            // An additional Y axis is only valid with a visible, non-empty description. When
            // DrawDescription is false, st stays null, so the check fails even if description text
            // exists.
            if (EAxis.AdditionalYAxis == this._eAxis)
            {
                string st = null;
                // Uses the working copy, so Initialize must have run before this is called.
                if (this._axisSettingsWorkingCopy.DrawDescription)
                {
                    st = this._axisSettingsWorkingCopy.Description;
                }

                if (string.IsNullOrEmpty(st))
                {
                    stErrorReason = Strings.TraceAdditionalYAxisWithoutDescription_Error;
                    return false;
                }
            }

            // The set only ever receives Minimum, Maximum and Length. The tick-mark checks show
            // their messages but never add to it, so they do not affect this result.
            stErrorReason = null;
            return _htErrors.Count == 0;
        }

        /// <summary>Initialize the controller.</summary>
        /// <param name="axisSettings">Axis settings.</param>
        /// <param name="eAxis">Enumeration value of the axis.</param>
        /// <param name="traceMgrPacketWorkingCopy">TraceMgrPacket.</param>
        public void Initialize(IAxisSettings axisSettings, PELTELOR.ElreVia.VisualElem.Trace.Objects.EAxis eAxis, ITraceMgrPacket traceMgrPacketWorkingCopy,
            ETraceMgrPacketConsumer eConsumer)
        {
            // A direct cast, so settings that do not implement IAxisSettings2 throw
            // InvalidCastException here. Every later handler reads this field.
            this._axisSettingsWorkingCopy = (IAxisSettings2)axisSettings;
            this._eAxis = eAxis;
            // _eAxis and _bMicroSeconds must be set before the first ValueToStr call below,
            // because its formatting depends on both. The resolution comes from the packet passed
            // here, not from the one given to the constructor.
            this._bMicroSeconds = Utils.IsResolutionMicroseconds(traceMgrPacketWorkingCopy);

            // Description editors are shown for every axis except the time axis. Fixed length and
            // length are shown only for the time axis, though the NC branch below may hide length
            // again.
            this._axisSettingsControlModelListener.SetVisible(EditorPosition.DescriptionAvailable, EAxis.TimeAxis != this._eAxis);
            this._axisSettingsControlModelListener.SetVisible(EditorPosition.DescriptionText, EAxis.TimeAxis != this._eAxis);
            this._axisSettingsControlModelListener.SetVisible(EditorPosition.FixedLength, this._eAxis == EAxis.TimeAxis);
            this._axisSettingsControlModelListener.SetVisible(EditorPosition.Length, this._eAxis == EAxis.TimeAxis);

            // Gives the view the variable category and the IntelliSense callback for the minimum
            // and maximum fields.
            _axisSettingsControlModelListener.InitializeVariableSelection(_inputAssistantCategories, IntelliSenseItemsCallback, eAxis);

            // Only settings that implement IAxisSettings5 fill minimum and maximum here. A stored
            // variable name is shown in preference to the numeric value. Otherwise these fields
            // are not filled in this method.
            IAxisSettings5 axisSettings5 = this._axisSettingsWorkingCopy as IAxisSettings5;
            if (axisSettings5 != null)
            {
                if (!string.IsNullOrEmpty(axisSettings5.MinimumVariable))
                {
                    _axisSettingsControlModelListener.ShowMinimumValue(axisSettings5.MinimumVariable);
                }
                else
                {
                    _axisSettingsControlModelListener.ShowMinimumValue(ValueToStr(axisSettings5.MinVal));
                }
                if (!string.IsNullOrEmpty(axisSettings5.MaximumVariable))
                {
                    _axisSettingsControlModelListener.ShowMaximumValue(axisSettings5.MaximumVariable);
                }
                else
                {
                    _axisSettingsControlModelListener.ShowMaximumValue(ValueToStr(axisSettings5.MaxVal));
                }
            }

            // Shows a hint that explains the description rule enforced in HasValidConfiguration.
            if (EAxis.AdditionalYAxis == this._eAxis)
            {
                this._axisSettingsControlModelListener.ShowAxisDescriptionHint(Strings.TraceYAxisDescriptionHint_Text);
            }

            // For the NC consumer the time axis hides mode, bounds, length and tick marks. For the
            // default consumer it only hides the variable-picker buttons beside minimum and
            // maximum.
            if (_eConsumer == ETraceMgrPacketConsumer.NC && _eAxis == EAxis.TimeAxis)
            {
                _axisSettingsControlModelListener.SetVisible(EditorPosition.DisplayMode, false);
                _axisSettingsControlModelListener.SetVisible(EditorPosition.Maximum,     false);
                _axisSettingsControlModelListener.SetVisible(EditorPosition.Minimum,     false);
                _axisSettingsControlModelListener.SetVisible(EditorPosition.Length,      false);
                _axisSettingsControlModelListener.SetVisible(EditorPosition.TickMarks,   false);
            }
            else if (_eConsumer == ETraceMgrPacketConsumer.Defaut &&  _eAxis == EAxis.TimeAxis)
            {
                // The else branch above handles the default consumer: on the time axis only the
                // minimum and maximum picker buttons are hidden.
                _axisSettingsControlModelListener.SetVisible(EditorPosition.MaximumButton, false);
                _axisSettingsControlModelListener.SetVisible(EditorPosition.MinimumButton, false);
            }

            // Sets the enable states right after showing the mode, so the editors match it before
            // the remaining fields are filled.
            this._axisSettingsControlModelListener.ShowDisplayMode(this._axisSettingsWorkingCopy.Mode);
            this.AdjustAccessibility(this._axisSettingsWorkingCopy.Mode);
            this._axisSettingsControlModelListener.ShowRange(this.ValueToStr(this._axisSettingsWorkingCopy.Range));
            this._axisSettingsControlModelListener.ShowGrid(this._axisSettingsWorkingCopy.DrawGrid);
            // The grid color editor is enabled only while the grid is drawn; GridChanged keeps
            // this in step.
            this._axisSettingsControlModelListener.SetEnabled(EditorPosition.GridColor, this._axisSettingsWorkingCopy.DrawGrid);

            // Without IAxisSettings3, no named grid color exists, so only the plain ARGB value is
            // shown and the font is built from the plain Font description.
            IAxisSettings3 axisSettings3 = this._axisSettingsWorkingCopy as IAxisSettings3;
            INamedStyleColor gridStyleColor = null;
            INamedFontDescription namedFont = null;
            int iArgb = this._axisSettingsWorkingCopy.GridColor.ToArgb();

            if (axisSettings3 == null)
            {
                namedFont = DeriveNamedStyleFont(null, this._axisSettingsWorkingCopy.Font);
            }
            else
            {
                gridStyleColor = axisSettings3.GridStyleColor;
                namedFont = DeriveNamedStyleFont(axisSettings3.StyleFont, axisSettings3.Font);
            }

            // Style lists are sent before the current selection, so the view can match the
            // selection against them.
            this._axisSettingsControlModelListener.ShowStyleColors(this._styleColors);
            this._axisSettingsControlModelListener.ShowGridColor(gridStyleColor, iArgb);
            this._axisSettingsControlModelListener.ShowDescription(this._axisSettingsWorkingCopy.DrawDescription);
            this._axisSettingsControlModelListener.SetEnabled(EditorPosition.DescriptionText, this._axisSettingsWorkingCopy.DrawDescription);
            // Same method name as above, but the string overload: the first call sets the
            // checkbox, this one sets the text.
            this._axisSettingsControlModelListener.ShowDescription(this._axisSettingsWorkingCopy.Description);

            // Caches the stored distance as text, because CheckTickMarkDistance parses this field
            // rather than the number.
            this._stTickMarkDistance = ValueToStr(this._axisSettingsWorkingCopy.TickMarkFixedDistance);

            this._axisSettingsControlModelListener.ShowFixedSpacing(this._axisSettingsWorkingCopy.TickMarkFixedSpacing);
            this._axisSettingsControlModelListener.ShowTickMarkDistance(this._stTickMarkDistance);
            this._axisSettingsControlModelListener.ShowTickMarkSubdivisions(this._axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

            this._axisSettingsControlModelListener.ShowStyleFonts(this._styleFonts);
            this._axisSettingsControlModelListener.ShowFont(namedFont);
        }

        /// <summary>Config changed.</summary>
        public event EventHandler ConfigChanged;

        /// <summary>Display mode of the axis changed.</summary>
        /// <param name="eAxisScaleMode">New display mode.</param>
        public void DisplayModeChanged(EAxisScaleMode eAxisScaleMode)
        {
            // The mode is stored before the checks because GetRange and both tick-mark checks read
            // Mode from the working copy. Tick marks are re-checked because the range they are
            // measured against depends on the mode.
            this._axisSettingsWorkingCopy.Mode = eAxisScaleMode;
            this.AdjustAccessibility(eAxisScaleMode);

            double dDistance = 0.0;
            // Only the message shown by this check matters here; the out distance is not stored.
            this.CheckTickMarkDistance(out dDistance);
            this.CheckTickMarkSubdivisions(this._axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

            this.ValueChanged();
        }

        public static IPreCompileUtilities5 PCU
        {
            // Direct cast of the shared pre-compile utilities, so an object without
            // IPreCompileUtilities5 throws InvalidCastException.
            get { return (IPreCompileUtilities5)APEnvironment.LanguageModelUtilities.PreCompileUtils; }
        }

        /// <summary>
        /// Tries to find the value of a constant variable.
        /// </summary>
        /// <param name="gdApp">Project guid (application declaration must be directly accessible in project).</param>
        /// <param name="gdObj">DUT guid.</param>
        /// <param name="stVarIn">Constant variable to find the initial value.</param>
        /// <param name="bIsVariable">Indication, if <paramref name="stVarIn"/> is not a constant.</param>
        /// <returns>The initial value of <paramref name="stVarIn"/>. Is empty on failure.</returns>
        private string FindInitialValue(Guid gdApp, Guid gdObj, string stVarIn, out bool bIsVariable)
        {
            // Empty input returns empty with the flag false, the same as an unresolved name, so
            // callers fall back to the raw text.
            bIsVariable = false;
            if (string.IsNullOrEmpty(stVarIn))
            {
                return string.Empty;
            }

            /* Set input variables */
            IEvaluationContext context = PCU.CreateContext(gdApp, gdObj);
            // Finds the signature that declares the name within the given application and object.
            // An empty GUID means no declaration was found and the result is empty.
            Guid signatureGuid = PCU.GetDeclaringSignature(context, stVarIn);
            if (signatureGuid == Guid.Empty)
            {
                return string.Empty;
            }
            // A second context is built on the declaring signature, so the evaluator resolves the
            // name where it is declared.
            context = PCU.CreateContext(gdApp, signatureGuid);

            /* Mode constants */
            string stReturn;
            // Uses the utilities object directly rather than PCU, cast to IConstantEvaluator2.
            IConstantEvaluator2 modeCEVal = (IConstantEvaluator2)APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);
            try
            {
                /* Get initial value of STORED or CONSTANT variables */
                ISignature sig;
                bool bConstant;
                // Only integer results are returned, as their ToString text. The out flag from
                // GetInt becomes bIsVariable. Other exception types propagate to the caller.
                stReturn = modeCEVal.Evaluate(stVarIn, out sig).GetInt(out bConstant).ToString();
                bIsVariable = bConstant;
            }
            catch (LanguageModelUtilitiesException)
            {
                // An evaluation failure reports true with an empty result. TryFindInitialValue
                // then marks the value as having no initial value.
                bIsVariable = true;
                return string.Empty;
            }
            return stReturn;
        }

        public void MinMaxValueChangedAxisSettings5(bool bMin, IAxisSettings5 axisSettings5, string stMinimumValue, string stMaximumValue)
        {
            // The view may send an empty text for the bound that was not edited, as
            // LauchInputAssistant does. The stored variable name is used instead, so that bound
            // keeps its variable.
            if (string.IsNullOrEmpty(stMinimumValue) && !string.IsNullOrEmpty(axisSettings5.MinimumVariable))
            {
                stMinimumValue = axisSettings5.MinimumVariable;
            }
            if (string.IsNullOrEmpty(stMaximumValue) && !string.IsNullOrEmpty(axisSettings5.MaximumVariable))
            {
                stMaximumValue = axisSettings5.MaximumVariable;
            }

            // Both flags start true; TryFindInitialValue only ever clears them. CheckMinMax uses a
            // false flag to report a missing initial value instead of a format error.
            bool bMinInitialValueFound = true;
            bool bMaxInitialValueFound = true;
            string stMinInitialValue;
            // Each text resolves to a constant's value when possible; otherwise the raw text is
            // kept for parsing, so literals still work.
            TryFindInitialValue(stMinimumValue, out stMinInitialValue, ref bMinInitialValueFound);
            string stMaxInitialValue;
            TryFindInitialValue(stMaximumValue, out stMaxInitialValue, ref bMaxInitialValueFound);
            // If a bound has no text and no variable, its current numeric value is formatted back
            // to text, so it still passes through the same parse.
            if (string.IsNullOrEmpty(stMinInitialValue))
            {
                stMinInitialValue = ValueToStr(axisSettings5.MinVal);
            }
            if (string.IsNullOrEmpty(stMaxInitialValue))
            {
                stMaxInitialValue = ValueToStr(axisSettings5.MaxVal);
            }

            double dMin;
            double dMax;
            // Writes back only when both parse and min < max. The variable fields receive the
            // entered text, even when it is a plain number or empty.
            if (CheckMinMax(bMin, stMinInitialValue, stMaxInitialValue, bMinInitialValueFound, bMaxInitialValueFound, out dMin, out dMax))
            {
                axisSettings5.MaxVal = dMax;
                axisSettings5.MinVal = dMin;
                axisSettings5.MinimumVariable = stMinimumValue;
                axisSettings5.MaximumVariable = stMaximumValue;
            }
        }

        private void TryFindInitialValue(string stValueIn, out string stValueOut, ref bool bInitialValueFound)
        {
            // Empty input yields empty output and leaves the flag unchanged, so the caller falls
            // back to the stored numeric value.
            stValueOut = string.Empty;
            if (!string.IsNullOrEmpty(stValueIn))
            {
                bool bValueIsVar;
                // Looks the name up in the application and visualization scope passed to the base
                // constructor.
                stValueOut = FindInitialValue(_gdApplication, _gdVisualization, stValueIn, out bValueIsVar);
                if (string.IsNullOrEmpty(stValueOut))
                {
                    if (bValueIsVar)
                    {
                        bInitialValueFound = false;
                    }
                    // On a failed lookup the raw text is passed on. Example: "100" is not a
                    // declared name, so it is returned as "100" and parsed as a literal. The flag
                    // is cleared only when the lookup marked the value as a variable.
                    stValueOut = stValueIn;
                }
            }
        }

        public void MinimumValueChanged(string stMinimumValue, string stMaximumValue)
        {
            double dMin;
            // The variable-aware path is used only when the working copy implements
            // IAxisSettings5. Otherwise both texts are parsed directly.
            if (this._axisSettingsWorkingCopy is IAxisSettings5)
            {
                this.MinMaxValueChangedAxisSettings5(true, this._axisSettingsWorkingCopy as IAxisSettings5, stMinimumValue, stMaximumValue);
            }
            else
            {
                // Both found flags are passed as true, so a parse failure on this path is always
                // reported as an invalid format.
                double dMin2 = 0.0;
                double dMax = 0.0;
                if (this.CheckMinMax(true, stMinimumValue, stMaximumValue, true, true, out dMin2, out dMax))
                {
                    this._axisSettingsWorkingCopy.MaxVal = dMax;
                    this._axisSettingsWorkingCopy.MinVal = dMin2;
                }
            }

            // A bound change alters the Fixed-mode range, so both tick-mark checks run again
            // before listeners are told.
            dMin = 0;
            this.CheckTickMarkDistance(out dMin);
            this.CheckTickMarkSubdivisions(this._axisSettingsWorkingCopy.TickMarkFixedSubdivisions);
            this.ValueChanged();
        }

        /// <summary>Maximum value changed.</summary>
        /// <param name="stMinimumValue">Minimum value.</param>
        /// <param name="stMaximumValue">Maximum value.</param>
        public void MaximumValueChanged(string stMinimumValue, string stMaximumValue)
        {
            double dMin;
            // Same as MinimumValueChanged, except that the min-not-less-than-max error is shown on
            // the Maximum editor.
            if (this._axisSettingsWorkingCopy is IAxisSettings5)
            {
                this.MinMaxValueChangedAxisSettings5(false, this._axisSettingsWorkingCopy as IAxisSettings5, stMinimumValue, stMaximumValue);
            }
            else
            {
                double dMin2 = 0.0;
                double dMax = 0.0;
                if (this.CheckMinMax(false, stMinimumValue, stMaximumValue, true, true, out dMin2, out dMax))
                {
                    this._axisSettingsWorkingCopy.MaxVal = dMax;
                    this._axisSettingsWorkingCopy.MinVal = dMin2;
                }
            }

            dMin = 0;
            this.CheckTickMarkDistance(out dMin);
            this.CheckTickMarkSubdivisions(this._axisSettingsWorkingCopy.TickMarkFixedSubdivisions);
            this.ValueChanged();
        }

        /// <summary>Length changed.</summary>
        /// <param name="stLength">Length.</param>
        public void LengthChanged(string stLength)
        {
            double dLength = 0.0;

            // CheckLength already shows or clears the message. This method only records or clears
            // Length in the error set, which gates HasValidConfiguration and the buffer-size
            // update.
            if (this.CheckLength(stLength, out dLength))
            {
                this._axisSettingsWorkingCopy.Range = dLength;
                this.RemoveError(EditorPosition.Length);
            }
            else
            {
                this.AddError(EditorPosition.Length);
            }

            // Tick marks are re-checked because the FixedSize range is this length.
            double dDistance = 0.0;
            this.CheckTickMarkDistance(out dDistance);
            this.CheckTickMarkSubdivisions(this._axisSettingsWorkingCopy.TickMarkFixedSubdivisions);

            this.ValueChanged();
        }

        /// <summary>Grid changed.</summary>
        /// <param name="bGrid">New grid setting.</param>
        public void GridChanged(bool bGrid)
        {
            this._axisSettingsWorkingCopy.DrawGrid = bGrid;
            // The grid color editor is enabled or disabled together with the grid, as in
            // Initialize.
            this._axisSettingsControlModelListener.SetEnabled(EditorPosition.GridColor, bGrid);
            this.ValueChanged();
        }

        /// <summary>Grid color changed.</summary>
        ///<param name="color">New grid color.</param>
        public void GridColorChanged(INamedStyleColor color)
        {
            IAxisSettings3 axisSettings3 = this._axisSettingsWorkingCopy as IAxisSettings3;
            if (axisSettings3 != null)
            {
                axisSettings3.GridStyleColor = color;
            }
            // The plain grid color is always updated from the named color's OriginalColor, even
            // when the named style was also stored above.
            this._axisSettingsWorkingCopy.GridColor = color.OriginalColor;
            this.ValueChanged();
        }

        /// <summary>Description available changed.</summary>
        /// <param name="bDescriptionAvailable">New description available.</param>
        public void DescriptionChanged(bool bDescriptionAvailable)
        {
            this._axisSettingsWorkingCopy.DrawDescription = bDescriptionAvailable;
            this._axisSettingsControlModelListener.SetEnabled(EditorPosition.DescriptionText, bDescriptionAvailable);
            this.ValueChanged();
        }

        /// <summary>Description text changed.</summary>
        /// <param name="stDescriptionText">New description text.</param>
        public void DescriptionChanged(string stDescriptionText)
        {
            this._axisSettingsWorkingCopy.Description = stDescriptionText;
            this.ValueChanged();
        }

        /// <summary>Font changed.</summary>
        /// <param name="font">New font.</param>
        public void FontChanged(INamedFontDescription font)
        {
            IAxisSettings3 axisSettings3 = this._axisSettingsWorkingCopy as IAxisSettings3;
            if (axisSettings3 != null)
            {
                axisSettings3.StyleFont = font;
            }

            // Name, size and style flags are written into the existing Font object of the working
            // copy rather than replacing it. Flags are written only when that object implements
            // IFontDesc2.
            this._axisSettingsWorkingCopy.Font.Name = font.Name;
            this._axisSettingsWorkingCopy.Font.Size = (float)font.Size;

            IFontDesc2 fontDesc2 = this._axisSettingsWorkingCopy.Font as IFontDesc2;
            if (fontDesc2 != null)
            {
                fontDesc2.Flags = (uint)Utils.GetFontFlags(font.Style);
            }

            this.ValueChanged();
        }

        /// <summary>FixedSpacing changed.</summary>
        /// <param name="bFixedSpacing">New FixedSpacing.</param>
        public void FixedSpacingChanged(bool bFixedSpacing)
        {
            // The fixed-spacing switch controls whether the distance and subdivision editors are
            // enabled, so accessibility is recomputed. No tick-mark check runs here.
            this._axisSettingsWorkingCopy.TickMarkFixedSpacing = bFixedSpacing;
            this.AdjustAccessibility(this._axisSettingsWorkingCopy.Mode);
            this.ValueChanged();
        }

        /// <summary>TickMarkDistance changed.</summary>
        /// <param name="stDistance">New distance.</param>
        public void TickMarkDistanceChanged(string stDistance)
        {
            // The text is cached before the check because CheckTickMarkDistance parses this field.
            this._stTickMarkDistance = stDistance;

            double dDistance = 0.0;
            this.CheckTickMarkDistance(out dDistance);
            // Storing depends only on the parsed magnitude exceeding 1E-10. When the check is
            // skipped (spacing off or Automatic mode), dDistance stays 0.0, so nothing is stored
            // and no change is raised.
            if (Math.Abs(dDistance) > 1E-10)
            {
                this._axisSettingsWorkingCopy.TickMarkFixedDistance = dDistance;
                this.ValueChanged();
            }
        }

        /// <summary>TickMarkSubdivisions changed.</summary>
        /// <param name="stCountSubdivisions">New tick mark count.</param>
        public void TickMarkSubdivisionsChanged(string stCountSubdivisions)
        {
            // Starts at 1. When the check is skipped (spacing off or Automatic mode), the text is
            // not parsed, so 1 is stored.
            int iCountSubdivisions = 1;
            CheckTickMarkSubdivisions(stCountSubdivisions, ref iCountSubdivisions);

            // A failed parse leaves 0 and nothing is stored. Any positive count is stored,
            // including one above 10, for which the check shows an error.
            if (0 < iCountSubdivisions)
            {
                this._axisSettingsWorkingCopy.TickMarkFixedSubdivisions = iCountSubdivisions;
                this.ValueChanged();
            }
        }

        #endregion

        #region internal functions

        /// <summary>
        /// Parse a string containing a value of the time axis.
        /// </summary>
        /// <param name="st">string to parse</param>
        /// <param name="d">result of parsing</param>
        /// <returns>true iff valid string for axis.</returns>
        private bool ParseAxisVal(string st, out double d)
        {
            bool bSucc = true;
            // Time-axis text is read as a duration in microseconds or the other time unit,
            // depending on the packet's resolution. Other axes take an IEC numeric literal
            // converted to double.
            if (EAxis.TimeAxis == this._eAxis)
            {
                bSucc = TraceConfigurationUtilitiesWrapper.ParseDuration(st, this._bMicroSeconds, out d);
            }
            else
            {
                bSucc = APEnvironment.TraceConfigurationUtilities.ParseIECToDouble(st, out d);
            }
            return bSucc;
        }

        /// <summary>
        /// Check min / max values.
        /// </summary>
        /// <param name="bMin">Indication, whether min or max was changed.</param>
        /// <param name="stMinVal">Minimum value.</param>
        /// <param name="stMaxVal">Maximum value.</param>
        /// <param name="dMin">Calculated minimum value.</param>
        /// <param name="dMax">Calculated maximum value.</param>
        private bool CheckMinMax(bool bMin, string stMinVal, string stMaxVal,
                                 bool bMinInit, bool bMaxInit,
                                 out double dMin, out double dMax)
        {
            dMin = 0;
            dMax = 0;

            // The checks run in stages. Each stage sets its error text and editor position before
            // the next one runs, so a failure reports the last stage that ran.
            bool bSucc = true;
            EditorPosition eEditorPosition = EditorPosition.Undefined;
            string stError = String.Empty;

            if (bSucc)
            {
                // The position is set even if the parse fails, so a bad minimum is reported on the
                // Minimum editor.
                bSucc = ParseAxisVal(stMinVal, out dMin);
                eEditorPosition = EditorPosition.Minimum;
                // A bound whose variable has no initial value gets ErrNoInitValue instead of a
                // format error.
                if (!bMinInit)
                {
                    stError = Strings.ErrNoInitValue;
                }
                else
                {
                    stError = Strings.ErrInvalidFormat;
                }
            }

            if (bSucc)
            {
                bSucc = ParseAxisVal(stMaxVal, out dMax);
                eEditorPosition = EditorPosition.Maximum;
                if (!bMaxInit)
                {
                    stError = Strings.ErrNoInitValue;
                }
                else
                {
                    stError = Strings.ErrInvalidFormat;
                }
            }

            if (bSucc)
            {
                // Equal bounds fail. Example: min 5, max 3, edited from the minimum field: both
                // parse, 5 < 3 is false, so ErrMinNotLessThanMax is shown on Minimum.
                bSucc = dMin < dMax;
                if (bMin)
                {
                    eEditorPosition = EditorPosition.Minimum;
                }
                else
                {
                    eEditorPosition = EditorPosition.Maximum;
                }
                stError = Strings.ErrMinNotLessThanMax;
            }

            // On success both editors receive an empty message and both positions leave the error
            // set. A fix on one bound thus also clears an ordering error shown on the other.
            if (bSucc)
            {
                this._axisSettingsControlModelListener.ShowError(EditorPosition.Minimum, string.Empty);
                this._axisSettingsControlModelListener.ShowError(EditorPosition.Maximum, string.Empty);

                this.RemoveError(EditorPosition.Minimum);
                this.RemoveError(EditorPosition.Maximum);
            }
            else
            {
                // Only the failing position is recorded. Undefined is never used here, because the
                // first stage always runs.
                this._axisSettingsControlModelListener.ShowError(eEditorPosition, stError);
                this.AddError(eEditorPosition);
            }

            return bSucc;
        }

        private bool CheckLength(string stLength, out double d)
        {
            d = 0;
            bool bSucc = true;
            string stError = string.Empty;

            if (bSucc)
            {
                // The length is parsed with the same time or value rules as the bounds, so a
                // time-axis length may be entered as a duration.
                bSucc = this.ParseAxisVal(stLength, out d);
                stError = Strings.ErrInvalidFormat;
            }

            if (bSucc)
            {
                // Zero and negative lengths fail with ErrLengthNotPositive.
                bSucc = 0.0 < d;
                stError = Strings.ErrLengthNotPositive;
            }

            if (bSucc)
            {
                stError = string.Empty;
            }

            // Always shows a message at Length: empty on success. The error set is left to the
            // caller.
            this._axisSettingsControlModelListener.ShowError(EditorPosition.Length, stError);

            return bSucc;
        }

        /// <summary>
        /// Convert value to string with/without unit for time axis.
        /// </summary>
        /// <param name="dValue">Value to convert.</param>
        /// <returns>String of value.</returns>
        private string ValueToStr(double dValue)
        {
            // Time-axis values are formatted with the formatter that matches the packet's
            // resolution, so the text round-trips through ParseAxisVal.
            if (this._eAxis == EAxis.TimeAxis)
            {
                if (_bMicroSeconds)
                    return APEnvironment.TraceConfigurationUtilities.LTimeToStr(dValue, 1.0);
                else
                    return TraceConfigurationUtilitiesWrapper.TimeToStr(dValue, 1.0);
            }

            // Non-time axes use the plain value formatter.
            return APEnvironment.TraceConfigurationUtilities.ValueToStr(dValue, 1.0);
        }

        /// <summary>Adjusts the accessibility of specifics elements of the controls.</summary>
        /// <param name="eAxisScaleMode">Mode to use (decides what should be enabled or disabled).</param>
        private void AdjustAccessibility(EAxisScaleMode eAxisScaleMode)
        {
            // Automatic disables min, max and length. Fixed enables only min and max. FixedSize
            // enables only length. Any other mode leaves these three unchanged.
            switch (eAxisScaleMode)
            {
                case EAxisScaleMode.Automatic:
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, false);
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, false);
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, false);
                    break;

                case EAxisScaleMode.Fixed:
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, true);
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, true);
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, false);
                    break;

                case EAxisScaleMode.FixedSize:
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Minimum, false);
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Maximum, false);
                    this._axisSettingsControlModelListener.SetEnabled(EditorPosition.Length, true);
                    break;
            }

            // Tick-mark options are available in every mode except Automatic, where GetRange
            // returns 0 and no fixed spacing applies.
            bool bEnableYTM = EAxisScaleMode.Automatic != eAxisScaleMode;
            this._axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarks, bEnableYTM);
            this._axisSettingsControlModelListener.SetEnabled(EditorPosition.FixedSpacing, bEnableYTM);
            // Distance and subdivisions also need fixed spacing, so FixedSpacingChanged must call
            // this method again.
            bEnableYTM = bEnableYTM && this._axisSettingsWorkingCopy.TickMarkFixedSpacing;
            this._axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarkDistance, bEnableYTM);
            this._axisSettingsControlModelListener.SetEnabled(EditorPosition.TickMarkSubdivisions, bEnableYTM);
        }

        /// <summary>Calls listener in so far as it is initialized.</summary>
        private void ValueChanged()
        {
            // Listeners are notified before the buffer recalculation, on every edit, even invalid
            // ones.
            if (this.ConfigChanged != null)
            {
                this.ConfigChanged(this, new EventArgs());
            }

            // The buffer size is recalculated only for a time axis with no recorded errors. It
            // uses the time range from the working copy, the task cycle time, the packet's cycle
            // divider, and the packet itself.
            if (_eAxis == EAxis.TimeAxis && _htErrors.Count == 0)
            {
                Utils.CalculateBufferSize(Utils.GetTimeAxisRange(this._axisSettingsWorkingCopy, _bMicroSeconds),
                    _ulTaskCycleTimeMicros, _traceMgrPacketWorkingCopy.EveryNCycles,
                    _traceMgrPacketWorkingCopy);
            }
        }

        ///<summary>Check the tick mark distance validity.</summary>
        ///<param name="dDistance">The tick mark distance of the axis.</param>
        ///<returns>True if the distance is valid, otherwise false.</returns>
        private bool CheckTickMarkDistance(out double dDistance)
        {
            dDistance = 0.0;
            bool bValid = true;
            String errStr = null;

            // The range depends on the current mode (see GetRange). It is read even when the
            // checks below are skipped.
            double range = GetRange();
            // The checks run only with fixed spacing in a non-Automatic mode. Otherwise the result
            // is valid and dDistance stays 0.0.
            if (_axisSettingsWorkingCopy.TickMarkFixedSpacing && _axisSettingsWorkingCopy.Mode != EAxisScaleMode.Automatic)
            {
                if (bValid)
                {
                    bValid = ParseAxisVal(_stTickMarkDistance, out dDistance);
                    errStr = Strings.ErrInvalidFormat;
                }

                if (bValid)
                {
                    // distance must be positive
                    bValid = 0.0 < dDistance;
                    errStr = Strings.ErrTickMarkDistanceNotPositive;
                }

                // Limits the grid to at most 20 lines. Example: range 10 with distance 0.5 gives
                // 20 and passes; distance 0.4 gives 25 and fails with ErrTickMarkDistanceTooSmall.
                if (bValid)
                {
                    // distance must yield no more than 20 lines
                    bValid = range / dDistance <= 20.0;
                    errStr = Strings.ErrTickMarkDistanceTooSmall;
                }

                // Needs more than one interval. Example: range 10 with distance 10 gives exactly 1
                // and fails with ErrTickMarkDistanceTooLarge.
                if (bValid)
                {
                    bValid = range / dDistance > 1;
                    errStr = Strings.ErrTickMarkDistanceTooLarge;
                }
            }

            if (bValid)
            {
                errStr = string.Empty;
            }

            _axisSettingsControlModelListener.ShowError(EditorPosition.TickMarkDistance, errStr);
            return bValid;
        }

        ///<summary>Check the tick mark subdivisions validity.</summary>
        ///<param name="iCountSubdivisions">Count of subdivisions.</param>
        ///<returns>True if valid, otherwise false.</returns>
        private bool CheckTickMarkSubdivisions(int iCountSubdivisions)
        {
            // Null text skips parsing, so only the given count is checked against the 1 to 10
            // range.
            return CheckTickMarkSubdivisions(null, ref iCountSubdivisions);
        }

        ///<summary>Check the tick mark subdivisions validity.</summary>
        ///<param name="stTickMarkSubdivisions">Count of subdivisions as text. May be null.</param>
        ///<param name="iCountSubdivisions">Count of subdivisions.</param>
        ///<returns>True if valid, otherwise false.</returns>
        private bool CheckTickMarkSubdivisions(string stTickMarkSubdivisions, ref int iCountSubdivisions)
        {
            bool bValid = true;
            String errStr = null;

            // Applies under the same condition as the distance check: fixed spacing in a
            // non-Automatic mode. Otherwise the result is valid with an empty message.
            if (_axisSettingsWorkingCopy.TickMarkFixedSpacing && _axisSettingsWorkingCopy.Mode != EAxisScaleMode.Automatic)
            {
                // When text is given, it is parsed into the ref count, replacing the caller's
                // starting value.
                if (bValid && stTickMarkSubdivisions != null)
                {
                    // Invariant culture with NumberStyles.Integer: surrounding whitespace and a
                    // leading sign are accepted; thousands separators and decimals are not. A
                    // failed parse sets the count to 0.
                    bValid = Int32.TryParse(stTickMarkSubdivisions, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out iCountSubdivisions);
                    errStr = Strings.ErrInvalidFormat;
                }

                if (bValid)
                {
                    bValid = iCountSubdivisions > 0;
                    errStr = Strings.ErrTickMarkSubdivisionsNotPositive;
                }

                if (bValid)
                {
                    // Allowed counts are 1 through 10 inclusive.
                    bValid = iCountSubdivisions <= 10;
                    errStr = Strings.ErrTickMarkSubdivisionsTooMany;
                }
            }

            if (bValid)
            {
                errStr = string.Empty;
            }

            _axisSettingsControlModelListener.ShowError(EditorPosition.TickMarkSubdivisions, errStr);
            return bValid;
        }

        private double GetRange()
        {
            double range = 0.0;
            // Automatic yields 0. Fixed yields max minus min. FixedSize yields the stored length.
            // Any other mode yields 0.
            switch (_axisSettingsWorkingCopy.Mode)
            {
                case EAxisScaleMode.Automatic:
                    range = 0.0;
                    break;
                case EAxisScaleMode.Fixed:
                    range = this._axisSettingsWorkingCopy.MaxVal - this._axisSettingsWorkingCopy.MinVal;
                    break;
                case EAxisScaleMode.FixedSize:
                    range = this._axisSettingsWorkingCopy.Range;
                    break;
            }
            return range;
        }

        /// <summary>Copies an axis _axisSettingsWorkingCopy to another (by value).</summary>
        /// <param name="source">Axis settings for source.</param>
        /// <param name="target">Axis settings for target.</param>
        internal static void CopyTo(IAxisSettings source, IAxisSettings target)
        {
            // Static, so it works on any two settings objects independent of a controller
            // instance. Base IAxisSettings members are copied first.
            target.Color = source.Color;
            target.Description = source.Description;
            target.DrawDescription = source.DrawDescription;
            target.DrawGrid = source.DrawGrid;
            // Font values are written into the target's existing Font object rather than sharing
            // the source object. Flags are copied only when both fonts implement IFontDesc2.
            target.Font.Name = source.Font.Name;
            target.Font.Size = source.Font.Size;
            if (target.Font is IFontDesc2 && source.Font is IFontDesc2)
            {
                ((IFontDesc2)target.Font).Flags = ((IFontDesc2)source.Font).Flags;
            }
            target.GridColor = source.GridColor;
            target.MaxVal = source.MaxVal;
            target.MinVal = source.MinVal;
            target.Mode = source.Mode;
            target.Range = source.Range;

            // Each newer interface's members are copied only when both source and target implement
            // it; otherwise the target keeps its own values for those members.
            IAxisSettings2 sourceAxisSettings2 = source as IAxisSettings2;
            IAxisSettings2 targetAxisSettings2 = target as IAxisSettings2;
            if (sourceAxisSettings2 != null && targetAxisSettings2 != null)
            {
                targetAxisSettings2.TickMarkFixedSpacing = sourceAxisSettings2.TickMarkFixedSpacing;
                targetAxisSettings2.TickMarkFixedDistance = sourceAxisSettings2.TickMarkFixedDistance;
                targetAxisSettings2.TickMarkFixedSubdivisions = sourceAxisSettings2.TickMarkFixedSubdivisions;
            }

            IAxisSettings3 sourceAxisSettings3 = source as IAxisSettings3;
            IAxisSettings3 targetAxisSettings3 = target as IAxisSettings3;
            if (sourceAxisSettings3 != null && targetAxisSettings3 != null)
            {
                targetAxisSettings3.GridStyleColor = sourceAxisSettings3.GridStyleColor;
                targetAxisSettings3.StyleFont = sourceAxisSettings3.StyleFont;
            }

            IAxisSettings4 sourceAxisSettings4 = source as IAxisSettings4;
            IAxisSettings4 targetAxisSettings4 = target as IAxisSettings4;
            if (sourceAxisSettings4 != null && targetAxisSettings4 != null)
            {
                targetAxisSettings4.AxisStyleColor = sourceAxisSettings4.AxisStyleColor;
            }

            IAxisSettings5 sourceAxisSettings5 = source as IAxisSettings5;
            IAxisSettings5 targetAxisSettings5 = target as IAxisSettings5;
            if (sourceAxisSettings5 != null && targetAxisSettings5 != null)
            {
                targetAxisSettings5.MinimumVariable = sourceAxisSettings5.MinimumVariable;
                targetAxisSettings5.MaximumVariable = sourceAxisSettings5.MaximumVariable;
            }
        }

        /// <summary>
        /// Opens the variable input assistant for the minimum or maximum field. A non-empty choice
        /// is applied as if typed, and then shown in the field.
        /// </summary>
        public void LauchInputAssistant(IWin32Window owner, EditorPosition eEditorPosition)
        {
            string stReturn = null;
            switch (eEditorPosition)
            {
                case EditorPosition.Minimum:
                    // The other bound is passed as empty. On the IAxisSettings5 path,
                    // MinMaxValueChangedAxisSettings5 then uses that bound's stored variable name.
                    stReturn = LauchInputAssistant(owner, _inputAssistantCategories); // Minimum infos
                    if (!string.IsNullOrEmpty(stReturn))
                    {
                        MinimumValueChanged(stReturn, string.Empty);
                        _axisSettingsControlModelListener.ShowMinimumValue(stReturn);
                    }
                    break;
                case EditorPosition.Maximum:
                    stReturn = LauchInputAssistant(owner, _inputAssistantCategories); // Maximum infos
                    if (!string.IsNullOrEmpty(stReturn))
                    {
                        // Mirrors the minimum case: the empty minimum text stands for the stored
                        // minimum variable on the IAxisSettings5 path.
                        MaximumValueChanged(string.Empty, stReturn);
                        _axisSettingsControlModelListener.ShowMaximumValue(stReturn);
                    }
                    break;
                default:
                    // Other positions are rejected only by a debug assertion; in release builds
                    // nothing happens.
                    Debug.Assert(false, "LauchInputAssistant: Unsupported EditorPosition value passed");
                    break;
            }
        }
        #endregion internal functions
    }
}
