/*
 * Callback signature that receives one IoLinkCommandResult and returns nothing.
 */
namespace _3S.ElreVia.ProfinetIO.Scan
{
    internal delegate void SendIoLinkCommandCallback(IoLinkCommandResult cmd);

}
