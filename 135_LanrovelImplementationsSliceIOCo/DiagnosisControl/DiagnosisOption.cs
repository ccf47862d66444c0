namespace Lanrovel.Gui.DiagnosisControl
{
    /// <summary>The buttons of the diagnosis page's tool bar.</summary>
    public enum DiagnosisOption
    {
        Logbook,
        FieldBus,
        IOTerminal,
        DeviceIdentification,
        TimersAndCounter = 6200,
        TechnologyFunction = 6201,
        SafetyDiagnosis = 6202,

        // The i750 diagnosis page's names for the same buttons.
        Communication = FieldBus,
        TimerAndCounters = TimersAndCounter,
        SafetyEngineering = SafetyDiagnosis,
        TechnologyApplication = TechnologyFunction,

        // The 8400 diagnosis dialog maker's (005) names.
        Fieldbus = FieldBus,
        Io = IOTerminal,
        Safety = SafetyDiagnosis
    }
}
