namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
    /// <summary>
    /// The values of the motor control mode parameter 0x2C00. Written from the dialog tree, which
    /// hangs the signal flow page of each mode under the value it tests 0x2C00 for.
    /// </summary>
    public enum MotorControlMode : byte
    {
        Servo = 2,
        TorqueControlSensorless = 3,
        TorqueControlSensorlessIMPEC = 4,
        V_FControlOpenLoop = 6,
        V_FControlClosedLoop = 7,
        TorqueControlIPMSynchMachine = 8
    }
}
