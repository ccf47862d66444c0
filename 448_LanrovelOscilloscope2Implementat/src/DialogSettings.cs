namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// Stores settings of the view regarding dialogs.
    /// </summary>
    internal static class DialogSettings
    {
        /// <summary>
        /// Dialog width for signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceDialogWidth { get; set; }

        /// <summary>
        /// Dialog height for signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceDialogHeight { get; set; }

        /// <summary>
        /// Name column width for tab 1/7 (output, ECU, error) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceTab1NameColWidth { get; set; }

        /// <summary>
        /// FB Name column width for (output, ECU, error) tab 1/7 in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceTab1FbNameColWidth { get; set; }

        /// <summary>
        /// Unit column width for tab 1/7 (output, ECU, error) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourcTab1UnitColWidth { get; set; }

        /// <summary>
        /// Type column width for tab 1/7 (output, ECU, error) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceTab1TypeColWidth { get; set; }

        /// <summary>
        /// Name column width for tab 3 (formulae) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceFormuleTabNameColWidth { get; set; }

        /// <summary>
        /// FB Name column width for tab 3 (formulae) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceFormulaeTabFbNameColWidth { get; set; }

        /// <summary>
        /// Unit column width for tab 3 (formulae) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourcFormuleTabUnitColWidth { get; set; }

        /// <summary>
        /// Type column width for tab 3 (formulae) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceFormuleTabTypeColWidth { get; set; }

        /// <summary>
        /// Name column width for tab 5/6 (function/internal variables) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceInternalVarTabNameColWidth { get; set; }

        /// <summary>
        /// FB Name column width for tab 5/6 (function/internal variables) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceInternalVarTabFbNameColWidth { get; set; }

        /// <summary>
        /// Unit column width for tab 5/6 (function/internal variables) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceInternalVarTabUnitColWidth { get; set; }

        /// <summary>
        /// Type column width for tab 5/6 (function/internal variables) in signal source (SignalSourceDialog and ISignalSourceSelectionForm).
        /// </summary>
        public static int SignalSourceInternalVarTabTypeColWidth { get; set; }

        /// <summary>
        /// Dialog width for trigger setting (TriggerSettingDialog and ITriggerSettingForm).
        /// </summary>
        public static int TriggerDialogWidth { get; set; }

        /// <summary>
        /// Dialog height for trigger setting (TriggerSettingDialog and ITriggerSettingForm).
        /// </summary>
        public static int TriggerDialogHeight { get; set; }
    }
}
