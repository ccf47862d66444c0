/*
 * Drives an appearance settings dialog for a trace packet: all edits go to a working copy of the
 * packet's appearance settings, and SaveChanges copies that copy back onto the packet's own
 * settings object. Initialize has to run first; it sets up the time-axis controller, the common
 * y-axis controller and one controller per additional y-axis, then fills the view with colors, the
 * background mode and the axis descriptions. Controller ConfigChanged events and the view's
 * callbacks change the working copy, redraw the preview through a scaler built on that copy, and
 * re-run validation that turns OK and UseAsDefault on or off. Before committing, SaveChanges moves
 * variables attached to a renamed additional y-axis over to the axis's new label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings;
using PELTELOR.ElreVia.VisualStyles;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// Listens to the dialog view and reports back through the model listener; the view has to call
    /// Initialize before any other member.
    /// </summary>
    internal sealed class AppearanceSettingsDialogController : IAppearanceSettingsDialogViewListener
    {
        #region Fields

        private readonly IAppearanceSettingsDialogModelListener _appearanceSettingsDialogModelListener;
        /// <summary>
        /// The packet's own appearance object; it is written only by SaveChanges, so it still holds
        /// the labels from before the dialog opened.
        /// </summary>
        private readonly IAppearanceSettings _appearanceSettingsOriginal;
        /// <summary>
        /// Every edit goes here; Cancel needs no undo because nothing reaches the original until
        /// SaveChanges.
        /// </summary>
        private readonly IAppearanceSettings _appearanceSettingsWorkingCopy;
        private readonly ITraceMgrPacket _traceMgrPacketWorkingCopy;
        private readonly IAxisSettingsControlViewListener _xAxisController;
        /// <summary>
        /// Slot 0 always holds the common y-axis controller, and slot n holds the controller for
        /// additional axis n-1; DeleteAdditionalYAxis and AxisConfigurationSelected both depend on
        /// this offset of one.
        /// </summary>
        private readonly List<IAxisSettingsControlViewListener> _yAxisControllers;
        private readonly FixedScaler _scaler;
        private readonly ICollection<IVisualizationStyleEntry> _styleColors;
        private readonly IVisualizationStyle _visualizationStyle;
        private readonly ETraceMgrPacketConsumer _eConsumer;
        private ITrendVariableSettingsManager _TrendVarSettingsManager;
        /// <summary>
        /// Selection index from the view: 0 is the time axis, 1 the common y-axis and 2 or more an
        /// additional y-axis.
        /// </summary>
        private int _iSelectedAxisConfiguration;
        /// <summary>
        /// Maps each additional axis's label at open time (from the original settings) to its
        /// working-copy settings object; SaveChanges uses it to relabel attached variables.
        /// </summary>
        private Dictionary<string, IAxisSettings> _htPreviousAxisLabels;
        private const int _iIndexDefaultYAxis = 1;
        private readonly int _iProjectHandle;
        private Guid _gdVisualization;
        /// <summary>
        /// Created only when the diagram supports additional y-axes; it is null otherwise, and
        /// SaveChanges then skips relabeling.
        /// </summary>
        private ITraceMgrVariableAxisReferenceUpdater _traceMgrVariableAxisReferenceUpdater;
        #endregion

        #region Constructors

        internal AppearanceSettingsDialogController(IAppearanceSettingsDialogModelListener appearanceSettingsDialogModelListener, ITraceMgrPacket traceMgrPacketWorkingCopy, IAxisSettingsControlViewListener xAxisController, IAxisSettingsControlViewListener yAxisController, ITrendVariableSettingsManager TrendVarManager, int iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer)
        {
            // The working copy starts as factory defaults and then receives the original's values,
            // so the two objects never share state.
            _appearanceSettingsDialogModelListener = appearanceSettingsDialogModelListener;
            _appearanceSettingsWorkingCopy = AppearanceSettings.CreateDefault();
            _appearanceSettingsOriginal = traceMgrPacketWorkingCopy.Appearance;
            CopyTo(_appearanceSettingsOriginal, _appearanceSettingsWorkingCopy);
            _traceMgrPacketWorkingCopy = traceMgrPacketWorkingCopy;
            _xAxisController = xAxisController;
            _yAxisControllers = new List<IAxisSettingsControlViewListener>();
            _yAxisControllers.Add(yAxisController);
            _TrendVarSettingsManager = TrendVarManager;
            _eConsumer = eConsumer;
            _iProjectHandle = iProjectHandle;
            _gdVisualization = gdVisualization;
            xAxisController.ConfigChanged += OnAxisConfigChangedEventHandler;
            yAxisController.ConfigChanged += OnAxisConfigChangedEventHandler;
            // The scaler holds the working copy, so the preview always shows edits that have not
            // been saved.
            _scaler = new FixedScaler(_appearanceSettingsWorkingCopy);
            string str;
            // Style colors and the visualization style come from the project handle and
            // visualization id; the out message is not used.
            _styleColors = Common.Utils.GetStyleColors(iProjectHandle, gdVisualization, out str);
            _visualizationStyle = Common.Utils.GetVisualizationStyle(iProjectHandle, gdVisualization, out str);
        }
        #endregion

        #region IAppearanceSettingsDialogViewListener Members

        /// <summary>
        /// The order matters: the axis controllers are set up, then the variable tab, the colors
        /// and the background, then the additional y-axes are rebuilt, and the preview is drawn
        /// last once every input is in place.
        /// </summary>
        public void Initialize()
        {
            _xAxisController.Initialize(_appearanceSettingsWorkingCopy.TimeAxis, EAxis.TimeAxis, _traceMgrPacketWorkingCopy, _eConsumer);
            _yAxisControllers[0].Initialize(_appearanceSettingsWorkingCopy.YAxisCommon, EAxis.YCommon, _traceMgrPacketWorkingCopy, _eConsumer);
            // Index 0 here means the common y-axis description, not the time axis.
            ShowYAxisDescription(0);
            bool bTrendTrcMgrVarDataProviderTabIsVisible = false;
            if (_TrendVarSettingsManager != null && _appearanceSettingsWorkingCopy.Diagram is IDiagramSettings5)
            {
                _TrendVarSettingsManager.Initialize(_appearanceSettingsWorkingCopy.Diagram);
                bTrendTrcMgrVarDataProviderTabIsVisible = _TrendVarSettingsManager.DialogTabIsVisible;
                _appearanceSettingsDialogModelListener.ShowVariableSettingsTab(bTrendTrcMgrVarDataProviderTabIsVisible);
                // Once the tab is known to be hidden the manager is dropped, so
                // AxisConfigurationSelected and AddAdditionalYAxis then treat it as absent.
                if(!bTrendTrcMgrVarDataProviderTabIsVisible)
                {
                    // don't access to _TrendVarSettingsManager anymore
                    _TrendVarSettingsManager = null;
                }
            }
            else
                _appearanceSettingsDialogModelListener.ShowVariableSettingsTab(false);

            IDiagramSettings3 iDiagSettings3 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings3;
            INamedStyleColor iDiagSettings3StyleColor = null;
            // The plain background color as ARGB, passed next to the optional named style color so
            // the view can show either one.
            int iDiagSettings5Color = _appearanceSettingsWorkingCopy.Diagram.BgColor.ToArgb();
            if (iDiagSettings3 != null)
                iDiagSettings3StyleColor = iDiagSettings3.BgStyleColor;
            _appearanceSettingsDialogModelListener.ShowStyleColors(_styleColors);
            _appearanceSettingsDialogModelListener.ShowBackColor(iDiagSettings3StyleColor, iDiagSettings5Color);

            bool bBackColorEnabled = false;
            IDiagramSettings2 iDiagSettings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings2;
            IDiagramSettings4 iDiagSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (iDiagSettings4 != null)
            {
                _appearanceSettingsDialogModelListener.ShowDiagramBackground(iDiagSettings4.DrawBackground);
                // The back color editor is only useful when the background is drawn with a style
                // color; White ignores it.
                bBackColorEnabled = EDiagramBackground.StyleColor == iDiagSettings4.DrawBackground;
            }
            else if (iDiagSettings != null)
            {
                // Older settings store a bool: true maps to StyleColor and false to White.
                EDiagramBackground eDiagBg = iDiagSettings.UseBgColor != false ? EDiagramBackground.StyleColor : EDiagramBackground.White;
                _appearanceSettingsDialogModelListener.ShowDiagramBackground(eDiagBg);
                bBackColorEnabled = iDiagSettings.UseBgColor;
            }
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.BackColor, bBackColorEnabled);

            _appearanceSettingsDialogModelListener.ClearAdditionalYAxes();
            // Reset calls Initialize again, so every controller past the common y-axis one is
            // dropped before the additional axes are added again; without this they would pile up.
            _yAxisControllers.RemoveRange(1, _yAxisControllers.Count - 1);
            if (iDiagSettings4 != null)
            {
                IAxisSettings[] aAdditionalYAxes = iDiagSettings4.AdditionalYAxes;
                _htPreviousAxisLabels = new Dictionary<string, IAxisSettings>();
                int iAdditionalYAxis = 0;
                foreach (IAxisSettings axisSettings in aAdditionalYAxes)
                {
                    // False because these settings already sit in the model; adding them again
                    // would double the array.
                    AddAdditionalYAxis(axisSettings, false, bTrendTrcMgrVarDataProviderTabIsVisible);
                    // The key is the label from the original settings at the same index, since
                    // variables are still attached by that old label; axes with no shown label all
                    // share the empty key, and SaveChanges never looks that key up.
                    string sLabel = GetOriginalAdditionalYAxisDescription(iAdditionalYAxis);
                    _htPreviousAxisLabels[sLabel] = axisSettings;
                    iAdditionalYAxis++;
                    // The counter has already been incremented, so the first additional axis is
                    // shown as y-axis 1, matching ShowYAxisDescription's numbering.
                    ShowYAxisDescription(iAdditionalYAxis);
                }
                // Which updater is created depends on whether the packet belongs to a
                // visualization trend or to a trace.
                if (ETraceMgrPacketConsumer.eVisualization == this._eConsumer)
                    this._traceMgrVariableAxisReferenceUpdater = new TrendTraceMgrVariableAxisReferenceUpdater(this._traceMgrPacketWorkingCopy, this._iProjectHandle, this._gdVisualization);
                else
                    this._traceMgrVariableAxisReferenceUpdater = new TraceTraceMgrVariableAxisReferenceUpdater(this._traceMgrPacketWorkingCopy);
            }
            // The color variables are reused, this time for the time axis's color; the view gets
            // one axis color for all axes.
            iDiagSettings3StyleColor = null;
            if (_appearanceSettingsWorkingCopy.TimeAxis is IAxisSettings4)
            {
                iDiagSettings3StyleColor = ((IAxisSettings4)_appearanceSettingsWorkingCopy.TimeAxis).AxisStyleColor;
            }
            iDiagSettings5Color = ((IAxisSettings)_appearanceSettingsWorkingCopy.TimeAxis).Color.ToArgb();
            _appearanceSettingsDialogModelListener.ShowAxisColor(iDiagSettings3StyleColor, iDiagSettings5Color);
            
            UpdatePreview();
        }

        /// <summary>
        /// Relabeling happens before the copy-back, so _htPreviousAxisLabels still points at the
        /// edited working-copy axes whose new descriptions decide each variable's label.
        /// </summary>
        public void SaveChanges()
        {
            if (this._traceMgrVariableAxisReferenceUpdater != null)
            {
                bool bNeedsGuiUpdate = false;
                // The updater decides which variables need checking; a null result skips
                // relabeling and also skips the matching Endpdate call.
                ITraceMgrVariable[] aOutdatedTraceMgrVars = this._traceMgrVariableAxisReferenceUpdater.BeginUpdate();
                if (aOutdatedTraceMgrVars != null)
                {
                    IAxisSettings axisSettings;
                    string sOldLabel, sNewLabel;
                    foreach(ITraceMgrVariable var in aOutdatedTraceMgrVars)
                    {
                        ITraceMgrVariable4 var4 = var as ITraceMgrVariable4;
                        // Variables without the newer interface, or not attached to any labeled
                        // axis, keep their binding.
                        if (var4 == null || String.IsNullOrEmpty(var4.AttachedYAxis))
                            continue;
                        if (this._htPreviousAxisLabels.TryGetValue(var4.AttachedYAxis, out axisSettings))
                        {
                            sOldLabel = var4.AttachedYAxis;
                            sNewLabel = string.Empty;
                            // The new label follows the same rule as the key: the description only
                            // if it is shown and not empty. For example, an axis first labeled
                            // "Temp" and renamed "Temperature" moves its variables from "Temp" to
                            // "Temperature"; if its description is hidden, they get an empty
                            // label.
                            if (axisSettings.DrawDescription && !string.IsNullOrEmpty(axisSettings.Description))
                                sNewLabel = axisSettings.Description;

                            if (!sOldLabel.Equals(sNewLabel))
                            {
                                var4.AttachedYAxis = sNewLabel;
                                bNeedsGuiUpdate = true;
                            }
                        }
                    }
                    // The flag tells the updater whether any variable changed, so the GUI is
                    // refreshed only when needed.
                    this._traceMgrVariableAxisReferenceUpdater.Endpdate(bNeedsGuiUpdate);
                }
            }
            
            // Only now does the packet's own appearance object receive the edits.
            CopyTo(_appearanceSettingsWorkingCopy, _appearanceSettingsOriginal);
        }
        #endregion

        public void DiagramBackgroundChanged(EDiagramBackground eDiagramBackground)
        {
            IDiagramSettings2 settings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings2;
            IDiagramSettings4 settings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            // Newer diagram settings store the enum itself; older ones only keep whether a style
            // color is used, so White and any other non-style mode are stored the same way.
            bool bShowBackColor = EDiagramBackground.StyleColor == eDiagramBackground;
            if (settings4 != null)
                settings4.DrawBackground = eDiagramBackground;
            else if (settings != null)
                settings.UseBgColor = bShowBackColor;
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.BackColor, bShowBackColor);
            UpdatePreview();
        }

        /// <summary>
        /// The named color is stored only where the settings support it, while the plain color is
        /// always set, so older formats still get a concrete color.
        /// </summary>
        public void BackColorChanged(INamedStyleColor color)
        {
            IDiagramSettings3 settings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings3;
            if (settings != null)
                settings.BgStyleColor = color;
            _appearanceSettingsWorkingCopy.Diagram.BgColor = color.OriginalColor;
            UpdatePreview();
        }

        /// <summary>
        /// One axis color applies to the time axis, the common y-axis and every additional y-axis
        /// alike.
        /// </summary>
        public void AxisColorChanged(INamedStyleColor color)
        {
            IAxisSettings4 axisSettings4 = _appearanceSettingsWorkingCopy.TimeAxis as IAxisSettings4;
            IAxisSettings4 yAxisSettings4 = _appearanceSettingsWorkingCopy.YAxisCommon as IAxisSettings4;
            if (axisSettings4 != null)
                axisSettings4.AxisStyleColor = color;
            if (yAxisSettings4 != null)
                yAxisSettings4.AxisStyleColor = color;

            _appearanceSettingsWorkingCopy.TimeAxis.Color = color.OriginalColor;
            _appearanceSettingsWorkingCopy.YAxisCommon.Color = color.OriginalColor;
            XAxisConfig.colLabel = color.OriginalColor;
            YAxisConfig.colLabel = color.OriginalColor;

            IDiagramSettings4 diagSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (diagSettings4 != null)
            {
                int count = diagSettings4.AdditionalYAxes.Length;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        var axis4 = diagSettings4.AdditionalYAxes[i] as IAxisSettings4;
                        if (axis4 != null)
                        {
                            // The font is rebuilt with the same name, size and style but the new
                            // color, so the axis labels match the axis line.
                            axis4.StyleFont = new NamedStyleFont(axis4.StyleFont.LocalizedName, axis4.StyleFont.Name, axis4.StyleFont.Size, axis4.StyleFont.Style, color);
                            axis4.AxisStyleColor = color;
                            axis4.Color = color.OriginalColor;
                        }
                    }
                }
            }
            
            UpdatePreview();
        }

        /// <summary>
        /// Uses the user's saved default if there is one, otherwise factory settings; Initialize
        /// then rebuilds the whole view from the replaced working copy, and CheckOk re-validates
        /// it.
        /// </summary>
        public void Reset()
        {
            IAppearanceSettings defaultSettings = UserOptions.DefaultAppearance;
            // Default user settings not available -> take factory settings
            if (defaultSettings == null)
            {
                defaultSettings = AppearanceSettings.CreateDefault();
            }
            CopyTo(defaultSettings, _appearanceSettingsWorkingCopy);
            Initialize();
            CheckOk();
        }

        /// <summary>
        /// The values go into a fresh object, so later edits in this dialog don't change the stored
        /// default.
        /// </summary>
        public void UseAsDefault()
        {
            // make a copy of current settings
            IAppearanceSettings appearanceSettingsUserOptions = AppearanceSettings.CreateDefault();
            CopyTo(_appearanceSettingsWorkingCopy, appearanceSettingsUserOptions);

            // store it to user options
            UserOptions.DefaultAppearance = appearanceSettingsUserOptions;

            APEnvironment.MessageService.Information(Strings.AppearanceSavedAsDefault, string.Empty);
        }

        /// <summary>
        /// The help topic depends on whether the dialog serves a visualization trend or a trace.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            if (ETraceMgrPacketConsumer.eVisualization == _eConsumer)
                return "core_visualization.chm::/_visu_cmd_trend_configure_appearance_settings.html";
            else
                return "core_Visualization.chm::/visu_trace_edit_appearance.htm";
        }

        /// <summary>
        /// The packet handed to the constructor; its Appearance object only holds the edits after
        /// SaveChanges.
        /// </summary>
        public ITraceMgrPacket GetModifiedPackage()
        {
            return _traceMgrPacketWorkingCopy;
        }

        /// <summary>
        /// Delete is offered only for index 2 or more, meaning additional y-axes. When the variable
        /// tab is shown, the index also has to map to an existing controller: with the common axis
        /// plus two additional axes (3 controllers), selection 3 gives 3 - 1 = 2 &lt; 3.
        /// </summary>
        public void AxisConfigurationSelected(int iWhichConfiguration)
        {
            bool IsAtLeastTimeAxis = 1 < iWhichConfiguration;
            bool IsVariableTabVisible = true;
            if(_TrendVarSettingsManager?.DialogTabIsVisible ?? false)
            {
                IsVariableTabVisible = iWhichConfiguration - 1 < _yAxisControllers.Count;
            }
            bool bDelBtnEnabled = IsAtLeastTimeAxis & IsVariableTabVisible;
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.DeleteYAxis, bDelBtnEnabled);

            // Stored for DeleteAdditionalYAxis and OnAxisConfigChangedEventHandler, which both
            // read the selection later.
            _iSelectedAxisConfiguration = iWhichConfiguration;
        }

        /// <summary>
        /// Only diagram settings that support additional y-axes can take a new one; otherwise the
        /// call does nothing.
        /// </summary>
        public void AddAdditionalYAxis()
        {
            IDiagramSettings4 iDiagramSettings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (iDiagramSettings != null)
            {
                AxisSettings newAxisSettings = AxisSettings.CreateDefault(EAxis.AdditionalYAxis);
                // The new axis starts as a copy of the common y-axis, including its description.
                AxisSettingsControlController.CopyTo(_appearanceSettingsWorkingCopy.YAxisCommon, newAxisSettings);
                // Otherwise attached variables would stay bound to the tabed y-axis, that is common
                // to all variables that were not bound to any tabed y-axis beforehand.
                newAxisSettings.DrawDescription = true;
                bool bTrendTrcMgrVarDataProviderTabIsVisible = false;
                if (_TrendVarSettingsManager != null)
                    bTrendTrcMgrVarDataProviderTabIsVisible = _TrendVarSettingsManager.DialogTabIsVisible;
                int iAddedYAxisTagIndex = AddAdditionalYAxis(newAxisSettings, true, bTrendTrcMgrVarDataProviderTabIsVisible);
                ShowYAxisDescription(iAddedYAxisTagIndex);
                // Validation runs because the copied description can clash: two axes added one
                // after another both carry the common axis's description, and CheckOk then turns
                // OK off until one is renamed.
                CheckOk();
            }
        }

        /// <summary>
        /// Removes the selected additional axis from three places: the settings array, the view,
        /// and the controller list with its event subscription.
        /// </summary>
        public void DeleteAdditionalYAxis()
        {
            IDiagramSettings4 iDiagramSettings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (iDiagramSettings != null)
            {
                var aAdditonalYAxis = new List<IAxisSettings>();
                aAdditonalYAxis.AddRange(iDiagramSettings.AdditionalYAxes);

                var indexOffset = 2;//(0 = time axis) + (1 = common yaxis)
                // The selection index minus 2 gives the array index; for example, selection 3 is
                // the second additional axis, index 1, whose controller sits at slot 2.
                int index = _iSelectedAxisConfiguration - (indexOffset);
                
                if (index < aAdditonalYAxis.Count)
                {
                    aAdditonalYAxis.RemoveAt(index);
                    // The array is built again and assigned back as a whole instead of being
                    // edited in place, so the settings setter sees the change.
                    iDiagramSettings.AdditionalYAxes = aAdditonalYAxis.ToArray();
    
                    IAxisSettingsControlViewListener removedAxisController = _yAxisControllers[index + 1];
                    _appearanceSettingsDialogModelListener.DeleteAdditionalYAxis(index);

                    // The handler is unsubscribed so the removed control no longer triggers
                    // preview updates or validation.
                    removedAxisController.ConfigChanged -= OnAxisConfigChangedEventHandler;
                    _yAxisControllers.RemoveAt(index + 1);
                    CheckOk();
                }
            }
        }
        #region Additional Y-Axes

        /// <summary>
        /// Returns the Y-axis description of the additional Y-axis to the specified additional Y-axis index
        /// iWhichAdditionalYAxis. If the described Y-axis doesn't exist a String.Empty is returned.
        /// </summary>
        /// <param name="iWhichAdditionalYAxis"></param>
        /// <returns></returns>
        private string GetAdditionalYAxisDescrption(int iWhichAdditionalYAxis)
        {
            // Reads the working copy, so it reflects edits; an index past the end gives an empty
            // string.
            string sEmpty = string.Empty;
            IDiagramSettings4 iDiagramSettings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (iDiagramSettings != null)
            {
                IAxisSettings[] axisSettings = iDiagramSettings.AdditionalYAxes;
                if (iWhichAdditionalYAxis < axisSettings.Length)
                {
                    IAxisSettings axisSetting = axisSettings[iWhichAdditionalYAxis];
                    if (axisSetting != null &&
                        axisSetting.DrawDescription &&
                        !String.IsNullOrEmpty(axisSetting.Description))
                        sEmpty = axisSetting.Description;
                }
            }
            return sEmpty;
        }

        /// <summary>
        /// Reads the original settings, which stay unchanged until SaveChanges; this gives the
        /// label variables are still attached to.
        /// </summary>
        private string GetOriginalAdditionalYAxisDescription(int iWhichAdditionalYAxis)
        {
            IDiagramSettings4 iDiagramSettings = _appearanceSettingsOriginal.Diagram as IDiagramSettings4;
            if (iDiagramSettings != null && iWhichAdditionalYAxis < iDiagramSettings.AdditionalYAxes.Length)
            {
                IAxisSettings axisSetting = iDiagramSettings.AdditionalYAxes[iWhichAdditionalYAxis];
                if (axisSetting != null && axisSetting.DrawDescription && !String.IsNullOrEmpty(axisSetting.Description))
                    return axisSetting.Description;
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds an additional Y-axis to the axis settings.
        /// </summary>
        /// <param name="axisSettings">new axis settings</param>
        /// <param name="bAddAxisSettingsToModel">determines whether the settings should be added to the model or if the settings are already contained in the model.</param>
        /// <returns>Returns the number of the additional Y-axis.</returns>
        private int AddAdditionalYAxis(IAxisSettings axisSettings, bool bAddAxisSettingsToModel, bool bTrendVarTabIsVisible)
        {
            // Stays 0 when the view returns no control or the diagram has no additional axes, and
            // callers then refresh the common y-axis description instead.
            int axisIndex = 0;
            IDiagramSettings4 iDiagramSettings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
            if (iDiagramSettings != null)
            {
                IAxisSettingsControlViewListener axisSettingsView = _appearanceSettingsDialogModelListener.AddAdditionalYAxis(bTrendVarTabIsVisible);
                if (axisSettingsView != null)
                {
                    // The controller is added before Initialize so its slot matches the axis's
                    // position in the settings array.
                    _yAxisControllers.Add(axisSettingsView);
                    axisSettingsView.ConfigChanged += OnAxisConfigChangedEventHandler;
                    axisSettingsView.Initialize(axisSettings, EAxis.AdditionalYAxis, _traceMgrPacketWorkingCopy, _eConsumer);

                    if (bAddAxisSettingsToModel)
                    {
                        List<IAxisSettings> additonalAxisSettings = new List<IAxisSettings>();
                        additonalAxisSettings.AddRange(iDiagramSettings.AdditionalYAxes);
                        additonalAxisSettings.Add(axisSettings);
                        // The array is built again and assigned back whole; when
                        // bAddAxisSettingsToModel is false the settings are already in the array
                        // and must not be added twice.
                        iDiagramSettings.AdditionalYAxes = additonalAxisSettings.ToArray();
                    }
                    // The count after adding, which is the 1-based number ShowYAxisDescription
                    // uses; adding a third axis returns 3.
                    axisIndex = iDiagramSettings.AdditionalYAxes.Length;
                }
            }
            return axisIndex;
        }
        #endregion

        #region Supervising

        /// <summary>
        /// Stops at the first invalid y-axis controller and shows its message if it has one; when
        /// all are valid it clears the message. Reading this property therefore changes what the
        /// view shows.
        /// </summary>
        private bool HaveYAxesValidConfiguration
        {
            get
            {
                string error = null;
                foreach (var _yAxisController in _yAxisControllers)
                    if (!_yAxisController.HasValidConfiguration(out error))
                    {
                        if (!string.IsNullOrEmpty(error))
                        {
                            SetOkAndUseAsDefaultErrorMsg(error);
                        }
                        return false;
                    }
                SetOkAndUseAsDefaultErrorMsg(string.Empty);
                return true;
            }
        }

        /// <summary>
        /// OK and UseAsDefault always show the same message, because saving invalid settings as the
        /// default is blocked just like confirming them.
        /// </summary>
        private void SetOkAndUseAsDefaultErrorMsg(string msg)
        {
            _appearanceSettingsDialogModelListener.ShowError(EditorPosition.Ok, msg);
            _appearanceSettingsDialogModelListener.ShowError(EditorPosition.UseAsDefault, msg);
        }

        private void SetOkEnabled(bool enabled)
        {
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.Ok, enabled);
            _appearanceSettingsDialogModelListener.SetEnabled(EditorPosition.UseAsDefault, enabled);
        }

        /// <summary>
        /// The time axis is checked first, and because &amp;&amp; stops early, the y-axes are not
        /// checked while the time axis is invalid. After that, the shown additional-axis
        /// descriptions must be unique.
        /// </summary>
        private void CheckOk()
        {
            string errorString = null;
            bool bOkEnabled = _xAxisController.HasValidConfiguration(out errorString) && this.HaveYAxesValidConfiguration;
            // check axis name duplicates
            if (bOkEnabled)
            {
                IDiagramSettings4 iDiagramSettings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
                if (iDiagramSettings != null)
                {
                    IAxisSettings[] axisSettings = iDiagramSettings.AdditionalYAxes;
                    var htYAxisNames = new Dictionary<string, object>();
                    var sDuplicateError = string.Empty;
                    for (int i = 0; bOkEnabled && i < axisSettings.Length; i++)
                    {
                        string sDezcriptionStr = null;
                        // Hidden or empty descriptions are left out of the check, so any number of
                        // unlabeled axes can exist.
                        if (axisSettings[i].DrawDescription &&
                            !string.IsNullOrEmpty(axisSettings[i].Description))
                            sDezcriptionStr = axisSettings[i].Description;
                        if (sDezcriptionStr == null)
                            continue;
                        // With labels "Temp", "Pressure", "Temp", the third entry is found again,
                        // OK is turned off and the loop stops there.
                        if (htYAxisNames.ContainsKey(sDezcriptionStr))
                        {
                            bOkEnabled = false;
                            sDuplicateError = Strings.TraceDuplicateYAxisDescription_Error;
                        }
                        else
                        {
                            htYAxisNames.Add(sDezcriptionStr, null);
                        }
                    }

                    // An empty message clears any earlier duplicate error when there is no clash.
                    SetOkAndUseAsDefaultErrorMsg(sDuplicateError);
                    _appearanceSettingsDialogModelListener.ShowError(EditorPosition.Ok, sDuplicateError);
                }
            }
            SetOkEnabled(bOkEnabled);
        }

        /// <summary>
        /// Fires for any axis control: the preview is redrawn, validation runs again, and the
        /// selected y-axis's heading is refreshed.
        /// </summary>
        private void OnAxisConfigChangedEventHandler(object sender, EventArgs args)
        {
            UpdatePreview();
            CheckOk();
            // Selection 0 is the time axis and has no y-axis description; selection 1 maps to
            // y-axis 0 (common), selection 2 to the first additional axis.
            if (1 <= _iSelectedAxisConfiguration)
            {
                int iWhichYAxis = _iSelectedAxisConfiguration - 1;
                ShowYAxisDescription(iWhichYAxis);
            }
        }

        /// <summary>
        /// Index 0 is the common y-axis and n is additional axis n-1. A shown label is added after
        /// the generic y-axis text; an index past the end sends an empty string.
        /// </summary>
        private void ShowYAxisDescription(int iWhichYAxis)
        {
            if (0 <= iWhichYAxis)
            {
                IAxisSettings axisSetting = null;
                if (iWhichYAxis == 0)
                    axisSetting = _appearanceSettingsWorkingCopy.YAxisCommon;
                else
                {
                    int index = iWhichYAxis - 1;
                    IDiagramSettings4 iDiagramSettings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
                    if (iDiagramSettings != null)
                    {
                        IAxisSettings[] axisSettings = iDiagramSettings.AdditionalYAxes;
                        if (index < axisSettings.Length)
                            axisSetting = axisSettings[index];
                    }
                }
                string sDescription = String.Empty;
                if (axisSetting != null)
                {
                    if (axisSetting.DrawDescription && !String.IsNullOrEmpty(axisSetting.Description))
                        sDescription = String.Format("{0} {1}", Strings.TraceYAxis_Text, axisSetting.Description);
                    else
                        sDescription = Strings.TraceYAxis_Text;
                }
                _appearanceSettingsDialogModelListener.ShowYAxisDescription(iWhichYAxis, sDescription);
            }
        }

        #endregion

        #region Visualization

        /// <summary>
        /// The three configs are built again on every call, so the preview always shows the working
        /// copy as it is now.
        /// </summary>
        private void UpdatePreview()
        {
            _appearanceSettingsDialogModelListener.UpdatePreview(_scaler, DiagramConfig, XAxisConfig, YAxisConfig);
        }

        /// <summary>
        /// Background precedence: the plain color, then a derived style color if one is set, and
        /// finally White when the background mode is not StyleColor. White always wins over any
        /// color.
        /// </summary>
        private PlotDiagramConfig DiagramConfig
        {
            get
            {
                Color bgColor = _appearanceSettingsWorkingCopy.Diagram.BgColor;
                // common for IDiagramSettingsV3 and IDiagramSettingsV4
                IDiagramSettings3 iDiagSettings3 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings3;
                if (iDiagSettings3 != null && iDiagSettings3.BgStyleColor != null)
                {                 
                    // The named style color is resolved through the current visualization style,
                    // with the plain color as fallback.
                    bgColor = Common.Utils.DeriveEffectiveStyleColor(_visualizationStyle, _styleColors, iDiagSettings3.BgStyleColor, iDiagSettings3.BgColor.ToArgb());
                }
                // IDiagramSettingsV2
                IDiagramSettings2 iDiagSettings = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings2;

                // IDiagramSettingsV4
                IDiagramSettings4 iDiagSettings4 = _appearanceSettingsWorkingCopy.Diagram as IDiagramSettings4;
                if (iDiagSettings4 != null && EDiagramBackground.StyleColor != iDiagSettings4.DrawBackground)
                    bgColor = Color.White;
                else if (iDiagSettings != null && iDiagSettings.UseBgColor == false)
                    bgColor = Color.White;

                // The same color is passed for both parameters.
                return new PlotDiagramConfig(bgColor, bgColor);

            }
        }

        /// <summary>
        /// Resolution from the packet decides whether the time axis is built for microseconds.
        /// </summary>
        private PlotAxisConfig XAxisConfig
        {
            get
            {
                return CnfH.CnvtAxisSettings(_appearanceSettingsWorkingCopy.TimeAxis, PlotAxisConfig.EType.XMajor, CnfH.CreateViewSettings(_appearanceSettingsWorkingCopy.TimeAxis),
                    Common.Utils.IsResolutionMicroseconds(_traceMgrPacketWorkingCopy), _visualizationStyle, _styleColors);
            }
        }

        /// <summary>
        /// Only the common y-axis feeds the preview; additional axes are not drawn in it.
        /// </summary>
        private PlotAxisConfig YAxisConfig
        {
            get
            {
                return CnfH.CnvtAxisSettings(_appearanceSettingsWorkingCopy.YAxisCommon, PlotAxisConfig.EType.YMajor, CnfH.CreateViewSettings(_appearanceSettingsWorkingCopy.YAxisCommon),
                    Common.Utils.IsResolutionMicroseconds(_traceMgrPacketWorkingCopy), _visualizationStyle, _styleColors);
            }
        }

        #endregion

        #region Static Helper Methods
        // Why doesn't AppearanceSettings implement IClonable?
        internal static void CopyTo(IAppearanceSettings source, IAppearanceSettings target)
        {
            // deal with the new hard coded provided NamedStyleColors: source and target have to be different objects to prevent a deep loop (see endless recursion in setter due to a self assignment)
            if (target.TimeAxis is IAxisSettings4 && source.TimeAxis is IAxisSettings4)
                (target.TimeAxis as IAxisSettings4).AxisStyleColor = (source.TimeAxis as IAxisSettings4).AxisStyleColor;
            // Named style colors are copied before the general axis copy, on each axis that
            // supports them.
            if (target.YAxisCommon is IAxisSettings4 && source.YAxisCommon is IAxisSettings4)
                (target.YAxisCommon as IAxisSettings4).AxisStyleColor = (source.YAxisCommon as IAxisSettings4).AxisStyleColor;

            // The general axis copy handles everything else on the time axis and the common
            // y-axis.
            AxisSettingsControlController.CopyTo(source.TimeAxis, target.TimeAxis);
            AxisSettingsControlController.CopyTo(source.YAxisCommon, target.YAxisCommon);

            // IDiagramSettingsV1
            target.Diagram.BgColor = source.Diagram.BgColor;

            // IDiagramSettingsV2
            if (target.Diagram is IDiagramSettings2 && source.Diagram is IDiagramSettings2)
                ((IDiagramSettings2)target.Diagram).UseBgColor = ((IDiagramSettings2)source.Diagram).UseBgColor;

            // IDiagramSettingsV3
            if (target.Diagram is IDiagramSettings3 && source.Diagram is IDiagramSettings3)
                ((IDiagramSettings3)target.Diagram).BgStyleColor = ((IDiagramSettings3)source.Diagram).BgStyleColor;
            
            // IDiagramSettingsV4
            if (target.Diagram is IDiagramSettings4 && source.Diagram is IDiagramSettings4)
            {
                // The additional-axis arrays are matched by index.
                IAxisSettings[] aSrcAxis = ((IDiagramSettings4)source.Diagram).AdditionalYAxes;
                IAxisSettings[] aDestAxis = ((IDiagramSettings4)target.Diagram).AdditionalYAxes;
                int iLen = 0;
                // A target that is empty or a different length gets a new array of defaults the
                // size of the source. For example, source 3 and target 2 gives three new defaults,
                // and all three are then copied.
                if (aDestAxis.Length == 0 || (aSrcAxis.Length != aDestAxis.Length))
                {
                    iLen = aSrcAxis.Length;
                    aDestAxis = new AxisSettings[iLen];
                    for (int i = 0; i < iLen; i++)
                    {
                        aDestAxis[i] = AxisSettings.CreateDefault(EAxis.AdditionalYAxis);
                    }
                    ((IDiagramSettings4)target.Diagram).AdditionalYAxes = aDestAxis;//To get Models.Settings.AccessStateChanged called!
                }
                // After any resize the lengths are equal, so all source axes are copied into the
                // target's own objects.
                iLen = Math.Min(aSrcAxis.Length, aDestAxis.Length);
                for (int i = 0; i < iLen; i++)
                {
                    // Values are copied into the target's existing objects, so the target never
                    // holds a reference to a source axis.
                    AxisSettingsControlController.CopyTo(aSrcAxis[i], aDestAxis[i]);
                }
                ((IDiagramSettings4)target.Diagram).DrawBackground = ((IDiagramSettings4)source.Diagram).DrawBackground;
            }
            // Variable settings are handed over through the target's refresh method, not set
            // directly.
            if(target.Diagram is IDiagramSettings5 && source.Diagram is IDiagramSettings5)
            {
                ((IDiagramSettings5)target.Diagram).RefreshVariableSettings(((IDiagramSettings5)source.Diagram).VariableSettings);
            }
        }

        #endregion
    }
}
