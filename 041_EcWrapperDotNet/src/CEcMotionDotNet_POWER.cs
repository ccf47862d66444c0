/*
 * Wraps a native power object created through the shared CEcMotionDotNet instance and stored as
 * the handle m_nObj. Set_Axis links it to another wrapper by passing that wrapper's handle through
 * SetAsInt. The Enable flags are written with SetAsBool and read back with GetAsBool under paired
 * command codes, and OnCycle sends the execute command with no value. Each method returns the bool
 * that the underlying call yields.
 */
namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_POWER : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_POWER(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_CREATE);
        }

        public bool Set_Axis(CEcMotionDotNet_BASE nValue)
        {
            // The axis is passed by its handle from GetObject, so a null argument throws
            // NullReferenceException before SetAsInt runs.
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_SET_AXIS, m_nObj, nValue.GetObject());
        }

        public bool Get_Status()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_GET_STATUS, m_nObj);
        }

        public bool Get_Valid()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_GET_VALID, m_nObj);
        }

        public bool Get_FaultReaction()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_GET_FAULTREACTION, m_nObj);
        }

        public bool Get_Enable()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_GET_ENABLE, m_nObj);
        }

        public bool Set_Enable(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_SET_ENABLE, m_nObj, nValue);
        }

        public bool Get_EnablePositive()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_GET_ENABLEPOSITIVE, m_nObj);
        }

        public bool Set_EnablePositive(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_SET_ENABLEPOSITIVE, m_nObj, nValue);
        }

        public bool Get_EnableNegative()
        {
            return m_oEcMotion.GetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_GET_ENABLENEGATIVE, m_nObj);
        }

        public bool Set_EnableNegative(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_SET_ENABLENEGATIVE, m_nObj, nValue);
        }

        /// <summary>
        /// Only the command code and the handle go to Exec; no value is passed with them.
        /// </summary>
        public bool OnCycle()
        {
            return m_oEcMotion.Exec(EC_T_MOTION_CMD.EC_T_MOTION_CMD_POWER_EXEC_ONCYCLE, m_nObj);
        }

    }
}
