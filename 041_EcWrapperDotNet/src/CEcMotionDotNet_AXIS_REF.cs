/*
 * Creates a native axis-reference object and ties other wrapper objects to it. The Init methods
 * copy no settings; they pass the other object's handle, taken from its GetObject, through
 * ExecWithInt, so the init objects must be built first and handed over afterwards.
 * SetModeOfOperation sends a plain int the same way.
 */
namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_AXIS_REF : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_AXIS_REF(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_REF_CREATE);
        }

        public bool Init(CEcMotionDotNet_BASE nValue)
        {
            // A null argument throws NullReferenceException at GetObject, before any native call
            // is made.
            return m_oEcMotion.ExecWithInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_REF_EXEC_INIT, m_nObj, nValue.GetObject());
        }

        public bool InitInputs(CEcMotionDotNet_BASE nValue)
        {
            return m_oEcMotion.ExecWithInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_REF_EXEC_INITINPUTS, m_nObj, nValue.GetObject());
        }

        public bool InitOutputs(CEcMotionDotNet_BASE nValue)
        {
            return m_oEcMotion.ExecWithInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_REF_EXEC_INITOUTPUTS, m_nObj, nValue.GetObject());
        }

        public bool InitEcat(CEcMotionDotNet_BASE nValue)
        {
            return m_oEcMotion.ExecWithInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_REF_EXEC_INITECAT, m_nObj, nValue.GetObject());
        }

        public bool SetModeOfOperation(int nValue)
        {
            return m_oEcMotion.ExecWithInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_REF_EXEC_SETMODEOFOPERATION, m_nObj, nValue);
        }

    }
}
