// Stand-in for the platform's zip library (namespace PELTELOR.ElreVia.Compression.Zip; in no part): the exception of
// an archive whose content is not what its reader expects (the visual object's converted images cache throws it for
// an index of another version), the SharpZipLib package's.
namespace PELTELOR.ElreVia.Compression.Zip
{
   public class ZipException : ICSharpCode.SharpZipLib.Zip.ZipException
   {
      public ZipException()
      {
      }
   }
}
