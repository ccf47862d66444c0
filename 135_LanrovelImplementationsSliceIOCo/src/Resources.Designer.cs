namespace Lanrovel.Implementations.SliceIO.Controls {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Implementations.SliceIO.Controls.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Alarm comparison.
        /// </summary>
        internal static string AlarmComparison {
            get {
                return ResourceManager.GetString("AlarmComparison", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Alarm down stream.
        /// </summary>
        internal static string AlarmDownStream {
            get {
                return ResourceManager.GetString("AlarmDownStream", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Alarm end value.
        /// </summary>
        internal static string AlarmEndValue {
            get {
                return ResourceManager.GetString("AlarmEndValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Alarm gate closed.
        /// </summary>
        internal static string AlarmGateClosed {
            get {
                return ResourceManager.GetString("AlarmGateClosed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Alarm gate open.
        /// </summary>
        internal static string AlarmGateOpen {
            get {
                return ResourceManager.GetString("AlarmGateOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Alarm overflow.
        /// </summary>
        internal static string AlarmOverflow {
            get {
                return ResourceManager.GetString("AlarmOverflow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All OK.
        /// </summary>
        internal static string AllOk {
            get {
                return ResourceManager.GetString("AllOk", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Analog input.
        /// </summary>
        internal static string AnalogInput {
            get {
                return ResourceManager.GetString("AnalogInput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Analog output.
        /// </summary>
        internal static string AnalogOutput {
            get {
                return ResourceManager.GetString("AnalogOutput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Baud rate.
        /// </summary>
        internal static string Baudrate {
            get {
                return ResourceManager.GetString("Baudrate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bit length encoder.
        /// </summary>
        internal static string BitLenEncoder {
            get {
                return ResourceManager.GetString("BitLenEncoder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel gate function.
        /// </summary>
        internal static string CancelGateFunction {
            get {
                return ResourceManager.GetString("CancelGateFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Channel inverting.
        /// </summary>
        internal static string ChannelInverting {
            get {
                return ResourceManager.GetString("ChannelInverting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Channel state.
        /// </summary>
        internal static string ChannelState {
            get {
                return ResourceManager.GetString("ChannelState", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Coding.
        /// </summary>
        internal static string Coding {
            get {
                return ResourceManager.GetString("Coding", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Communication setup.
        /// </summary>
        internal static string CommunicationSetup {
            get {
                return ResourceManager.GetString("CommunicationSetup", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Comparison bit set.
        /// </summary>
        internal static string ComparisonBitSet {
            get {
                return ResourceManager.GetString("ComparisonBitSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Continuous count.
        /// </summary>
        internal static string ContinuousCount {
            get {
                return ResourceManager.GetString("ContinuousCount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counter.
        /// </summary>
        internal static string Counter {
            get {
                return ResourceManager.GetString("Counter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counter disabled.
        /// </summary>
        internal static string CounterDisabled {
            get {
                return ResourceManager.GetString("CounterDisabled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counter equal to compare value.
        /// </summary>
        internal static string CounterEqualToCompare {
            get {
                return ResourceManager.GetString("CounterEqualToCompare", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counter function.
        /// </summary>
        internal static string CounterFunction {
            get {
                return ResourceManager.GetString("CounterFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counter less than compare value.
        /// </summary>
        internal static string CounterLessThenCompare {
            get {
                return ResourceManager.GetString("CounterLessThenCompare", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counter more than compare value.
        /// </summary>
        internal static string CounterMoreThenCompare {
            get {
                return ResourceManager.GetString("CounterMoreThenCompare", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counting.
        /// </summary>
        internal static string Counting {
            get {
                return ResourceManager.GetString("Counting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counting inverted.
        /// </summary>
        internal static string CountingInverted {
            get {
                return ResourceManager.GetString("CountingInverted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counting non inverted.
        /// </summary>
        internal static string CountingNonInverted {
            get {
                return ResourceManager.GetString("CountingNonInverted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Current counter value.
        /// </summary>
        internal static string CurrentCounterValue {
            get {
                return ResourceManager.GetString("CurrentCounterValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Current number.
        /// </summary>
        internal static string CurrentNumber {
            get {
                return ResourceManager.GetString("CurrentNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cycle duration.
        /// </summary>
        internal static string CycleDuration {
            get {
                return ResourceManager.GetString("CycleDuration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cycle length.
        /// </summary>
        internal static string CycleLength {
            get {
                return ResourceManager.GetString("CycleLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data bit length.
        /// </summary>
        internal static string DataBitLength {
            get {
                return ResourceManager.GetString("DataBitLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data bits.
        /// </summary>
        internal static string Databits {
            get {
                return ResourceManager.GetString("Databits", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Diagnose alarm.
        /// </summary>
        internal static string DiagnoseAlarm {
            get {
                return ResourceManager.GetString("DiagnoseAlarm", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Digital input.
        /// </summary>
        internal static string DigitalInput {
            get {
                return ResourceManager.GetString("DigitalInput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Digital output.
        /// </summary>
        internal static string DigitalOutput {
            get {
                return ResourceManager.GetString("DigitalOutput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edge clock signal.
        /// </summary>
        internal static string EdgeClockSignal {
            get {
                return ResourceManager.GetString("EdgeClockSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encoder direction.
        /// </summary>
        internal static string EncoderDirection {
            get {
                return ResourceManager.GetString("EncoderDirection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encoder four fold.
        /// </summary>
        internal static string EncoderFourFold {
            get {
                return ResourceManager.GetString("EncoderFourFold", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encoder one fold.
        /// </summary>
        internal static string EncoderOneFold {
            get {
                return ResourceManager.GetString("EncoderOneFold", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encoder two fold.
        /// </summary>
        internal static string EncoderTwoFold {
            get {
                return ResourceManager.GetString("EncoderTwoFold", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End value.
        /// </summary>
        internal static string EndValue {
            get {
                return ResourceManager.GetString("EndValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EPM_S700_250x325 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("EPM_S700_250x325", resourceCulture)));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error state.
        /// </summary>
        internal static string ErrorState {
            get {
                return ResourceManager.GetString("ErrorState", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error state selection.
        /// </summary>
        internal static string ErrorStateSelection {
            get {
                return ResourceManager.GetString("ErrorStateSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error state selection 0.
        /// </summary>
        internal static string ErrorStateSelection0 {
            get {
                return ResourceManager.GetString("ErrorStateSelection0", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error state selection 1.
        /// </summary>
        internal static string ErrorStateSelection1 {
            get {
                return ResourceManager.GetString("ErrorStateSelection1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Evaluation falling edge.
        /// </summary>
        internal static string EvaluationFallingEdge {
            get {
                return ResourceManager.GetString("EvaluationFallingEdge", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Evaluation rising edge.
        /// </summary>
        internal static string EvaluationRisingEdge {
            get {
                return ResourceManager.GetString("EvaluationRisingEdge", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Even.
        /// </summary>
        internal static string Even {
            get {
                return ResourceManager.GetString("Even", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Falling edge.
        /// </summary>
        internal static string FallingEdge {
            get {
                return ResourceManager.GetString("FallingEdge", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FIFO full.
        /// </summary>
        internal static string FIFOFull {
            get {
                return ResourceManager.GetString("FIFOFull", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Flow control.
        /// </summary>
        internal static string Flowcontrol {
            get {
                return ResourceManager.GetString("Flowcontrol", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency gate.
        /// </summary>
        internal static string FrequencyGate {
            get {
                return ResourceManager.GetString("FrequencyGate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency latch.
        /// </summary>
        internal static string FrequencyLatch {
            get {
                return ResourceManager.GetString("FrequencyLatch", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency reset.
        /// </summary>
        internal static string FrequencyReset {
            get {
                return ResourceManager.GetString("FrequencyReset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency track A.
        /// </summary>
        internal static string FrequencyTrackA {
            get {
                return ResourceManager.GetString("FrequencyTrackA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency track B.
        /// </summary>
        internal static string FrequencyTrackB {
            get {
                return ResourceManager.GetString("FrequencyTrackB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency Z0 track A.
        /// </summary>
        internal static string FrequencyZ0TrackA {
            get {
                return ResourceManager.GetString("FrequencyZ0TrackA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency Z0 track B.
        /// </summary>
        internal static string FrequencyZ0TrackB {
            get {
                return ResourceManager.GetString("FrequencyZ0TrackB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency Z1 track A.
        /// </summary>
        internal static string FrequencyZ1TrackA {
            get {
                return ResourceManager.GetString("FrequencyZ1TrackA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency Z1 track B.
        /// </summary>
        internal static string FrequencyZ1TrackB {
            get {
                return ResourceManager.GetString("FrequencyZ1TrackB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Gate activate.
        /// </summary>
        internal static string GateActivate {
            get {
                return ResourceManager.GetString("GateActivate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Gate deactivate.
        /// </summary>
        internal static string GateDeactivate {
            get {
                return ResourceManager.GetString("GateDeactivate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Gate function.
        /// </summary>
        internal static string GateFunction {
            get {
                return ResourceManager.GetString("GateFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Gray code.
        /// </summary>
        internal static string GrayCode {
            get {
                return ResourceManager.GetString("GrayCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hardware.
        /// </summary>
        internal static string Hardware {
            get {
                return ResourceManager.GetString("Hardware", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hardware gate.
        /// </summary>
        internal static string HardwareGate {
            get {
                return ResourceManager.GetString("HardwareGate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High level.
        /// </summary>
        internal static string HighLevel {
            get {
                return ResourceManager.GetString("HighLevel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hysteresis.
        /// </summary>
        internal static string Hysteresis {
            get {
                return ResourceManager.GetString("Hysteresis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Idle time.
        /// </summary>
        internal static string IdleTime {
            get {
                return ResourceManager.GetString("IdleTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inhibit.
        /// </summary>
        internal static string Inhibit {
            get {
                return ResourceManager.GetString("Inhibit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Input delay.
        /// </summary>
        internal static string InputDelay {
            get {
                return ResourceManager.GetString("InputDelay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Interpulse period.
        /// </summary>
        internal static string InterpulsePeriod {
            get {
                return ResourceManager.GetString("InterpulsePeriod", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Latch value.
        /// </summary>
        internal static string LatchValue {
            get {
                return ResourceManager.GetString("LatchValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LSB first.
        /// </summary>
        internal static string LSBFirst {
            get {
                return ResourceManager.GetString("LSBFirst", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Master mode.
        /// </summary>
        internal static string MasterMode {
            get {
                return ResourceManager.GetString("MasterMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mode.
        /// </summary>
        internal static string Mode {
            get {
                return ResourceManager.GetString("Mode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mode status.
        /// </summary>
        internal static string ModeStatus {
            get {
                return ResourceManager.GetString("ModeStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Module configuration.
        /// </summary>
        internal static string ModuleConfiguration {
            get {
                return ResourceManager.GetString("ModuleConfiguration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Module filter.
        /// </summary>
        internal static string ModuleFilter {
            get {
                return ResourceManager.GetString("ModuleFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Module status.
        /// </summary>
        internal static string ModuleStatus {
            get {
                return ResourceManager.GetString("ModuleStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Module unit temperature.
        /// </summary>
        internal static string ModuleUnitTemp {
            get {
                return ResourceManager.GetString("ModuleUnitTemp", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Monitoring mode.
        /// </summary>
        internal static string MonitoringMode {
            get {
                return ResourceManager.GetString("MonitoringMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MSB first.
        /// </summary>
        internal static string MSBFirst {
            get {
                return ResourceManager.GetString("MSBFirst", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Never.
        /// </summary>
        internal static string Never {
            get {
                return ResourceManager.GetString("Never", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No detail diagnosis available.
        /// </summary>
        internal static string NoDetailDiagnosisAvailableToolTipText {
            get {
                return ResourceManager.GetString("NoDetailDiagnosisAvailableToolTipText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No new ETS.
        /// </summary>
        internal static string NoNewETS {
            get {
                return ResourceManager.GetString("NoNewETS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No next ETS.
        /// </summary>
        internal static string NoNextETS {
            get {
                return ResourceManager.GetString("NoNextETS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Normalization.
        /// </summary>
        internal static string Normalization {
            get {
                return ResourceManager.GetString("Normalization", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Not defined.
        /// </summary>
        internal static string NotDefined {
            get {
                return ResourceManager.GetString("NotDefined", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Odd.
        /// </summary>
        internal static string Odd {
            get {
                return ResourceManager.GetString("Odd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Once backwards.
        /// </summary>
        internal static string OnceBackwards {
            get {
                return ResourceManager.GetString("OnceBackwards", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Once forwards.
        /// </summary>
        internal static string OnceForwards {
            get {
                return ResourceManager.GetString("OnceForwards", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Once no main direction.
        /// </summary>
        internal static string OnceNoMainDirection {
            get {
                return ResourceManager.GetString("OnceNoMainDirection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An online connection is necessary.
        /// </summary>
        internal static string OnlineConnectionNecessary {
            get {
                return ResourceManager.GetString("OnlineConnectionNecessary", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Option.
        /// </summary>
        internal static string Option {
            get {
                return ResourceManager.GetString("Option", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Option 1 setup.
        /// </summary>
        internal static string Option1Setup {
            get {
                return ResourceManager.GetString("Option1Setup", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Options settings.
        /// </summary>
        internal static string OptionsSettings {
            get {
                return ResourceManager.GetString("OptionsSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Output pulse duration.
        /// </summary>
        internal static string OutputPulseDuration {
            get {
                return ResourceManager.GetString("OutputPulseDuration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Output switches.
        /// </summary>
        internal static string OutputSwitches {
            get {
                return ResourceManager.GetString("OutputSwitches", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Parity.
        /// </summary>
        internal static string Parity {
            get {
                return ResourceManager.GetString("Parity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pause gate function.
        /// </summary>
        internal static string PauseGateFunction {
            get {
                return ResourceManager.GetString("PauseGateFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pause time.
        /// </summary>
        internal static string PauseTime {
            get {
                return ResourceManager.GetString("PauseTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Periodic backward.
        /// </summary>
        internal static string PeriodicBackward {
            get {
                return ResourceManager.GetString("PeriodicBackward", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Periodic forward.
        /// </summary>
        internal static string PeriodicForward {
            get {
                return ResourceManager.GetString("PeriodicForward", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Periodic no direction.
        /// </summary>
        internal static string PeriodicNoDirection {
            get {
                return ResourceManager.GetString("PeriodicNoDirection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Protocol.
        /// </summary>
        internal static string Protokoll {
            get {
                return ResourceManager.GetString("Protokoll", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pulse duration.
        /// </summary>
        internal static string PulseDuration {
            get {
                return ResourceManager.GetString("PulseDuration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pulse length.
        /// </summary>
        internal static string PulseLength {
            get {
                return ResourceManager.GetString("PulseLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pulse pause.
        /// </summary>
        internal static string PulsePause {
            get {
                return ResourceManager.GetString("PulsePause", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PWM.
        /// </summary>
        internal static string PWM {
            get {
                return ResourceManager.GetString("PWM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Released.
        /// </summary>
        internal static string Released {
            get {
                return ResourceManager.GetString("Released", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        internal static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset input disabled.
        /// </summary>
        internal static string ResetInputDisabled {
            get {
                return ResourceManager.GetString("ResetInputDisabled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rising edge.
        /// </summary>
        internal static string RisingEdge {
            get {
                return ResourceManager.GetString("RisingEdge", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rising edge once.
        /// </summary>
        internal static string RisingEdgeOnce {
            get {
                return ResourceManager.GetString("RisingEdgeOnce", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to RS232.
        /// </summary>
        internal static string RS232 {
            get {
                return ResourceManager.GetString("RS232", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to RS485.
        /// </summary>
        internal static string RS485 {
            get {
                return ResourceManager.GetString("RS485", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Running number.
        /// </summary>
        internal static string RunningNumber {
            get {
                return ResourceManager.GetString("RunningNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scaling.
        /// </summary>
        internal static string Scaling {
            get {
                return ResourceManager.GetString("Scaling", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Set value.
        /// </summary>
        internal static string SetValue {
            get {
                return ResourceManager.GetString("SetValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Signal function.
        /// </summary>
        internal static string SignalFunction {
            get {
                return ResourceManager.GetString("SignalFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Signal processing.
        /// </summary>
        internal static string SignalProcessing {
            get {
                return ResourceManager.GetString("SignalProcessing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sliding direction.
        /// </summary>
        internal static string SlidingDirection {
            get {
                return ResourceManager.GetString("SlidingDirection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SSI function.
        /// </summary>
        internal static string SSIFunction {
            get {
                return ResourceManager.GetString("SSIFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Standard code.
        /// </summary>
        internal static string StandardCode {
            get {
                return ResourceManager.GetString("StandardCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start value.
        /// </summary>
        internal static string StartValue {
            get {
                return ResourceManager.GetString("StartValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stop bits.
        /// </summary>
        internal static string Stopbits {
            get {
                return ResourceManager.GetString("Stopbits", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tick value channel status.
        /// </summary>
        internal static string TickValueChannelStatus {
            get {
                return ResourceManager.GetString("TickValueChannelStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tick value current channel status.
        /// </summary>
        internal static string TickValueCurrentChannelStatus {
            get {
                return ResourceManager.GetString("TickValueCurrentChannelStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Title.
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fieldbus.
        /// </summary>
        internal static string tsFieldBusText {
            get {
                return ResourceManager.GetString("tsFieldBusText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fieldbus diagnosis.
        /// </summary>
        internal static string tsFieldBusToolTipText {
            get {
                return ResourceManager.GetString("tsFieldBusToolTipText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        internal static string Unit {
            get {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 20.83 ns.
        /// </summary>
        internal static string X20p83ns {
            get {
                return ResourceManager.GetString("X20p83ns", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XON/XOFF.
        /// </summary>
        internal static string XonXoff {
            get {
                return ResourceManager.GetString("XonXoff", resourceCulture);
            }
        }
    }
}
