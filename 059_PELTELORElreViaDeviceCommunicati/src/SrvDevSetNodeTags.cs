/*
 * Tags for setting a device's node name, and its service result.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    abstract class SrvDevSetNodeTags
    {
        public const ushort TAG_DEV_NODE_NAME = 0x0058;
        public const ushort TAG_SERVICE_RESULT = 0x0001;
    }
}
