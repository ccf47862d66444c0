/*
 * Creates a native object with the AXIS_INIT_OUTPUTS create command, keeps its handle in m_nObj,
 * and exposes one int setter per output setting. Every setter has the same shape: the command
 * code, handle and value go to SetAsInt on the shared CEcMotionDotNet instance, and its bool
 * result is returned unchanged. Nothing is read back, so a caller that wants to check a value must
 * keep its own copy.
 */
namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_AXIS_INIT_OUTPUTS : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_AXIS_INIT_OUTPUTS(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_CREATE);
        }

        public bool Set_pTargetPosition(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_SET_PTARGETPOSITION, m_nObj, nValue);
        }

        public bool Set_pTargetVelocity(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_SET_PTARGETVELOCITY, m_nObj, nValue);
        }

        public bool Set_pVelocityOffset(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_SET_PVELOCITYOFFSET, m_nObj, nValue);
        }

        public bool Set_pTargetTorque(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_SET_PTARGETTORQUE, m_nObj, nValue);
        }

        public bool Set_pTorqueOffset(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_SET_PTORQUEOFFSET, m_nObj, nValue);
        }

        /// <summary>
        /// This setter and Set_pModeOfOperationDisplay take the same int type but use different
        /// command codes, so mixing them up still compiles yet writes the other setting.
        /// </summary>
        public bool Set_pModeOfOperation(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_SET_PMODEOFOPERATION, m_nObj, nValue);
        }

        public bool Set_pModeOfOperationDisplay(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_SET_PMODEOFOPERATIONDISPLAY, m_nObj, nValue);
        }

        public bool Set_pDigitalOutputs(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_OUTPUTS_SET_PDIGITALOUTPUTS, m_nObj, nValue);
        }

    }
}
