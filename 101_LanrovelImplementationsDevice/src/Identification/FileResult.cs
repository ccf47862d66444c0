/*
 * Holds a MemoryStream together with a boolean result flag, both freely settable.
 */
using System.IO;

namespace Lanrovel.Implementations.Device.Identification
{
  internal class FileResult
  {
    public MemoryStream Stream { get; set; }
    public bool Result { get; set; }
  }
}
