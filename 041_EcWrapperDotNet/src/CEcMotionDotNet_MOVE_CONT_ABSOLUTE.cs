/*
 * Exposes one MOVE_CONT_ABSOLUTE motion-command object held by m_oEcMotion. The constructor gets a
 * handle for it from m_oEcMotion.Create and keeps it in m_nObj. Every other method sends that
 * handle with a command code that names one value or action. Getters go through GetAsBool or
 * GetAsDouble, setters go through SetAsBool, SetAsDouble, SetAsInt or SetAsUint, and OnCycle goes
 * through Exec. Nothing is cached in this class, so each getter reads the value anew.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_MOVE_CONT_ABSOLUTE : CEcMotionDotNet_BASE
    {
	    /// <summary>
	    /// m_oEcMotion is already set when this body runs, because the base constructor runs first.
	    /// m_nObj is assigned only here and is stored as returned, so every later call uses this
	    /// handle.
	    /// </summary>
	    public CEcMotionDotNet_MOVE_CONT_ABSOLUTE(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_CREATE);
	    }

	    /// <summary>
	    /// Sends the other wrapper's handle from GetObject as an int, so the axis wrapper must be
	    /// constructed first. A null argument throws NullReferenceException before anything reaches
	    /// m_oEcMotion.
	    /// </summary>
	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    /// <summary>
	    /// InEndVelocity and Busy have getters only, so C# code can poll them but has no way to
	    /// write them.
	    /// </summary>
	    public Boolean Get_InEndVelocity()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_INENDVELOCITY, m_nObj);
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_BUSY, m_nObj);
	    }

	    public Boolean Get_Execute()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_EXECUTE, m_nObj);
	    }

	    public Boolean Set_Execute(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_EXECUTE, m_nObj, nValue);
	    }

	    public Boolean Get_ContinuousUpdate()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_CONTINUOUSUPDATE, m_nObj);
	    }

	    public Boolean Set_ContinuousUpdate(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_CONTINUOUSUPDATE, m_nObj, nValue);
	    }

	    /// <summary>
	    /// Position, EndVelocity, Velocity, Acceleration, Deceleration and Jerk each pair a Double
	    /// setter with a getter, using SET and GET codes of the same name on m_nObj.
	    /// </summary>
	    public Double Get_Position()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_POSITION, m_nObj);
	    }

	    public Boolean Set_Position(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_POSITION, m_nObj, nValue);
	    }

	    public Double Get_EndVelocity()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_ENDVELOCITY, m_nObj);
	    }

	    public Boolean Set_EndVelocity(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_ENDVELOCITY, m_nObj, nValue);
	    }

	    public Double Get_Velocity()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_VELOCITY, m_nObj);
	    }

	    public Boolean Set_Velocity(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_VELOCITY, m_nObj, nValue);
	    }

	    public Double Get_Acceleration()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_ACCELERATION, m_nObj);
	    }

	    public Boolean Set_Acceleration(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_ACCELERATION, m_nObj, nValue);
	    }

	    public Double Get_Deceleration()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_DECELERATION, m_nObj);
	    }

	    public Boolean Set_Deceleration(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_DECELERATION, m_nObj, nValue);
	    }

	    public Double Get_Jerk()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_JERK, m_nObj);
	    }

	    public Boolean Set_Jerk(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_JERK, m_nObj, nValue);
	    }

	    public Boolean Get_Direction()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_GET_DIRECTION, m_nObj);
	    }

	    /// <summary>
	    /// The cast sends the enum's underlying numeric value as a uint.
	    /// </summary>
	    public Boolean Set_Direction(DN_MC_T_DIRECTION nValue)
	    {
		    return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_SET_DIRECTION, m_nObj, (uint)nValue);
	    }

	    /// <summary>
	    /// OnCycle is the one method here that calls Exec rather than a Get or Set method. It
	    /// passes the EXEC_ONCYCLE code with m_nObj and returns Exec's Boolean result unchanged.
	    /// </summary>
	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_ABSOLUTE_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
