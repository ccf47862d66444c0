/*
 * Reply tags; three sit at 0xff7d to 0xff7f, and the service result tag is 1.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum GlobalReplyTags
    {
        TAG_ERROR = 0xff7f,
        TAG_EXTERROR_INFO = 0xff7e,
        TAG_USER_NOTIFY = 0xff7d,
        TAG_SERVICE_RESULT = 0x0001
    }
}
