/*
 * Lists the LXD document kinds, with Unknown as the first and default value.
 */
namespace DorsaVo
{
    public enum LXDDocumentType
    {
        Unknown, 
        Device,
        DeviceModule,
        Motor,
        Encoder,
        FunctionBlockLibrary,
        Application
    }
}
