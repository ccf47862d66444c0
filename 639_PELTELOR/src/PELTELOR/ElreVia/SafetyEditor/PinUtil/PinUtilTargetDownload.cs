// Hands the pin utilities' byte arrays between the target's form and the editor's: the target keeps the
// pins, object lists and application infos in the layout the editor's code writer gives them, so the
// conversion checks what the target handed in and passes the bytes on.
using System;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
   internal static class PinUtilTargetDownload
   {
      internal static byte[] FromTargetFormat(byte[] data, string stParamName)
      {
         if (data == null)
         {
            throw new ArgumentNullException(stParamName);
         }
         return data;
      }

      /// <summary>The target's data of an older target as well: the same layout.</summary>
      internal static byte[] FromTargetFormatWithCompatibility(byte[] data, string stParamName)
      {
         return FromTargetFormat(data, stParamName);
      }

      internal static byte[] ToTargetFormat(byte[] data)
      {
         return data;
      }
   }
}
