/*
 * Contract for driving one safety editor UI: it creates its WPF control, initializes, enables,
 * uploads, stores, resets and closes it, and is disposable. Events tell listeners when the control
 * is replaced, the editor closes or the device information text changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;

namespace Lanrovel.Engineering.SafetyEditor.Contracts.Services
{
  /// <summary>
  /// Controller for a safety editor.
  /// </summary>
  public interface ISafetyEditorController : IDisposable
  {
    event EventHandler SafetyEditorControlChanged;
    event EventHandler SafetyEditorClosed;
    event EventHandler DeviceInformationChanged;

    /// <summary>
    /// CreateSafetyEditorControl, InitializeSafetyEditor and ResetSafetyEditor report success as a
    /// Boolean instead of throwing through this contract.
    /// </summary>
    Boolean CreateSafetyEditorControl();
    Boolean InitializeSafetyEditor();
    void CloseSafetyEditor();
    void SetSafetyEditorControlEnabled(Boolean isEnabled);
    void ShowHelp();
    void UploadSafetyParameterSet();
    void StoreSafetyData();
    Boolean ResetSafetyEditor();

    Boolean CanCloseSafetyEditor { get; }
    String Message { get; }
    Boolean IsCurrentlyUnavailable { get; }
    Boolean HasSafetyDeviceDescription { get; }
    Boolean IsSafetyEditorClosed { get; }
    Control SafetyEditorControl { get; }
    /// <summary>
    /// DriveMode can be written here; IsDriveModeSelectable tells whether a choice is offered.
    /// </summary>
    DriveMode DriveMode { get; set; }
    Boolean IsDriveModeSelectable { get; }
    IEnumerable<Version> AvailableParameterSetVersions { get; }
    /// <summary>
    /// ParameterSetVersion is settable, and AvailableParameterSetVersions lists the versions to
    /// pick from.
    /// </summary>
    Version ParameterSetVersion { get; set; }
    String DeviceInformation { get; set; }
  }
}
