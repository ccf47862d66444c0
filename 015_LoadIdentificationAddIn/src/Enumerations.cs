/*
 * Defines the scope channel types, the combinable Stages flags, the speed profile shapes and two
 * scope state codes.
 */
using System;

namespace LoadIdentificationAddIn
{
    /// <summary>
    /// The values are not contiguous: 12 to 17 and 20 to 24 have no name.
    /// </summary>
    public enum ChannelTypes
    {
        Inactive = 0,

        MotorSpeedActual = 1,
        MotorTorqueSetpoint = 2,
        MotorTorqueActual = 3,
        PositionerBusy = 4,
        MotorCurrentActual = 5,
        MotorSpeedSetPoint = 6,
        MotorPositionSetPoint = 7,
        MotorPositionActual = 8,
        Q_CurrentSet = 9,
        Q_CurrentAct = 10,
        ChannelTorqueSetpointProz = 11,       //Torque setpoint [%]
        DirectCurrentSet = 18,
        ActualDirectCurrent = 19,
        OutputDirectCurrentCtrl = 25,
        DirectVoltage = 26,
    }

    /// <summary>
    /// Because this is a Flags enum, stages combine by bitwise OR. For example, Prbs | Inertia |
    /// Step is 2 + 4 + 16 = 22. The four Prbs_Mfe values use bits 28 to 31. Prbs_Mfe_Ra is bit 31,
    /// the sign bit of int, which is why its value is negative.
    /// </summary>
    [Flags]
    public enum Stages
    {
        None = 0,
        CurrentController = 1,
        Prbs = 2,
        Inertia = 4,
        CurrentAnalysis = 8,
        Step = 16,
        ProcessResults = 32,
        Step2 = 64,
        Prbs_Current = 128,
        Prbs_Speed = 256,
        Prbs_Position = 512,
        Step_neu = 1024,
        Prbs_Mfe_DCBrake = 268435456,
        Prbs_Mfe_LowFreq = 536870912,
        Prbs_Mfe_Do = 1073741824,
        Prbs_Mfe_Ra = -2147483648,
    }


    public enum ProfileTypes
    {
        None = 0x0,
        SpeedAsTriangle = 0x1,
        SpeedAsTrapezoid = 0x2,
        SpeedAsStep = 0x3
    }


    public enum ScopeStates
    {
        WaitingForTrigger = 0x0002,
        TriggerRecognized = 0x0006,
    }
}
