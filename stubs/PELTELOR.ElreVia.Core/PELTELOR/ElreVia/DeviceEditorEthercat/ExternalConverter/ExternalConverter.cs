// Stand-in for the EtherCAT device editor's external converter contracts (namespace
// PELTELOR.ElreVia.DeviceEditorEthercat.ExternalConverter, declared by no part): the interface the device
// editor looks its safety converter plug-ins up by, and the clean-up of a converter's cache.
// Called members only.
namespace PELTELOR.ElreVia.DeviceEditorEthercat.ExternalConverter
{
   /// <summary>A converter that turns a module of a device description into a safety device description.</summary>
   public interface IExternalConverter
   {
      /// <summary>Writes the safety description of the module stModuleIdent of stNativeDesc to stSDDFile and hands out its parameter data.</summary>
      void GenerateDevice(string stNativeDesc, string stDeviceName, string stSDDFile, string stModuleIdent, out byte[] byParamData);

      bool HasCrcError { get; }

      string ErrorMessage { get; }
   }

   public interface IExternalConverter2 : IExternalConverter
   {
      /// <summary>Forgets what the converter keeps between calls.</summary>
      void CleanUp();
   }

   public interface IExternalConverter3 : IExternalConverter2
   {
   }
}
