/*
 * Holds two single-axis move wrappers, one toward an absolute position and one over a relative
 * distance. Each constructor creates the native object through the shared CEcMotionDotNet instance
 * and keeps its handle in m_nObj. Set_Axis links the object to an axis by handle, and the other
 * setters write bools and doubles under their own command codes. The getters read those values
 * back under separate codes, and OnCycle sends the execute command through Exec. Setters return
 * the bool the SetAs call reports; getters return the native value unchanged.
 */
namespace EcWrapperDotNet
{
    /// <summary>
    /// Besides velocity, acceleration, deceleration and jerk, this wrapper carries a target
    /// position and a direction setting.
    /// </summary>
    public class CEcMotionDotNet_MOVE_ABSOLUTE : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_MOVE_ABSOLUTE(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_CREATE);
        }

        /// <summary>
        /// The axis wrapper is passed by its handle from GetObject, so a null argument throws
        /// NullReferenceException before SetAsInt runs.
        /// </summary>
        public bool Set_Axis(CEcMotionDotNet_BASE nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_AXIS, m_nObj, nValue.GetObject());
        }

        public bool Get_Done()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_DONE, m_nObj);
        }

        public bool Get_Busy()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_BUSY, m_nObj);
        }

        public bool Get_Execute()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_EXECUTE, m_nObj);
        }

        /// <summary>
        /// Only writes the Execute flag through SetAsBool; in this class, Exec is called by OnCycle
        /// alone.
        /// </summary>
        public bool Set_Execute(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_EXECUTE, m_nObj, nValue);
        }

        public bool Get_ContinuousUpdate()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_CONTINUOUSUPDATE, m_nObj);
        }

        /// <summary>
        /// Writes the ContinuousUpdate flag, which Get_ContinuousUpdate reads back under a separate
        /// command code.
        /// </summary>
        public bool Set_ContinuousUpdate(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_CONTINUOUSUPDATE, m_nObj, nValue);
        }

        public double Get_Position()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_POSITION, m_nObj);
        }

        /// <summary>
        /// The target is a double passed to SetAsDouble as given, with no range or NaN check in
        /// this wrapper.
        /// </summary>
        public bool Set_Position(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_POSITION, m_nObj, nValue);
        }

        public double Get_Velocity()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_VELOCITY, m_nObj);
        }

        /// <summary>
        /// Velocity, acceleration, deceleration and jerk all follow the same pattern: a double
        /// setter through SetAsDouble and a getter through GetAsDouble, each with its own command
        /// code.
        /// </summary>
        public bool Set_Velocity(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_VELOCITY, m_nObj, nValue);
        }

        public double Get_Acceleration()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_ACCELERATION, m_nObj);
        }

        public bool Set_Acceleration(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_ACCELERATION, m_nObj, nValue);
        }

        public double Get_Deceleration()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_DECELERATION, m_nObj);
        }

        public bool Set_Deceleration(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_DECELERATION, m_nObj, nValue);
        }

        public double Get_Jerk()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_JERK, m_nObj);
        }

        public bool Set_Jerk(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_JERK, m_nObj, nValue);
        }

        public bool Get_Direction()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_GET_DIRECTION, m_nObj);
        }

        /// <summary>
        /// The enum is cast to uint, so SetAsUint receives the enum's underlying numeric value
        /// rather than its name.
        /// </summary>
        public bool Set_Direction(DN_MC_T_DIRECTION nValue)
        {
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_SET_DIRECTION, m_nObj, (uint)nValue);
        }

        /// <summary>
        /// Sends only the absolute-move command code and this object's handle to Exec, and returns
        /// its bool.
        /// </summary>
        public bool OnCycle()
        {
            return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_ABSOLUTE_EXEC_ONCYCLE, m_nObj);
        }
    }

    /// <summary>
    /// Mirrors the absolute wrapper with relative-move command codes, but takes a distance instead
    /// of a position and has no direction setting.
    /// </summary>
    public class CEcMotionDotNet_MOVE_RELATIVE : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_MOVE_RELATIVE(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_CREATE);
        }

        /// <summary>
        /// Passes the handle the same way as the absolute move, so a null axis throws at GetObject.
        /// </summary>
        public bool Set_Axis(CEcMotionDotNet_BASE nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_SET_AXIS, m_nObj, nValue.GetObject());
        }

        public bool Get_Done()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_DONE, m_nObj);
        }

        public bool Get_Busy()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_BUSY, m_nObj);
        }

        public bool Get_Execute()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_EXECUTE, m_nObj);
        }

        /// <summary>
        /// As with the absolute move, this writes the flag only; Exec is reached through OnCycle.
        /// </summary>
        public bool Set_Execute(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_SET_EXECUTE, m_nObj, nValue);
        }

        public bool Get_ContinuousUpdate()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_CONTINUOUSUPDATE, m_nObj);
        }

        public bool Set_ContinuousUpdate(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_SET_CONTINUOUSUPDATE, m_nObj, nValue);
        }

        public double Get_Distance()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_DISTANCE, m_nObj);
        }

        /// <summary>
        /// The distance is a double handed to SetAsDouble unchanged, and its sign is not checked
        /// here.
        /// </summary>
        public bool Set_Distance(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_SET_DISTANCE, m_nObj, nValue);
        }

        public double Get_Velocity()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_VELOCITY, m_nObj);
        }

        public bool Set_Velocity(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_SET_VELOCITY, m_nObj, nValue);
        }

        public double Get_Acceleration()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_ACCELERATION, m_nObj);
        }

        public bool Set_Acceleration(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_SET_ACCELERATION, m_nObj, nValue);
        }

        public double Get_Deceleration()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_DECELERATION, m_nObj);
        }

        public bool Set_Deceleration(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_SET_DECELERATION, m_nObj, nValue);
        }

        public double Get_Jerk()
        {
            return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_GET_JERK, m_nObj);
        }

        /// <summary>
        /// Jerk is the last numeric setting; like the others, it is written through SetAsDouble
        /// with no checks in this wrapper.
        /// </summary>
        public bool Set_Jerk(double nValue)
        {
            return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_SET_JERK, m_nObj, nValue);
        }

        /// <summary>
        /// Sends the relative-move execute command for this handle through Exec and returns its
        /// bool.
        /// </summary>
        public bool OnCycle()
        {
            return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_RELATIVE_EXEC_ONCYCLE, m_nObj);
        }
    }
}
