/*
 * Wraps one motion object in the native layer. The constructor asks Create for an axis-init object
 * and keeps the returned handle in m_nObj. Each setter sends its command with that handle and a
 * value through SetAsUint, which returns false when ControlMotion reports an error.
 */
namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_BASE
    {
        protected CEcMotionDotNet m_oEcMotion;
        /// <summary>
        /// Holds 0 until a derived constructor assigns it. Create returns -1 when ControlMotion
        /// fails.
        /// </summary>
        protected int m_nObj = 0;   // created object

        protected CEcMotionDotNet_BASE(CEcMotionDotNet oEcMotion)
        {
            m_oEcMotion = oEcMotion;
        }

        public int GetObject()
        {
            return m_nObj;
        }
    }

    public class CEcMotionDotNet_AXIS_INIT : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_AXIS_INIT(CEcMotionDotNet oEcMotion)
            : base(oEcMotion)
        {
            // Every setter sends this handle as the first four bytes of its payload.
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_CREATE);
        }

        public bool Set_AxisType(DN_MC_T_AXIS_TYPE nValue)
        {
            // The enum is cast to uint so that it travels as the 4-byte value after the handle.
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_SET_AXISTYPE, m_nObj, (uint)nValue);
        }

        public bool Set_CycleTime(uint nValue)
        {
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_SET_CYCLETIME, m_nObj, nValue);
        }

        public bool Set_IncPerMM(uint nValue)
        {
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_SET_INCPERMM, m_nObj, nValue);
        }

        public bool Set_IncFactor(uint nValue)
        {
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_SET_INCFACTOR, m_nObj, nValue);
        }

        public bool Set_VelocityGain(uint nValue)
        {
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_SET_VELOCITYGAIN, m_nObj, nValue);
        }

        public bool Set_TorqueGain(uint nValue)
        {
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_SET_TORQUEGAIN, m_nObj, nValue);
        }
    }

}
