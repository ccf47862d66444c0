/*
 * Configures one native motion object of the AXIS_INIT_ECAT kind. The constructor asks the shared
 * CEcMotionDotNet instance to create the object and keeps the returned handle in m_nObj. Each
 * setter then sends a command code, that handle and one typed value to the matching SetAs method,
 * and returns the bool it reports. The class only writes values and has no getters, so callers
 * keep their own copy of anything they need to read back.
 */
namespace EcWrapperDotNet
{
    public class CEcMotionDotNet_AXIS_INIT_ECAT : CEcMotionDotNet_BASE
    {
        public CEcMotionDotNet_AXIS_INIT_ECAT(CEcMotionDotNet oEcMotion) : base(oEcMotion)
        {
            // This runs before any setter can be reached, so every setter below targets this
            // handle.
            m_nObj = m_oEcMotion.Create(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_CREATE);
        }

        public bool Set_SlaveID(uint nValue)
        {
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_SET_SLAVEID, m_nObj, nValue);
        }

        public bool Set_StationAddress(ushort nValue)
        {
            return m_oEcMotion.SetAsUshort(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_SET_STATIONADDRESS, m_nObj, nValue);
        }

        public bool Set_Profile(DN_MC_T_AXIS_PROFILE nValue)
        {
            return m_oEcMotion.SetAsUint(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_SET_PROFILE, m_nObj, (uint)nValue);
        }

        public bool Set_SercosDriveNo(bool nValue)
        {
            return m_oEcMotion.SetAsBool(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_SET_SERCOSDRIVENO, m_nObj, nValue);
        }

        public bool Set_CoeIdxOpMode(ushort nValue)
        {
            return m_oEcMotion.SetAsUshort(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_SET_COEIDXOPMODE, m_nObj, nValue);
        }

        public bool Set_CoeSubIdxOpMode(ushort nValue)
        {
            return m_oEcMotion.SetAsUshort(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_SET_COESUBIDXOPMODE, m_nObj, nValue);
        }

        public bool Set_pStatusWord(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_SET_PSTATUSWORD, m_nObj, nValue);
        }

        public bool Set_pControlWord(int nValue)
        {
            return m_oEcMotion.SetAsInt(EC_T_MOTION_CMD.EC_T_MOTION_CMD_AXIS_INIT_ECAT_SET_PCONTROLWORD, m_nObj, nValue);
        }

    }
}
