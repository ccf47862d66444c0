/*
 * Defines the 32-bit unsigned codes that a remote API notification carries, grouped by their high
 * word.
 */
namespace EcWrapperDotNet
{
    /// <summary>
    /// Remote Api Notify 타입
    /// </summary>
    public enum DN_RasNotifyCode : uint
    {
        //  General Notifications
        CONNECTION          = 0x00100001,
        REGISTER            = 0x00100002,
        UNREGISTER          = 0x00100003,
        /// <summary>
        /// High word 0x0011 marks these error notifications, while the connection and registration
        /// events above use 0x0010.
        /// </summary>
        MARSHALERROR        = 0x00110001,
        ACKERROR            = 0x00110002,
        NONOTIFYMEMORY      = 0x00110003,
        STDNOTIFYMEMORYSMALL = 0x00110004,
        MBXNOTIFYMEMORYSMALL = 0x00110005
    }
}
