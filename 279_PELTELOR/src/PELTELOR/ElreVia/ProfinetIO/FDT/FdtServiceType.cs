/*
 * Numbers the FDT service message kinds: each connect, disconnect, read or write request is
 * followed by its response value, with communication error as 10.
 */
namespace PELTELOR.ElreVia.ProfinetIO.FDT
{
    enum FdtServiceType : int
    {
        Undefined = 0,

        ConnectRequest = 1,

        ConnectResponse = 2,

        DisconnectRequest = 3,

        DisonnectResponse = 4,

        ReadRequest = 5,

        ReadResponse = 6,

        WriteRequest = 7,

        WriteResponse = 8,

        CommunicationError = 10
    }   
}
