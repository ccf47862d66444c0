/*
 * Holds three wrappers, for homing, stopping and halting, that are built alike. Each constructor
 * creates its native object through the shared CEcMotionDotNet instance and keeps the handle in
 * m_nObj. Set_Axis links that object to an axis wrapper by passing the axis handle from GetObject.
 * Boolean inputs and outputs go through SetAsBool and GetAsBool, numeric ones through SetAsDouble
 * and GetAsDouble, and OnCycle sends the class's execute command through Exec. Getters return the
 * native value as is, while setters return the bool that the SetAs call reports.
 */
namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_HOME : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_HOME(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_CREATE);
        }

        /// <summary>
        /// The axis is passed by its handle, so a null argument throws NullReferenceException at
        /// GetObject before SetAsInt is called.
        /// </summary>
        public bool Set_Axis(CEcMotionDotNet_BASE nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_SET_AXIS, m_nObj, nValue.GetObject());
        }

        public bool Get_Done()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_GET_DONE, m_nObj);
        }

        public bool Get_Busy()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_GET_BUSY, m_nObj);
        }

        public bool Get_Execute()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_GET_EXECUTE, m_nObj);
        }

        /// <summary>
        /// Writes the Execute input through SetAsBool. It does not call Exec; in this class only
        /// OnCycle does that.
        /// </summary>
        public bool Set_Execute(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_SET_EXECUTE, m_nObj, nValue);
        }

        public double Get_Position()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_GET_POSITION, m_nObj);
        }

        /// <summary>
        /// The position is a double and goes through SetAsDouble unchanged. It is paired with
        /// Get_Position, which reads the same setting under its own get command.
        /// </summary>
        public bool Set_Position(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_SET_POSITION, m_nObj, nValue);
        }
        
        public bool Get_EnableSetPosition()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_GET_ENABLESETPOSITION, m_nObj);
        }

        public bool Set_EnableSetPosition(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_SET_ENABLESETPOSITION, m_nObj, nValue);
        }
        
        /// <summary>
        /// Sends only the command code and the handle to Exec, and returns its bool.
        /// </summary>
        public bool OnCycle()
        {
            return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HOME_EXEC_ONCYCLE, m_nObj);
        }

    }

    /// <summary>
    /// Built like the homing wrapper but with its own command codes. It adds a CommandAborted
    /// output and has double-valued Deceleration and Jerk settings instead of a position.
    /// </summary>
    public class CEcMotionDotNet_STOP : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_STOP(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_CREATE);
        }

        public bool Set_Axis(CEcMotionDotNet_BASE nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_SET_AXIS, m_nObj, nValue.GetObject());
        }

        public bool Get_Done()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_GET_DONE, m_nObj);
        }

        public bool Get_Busy()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_GET_BUSY, m_nObj);
        }

        /// <summary>
        /// A read-only flag with no matching setter, so it can only be observed through GetAsBool.
        /// </summary>
        public bool Get_CommandAborted()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_GET_COMMANDABORTED, m_nObj);
        }

        public bool Get_Execute()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_GET_EXECUTE, m_nObj);
        }

        public bool Set_Execute(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_SET_EXECUTE, m_nObj, nValue);
        }

        public double Get_Deceleration()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_GET_DECELERATION, m_nObj);
        }

        /// <summary>
        /// The deceleration goes to SetAsDouble as given; this wrapper applies no range check of
        /// its own.
        /// </summary>
        public bool Set_Deceleration(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_SET_DECELERATION, m_nObj, nValue);
        }

        public double Get_Jerk()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_GET_JERK, m_nObj);
        }

        public bool Set_Jerk(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_SET_JERK, m_nObj, nValue);
        }

        /// <summary>
        /// Uses the stop execute command code, which differs from the halt code in the next class.
        /// </summary>
        public bool OnCycle()
        {
            return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_STOP_EXEC_ONCYCLE, m_nObj);
        }

    }

    /// <summary>
    /// Has the same members as the stop wrapper except Get_CommandAborted, and sends halt command
    /// codes for each of them.
    /// </summary>
    public class CEcMotionDotNet_HALT : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_HALT(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_CREATE);
        }

        public bool Set_Axis(CEcMotionDotNet_BASE nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_SET_AXIS, m_nObj, nValue.GetObject());
        }

        public bool Get_Done()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_GET_DONE, m_nObj);
        }

        public bool Get_Busy()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_GET_BUSY, m_nObj);
        }

        public bool Get_Execute()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_GET_EXECUTE, m_nObj);
        }

        public bool Set_Execute(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_SET_EXECUTE, m_nObj, nValue);
        }

        public double Get_Deceleration()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_GET_DECELERATION, m_nObj);
        }

        public bool Set_Deceleration(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_SET_DECELERATION, m_nObj, nValue);
        }

        public double Get_Jerk()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_GET_JERK, m_nObj);
        }

        public bool Set_Jerk(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_SET_JERK, m_nObj, nValue);
        }

        /// <summary>
        /// Runs the halt command for this object through Exec and returns its bool result.
        /// </summary>
        public bool OnCycle()
        {
            return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_HALT_EXEC_ONCYCLE, m_nObj);
        }

    }
}
