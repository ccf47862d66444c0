/*
 * Exposes one READ_DIGITAL_INPUT object held by m_oEcMotion under the handle in m_nObj. Set_Axis,
 * Set_Enable and Set_InputNumber supply the inputs, while Get_Valid, Get_Busy and Get_Value read
 * Boolean results. OnCycle passes the EXEC_ONCYCLE code to Exec.
 */
using System;

namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_READ_DIGITAL_INPUT : CEcMotionDotNet_BASE
    {
	    public CEcMotionDotNet_READ_DIGITAL_INPUT(CEcMotionDotNet oEcMotion) : base (oEcMotion)
	    {
		    m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_CREATE);
	    }

	    /// <summary>
	    /// The axis is named by the other wrapper's GetObject handle, and a null argument throws
	    /// NullReferenceException.
	    /// </summary>
	    public Boolean Set_Axis(CEcMotionDotNet_BASE nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_SET_AXIS, m_nObj, nValue.GetObject());
	    }

	    public Boolean Get_Valid()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_GET_VALID, m_nObj);
	    }

	    public Boolean Get_Busy()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_GET_BUSY, m_nObj);
	    }

	    public Boolean Get_Value()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_GET_VALUE, m_nObj);
	    }

	    /// <summary>
	    /// Enable has both a getter and a setter here, in place of the Execute pair used by the
	    /// move commands.
	    /// </summary>
	    public Boolean Get_Enable()
	    {
		    return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_GET_ENABLE, m_nObj);
	    }

	    public Boolean Set_Enable(Boolean nValue)
	    {
		    return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_SET_ENABLE, m_nObj, nValue);
	    }

	    public int Get_InputNumber()
	    {
		    return m_oEcMotion.GetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_GET_INPUTNUMBER, m_nObj);
	    }

	    /// <summary>
	    /// InputNumber is a plain int passed to SetAsInt, and nothing here checks its range or
	    /// sign.
	    /// </summary>
	    public Boolean Set_InputNumber(int nValue)
	    {
		    return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_SET_INPUTNUMBER, m_nObj, nValue);
	    }

	    public Boolean OnCycle()
	    {
		    return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_READ_DIGITAL_INPUT_EXEC_ONCYCLE, m_nObj);
	    }

    }
}
