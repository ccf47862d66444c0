/*
 * Exposes one WRITE_BOOL_PARAMETER object held under the handle in m_nObj. An axis handle,
 * Execute, an int parameter number and a Boolean Value are set through SetAsInt and SetAsBool.
 * Busy is read-only, and OnCycle is the one call to Exec.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_WRITE_BOOL_PARAMETER : CEcMotionDotNet_BASE
    {
	    public CEcMotionDotNet_WRITE_BOOL_PARAMETER(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_CREATE);
	    }

	    /// <summary>
	    /// Uses the axis wrapper's GetObject handle as an int, and a null argument throws
	    /// NullReferenceException.
	    /// </summary>
	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_GET_BUSY, m_nObj);
	    }

	    public Boolean Get_Execute()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_GET_EXECUTE, m_nObj);
	    }

	    public Boolean Set_Execute(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_SET_EXECUTE, m_nObj, nValue);
	    }

	    public int Get_ParameterNumber()
	    {
		    return m_oEcMotion.GetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_GET_PARAMETERNUMBER, m_nObj);
	    }

	    /// <summary>
	    /// The parameter number goes to SetAsInt with no check in C#.
	    /// </summary>
	    public Boolean Set_ParameterNumber(int nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_SET_PARAMETERNUMBER, m_nObj, nValue);
	    }

	    public Boolean Get_Value()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_GET_VALUE, m_nObj);
	    }

	    /// <summary>
	    /// Unlike the read wrappers, Value has a setter here and is sent through SetAsBool.
	    /// </summary>
	    public Boolean Set_Value(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_SET_VALUE, m_nObj, nValue);
	    }

	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_WRITE_BOOL_PARAMETER_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
