/*
 * Exposes one WRITE_PARAMETER object. The constructor stores the handle from m_oEcMotion.Create in
 * m_nObj, and each member forwards it with a WRITE_PARAMETER code. It matches the Boolean write
 * wrapper, except that Value is a Double set and read through SetAsDouble and GetAsDouble.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_WRITE_PARAMETER : CEcMotionDotNet_BASE
    {
	    public CEcMotionDotNet_WRITE_PARAMETER(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_CREATE);
	    }

	    /// <summary>
	    /// Needs an already constructed axis wrapper, whose handle from GetObject is sent as an
	    /// int.
	    /// </summary>
	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_GET_BUSY, m_nObj);
	    }

	    public Boolean Get_Execute()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_GET_EXECUTE, m_nObj);
	    }

	    public Boolean Set_Execute(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_SET_EXECUTE, m_nObj, nValue);
	    }

	    public int Get_ParameterNumber()
	    {
		    return m_oEcMotion.GetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_GET_PARAMETERNUMBER, m_nObj);
	    }

	    /// <summary>
	    /// The parameter number is an int passed on as given, with no range check.
	    /// </summary>
	    public Boolean Set_ParameterNumber(int nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_SET_PARAMETERNUMBER, m_nObj, nValue);
	    }

	    public Double Get_Value()
	    {
		    return m_oEcMotion.GetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_GET_VALUE, m_nObj);
	    }

	    public Boolean Set_Value(Double nValue)
	    {
		    return m_oEcMotion.SetAsDouble(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_SET_VALUE, m_nObj, nValue);
	    }

	    /// <summary>
	    /// Returns the Boolean from Exec for the EXEC_ONCYCLE code unchanged.
	    /// </summary>
	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_PARAMETER_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
