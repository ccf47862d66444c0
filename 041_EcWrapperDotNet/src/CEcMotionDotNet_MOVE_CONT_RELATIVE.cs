/*
 * Exposes one MOVE_CONT_RELATIVE motion-command object. The constructor gets its handle from
 * m_oEcMotion.Create, and each method forwards m_nObj with a RELATIVE command code to a typed Get,
 * Set or Exec call on m_oEcMotion. It mirrors the absolute variant but takes a Distance in place
 * of Position and has no Direction input. Every value it sets is therefore a Boolean, an int
 * handle or a Double.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_MOVE_CONT_RELATIVE : CEcMotionDotNet_BASE
    {
	    /// <summary>
	    /// The handle from Create is the only state this class sets. Every later member reads
	    /// m_nObj and none reassigns it.
	    /// </summary>
	    public CEcMotionDotNet_MOVE_CONT_RELATIVE(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_CREATE);
	    }

	    /// <summary>
	    /// The axis is identified by its own handle, read with GetObject and passed through
	    /// SetAsInt. The axis object has to exist before this call, and a null argument throws
	    /// NullReferenceException.
	    /// </summary>
	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    public Boolean Get_InEndVelocity()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_INENDVELOCITY, m_nObj);
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_BUSY, m_nObj);
	    }

	    /// <summary>
	    /// Execute and ContinuousUpdate are the two Boolean inputs. Each setter returns the Boolean
	    /// that SetAsBool reports.
	    /// </summary>
	    public Boolean Get_Execute()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_EXECUTE, m_nObj);
	    }

	    public Boolean Set_Execute(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_EXECUTE, m_nObj, nValue);
	    }

	    public Boolean Get_ContinuousUpdate()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_CONTINUOUSUPDATE, m_nObj);
	    }

	    public Boolean Set_ContinuousUpdate(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_CONTINUOUSUPDATE, m_nObj, nValue);
	    }

	    /// <summary>
	    /// Distance is sent as a Double. No range or sign check is made before it is passed on.
	    /// </summary>
	    public Double Get_Distance()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_DISTANCE, m_nObj);
	    }

	    public Boolean Set_Distance(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_DISTANCE, m_nObj, nValue);
	    }

	    public Double Get_EndVelocity()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_ENDVELOCITY, m_nObj);
	    }

	    public Boolean Set_EndVelocity(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_ENDVELOCITY, m_nObj, nValue);
	    }

	    public Double Get_Velocity()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_VELOCITY, m_nObj);
	    }

	    public Boolean Set_Velocity(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_VELOCITY, m_nObj, nValue);
	    }

	    public Double Get_Acceleration()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_ACCELERATION, m_nObj);
	    }

	    public Boolean Set_Acceleration(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_ACCELERATION, m_nObj, nValue);
	    }

	    public Double Get_Deceleration()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_DECELERATION, m_nObj);
	    }

	    public Boolean Set_Deceleration(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_DECELERATION, m_nObj, nValue);
	    }

	    public Double Get_Jerk()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_GET_JERK, m_nObj);
	    }

	    public Boolean Set_Jerk(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_SET_JERK, m_nObj, nValue);
	    }

	    /// <summary>
	    /// Only OnCycle calls Exec, and it returns Exec's result for the EXEC_ONCYCLE code
	    /// unchanged.
	    /// </summary>
	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_MOVE_CONT_RELATIVE_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
