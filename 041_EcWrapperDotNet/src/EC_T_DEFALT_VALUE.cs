/*
 * Numbers the default values that can be requested as consecutive indices from 0 to 8, stored in a
 * 32-bit unsigned enum.
 */
namespace EcWrapperDotNet
{
    /// <summary>
    /// 기본 값 정의
    /// </summary>
    public enum EC_T_DEFALT_VALUE : uint
    {
        EC_T_DEFALT_VALUE_EC_VERSION = 0,
        EC_T_DEFALT_VALUE_ATECAT_SIGNATURE = 1,
        EC_T_DEFALT_VALUE_INVALID_SLAVE_ID = 2,
        EC_T_DEFALT_VALUE_MASTER_SLAVE_ID = 3,
        EC_T_DEFALT_VALUE_MAX_NUMOF_MASTER_INSTANCES= 4,
        EC_T_DEFALT_VALUE_MASTER_RED_SLAVE_ID = 5,
        EC_T_DEFALT_VALUE_EL9010_SLAVE_ID = 6,
        EC_T_DEFALT_VALUE_FRAMELOSS_SLAVE_ID = 7,
        EC_T_DEFALT_VALUE_JUNCTION_RED_FLAG = 8,
        /// <summary>
        /// Set to the largest uint value, 0xFFFFFFFF, which lies outside the 0 to 8 index range.
        /// </summary>
        BCppDummy = 0xFFFFFFFF
    };
}
