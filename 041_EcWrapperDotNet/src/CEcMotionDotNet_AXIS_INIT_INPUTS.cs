/*
 * Creates a native object with the AXIS_INIT_INPUTS create command and keeps its handle in m_nObj.
 * Each setter forwards one int to SetAsInt under its own command code with that handle and returns
 * the bool result. No values are read back.
 */
namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_AXIS_INIT_INPUTS : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_AXIS_INIT_INPUTS(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_INPUTS_CREATE);
        }

        public bool Set_pActualPosition(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_INPUTS_SET_PACTUALPOSITION, m_nObj, nValue);
        }

        public bool Set_pActualTorque(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_INPUTS_SET_PACTUALTORQUE, m_nObj, nValue);
        }

        public bool Set_pDigitalInputs(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_INPUTS_SET_PDIGITALINPUTS, m_nObj, nValue);
        }

    }
}
