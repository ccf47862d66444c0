/*
 * Contract a view model binds to: it exposes the hosted safety editor control, the parameter set
 * version choices and the drive mode, and signals when that control is replaced.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.ViewModel
{
    public interface ISafetyEditorController
    {
        Control SafetyEditorControl { get; }

        IEnumerable<Version> AvaiblableParametersetVersions { get; }

        Version ParametersetVersion { get; set; }

        bool IsDriveModeSelectable { get; }

        DriveMode DriveMode { get; set; }

        void CloseSafetyEditor();

        event EventHandler SafetyEditorControlChanged;
    }
}
