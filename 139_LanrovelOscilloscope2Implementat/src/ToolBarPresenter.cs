/*
 * Drives the oscilloscope toolbar: command names clicked in the toolbar view are dispatched to
 * handlers that act on the oscilloscope view, the device facade, the graph view and a series of
 * modal popup dialogs. Toolbar enabled and checked states are recomputed in RefreshCommandStates.
 * That refresh runs after commands and whenever the selected oscillogram, its channel signal
 * sources or the device connection state change. Initialize must run first, because it stores the
 * toolbar view and subscribes the event handlers that Cleanup later removes. The OscilloscopeView
 * property must be set before commands run, since most handlers reach the graph, status and
 * oscillogram collection through it. A multi-dialog safety validation flow keeps its session state
 * in this instance: the parameter storage, the test and function lists and the selected test.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Commands = Lanrovel.Engineering.Oscilloscope.Contracts.View.CommandNames;

namespace Lanrovel.Oscilloscope2.Implementations.Presenter
{
    /// <summary>
    /// Presenter of the toolbar.
    /// </summary>
    internal sealed class ToolBarPresenter : IToolBarPresenter
    {
        /// <summary>
        /// The selected oscillogram.
        /// </summary>
        private IOscillogram _selectedOscillogram;

        /// <summary>
        /// The associated oscilloscope view.
        /// </summary>
        private IOscilloscopeView _oscilloscopeView;

        /// <summary>
        /// Memento of the file save view.
        /// </summary>
        private object _fileSaveViewMemento;

        /// <summary>
        /// Memento of the file selection view.
        /// </summary>
        private object _fileSelectionViewMemento;

        /// <summary>
        /// File Extension for legacy oscillogram files.
        /// </summary>
        private const string FileExtensionLegacy = "los_xml";

        /// <summary>
        /// File Extension for oscillogram files.
        /// </summary>
        private const string FileExtension = "los";

        /// <summary>
        /// name of positive test for Safe Direction
        /// </summary>
        private const string SD_Out1_PositiveTest = "SD_Out1_Positive";

        /// <summary>
        /// The available safety tests, sorted by test index.
        /// </summary>
        private List<ISafetyTest> _availableSafetyTest = new List<ISafetyTest>();

        /// <summary>
        /// Safety Test where all available tests are stored.
        /// </summary>
        private List<ISafetyTest> _allSafetyTest = new List<ISafetyTest>();

        /// <summary>
        /// Safety Function where all available function are stored.
        /// </summary>
        private List<ISafetyFunction> _allSafetyFunctions = new List<ISafetyFunction>();

        /// <summary>
        /// The selected Safety test.
        /// </summary>
        private ISafetyTest _selectedSafetyTest = null;

        /// <summary>
        /// The safety parameter value storage.
        /// </summary>
        private ISafetyParameterValueStorage _safetyParameterValueStorage;

        /// <summary>
        /// Indicates whether the safety notes have been confirmed.
        /// </summary>
        private static bool isSafetyNotesConfirmed = false;

        /// <summary>
        /// Variable to control if oscillogram shall be saved as external file.
        /// </summary>
        private bool saveAsExternalFileUntilRestart = false;

        #region IPresenter Members

        /// <summary>
        /// Initializes the presenter.
        /// </summary>
        /// <param name="view">The toolbar view.</param>
        public void Initialize(IView view)
        {
            // The as-cast yields null for any view that is not an IToolBarView, so a wrong view
            // type is reported by the exception below rather than by a later null access; the
            // property is left null in that case.
            ToolBarView = view as IToolBarView;
            if (ToolBarView == null)
            {
                throw new InvalidCastException("View instance is of wrong type.");
            }

            // Only the oscillogram selected at initialization is captured here; later selection
            // changes arrive through Oscillograms_OscillogramSelected, which is wired up in the
            // OscilloscopeView setter.
            _selectedOscillogram = ToolBarView.Oscillograms.SelectedOscillogram;

            if (_selectedOscillogram != null)
            {
                // Subscribing to the selected oscillogram's channel events makes adding or
                // removing a signal source trigger a refresh, for example to enable Save once the
                // first channel exists.
                _selectedOscillogram.Channels.ChannelSignalSourceChanged += Channels_ChannelSignalSourceChanged;
            }

            // Both subscriptions stay active until Cleanup removes them; the connection handler
            // refreshes the toolbar, so connecting or disconnecting the device enables or disables
            // recording commands without a click.
            ToolBarView.ToolBase.PropertyChanged += ToolBase_PropertyChanged;

            ToolBarView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged += DeviceAdapter_ConnectionStateChanged;

            // Starts with a storage built from an empty hash table, so
            // ClearSafetyOscilloscopeConfiguration has an object to work with before any parameter
            // upload; ExecuteFlowFromSelectFunction replaces it once an upload dialog is
            // committed.
            _safetyParameterValueStorage = ToolBarView.ToolBase.ModelFactory.CreateSafetyParameterValueStorage(ToolBarView.ToolBase, new Hashtable());
            
            // Passing null selects the "no usable oscillogram" branch of RefreshCommandStates,
            // which disables Save, Copy, Print, Zoom and the scaling commands. At this point
            // _oscilloscopeView may still be unset, which makes connected false and keeps
            // LoadOscillogram disabled.
            RefreshCommandStates(null);
        }

        /// <summary>
        /// Cleans up the presenter.
        /// </summary>
        public void Cleanup()
        {
            // The refresh has to happen before ToolBarView is cleared below; once it is null,
            // RefreshCommandStates returns immediately without touching the toolbar.
            RefreshCommandStates(null);

            // Removes the handler that the OscilloscopeView setter attached, so the collection no
            // longer calls back into this released presenter.
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;

            if (_selectedOscillogram != null)
            {
                // Detached through the field because that field tracks the oscillogram whose
                // channel event currently has a handler; the handler was added in Initialize or in
                // Oscillograms_OscillogramSelected.
                _selectedOscillogram.Channels.ChannelSignalSourceChanged -= Channels_ChannelSignalSourceChanged;
            }

            if (ToolBarView != null)
            {
                ToolBarView.ToolBase.PropertyChanged -= ToolBase_PropertyChanged;

                ToolBarView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged -= DeviceAdapter_ConnectionStateChanged;
            }

            // Clearing both references makes every later RefreshCommandStates call a no-op through
            // its ToolBarView null check.
            _selectedOscillogram = null;
            ToolBarView = null;
        }

        /// <summary>
        /// Updates the tool bar view.
        /// </summary>
        public void UpdateView()
        {
            // Refreshes against the cached selection kept up to date by the selection callback,
            // not by querying the view's collection.
            RefreshCommandStates(_selectedOscillogram);
        }

        /// <summary>
        /// Gets the toolbar view.
        /// </summary>
        public IToolBarView ToolBarView { get; private set; }
        #endregion

        #region IToolBarPresenter Members

        /// <summary>
        /// Gets or sets the container view.
        /// </summary>
        public IOscilloscopeView OscilloscopeView
        {
            get
            {
                // Returns the stored container view; many handlers dereference it directly, so it
                // has to be assigned before commands are clicked.
                return _oscilloscopeView;
            }
            set
            {
                // Unsubscribing from the previous view's collection first ensures that replacing
                // the container never leaves two selection handlers attached; setting the same
                // view again ends with exactly one.
                if (_oscilloscopeView != null)
                {
                    _oscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;
                }

                _oscilloscopeView = value;

                if (_oscilloscopeView != null)
                {
                    // Assigning null only detaches; RefreshCommandStates then treats the device as
                    // not connected, because connected requires _oscilloscopeView.
                    _oscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected += Oscillograms_OscillogramSelected;
                }
            }
        }

        /// <summary>
        /// Is called when a command has been clicked.
        /// </summary>
        /// <param name="name">The name of the command.</param>
        public bool CommandClicked(string name)
        {
            // Returns the handler's result for known command names and false for any other name;
            // most handlers return true even when they do nothing, for example after a cancelled
            // dialog.
            switch (name)
            {
                // Both recording command names lead to the same handler, which starts the selected
                // online oscillogram.
                case Commands.StartRecording2:
                case Commands.StartRecording:
                    return ExecuteStartRecording();
                case Commands.StartConfiguredRecording:
                    return ExecuteStartConfiguredRecording();
                case Commands.StopRecording:
                    return ExecuteStopRecording();
                case Commands.ActivateTriggerOption:
                    {
                        // Both states are read before anything is toggled, so the checks below see
                        // the values from before the click.
                        var startActive = ToolBarView.GetCommandChecked(Commands.ActivateTriggerOption);
                        var writeSettingsActive = ToolBarView.GetCommandChecked(Commands.WriteSettingsToDeviceOption);

                        // After this handler at least one of the two options is checked. Example:
                        // trigger checked and write unchecked gives trigger unchecked and write
                        // checked; both checked gives trigger unchecked with write kept; trigger
                        // unchecked gives trigger checked.
                        ToolBarView.SetCommandChecked(name, !startActive);

                        if (!writeSettingsActive)
                        {
                            if (startActive)
                            {
                                ToolBarView.SetCommandChecked(Commands.WriteSettingsToDeviceOption, true);
                            }
                        }
                    }
                    return true;
                case Commands.WriteSettingsToDeviceOption:
                    {
                        // This mirrors the trigger case with the roles swapped. Write checked and
                        // trigger unchecked turns write off and trigger on, so
                        // ExecuteStartConfiguredRecording always has an action to perform after a
                        // click here.
                        var startActive = ToolBarView.GetCommandChecked(Commands.ActivateTriggerOption);
                        var writeSettingsActive = ToolBarView.GetCommandChecked(Commands.WriteSettingsToDeviceOption);
                        ToolBarView.SetCommandChecked(name, !writeSettingsActive);

                        if (!startActive)
                        {
                            if (writeSettingsActive)
                            {
                                ToolBarView.SetCommandChecked(Commands.ActivateTriggerOption, true);
                            }
                        }
                    }
                    return true;
                case Commands.Load:
                    return ExecuteLoad();
                case Commands.Save:
                    return ExecuteSave();
                case Commands.Close:
                    return ExecuteClose();
                case Commands.CopyAsText:
                    return ExecuteCopyAsText();
                case Commands.CopyAsTable:
                    return ExecuteCopyAsTable();
                case Commands.CopyAsImage:
                    return ExecuteCopyAsImage();
                case Commands.CopyAsRawValues:
                    return ExecuteCopyAsRawValues();
                case Commands.Print:
                    return ExecutePrint();
                case Commands.Zoom:
                    return ExecuteZoom();
                case Commands.ShowCursor:
                    return ExecuteShowCursor();
                case Commands.CenterCursor1:
                    return ExecuteCenterCursor1();
                case Commands.CenterCursor2:
                    return ExecuteCenterCursor2();
                case Commands.LoadOscillogram:
                    return ExecuteLoadOscillogram();
                case Commands.Autoscale:
                    return ExecuteAutoscale();
                case Commands.SetAllToZeroLevel:
                    return ExecuteSetAllToZeroLevel();
                case Commands.ResetRecordingSetup:
                    return ExecuteResetRecordingSetup();
                case Commands.ToolSettings:
                    return ExecuteToolSettings();
                // The safety validation handler returns nothing, so this command always reports
                // itself as handled.
                case Commands.StartSafetyValidation:
                    ExecuteSafetyValidation();
                    return true;

                case Commands.SafetyTestPassed:
                    // Records the verdict on the test object itself, so the status is seen when
                    // the same instance is listed again in the selection dialog.
                    if (_selectedSafetyTest != null)
                    {
                        _selectedSafetyTest.UpdateTestStatus(TestStatus.Passed);
                    }

                    // Clears the oscilloscope configuration applied for the test, then restarts
                    // the flow at the parameter upload dialog so the user can pick the next test.
                    ToolBarView.ToolBase.FrameSafetyValidationFactory.CreateSafetyValidation().ClearSafetyOscilloscopeConfiguration(ToolBarView.ToolBase, _safetyParameterValueStorage);

                    ExecuteFlowFromSelectFunction();
                    return true;

                case Commands.SafetyTestFailed:
                    if (_selectedSafetyTest != null)
                    {
                        // This is the same sequence as the passed case, but it records a failed
                        // status before clearing the configuration and returning to test
                        // selection.
                        _selectedSafetyTest.UpdateTestStatus(TestStatus.Failed);
                    }

                    ToolBarView.ToolBase.FrameSafetyValidationFactory.CreateSafetyValidation().ClearSafetyOscilloscopeConfiguration(ToolBarView.ToolBase, _safetyParameterValueStorage);

                    ExecuteFlowFromSelectFunction();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Starts or resumes a safety validation. The notes and preparation dialogs are shown only
        /// while no session is active; an active session goes straight to test selection.
        /// </summary>
        private void ExecuteSafetyValidation()
        {
            if (!ToolBarView.ToolBase.IsSafetyValidationActive)
            {
                // The confirmation flag is static, so it is shared by every instance in the
                // process: after one confirmation, later sessions in any toolbar skip both notes
                // dialogs.
                if (!isSafetyNotesConfirmed)
                {
                    // Both notes dialogs must be committed in order. Cancelling the second leaves
                    // the flag unset, so the first dialog is shown again next time.
                    if (!ShowSafetyNotesDialog())
                    {
                        return;
                    }
                    if (!ShowSafetyNotesDialog2())
                    {
                        return;
                    }

                    isSafetyNotesConfirmed = true;
                }

                // The preparation dialog is shown for every new session, including after confirmed
                // notes, and cancelling it ends the command without changes.
                if (!ShowSafetyPreparationDialog())
                {
                    return;
                }
            }

            ExecuteFlowFromSelectFunction();
        }

        /// <summary>
        /// Runs the test loop as a chain of modal dialogs. Cancelling any of them returns and
        /// leaves the session state as it is. Tests without the oscilloscope call this method again
        /// after their verdict, so the call nests one level per such test until a dialog is
        /// cancelled, a protocol is created or a recording starts.
        /// </summary>
        private void ExecuteFlowFromSelectFunction()
        {
            // Null means the upload dialog was cancelled; the committed view supplies the hash
            // tables and the folder-changed flag used below.
            var parameterUploadView = ShowParameterUploadDialog();

            if (parameterUploadView == null)
            {
                return;
            }

            // The storage and the test list are rebuilt when no session is active yet or the upload
            // dialog reports a changed device folder name; otherwise the previous test list and
            // verdicts are kept.
            if (parameterUploadView.IsDeviceFolderNameChanged || !ToolBarView.ToolBase.IsSafetyValidationActive)
            {
                // The new storage is built from the uploaded hash table and stored in the field
                // before the device data dialog, so even a cancelled device data dialog leaves it
                // replaced.
                _safetyParameterValueStorage = ToolBarView.ToolBase.ModelFactory.CreateSafetyParameterValueStorage(ToolBarView.ToolBase, parameterUploadView.OverallEpcFileHashTable);

                // If this dialog is cancelled, the method returns before IsSafetyValidationActive
                // is set, so the next start shows the preparation dialog again.
                if (!ShowDeviceDataDialog(_safetyParameterValueStorage))
                {
                    return;
                }

                // The busy cursor set here is reset to Default in ShowTestSelectionResult once the
                // selection dialog closes, whether or not that dialog was committed.
                ToolBarView.ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Busy;

                var safetyBinParameterValueStorage = ToolBarView.ToolBase.ModelFactory.CreateSafetyBinParameterValueStorage(ToolBarView.ToolBase, parameterUploadView.BinFileHashTable);
                // Besides returning the sorted list, this call refills _allSafetyTest and
                // _allSafetyFunctions, which protocol creation and the motor activation dialog
                // read later.
                _availableSafetyTest = GetAvailableSafetySorted(_safetyParameterValueStorage, safetyBinParameterValueStorage);

                // Marking the session active makes later starts skip the notes and preparation
                // dialogs and keep the current test list until the upload dialog reports a changed
                // device folder name.
                ToolBarView.ToolBase.IsSafetyValidationActive = true;
            }

            // The same list is handed to the selection view on every pass, so verdicts written
            // with UpdateTestStatus show up on later passes.
            var selectFunctionTests = ShowTestSelectionResult(_availableSafetyTest);
            if (selectFunctionTests == null)
            {
                return;
            }

            if (selectFunctionTests.IsToCreateProtocol)
            {
                // The protocol receives every test and every available function, not just the
                // tests filtered as available, together with the current parameter storage.
                ToolBarView.ToolBase.FrameSafetyValidationFactory.CreateSafetyValidation().CreateSafetyValidationProtocol(ToolBarView.ToolBase, _safetyParameterValueStorage, _allSafetyTest, _allSafetyFunctions);
            }
            else
            {
                _selectedSafetyTest = selectFunctionTests.SelectedSafetyTest;
                // A committed selection without a chosen test ends the flow quietly.
                if (_selectedSafetyTest == null)
                {
                    return;
                }

                if (!_selectedSafetyTest.IsOscilloscopeBasedTest)
                {
                    // For tests that need no oscilloscope, committing the dialog counts as a pass
                    // and cancelling it as a fail. Both outcomes then clear the configuration and
                    // loop back to parameter upload.
                    var passTest = ShowTestsWithoughtOscilloscopeDialog(_selectedSafetyTest);

                    _selectedSafetyTest.UpdateTestStatus(!passTest ? TestStatus.Failed : TestStatus.Passed);

                    ToolBarView.ToolBase.FrameSafetyValidationFactory.CreateSafetyValidation().ClearSafetyOscilloscopeConfiguration(ToolBarView.ToolBase, _safetyParameterValueStorage);

                    ExecuteFlowFromSelectFunction();
                    return;
                }

                // The configuration dialog hides its close button; anything other than a commit
                // ends the flow before any recording mode flag is set.
                var settingBeenApplied = ShowOsciConfigDialog(_selectedSafetyTest);

                if (settingBeenApplied == false)
                {
                    return;
                }

                // This flag tells ExecuteStartRecording to show the control activation dialog
                // after starting, and later to switch into safety recording mode.
                ToolBarView.ToolBase.IsSafetyCheckConfiguration = true;
                if (OscilloscopeView?.StatusView != null)
                {
                    // The status view shows the test name only while RefreshCommandStates decides
                    // the presenter is in safety validation mode.
                    OscilloscopeView.StatusView.TestName = _selectedSafetyTest?.TestNameForDialog;
                }

                // The online oscillogram is looked up in the collection rather than taken from the
                // selection. If an archived one is selected, RefreshCommandStates returns early at
                // its selection check and leaves the toolbar unchanged.
                var oscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

                RefreshCommandStates(oscillogram);

                // Recording starts on the selected oscillogram; if that is not an online
                // oscillogram, ExecuteStartRecording returns without starting and without the
                // activation dialog.
                ExecuteStartRecording();
            }
        }

        private void ShowSafetyTestName()
        {
            // Both helpers tolerate a missing container or status view, so RefreshCommandStates
            // can call them before the container is fully wired.
            if (OscilloscopeView?.StatusView != null)
            {
                OscilloscopeView.StatusView.ShowSafetyTestName();
            }
        }

        private void HideSafetyTestName()
        {
            if (OscilloscopeView?.StatusView != null)
            {
                OscilloscopeView.StatusView.HideSafetyTestName();
            }
        }

        private bool ShowControlActivationDialog(ISafetyTest selectedSafetyTest)
        {
            // Each dialog helper follows one pattern: it builds a popup container and a view from
            // the tool base's view factory, fills the view, shows it modally and reports
            // IsCommitted.
            var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
            var motorActivationView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<IMotorActivationView>(((IView)OscilloscopeView).ToolBase);

            // The motor activation view receives the selected test together with all available
            // functions from the last GetAvailableSafetySorted call.
            motorActivationView.SafetyTest = selectedSafetyTest;
            motorActivationView.AllSafetyFunctions = _allSafetyFunctions;
            viewContainerPopupDialog.View = motorActivationView;
            viewContainerPopupDialog.ShowPopupDialog();
            
            return viewContainerPopupDialog.IsCommitted;
        }

        private bool ShowOsciConfigDialog(ISafetyTest safetyTest)
        {
            var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
            var oscilloscopeConfigurationView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<IOscilloscopeConfigurationView>(((IView)OscilloscopeView).ToolBase);

            oscilloscopeConfigurationView.SafetyTest = safetyTest;
            // The configuration view works with the session's current parameter storage, the same
            // instance that ClearSafetyOscilloscopeConfiguration later receives.
            oscilloscopeConfigurationView.SafetyParameterValueStorage = _safetyParameterValueStorage;

            viewContainerPopupDialog.View = oscilloscopeConfigurationView;
            viewContainerPopupDialog.HideXbutton = true;
            viewContainerPopupDialog.ShowPopupDialog();

            return viewContainerPopupDialog.IsCommitted;
        }

        /// <summary>
        /// Returns the committed selection view, which carries either a chosen test or the request
        /// to create a protocol, and returns null on cancel.
        /// </summary>
        private ISelectFunctionTests ShowTestSelectionResult(List<ISafetyTest> safetyTests)
        {
            var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
            var selectFunctionTests = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<ISelectFunctionTests>(((IView)OscilloscopeView).ToolBase);

            selectFunctionTests.SafetyTests = safetyTests;
            viewContainerPopupDialog.IsResizable = true;
            viewContainerPopupDialog.View = selectFunctionTests;

            viewContainerPopupDialog.ShowPopupDialog();

            // Resets the busy cursor set in ExecuteFlowFromSelectFunction before checking the
            // commit, so the cursor is restored on both outcomes.
            ToolBarView.ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            if (!viewContainerPopupDialog.IsCommitted)
            {
                return null;
            }

            return selectFunctionTests;
        }

        private bool ShowTestsWithoughtOscilloscopeDialog(ISafetyTest selectedSafetyTest)
        {
            // string.Equals compares ordinally and case-sensitively, so only an exact match of the
            // test's variable name picks the dedicated view for that test. All other tests use the
            // general view.
            if (selectedSafetyTest.TestNameForVariable.Equals(SD_Out1_PositiveTest))
            {
                var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
                var safetyValidationWithoutOscilloscopeForSDOut1PositiveTestView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<ISafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView>(((IView)OscilloscopeView).ToolBase);

                // Both variants hide the close button, so the user ends the dialog through its own
                // buttons, and the commit state decides pass or fail.
                viewContainerPopupDialog.HideXbutton = true;
                safetyValidationWithoutOscilloscopeForSDOut1PositiveTestView.SafetyTest = selectedSafetyTest;
                viewContainerPopupDialog.View = safetyValidationWithoutOscilloscopeForSDOut1PositiveTestView;
                viewContainerPopupDialog.ShowPopupDialog();
                return viewContainerPopupDialog.IsCommitted;
            }
            else
            {
                var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
                var safetyValidationWithoutOscilloscopeView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<ISafetyValidationWithoutOscilloscopeView>(((IView)OscilloscopeView).ToolBase);

                safetyValidationWithoutOscilloscopeView.SafetyTest = selectedSafetyTest;

                viewContainerPopupDialog.HideXbutton = true;
                viewContainerPopupDialog.View = safetyValidationWithoutOscilloscopeView;
                viewContainerPopupDialog.ShowPopupDialog();

                return viewContainerPopupDialog.IsCommitted;
            }
        }

        private bool ShowSafetyNotesDialog()
        {
            var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
            var safetyNotesWarningView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<ISafetyNotesWarningView>(((IView)OscilloscopeView).ToolBase);

            viewContainerPopupDialog.View = safetyNotesWarningView;
            viewContainerPopupDialog.ShowPopupDialog();
            
            return viewContainerPopupDialog.IsCommitted;
        }

        private bool ShowSafetyNotesDialog2()
        {
            // This second notes dialog uses a different view type; ExecuteSafetyValidation
            // requires it to be committed after the first one before the notes count as confirmed.
            var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
            var safetyNotesDangerView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<ISafetyNotesDangerView>(((IView)OscilloscopeView).ToolBase);

            viewContainerPopupDialog.View = safetyNotesDangerView;
            viewContainerPopupDialog.ShowPopupDialog();

            return viewContainerPopupDialog.IsCommitted;
        }

        private bool ShowSafetyPreparationDialog()
        {
            var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
            var safetyPreparationView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<ISafetyPreparationView>(((IView)OscilloscopeView).ToolBase);

            viewContainerPopupDialog.View = safetyPreparationView;
            viewContainerPopupDialog.ShowPopupDialog();

            return viewContainerPopupDialog.IsCommitted;
        }

        private IParameterUploadView ShowParameterUploadDialog()
        {
            var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
            var parameterUploadView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<IParameterUploadView>(((IView)OscilloscopeView).ToolBase);
            viewContainerPopupDialog.View = parameterUploadView;

            viewContainerPopupDialog.ShowPopupDialog();
            // A cancelled upload yields null, which ExecuteFlowFromSelectFunction treats as the
            // end of the flow.
            if (!viewContainerPopupDialog.IsCommitted)
            {
                return null;
            }

            return parameterUploadView;
        }

        /// <summary>
        /// The parameter has the same name as the field and hides it inside this method. The view
        /// gets the argument, which at the only call site is the storage just assigned to the
        /// field.
        /// </summary>
        private bool ShowDeviceDataDialog(ISafetyParameterValueStorage _safetyParameterValueStorage)
        {
            var viewContainerPopupDialog = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreatePopupDialogExtended<IViewContainerPopupDialogExtended>(((IView)OscilloscopeView).ToolBase);
            var safetyDeviceDataView = ((IView)OscilloscopeView).ToolBase.ViewFactory.CreateView<ISafetyDeviceDataView>(((IView)OscilloscopeView).ToolBase);

            safetyDeviceDataView.safetyParameterValueStorage = _safetyParameterValueStorage;
            viewContainerPopupDialog.View = safetyDeviceDataView;

            viewContainerPopupDialog.ShowPopupDialog();

            return viewContainerPopupDialog.IsCommitted;
        }

        /// <summary>
        /// Returns the available tests of the available functions, sorted by TestIndex. If the tool
        /// base or either storage is null, it returns an empty list and leaves both cached lists as
        /// they were.
        /// </summary>
        private List<ISafetyTest> GetAvailableSafetySorted(ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            List<ISafetyTest> availableSafetyTest = new List<ISafetyTest>();
            if (ToolBarView.ToolBase == null || parameterValueStorage == null || binParameterValueStorage == null)
            {
                return availableSafetyTest;
            }

            // _allSafetyTest is cleared and refilled, while _allSafetyFunctions is replaced, so
            // neither keeps entries from an earlier device.
            _allSafetyTest.Clear();

            _allSafetyFunctions = ToolBarView.ToolBase.ModelFactory.GetSafetyValidationFunctions(ToolBarView.ToolBase, parameterValueStorage, binParameterValueStorage);

            // Only available functions are kept, and the test collection below is built from them,
            // so tests of unavailable functions never reach any list.
            _allSafetyFunctions = _allSafetyFunctions
                .Where(function => function.IsFunctionAvailable).ToList();

            _allSafetyFunctions.ForEach(safetyFunction =>
            { 
                safetyFunction.SafetyTests
                    .ForEach(safetyTest =>
                    {
                        _allSafetyTest.Add(safetyTest);
                    });
            });

            // Example: available function A holds tests with index 3 and 1, and unavailable
            // function B holds index 2. _allSafetyTest becomes [3, 1] and the result [1, 3].
            // OrderBy is stable, so tests with equal TestIndex keep their collection order.
            availableSafetyTest = _allSafetyTest.Where(test => test.IsTestAvailable).OrderBy(test => test.TestIndex).ToList();

            return availableSafetyTest;
        }

        /// <summary>
        /// Shows tool settings dialog, when tool settings command is executed.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteToolSettings()
        {
            // The dialog is filled from the tool base and from the global settings singleton; the
            // values are written back only when the dialog is committed.
            var toolSettingsDialog = OscilloscopeView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(OscilloscopeView.ToolBase);
            var toolSettingsView = OscilloscopeView.ToolBase.ViewFactory.CreateView<IToolSettingsView>(OscilloscopeView.ToolBase);

            toolSettingsView.LoadAlwaysWithoutRequest = OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive;
            toolSettingsView.StartRecordingAlwaysAfterStop = OscilloscopeView.ToolBase.IsAutoStartRecordingActive;
            // The view encodes the method as a number: 1 stands for RootMeanSquare, 2 for DeltaY;
            // reading it back maps every value other than 1 to DeltaY.
            toolSettingsView.SummarizationMethod = GlobalToolSettings.Instance.CursorValuesSummarizationSelection == SummarizationMethod.RootMeanSquare ? 1 : 2;

            toolSettingsDialog.Title = Resources.ToolSettings;
            toolSettingsDialog.View = toolSettingsView;

            toolSettingsDialog.ShowPopupDialog();

            // On cancel, all three settings stay as they were; the command reports success either
            // way.
            if (toolSettingsDialog.IsCommitted == true)
            {
                // Writing IsOscillogramAutoLoadActive can raise PropertyChanged on the tool base,
                // which ToolBase_PropertyChanged turns into the AutoLoad checked state.
                OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive = toolSettingsView.LoadAlwaysWithoutRequest;
                OscilloscopeView.ToolBase.IsAutoStartRecordingActive = toolSettingsView.StartRecordingAlwaysAfterStop;

                GlobalToolSettings.Instance.CursorValuesSummarizationSelection = toolSettingsView.SummarizationMethod == 1 ? SummarizationMethod.RootMeanSquare : SummarizationMethod.DeltaY;
            }

            return true;
        }

        /// <summary>
        /// Executes the reset recording setup command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteResetRecordingSetup()
        {
            // Both casts come from the same selection. A merged oscillogram takes precedence, and
            // a selection that is neither merged nor online, null included, leaves everything
            // unchanged.
            var mergedOscillogram = OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram as IMergedOscillogram;
            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram as IOnlineOscillogram;

            if (mergedOscillogram != null)
            {
                foreach (IOscillogram oscillogram in mergedOscillogram.MergedOscillograms)
                {
                    // Resets the offset of every member of the merged oscillogram to zero.
                    mergedOscillogram.SetPosition(oscillogram, 0);
                }
            }
            else if (onlineOscillogram != null)
            {
                onlineOscillogram.RestoreSetup();
            }

            return true;
        }

        /// <summary>
        /// Executes the set all to zero level command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteSetAllToZeroLevel()
        {
            OscilloscopeView.GraphView.SetAllToZero();

            return true;
        }

        /// <summary>
        /// Executes the autoscale command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteAutoscale()
        {
            OscilloscopeView.GraphView.AutoScale();

            return true;
        }

        /// <summary>
        /// Executes the load oscillogram command. 
        /// Uploads data and settings from the associated device to the oscillogram in the container.
        /// Uploads only the settings, if no oscillogram data is available on the device.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteLoadOscillogram()
        {
            // Works on the first online oscillogram in the collection, independent of the current
            // selection; only a missing online oscillogram makes this command report failure.
            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

            if (onlineOscillogram == null)
            {
                return false;
            }

            // If no oscillogram is available on the device, offer to upload the settings.
            if (!OscilloscopeView.ToolBase.DeviceFacade.CheckIfOscillogramIsAvailable())
            {
                // create popup dialog
                var viewContainerPopupDialog = OscilloscopeView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(OscilloscopeView.ToolBase);

                // create view
                var view = OscilloscopeView.ToolBase.ViewFactory.CreateView<ISimpleRequestView>(OscilloscopeView.ToolBase);
                // When the device has no recorded oscillogram, the user is asked before only the
                // settings are uploaded; declining ends the command as handled.
                view.RequestText = Resources.OszillogramNotAvailable;

                // arrange dialog
                viewContainerPopupDialog.Title = Resources.LoadOscillogramFile;
                viewContainerPopupDialog.View = view;

                // execute dialog
                viewContainerPopupDialog.ShowPopupDialog();
                if (viewContainerPopupDialog.IsCommitted == false)
                {
                    return true;
                }

                try
                {
                    // Any exception during the settings upload replaces the message with
                    // LoadingFailed and skips the hint reset; the command still returns true.
                    OscilloscopeView.StatusView.SetMessage(Resources.Loading, true);

                    OscilloscopeView.ToolBase.DeviceFacade.UploadOscillogramSettings(onlineOscillogram);

                    RefreshCommandStates(onlineOscillogram);

                    OscilloscopeView.StatusView.Message = string.Empty;

                    // The "settings changed" hint is cleared only after a successful upload,
                    // because the oscillogram then matches the device.
                    ToolBarView.SettingsChangedHintActive = false; // Reset the "settings changed" hint.
                }
                catch (Exception)
                {
                    OscilloscopeView.StatusView.Message = Resources.LoadingFailed;
                }

                return true;
            }

            // Upload oscillogram data and autoscale the view.
            try
            {
                OscilloscopeView.StatusView.SetMessage(Resources.Loading, true);

                // Data is uploaded first and autoscaled afterwards, so scaling uses the new
                // samples; a failure in either step shows LoadingFailed and skips the refresh.
                OscilloscopeView.ToolBase.DeviceFacade.UploadOscillogramData(onlineOscillogram);
                OscilloscopeView.ToolBase.AutoScale(onlineOscillogram);

                RefreshCommandStates(onlineOscillogram);

                OscilloscopeView.StatusView.Message = string.Empty;

                ToolBarView.SettingsChangedHintActive = false; // Reset the "settings changed" hint.
            }
            catch (Exception)
            {
                OscilloscopeView.StatusView.Message = Resources.LoadingFailed;
            }

            return true;
        }

        /// <summary>
        /// Executes the center cursor 2 command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteCenterCursor2()
        {
            OscilloscopeView.GraphView.CenterCursor2();

            return true;
        }

        /// <summary>
        /// Executes the center cursor 1 command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteCenterCursor1()
        {
            OscilloscopeView.GraphView.CenterCursor1();

            return true;
        }

        /// <summary>
        /// Executes the show cursor command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteShowCursor()
        {
            // Decides cursor placement before copying the toolbar's ShowCursor check into the
            // oscillogram. An oscillogram without a cursor channel only gets its indices reset.
            var oscillogram = OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram;

            if (oscillogram != null)
            {
                if (oscillogram.CursorChannel != null)
                {
                    // Both indices at zero are treated as cursors that were never placed, so both
                    // are centered.
                    if ((oscillogram.Cursor1Index == 0) && (oscillogram.Cursor2Index == 0))
                    {
                        OscilloscopeView.GraphView.CenterCursor1();
                        OscilloscopeView.GraphView.CenterCursor2();
                    }
                    else
                    {
                        // An index past the recorded sample count is recentered on its own.
                        // Example: 500 recorded values with Cursor1 at 620 and Cursor2 at 10
                        // recenters only cursor 1.
                        if (oscillogram.Cursor1Index > oscillogram.CursorChannel.RecordedValues.Count)
                        {
                            OscilloscopeView.GraphView.CenterCursor1();
                        }

                        if (oscillogram.Cursor2Index > oscillogram.CursorChannel.RecordedValues.Count)
                        {
                            OscilloscopeView.GraphView.CenterCursor2();
                        }
                    }
                }
                else
                {
                    // Without a cursor channel, both indices go back to zero, so the next show
                    // with a channel centers both cursors.
                    oscillogram.Cursor1Index = 0;
                    oscillogram.Cursor2Index = 0;
                }

                // Visibility follows the checked state the toolbar holds for ShowCursor, and
                // CenterCursor is usable only while the cursors are shown.
                oscillogram.IsCursorVisible = OscilloscopeView.ToolBarView.GetCommandChecked(Commands.ShowCursor);

                OscilloscopeView.ToolBarView.SetCommandEnabled(Commands.CenterCursor, oscillogram.IsCursorVisible);
            }
            else
            {
                // With nothing selected, the cursor command is unchecked and centering disabled,
                // so the toolbar does not show an active cursor.
                OscilloscopeView.ToolBarView.SetCommandChecked(Commands.ShowCursor, false);
                OscilloscopeView.ToolBarView.SetCommandEnabled(Commands.CenterCursor, false);
            }

            return true;
        }

        /// <summary>
        /// Executes the zoom command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteZoom()
        {
            // Zoom mode on the graph view follows the checked state of the toolbar command.
            OscilloscopeView.GraphView.IsZoomingActive = OscilloscopeView.ToolBarView.GetCommandChecked(Commands.Zoom);

            return true;
        }

        /// <summary>
        /// Executes the print command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecutePrint()
        {
            var printerView = OscilloscopeView.ToolBase.ViewFactory.CreateView<IPrinterView>(OscilloscopeView.ToolBase);

            // When no printer is available, nothing happens and no message is shown, but the
            // command still reports success.
            if (printerView.IsPrinterAvailable())
            {
                printerView.Print();
            }

            return true;
        }
        
        /// <summary>
        /// Executes the copy as raw values command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteCopyAsRawValues()
        {
            // Each copy command creates a clipboard operator and passes it the graph view; the
            // four variants differ only in the operator method called.
            ToolBarView.ToolBase.ViewFactory.CreateClipboardOperator().CopyAsRawValues(OscilloscopeView.GraphView);
            
            return true;
        }

        /// <summary>
        /// Executes the copy as image command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteCopyAsImage()
        {
            ToolBarView.ToolBase.ViewFactory.CreateClipboardOperator().CopyAsImage(OscilloscopeView.GraphView);
            
            return true;
        }

        /// <summary>
        /// Executes the copy as table command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteCopyAsTable()
        {
            ToolBarView.ToolBase.ViewFactory.CreateClipboardOperator().CopyAsTable(OscilloscopeView.GraphView);
            
            return true;
        }

        /// <summary>
        /// Executes the copy as text command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteCopyAsText()
        {
            ToolBarView.ToolBase.ViewFactory.CreateClipboardOperator().CopyAsText(OscilloscopeView.GraphView);
            
            return true;
        }

        /// <summary>
        /// Executes the close command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteClose()
        {
            // Removes whatever is selected; RefreshCommandStates enables Close only for archived,
            // non-merged selections and for archived oscillograms without channels.
            OscilloscopeView.ToolBarView.Oscillograms.Remove(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);

            return true;
        }
        
        /// <summary>
        /// Executes the save command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteSave()
        {
            // The cast gives null when the frame environment has no grouped project file storage,
            // and then the save goes straight to the external file dialog.
            var frameEnvironmentAdapter = ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;
            var oscillogram = OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram;
            // The suggested name comes from ToString of the selected oscillogram. Example:
            // "Trace1" becomes "Trace1.los", while "A.LOS" stays as it is because the comparison
            // ignores case.
            var filename = oscillogram.ToString();
            if (!string.IsNullOrWhiteSpace(filename) && !filename.EndsWith($".{ FileExtension }", StringComparison.OrdinalIgnoreCase))
            {
                filename = filename + $".{ FileExtension }";
            }

            // If a project is available, the save dialog shown is optional. A grouped project file navigator is used. 
            if (frameEnvironmentAdapter != null)
            {
                bool saveToExternal = false;
                // Once the user chooses to save externally until restart, this field stays true
                // for the life of the presenter, and every later save skips the project dialog.
                if(saveAsExternalFileUntilRestart)
                {
                    saveToExternal = true;
                }
                else
                {
                    // Create popup dialog.
                    var viewContainerPopupDialog = ToolBarView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(ToolBarView.ToolBase);
                    viewContainerPopupDialog.Title = Resources.SaveOscillogramFile;

                    // Create grouped project file save view.
                    var groupedProjectFileSaveView = ToolBarView.ToolBase.ViewFactory.CreateView<IGroupedProjectFileSaveView>(ToolBarView.ToolBase);
                    // The memento carries the dialog state from the previous save; it is captured
                    // again below even when the dialog is cancelled.
                    groupedProjectFileSaveView.SetMemento(_fileSaveViewMemento);
                    viewContainerPopupDialog.View = groupedProjectFileSaveView;

                    groupedProjectFileSaveView.FileName = filename;

                    // Execute dialog.
                    viewContainerPopupDialog.ShowPopupDialog();
                    _fileSaveViewMemento = groupedProjectFileSaveView.CreateMemento();

                    if (!viewContainerPopupDialog.IsCommitted)
                    {
                        return true;
                    }

                    filename = groupedProjectFileSaveView.FileName;
                    saveAsExternalFileUntilRestart = groupedProjectFileSaveView.SaveAsExternalFileUntilRestart;
                    // Either the one-time external choice or the sticky until-restart choice sends
                    // this save to an external file.
                    saveToExternal = groupedProjectFileSaveView.IsExternalFileSaveSelected || saveAsExternalFileUntilRestart;
                }

                // If external is selected, the file is saved externally.
                if (saveToExternal)
                {
                    // Should be already added by user
                    if (!string.IsNullOrWhiteSpace(filename) && !filename.EndsWith($".{FileExtension}", StringComparison.OrdinalIgnoreCase))
                    {
                        filename = filename + $".{FileExtension}";
                    }

                    SaveOscillogramToExternalFile(oscillogram, filename);
                    return true;
                }

                // If project file is selected, it's saved to the project.
                if (string.IsNullOrWhiteSpace(filename))
                {
                    return true;
                }

                if (!filename.EndsWith($".{FileExtension}", StringComparison.OrdinalIgnoreCase))
                {
                    filename = filename + $".{FileExtension}";
                }

                var oscillogramFileWriter = OscilloscopeView.ToolBase.ModelFactory.GetOscillogramFileWriter(OscilloscopeView.ToolBase);
                
                // The oscillogram is serialized into memory and its bytes are handed to the
                // project under the device facade's oscillogram group name.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    oscillogramFileWriter.Write(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram, memoryStream);
                    frameEnvironmentAdapter.SaveFileToProject(ToolBarView.ToolBase, ToolBarView.ToolBase.DeviceFacade.OscillogramGroupName, filename, memoryStream.ToArray());
                }
            }
            else
            {
                SaveOscillogramToExternalFile(oscillogram, filename);
            }

            return true;
        }
        
        /// <summary>
        /// Executes the load command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteLoad()
        {
            // As in ExecuteSave, a null cast means no project storage, and loading falls back to
            // the external file dialog.
            var frameEnvironmentAdapter = ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;

            // If a project is available, the load dialog shown is optional. A grouped project file navigator is used. 
            if (frameEnvironmentAdapter != null)
            {
                var groupedProjectFilesSelectionView = ToolBarView.ToolBase.ViewFactory.CreateView<IGroupedProjectFilesSelectionView>(ToolBarView.ToolBase);
                groupedProjectFilesSelectionView.SetMemento(_fileSelectionViewMemento);

                // create popup dialog
                var viewContainerPopupDialog = ToolBarView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(ToolBarView.ToolBase);

                // arrange dialog
                viewContainerPopupDialog.Title = Resources.LoadOscillogramFile;
                viewContainerPopupDialog.View = groupedProjectFilesSelectionView;

                // execute dialog
                viewContainerPopupDialog.ShowPopupDialog();
                // The selection view's state is captured after every showing, including a
                // cancelled one, and restored the next time the dialog opens.
                _fileSelectionViewMemento = groupedProjectFilesSelectionView.CreateMemento();

                if (viewContainerPopupDialog.IsCommitted == false)
                {
                    return true;
                }

                // The external choice leads to the same file dialog path used without project
                // storage.
                if (groupedProjectFilesSelectionView.IsExternalFileLoadSelected)
                {
                    return LoadOscillogramFromFile();
                }

                var selectedFileInfo = groupedProjectFilesSelectionView.SelectedFileInfo;

                // Nothing selected? Just close the dialog.
                if (selectedFileInfo == null)
                {
                    return true;
                }

                // Load file from project.
                try
                {
                    IArchivedOscillogram archivedOscillogram = null;
                    var data = frameEnvironmentAdapter.GetFileFromProject(ToolBarView.ToolBase, selectedFileInfo);
                    // An empty file from the project adds nothing and reports success.
                    if (data.Length == 0)
                    {
                        return true;
                    }

                    using (var inputStream = new MemoryStream(data))
                    {
                        // Just use the first reader, that claims to be able to read a given stream.
                        foreach (var oscillogramFileReader in OscilloscopeView.ToolBase.ModelFactory.GetOscillogramFileReaders(OscilloscopeView.ToolBase))
                        {
                            // Readers are matched by file name, so a name without a known ending
                            // gets ".los_xml" for the check only. Example: "Run7" is tested as
                            // "Run7.los_xml" and "Run7.LOS" as it is. A blank name skips every
                            // reader.
                            if (!string.IsNullOrWhiteSpace(selectedFileInfo.FileName))
                            {
                                var fileName = selectedFileInfo.FileName.EndsWith(".LOS", StringComparison.OrdinalIgnoreCase) ||
                                               selectedFileInfo.FileName.EndsWith(".LOS_XML", StringComparison.OrdinalIgnoreCase)
                                    ? selectedFileInfo.FileName
                                    : selectedFileInfo.FileName + ".los_xml";
                                if (oscillogramFileReader.CanRead(fileName))
                                {
                                    // Only the first reader that accepts the name consumes the
                                    // stream, and the loop stops there.
                                    archivedOscillogram = oscillogramFileReader.Read(inputStream);
                                    break;
                                }
                            }
                        }
                    }

                    if (archivedOscillogram == null)
                    {
                        return true;
                    }

                    // The stored file name is the one from the project, without the extension
                    // added above for reader matching.
                    archivedOscillogram.FileName = selectedFileInfo.FileName;

                    // Add loaded oscillogram and select it on success.
                    OscilloscopeView.ToolBarView.Oscillograms.Add(archivedOscillogram);
                    // The loaded oscillogram is added and selected before the refresh, so
                    // RefreshCommandStates passes its selection check for it.
                    OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram = archivedOscillogram;

                    RefreshCommandStates(archivedOscillogram);
                }
                catch (OscillogramDocumentLoadException ex)
                {
                    // Only OscillogramDocumentLoadException is reported here through the frame's
                    // error display; other exceptions propagate to the caller.
                    ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorOscillogramFileLoad, ex);
                }
            }
            else
            {
                return LoadOscillogramFromFile();
            }

            return true;
        }

        /// <summary>
        /// Executes the start charging command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteStartCharging()
        {
            // The finally block restores the default cursor on every exit, including the early
            // returns when there is no online oscillogram or no chargeable presenter.
            try
            {
                // Set busy cursor.
                ToolBarView.ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Busy;

                // Prepare the oscilloscope state.
                var onlineOscillogram = ToolBarView.Oscillograms.SelectedOscillogram as IOnlineOscillogram;
                if (onlineOscillogram == null)
                {
                    return true;
                }

                var presenter = ToolBarView.ToolBase.OscilloscopeControl.Presenter as IChargeableOscilloscopePresenter;
                if (presenter == null)
                {
                    return true;
                }

                // Only chargeable presenters can write settings to the device; afterwards both
                // start commands are enabled directly, without a full refresh.
                presenter.ChargeOscilloscope(onlineOscillogram);

                ToolBarView.SettingsChangedHintActive = false; // Reset the "settings changed" hint.
                
                ToolBarView.SetCommandEnabled(Commands.StartRecording, true);
                ToolBarView.SetCommandEnabled(Commands.StartConfiguredRecording, true);
            }
            finally
            {
                // Set default cursor.
                ToolBarView.ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }

            return true;
        }

        /// <summary>
        /// Executes the stop recording command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteStopRecording()
        {
            // Stopping sets the recording command states directly: both start commands become
            // enabled and stop disabled, without calling RefreshCommandStates.
            var presenter = ToolBarView.ToolBase.OscilloscopeControl.Presenter as IOscilloscopePresenter;
            if (presenter == null)
            {
                return true;
            }

            presenter.StopOscilloscope();

            ToolBarView.SetCommandEnabled(Commands.StartRecording, true);
            ToolBarView.SetCommandEnabled(Commands.StartConfiguredRecording, true);
            ToolBarView.SetCommandEnabled(Commands.StopRecording, false);

            return true;
        }

        /// <summary>
        /// Executes the start recording with settings command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteStartConfiguredRecording()
        {
            try
            {
                // Set busy cursor.
                ToolBarView.ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Busy;

                // Prepare the oscilloscope state.
                var startActive = ToolBarView.GetCommandChecked(Commands.ActivateTriggerOption);
                var writeSettingsActive = ToolBarView.GetCommandChecked(Commands.WriteSettingsToDeviceOption);

                // Configured recording needs a selected online oscillogram and a presenter that
                // supports charging; otherwise the command ends as handled.
                var onlineOscillogram = ToolBarView.Oscillograms.SelectedOscillogram as IOnlineOscillogram;
                if (onlineOscillogram == null)
                {
                    return true;
                }

                var presenter = ToolBarView.ToolBase.OscilloscopeControl.Presenter as IChargeableOscilloscopePresenter;
                if (presenter == null)
                {
                    return true;
                }

                if (writeSettingsActive && startActive)
                {
                    presenter.ChargeAndStartOscilloscope(onlineOscillogram);
                }
                else if (writeSettingsActive)
                {
                    presenter.ChargeOscilloscope(onlineOscillogram);
                }
                else if (startActive)
                {
                    presenter.StartOscilloscope(onlineOscillogram);
                }

                // The hint is cleared after any of the branches above, because the device was just
                // brought in line with the oscillogram settings.
                ToolBarView.SettingsChangedHintActive = false; // Reset the "settings changed" hint.
            }
            finally
            {
                // Set default cursor.
                ToolBarView.ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }

            return true;
        }

        /// <summary>
        /// Executes the start recording command.
        /// </summary>
        /// <returns>True, if the command has been executed successfully, otherwise false.</returns>
        private bool ExecuteStartRecording()
        {
            // The finally block restores the default cursor on every exit, including after the
            // activation dialog or a stop triggered from it.
            try
            {
                // Set busy cursor.
                ToolBarView.ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Busy;

                // Prepare the oscilloscope state.
                var onlineOscillogram = ToolBarView.Oscillograms.SelectedOscillogram as IOnlineOscillogram;
                if (onlineOscillogram == null)
                {
                    return true;
                }

                var presenter = ToolBarView.ToolBase.OscilloscopeControl.Presenter as IOscilloscopePresenter;
                if (presenter == null)
                {
                    return true;
                }

                // Starting a safety validation is disabled before the recording begins, so no new
                // validation can be opened while the device records.
                ToolBarView.SetCommandEnabled(Commands.StartSafetyValidation, false);

                presenter.StartOscilloscope(onlineOscillogram);

                // In a safety check, the recording is followed by the control activation dialog
                // for the selected test. Committing it switches from configuration to recording
                // mode, which lets RefreshCommandStates enable Passed and Failed; cancelling stops
                // the recording.
                if (ToolBarView.ToolBase.IsSafetyCheckConfiguration || ToolBarView.ToolBase.IsSafetyCheckRecording)
                {
                    if (_selectedSafetyTest != null)
                    {
                        var passTest = ShowControlActivationDialog(_selectedSafetyTest);

                        if (passTest)
                        {
                            ToolBarView.ToolBase.IsSafetyCheckConfiguration = false;
                            ToolBarView.ToolBase.IsSafetyCheckRecording = true;

                            RefreshCommandStates(onlineOscillogram);
                        }
                        else
                        {
                            ExecuteStopRecording();
                        }
                    }
                }
            }
            finally
            {
                // Set default cursor.
                ToolBarView.ToolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }

            return true;
        }

        /// <summary>
        /// Returns true on a cancelled dialog, a missing file or a handled load error; it returns
        /// false only when no reader accepts the chosen file.
        /// </summary>
        private bool LoadOscillogramFromFile()
        {
            // Create popup dialog.
            var fileOpenPopupDialog = ToolBarView.ToolBase.ViewFactory.CreatePopupDialog<IFileOpenPopupDialog>(OscilloscopeView.ToolBase);

            // Arrange dialog.
            fileOpenPopupDialog.Title = Resources.LoadOscillogramFile;
            // Example with the extensions above: the filter reads "<OscillogramFile>
            // (*.los;*.los_xml)|*.los;*.los_xml|<AllFiles> (*.*)|*.*". It is formatted with the
            // frame environment's regional culture.
            fileOpenPopupDialog.Filter = string.Format(ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture, @"{0} (*.{1};*.{2})|*.{1};*.{2}|{3} (*.*)|*.*", Resources.OscillogramFile, FileExtension, FileExtensionLegacy, Resources.AllFiles);

            // Execute dialog.
            fileOpenPopupDialog.ShowPopupDialog();
            if (fileOpenPopupDialog.IsCommitted == false)
            {
                return true;
            }

            if (File.Exists(fileOpenPopupDialog.FileName) == false)
            {
                return true;
            }

            try
            {
                // Load oscillogram file.
                IArchivedOscillogram archivedOscillogram = null;

                // Just use the first reader, that claims to be able to read a given stream.
                foreach (var oscillogramFileReader in OscilloscopeView.ToolBase.ModelFactory.GetOscillogramFileReaders(OscilloscopeView.ToolBase))
                {
                    // The first reader whose CanRead accepts the path reads the file, and the loop
                    // stops there.
                    if (oscillogramFileReader.CanRead(fileOpenPopupDialog.FileName))
                    {
                        archivedOscillogram = oscillogramFileReader.Read(fileOpenPopupDialog.FileName);
                        break;
                    }
                }

                // Return if files has not been loaded.
                if (archivedOscillogram == null)
                {
                    return false;
                }

                // Restore cursor channel.
                var cursorChannel = archivedOscillogram.CursorChannel;

                // Arrange oscillogram.
                if (fileOpenPopupDialog.OpenFileAsSettings)
                {
                    OscilloscopeView.ToolBase.ImportOscillogramSettings(archivedOscillogram);
                }
                else
                {
                    OscilloscopeView.ToolBarView.Oscillograms.Add(archivedOscillogram);
                    OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram = archivedOscillogram;
                    archivedOscillogram.CursorChannel = cursorChannel;
                    RefreshCommandStates(archivedOscillogram);
                }
            }
            catch (OscillogramDocumentHasWrongTargetException ex)
            {
                // A wrong-target error includes the target named by the exception in its message;
                // the other two handled exceptions share one generic load error.
                ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(string.Format(ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture, Resources.ErrorLoadingOscillogramWithWrongTarget, ex.Target), ex);
            }
            catch (OscillogramDocumentLoadException ex)
            {
                ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorOscillogramFileLoad, ex);
            }
            catch (FileLoadException ex)
            {
                ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorOscillogramFileLoad, ex);
            }

            return true;
        }

        /// <summary>
        /// Proposes the given name in a save dialog and writes the oscillogram to the path the user
        /// confirms. Cancelling writes nothing.
        /// </summary>
        private void SaveOscillogramToExternalFile(IOscillogram oscillogram, string filename)
        {
            // Create save dialog.
            var fileSavePopupDialog = ToolBarView.ToolBase.ViewFactory.CreatePopupDialog<IFileSavePopupDialog>(OscilloscopeView.ToolBase);

            // Arrange.
            fileSavePopupDialog.Filter = string.Format(ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture, @"{0} (*.{1})|*.{1}|{2} (*.*)|*.*", Resources.OscillogramFile, FileExtension, Resources.AllFiles);
            fileSavePopupDialog.FileName = filename;
            fileSavePopupDialog.Title = Resources.SaveOscillogramFile;

            // Execute.
            fileSavePopupDialog.ShowPopupDialog();
            if (fileSavePopupDialog.IsCommitted == false)
            {
                return;
            }

            var oscillogramFileWriter = OscilloscopeView.ToolBase.ModelFactory.GetOscillogramFileWriter(OscilloscopeView.ToolBase);
            oscillogramFileWriter.Write(oscillogram, fileSavePopupDialog.FileName);
        }
        
        /// <summary>
        /// Refreshes the command states.
        /// </summary>
        /// <param name="oscillogram">The oscillogram.</param>
        private void RefreshCommandStates(IOscillogram oscillogram)
        {
            // After Cleanup, ToolBarView is null, which makes every late event callback a no-op
            // here.
            if (ToolBarView == null)
            {
                return;
            }

            // The device counts as connected only while the container view is set and the adapter
            // reports Connected.
            var connected = _oscilloscopeView != null && _oscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState == ConnectionState.Connected;
            var deviceIsReadOnly = ToolBarView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
            var viewOnly = ToolBarView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;
            // View-only mode is treated like a read-only device for the load and recording
            // commands.
            deviceIsReadOnly = deviceIsReadOnly || viewOnly;
            var archivedOscillogram = oscillogram as IArchivedOscillogram;
            // Safety validation can be offered only when the device adapter has the parameter at
            // the index address built from 10529 and 1; a null adapter yields false through the
            // null-coalescing operator.
            var _enableStartSafetyValidation = ToolBarView.ToolBase.DeviceFacade.DeviceAdapter?.HasParameter(ToolBarView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(10529, 1)) ?? false;

            // If the oscillogram isn't valid or has no channels the toolbar reflects that state.
            if (oscillogram == null || oscillogram.Channels.SignalSourcesCount == 0)
            {
                ToolBarView.SetCommandEnabled(Commands.LoadOscillogram, connected && !deviceIsReadOnly);
                ToolBarView.SetCommandEnabled(Commands.Save, false);
                ToolBarView.SetCommandEnabled(Commands.Close, archivedOscillogram != null);

                ToolBarView.SetCommandEnabled(Commands.Copy, false);
                ToolBarView.SetCommandEnabled(Commands.Print, false);
                ToolBarView.SetCommandEnabled(Commands.Zoom, false);
                ToolBarView.SetCommandEnabled(Commands.ShowCursor, true); // Show: To be able to deactivate the cursor.

                ToolBarView.SetCommandEnabled(Commands.Autoscale, false);
                ToolBarView.SetCommandEnabled(Commands.SetAllToZeroLevel, false);

                ToolBarView.SetCommandEnabled(Commands.AutoLoad, false);
                ToolBarView.SetCommandEnabled(Commands.ResetRecordingSetup, false);
                ToolBarView.SetCommandEnabled(Commands.ApplySetup, false);

                var presenter = ToolBarView.ToolBase.OscilloscopeControl.Presenter as IOscilloscopePresenter;
                // The test name is shown only in safety validation mode with an online
                // oscillogram; every other case hides it.
                if (presenter.Mode == OscilloscopeMode.SafetyValidationMode && oscillogram is IOnlineOscillogram)
                {
                    ShowSafetyTestName();
                }
                else
                {
                    HideSafetyTestName();
                }

                // In this branch, StartSafetyValidation ignores the device recording state, unlike
                // the full branch below; Passed and Failed need an active safety recording on an
                // online oscillogram.
                ToolBarView.SetCommandEnabled(Commands.StartSafetyValidation, !ToolBarView.ToolBase.IsSafetyCheckRecording && !viewOnly && connected && _enableStartSafetyValidation && oscillogram is IOnlineOscillogram);
                ToolBarView.SetCommandEnabled(Commands.SafetyTestPassed, ToolBarView.ToolBase.IsSafetyCheckRecording && !viewOnly && oscillogram is IOnlineOscillogram);
                ToolBarView.SetCommandEnabled(Commands.SafetyTestFailed, ToolBarView.ToolBase.IsSafetyCheckRecording && !viewOnly && archivedOscillogram == null && oscillogram is IOnlineOscillogram);

                // Only this reduced branch asks the view to redraw explicitly before returning.
                ToolBarView.RefreshView();

                return;
            }

            // Check if the selected oscillogram has changed. In this case the state should not be change and just return.
            if (OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram != oscillogram)
            {
                return;
            }

            // Check if the device is in recording state.
            var onlineOscillogram = oscillogram as IOnlineOscillogram;
            // The variable named toolBase holds whether the device is currently recording; it
            // gates the start and stop commands below.
            var toolBase = ToolBarView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording();

            if (onlineOscillogram != null)
            {
                ToolBarView.SetCommandEnabled(Commands.LoadOscillogram, connected && !deviceIsReadOnly);
                ToolBarView.SetCommandEnabled(Commands.Save, true);
                ToolBarView.SetCommandEnabled(Commands.Close, false);
                ToolBarView.SetCommandEnabled(Commands.Zoom, true);

                ToolBarView.SetCommandEnabled(Commands.ResetRecordingSetup, true);
                ToolBarView.SetCommandEnabled(Commands.ApplySetup, false);

                ToolBarView.SetCommandEnabled(Commands.AutoLoad, true);

                var presenter = ToolBarView.ToolBase.OscilloscopeControl.Presenter as IOscilloscopePresenter;
                if (presenter.Mode == OscilloscopeMode.SafetyValidationMode)
                {
                        ShowSafetyTestName();
                }
                else
                {
                    HideSafetyTestName();
                }

                // A read-only device disables all four recording commands. Otherwise, example:
                // connected and recording enables only Stop, while connected and idle enables the
                // three start commands and disables Stop.
                if (deviceIsReadOnly)
                {
                    ToolBarView.SetCommandEnabled(Commands.StartRecording, false);
                    ToolBarView.SetCommandEnabled(Commands.StartConfiguredRecording, false);
                    ToolBarView.SetCommandEnabled(Commands.StartCharging, false);
                    ToolBarView.SetCommandEnabled(Commands.StopRecording, false);
                }
                else
                {
                    ToolBarView.SetCommandEnabled(Commands.StartRecording, connected && !toolBase);
                    ToolBarView.SetCommandEnabled(Commands.StartConfiguredRecording, connected && !toolBase);
                    ToolBarView.SetCommandEnabled(Commands.StartCharging, connected && !toolBase);
                    ToolBarView.SetCommandEnabled(Commands.StopRecording, connected && toolBase);
                }
            }
            else
            {
                // Archived and merged oscillograms cannot record. A merged one cannot be closed or
                // apply its setup but can reset its setup, and Save is enabled only for archived
                // oscillograms.
                ToolBarView.SetCommandEnabled(Commands.LoadOscillogram, false);
                ToolBarView.SetCommandEnabled(Commands.Save, archivedOscillogram != null);
                ToolBarView.SetCommandEnabled(Commands.Zoom, true);

                ToolBarView.SetCommandEnabled(Commands.AutoLoad, true);

                var mergedOscillogram = oscillogram as IMergedOscillogram;

                ToolBarView.SetCommandEnabled(Commands.Close, mergedOscillogram == null);
                ToolBarView.SetCommandEnabled(Commands.ResetRecordingSetup, mergedOscillogram != null);
                ToolBarView.SetCommandEnabled(Commands.ApplySetup, mergedOscillogram == null);

                ToolBarView.SetCommandEnabled(Commands.StartRecording, false);
                ToolBarView.SetCommandEnabled(Commands.StartConfiguredRecording, false);
                ToolBarView.SetCommandEnabled(Commands.StartCharging, false);
                ToolBarView.SetCommandEnabled(Commands.StopRecording, false);
                HideSafetyTestName();
            }

            // These commands are enabled for every selected oscillogram that has signal sources,
            // whether online, archived or merged.
            ToolBarView.SetCommandEnabled(Commands.Copy, true);
            ToolBarView.SetCommandEnabled(Commands.CopyAsImage, true);
            ToolBarView.SetCommandEnabled(Commands.CopyAsText, true);
            ToolBarView.SetCommandEnabled(Commands.CopyAsTable, true);
            ToolBarView.SetCommandEnabled(Commands.Print, true);
            ToolBarView.SetCommandEnabled(Commands.Zoom, true);
            ToolBarView.SetCommandEnabled(Commands.ShowCursor, true);

            ToolBarView.SetCommandEnabled(Commands.Autoscale, true);
            ToolBarView.SetCommandEnabled(Commands.SetAllToZeroLevel, true);

            // The checked states mirror the oscillogram's own cursor and zoom flags and the tool
            // base's auto-load flag, so switching oscillograms restores each one's toolbar state.
            ToolBarView.SetCommandChecked(Commands.ShowCursor, oscillogram.IsCursorVisible);
            ToolBarView.SetCommandChecked(Commands.Zoom, oscillogram.IsZoomingActive);

            ToolBarView.SetCommandChecked(Commands.AutoLoad, ToolBarView.ToolBase.IsOscillogramAutoLoadActive);

            // Unlike the reduced branch, starting a validation here also requires the device not
            // to be recording; Passed and Failed are limited to an active safety recording on an
            // online oscillogram.
            ToolBarView.SetCommandEnabled(Commands.StartSafetyValidation, !ToolBarView.ToolBase.IsSafetyCheckRecording && !viewOnly && !toolBase && connected && _enableStartSafetyValidation && onlineOscillogram != null);
            ToolBarView.SetCommandEnabled(Commands.SafetyTestPassed, ToolBarView.ToolBase.IsSafetyCheckRecording && !viewOnly && onlineOscillogram != null);
            ToolBarView.SetCommandEnabled(Commands.SafetyTestFailed, ToolBarView.ToolBase.IsSafetyCheckRecording && !viewOnly && onlineOscillogram != null);
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Moves the channel event handler from the previously selected oscillogram to the new one
        /// before refreshing, so only the current selection can trigger refreshes.
        /// </summary>
        private void Oscillograms_OscillogramSelected(object sender, OscillogramEventArgs args)
        {
            if (_selectedOscillogram != null)
            {
                _selectedOscillogram.Channels.ChannelSignalSourceChanged -= Channels_ChannelSignalSourceChanged;
            }

            _selectedOscillogram = args.Oscillogram;

            if (_selectedOscillogram != null)
            {
                _selectedOscillogram.Channels.ChannelSignalSourceChanged += Channels_ChannelSignalSourceChanged;
            }

            RefreshCommandStates(_selectedOscillogram);
        }

        private void Channels_ChannelSignalSourceChanged(object sender, Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.ChannelEventArgs args)
        {
            // Refreshes against the collection's current selection, whichever oscillogram's
            // channels raised the event.
            RefreshCommandStates(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);
        }

        private void ToolBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the auto-load property are mirrored; all other tool base property
            // changes are ignored here.
            if (e.PropertyName == nameof(ToolBarView.ToolBase.IsOscillogramAutoLoadActive))
            {
                ToolBarView.SetCommandChecked(Commands.AutoLoad, ToolBarView.ToolBase.IsOscillogramAutoLoadActive);
            }
        }

        private void DeviceAdapter_ConnectionStateChanged(object sender, ConnectionStateEventArgs args)
        {
            // Recomputes the toolbar, because connected appears in the conditions for loading,
            // recording and safety validation.
            RefreshCommandStates(_selectedOscillogram);
        }

        #endregion
    }
}
