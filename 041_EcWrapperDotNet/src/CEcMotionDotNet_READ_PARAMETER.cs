/*
 * Exposes one READ_PARAMETER object. The constructor takes its handle from m_oEcMotion.Create, and
 * each member forwards m_nObj with a READ_PARAMETER code. It matches the Boolean read wrapper,
 * except that Get_Value returns a Double through GetAsDouble.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_READ_PARAMETER : CEcMotionDotNet_BASE
    {
	    public CEcMotionDotNet_READ_PARAMETER(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_CREATE);
	    }

	    /// <summary>
	    /// Expects an already constructed axis wrapper, whose GetObject handle is sent as an int.
	    /// </summary>
	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    public Boolean Get_Valid()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_GET_VALID, m_nObj);
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_GET_BUSY, m_nObj);
	    }

	    public Double Get_Value()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_GET_VALUE, m_nObj);
	    }

	    public Boolean Get_Enable()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_GET_ENABLE, m_nObj);
	    }

	    public Boolean Set_Enable(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_SET_ENABLE, m_nObj, nValue);
	    }

	    public int Get_ParameterNumber()
	    {
		    return m_oEcMotion.GetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_GET_PARAMETERNUMBER, m_nObj);
	    }

	    /// <summary>
	    /// The int parameter number is passed on unchecked and can be read back with
	    /// Get_ParameterNumber.
	    /// </summary>
	    public Boolean Set_ParameterNumber(int nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_SET_PARAMETERNUMBER, m_nObj, nValue);
	    }

	    /// <summary>
	    /// Returns Exec's Boolean result for EXEC_ONCYCLE unchanged.
	    /// </summary>
	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_PARAMETER_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
