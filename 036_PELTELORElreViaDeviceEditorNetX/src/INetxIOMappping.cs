using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
   /// <summary>
   /// A system instance that keeps the buffer of the project's netX devices (NetxInstances for the
   /// I/O mapping optimisation, NetxExternalEvent for the external events of the host).
   /// </summary>
   interface INetxIOMappping
   {
      IDeviceManagerBuffer MasterGuids { get; set; }
   }
}
