/*
 * Exposes one MOVE_VELOCITY motion-command object. A handle from m_oEcMotion.Create is kept in
 * m_nObj, and each member passes it with a MOVE_VELOCITY code to a Get, Set or Exec call. Unlike
 * the two continuous moves, it has no target position, distance or end velocity. Its Double inputs
 * are Velocity, Acceleration, Deceleration and Jerk, and it adds a Direction input sent as a uint.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_MOVE_VELOCITY : CEcMotionDotNet_BASE
    {
	    /// <summary>
	    /// m_nObj is set here and nowhere else in the class, so each getter and setter addresses
	    /// the object created by this call.
	    /// </summary>
	    public CEcMotionDotNet_MOVE_VELOCITY(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_CREATE);
	    }

	    /// <summary>
	    /// Passes the axis wrapper's GetObject handle as an int. A null argument throws
	    /// NullReferenceException.
	    /// </summary>
	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    /// <summary>
	    /// InVelocity and Busy can only be read from this class, since neither has a setter.
	    /// </summary>
	    public Boolean Get_InVelocity()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_INVELOCITY, m_nObj);
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_BUSY, m_nObj);
	    }

	    public Boolean Get_Execute()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_EXECUTE, m_nObj);
	    }

	    public Boolean Set_Execute(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_SET_EXECUTE, m_nObj, nValue);
	    }

	    public Boolean Get_ContinuousUpdate()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_CONTINUOUSUPDATE, m_nObj);
	    }

	    public Boolean Set_ContinuousUpdate(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_SET_CONTINUOUSUPDATE, m_nObj, nValue);
	    }

	    public Double Get_Velocity()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_VELOCITY, m_nObj);
	    }

	    public Boolean Set_Velocity(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_SET_VELOCITY, m_nObj, nValue);
	    }

	    public Double Get_Acceleration()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_ACCELERATION, m_nObj);
	    }

	    public Boolean Set_Acceleration(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_SET_ACCELERATION, m_nObj, nValue);
	    }

	    public Double Get_Deceleration()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_DECELERATION, m_nObj);
	    }

	    public Boolean Set_Deceleration(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_SET_DECELERATION, m_nObj, nValue);
	    }

	    public Double Get_Jerk()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_JERK, m_nObj);
	    }

	    public Boolean Set_Jerk(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_SET_JERK, m_nObj, nValue);
	    }

	    public Boolean Get_Direction()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_GET_DIRECTION, m_nObj);
	    }

	    /// <summary>
	    /// The enum is cast to uint, so SetAsUint receives its underlying numeric value.
	    /// </summary>
	    public Boolean Set_Direction(DN_MC_T_DIRECTION nValue)
	    {
		    return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_SET_DIRECTION, m_nObj, (uint)nValue);
	    }

	    /// <summary>
	    /// Exec is called only here, with the EXEC_ONCYCLE code and m_nObj, and its Boolean result
	    /// is returned unchanged.
	    /// </summary>
	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_VELOCITY_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
