/*
 * Exposes one READ_BOOL_PARAMETER object whose handle m_oEcMotion.Create returns into m_nObj. An
 * axis handle, an Enable flag and an int parameter number can be set. Valid, Busy and the Boolean
 * Value can only be read, and OnCycle is the one call to Exec.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_READ_BOOL_PARAMETER : CEcMotionDotNet_BASE
    {
	    public CEcMotionDotNet_READ_BOOL_PARAMETER(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_CREATE);
	    }

	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    public Boolean Get_Valid()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_GET_VALID, m_nObj);
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_GET_BUSY, m_nObj);
	    }

	    /// <summary>
	    /// Value is read through GetAsBool, unlike the Double Value of the read-parameter wrapper.
	    /// </summary>
	    public Boolean Get_Value()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_GET_VALUE, m_nObj);
	    }

	    public Boolean Get_Enable()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_GET_ENABLE, m_nObj);
	    }

	    public Boolean Set_Enable(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_SET_ENABLE, m_nObj, nValue);
	    }

	    /// <summary>
	    /// The parameter number is passed as an int with no range check in C#, and
	    /// Get_ParameterNumber reads it back through GetAsInt.
	    /// </summary>
	    public int Get_ParameterNumber()
	    {
		    return m_oEcMotion.GetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_GET_PARAMETERNUMBER, m_nObj);
	    }

	    public Boolean Set_ParameterNumber(int nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_SET_PARAMETERNUMBER, m_nObj, nValue);
	    }

	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_BOOL_PARAMETER_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
