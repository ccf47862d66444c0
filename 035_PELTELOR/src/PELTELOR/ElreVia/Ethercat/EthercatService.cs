// The EtherCAT editor's shared service (declared by no part), injected into APEnvironment as a shared
// single instance. Its online calls (alias address, CoE SDO read, memory read) are made only by pages
// that are not in the build yet, so it holds no members for now.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{5C0E3B1A-7D52-4E8B-9A35-E1A0C4F03950}")]
    public class EthercatService
    {
    }
}
