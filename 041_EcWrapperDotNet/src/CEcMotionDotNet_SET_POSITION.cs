/*
 * Exposes one SET_POSITION object. A handle from m_oEcMotion.Create is stored in m_nObj and
 * forwarded with SET_POSITION codes to Get, Set and Exec calls on m_oEcMotion. Its inputs are an
 * axis handle, Execute, a Double Position, a Relative flag and an ExecutionMode enum, and Done and
 * Busy are read-only.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_SET_POSITION : CEcMotionDotNet_BASE
    {
	    public CEcMotionDotNet_SET_POSITION(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_CREATE);
	    }

	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    public Boolean Get_Done()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_GET_DONE, m_nObj);
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_GET_BUSY, m_nObj);
	    }

	    public Boolean Get_Execute()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_GET_EXECUTE, m_nObj);
	    }

	    public Boolean Set_Execute(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_SET_EXECUTE, m_nObj, nValue);
	    }

	    public Double Get_Position()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_GET_POSITION, m_nObj);
	    }

	    /// <summary>
	    /// Position and Relative are separate inputs with separate SET codes, so setting one never
	    /// changes the other on the C# side.
	    /// </summary>
	    public Boolean Set_Position(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_SET_POSITION, m_nObj, nValue);
	    }

	    public Boolean Get_Relative()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_GET_RELATIVE, m_nObj);
	    }

	    public Boolean Set_Relative(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_SET_RELATIVE, m_nObj, nValue);
	    } 

	    public Boolean Get_ExecutionMode()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_GET_EXECUTIONMODE, m_nObj);
	    }

	    /// <summary>
	    /// The enum is cast to uint, so SetAsUint receives the enum's underlying numeric value.
	    /// </summary>
	    public Boolean Set_ExecutionMode(DN_MC_T_EXECUTION_MODE nValue)
	    {
		    return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_SET_EXECUTIONMODE, m_nObj, (uint)nValue);
	    }

	    /// <summary>
	    /// OnCycle is the only Exec call. It passes EXEC_ONCYCLE with m_nObj and returns the result
	    /// as is.
	    /// </summary>
	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_SET_POSITION_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
