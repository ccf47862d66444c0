using System;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    /// <summary>
    /// Bit flags; combine with bitwise OR to initialize several controllers in one run.
    /// </summary>
    [Flags]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
    public enum InitializationFlags : long
    {
        /// <summary>
        /// Each value is a distinct power of two so flags do not overlap.
        /// </summary>
        CurrentController = 1,
        IminController = 2,
        FieldController = 4,
        FieldWeakController = 8,
        ImaxController = 16,
        FlyRestartController = 32,
        SpeedController = 64,
        VfcSettings = 128,
        ProtectionSettings = 256,
        SynchronousMachineControl = 512,
        SlvcController = 1024,
        FixBoost = 2048,
        // The names the motor implementation uses.
        SpeedControllerSettings = SpeedController,
        InitializeSlvcController = SlvcController,
        // The names the device strategies library (044) uses.
        CascadeControl = 4096,
        SLVCController = SlvcController,
        SLVCSettings = VfcSettings,
        FixBoostSettings = FixBoost,
        // Asynchronous servo motor data (the i900 motor worker, 351, adds it for "Servo-ASM" and "ASM" motors).
        ServoAsm = 8192,
        // The i500 motor data (132): the motor kind and the characteristic, brake resistor and
        // magnetizing current settings the calculation initializes.
        MfdOrSerialMotor = 16384,
        AsynchronousMotor = 32768,
        SynchronousMotor = 65536,
        RatedSpeedAsynchronousMotor = 131072,
        MagnetizationOrNominalMagnetizingCurrentAccordingToNmRatedSpeed = 262144,
        RPMNominalMagnetizingCurrentUsedForAsynchronousFrequencyControl = 524288,
        RPMNominalMagnetizingCurrentUsedForVectorControlOrMagnetizingCurrentUsedForAsynchronousFrequencyControl = 1048576,
        RPMNominalMagnetizingCurrentUsedForVectorControlOrNominalMagnetizingCurrentUsedForAsynchronousFrequencyControl = 2097152,
        InvertercharacteristicFollowingSpeed = 4194304,
        InverterCharacteristicTorqueControl = 8388608,
        BrakeResistorSwitchOn = 16777216,
        // The I900 motor data (327): speed controller and sensorless vector control of the
        // application, and the settings the calculation evaluates or initializes.
        SpeedRegulatorUsedForApplication = SpeedController,
        SensorlessVectorControlUsedForApplication = SlvcController,
        SensorlessOperationOngoing = 1L << 25,
        EvaluateMotorParameterSetIndex = 1L << 26,
        EvaluateMppuSupplyPhaseMonitoring = 1L << 27,
        EvaluateOutputCurrentLimitation = 1L << 28,
        InitializeOtIfParameter = 1L << 29,
        InitializePhaseImbalanceMonitoringIfParameter = 1L << 30,
        SetParameterUsedForNamePlateSettings = 1L << 31,
        SetMonitoredInverter = 1L << 32,
        // The I750 motor data (155): the master type, the compacted speed presets and the
        // calculations of the f0n characteristic.
        InitializeMasterType = 1L << 33,
        CompactSpeedPresetsOnFirstInit = 1L << 34,
        CompactSpeedPresetsOnAxisResolutionExtensionInit = 1L << 35,
        F0nCalculation_Common = 1L << 36,
        F0nCalculation_Up_Down_Ini90xx = 1L << 37,
        F0nCalculation_Init11272 = 1L << 38,
        F0nCalculation_CommonOnly_n_f_U_Calculation = 1L << 39,
        F0nCalculation_CommonOnly_U_Calculation = 1L << 40,
        F0nCalculation_CommonOnly_UxF_Calculation = 1L << 41,
        F0nCalculation_CommonOnly_Ini90xx = 1L << 42,
        F0nCalculation_Vector_Ini1101 = 1L << 43
    }
}
