// Written for the build: the communication module in the 9400's first extension slot, as Defines tells it (declared by
// no part; its values are those Defines gives).
namespace Lanrovel.AddIn.Device9400
{
    public enum CommunicationModule
    {
        Unknown,
        Profinet,
        Profibus
    }
}
