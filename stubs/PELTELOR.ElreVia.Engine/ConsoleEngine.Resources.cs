// The engine stand-in's resource manager: the plug-ins' embedded resources, read from the assembly of the
// type they name (icons, bitmaps and cursors by their manifest name, strings and objects from the type's
// resource table); a resource the assembly does not hold is null.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Engine
{
   public partial class ConsoleEngine
   {
      private readonly EmbeddedResourceManager _resourceManager = new EmbeddedResourceManager();

      private sealed class EmbeddedResourceManager : IResourceManager
      {
         private static Stream Open(Type type, string stResourceName) => type.Assembly.GetManifestResourceStream(stResourceName);

         public Icon GetIcon(Type type, string stResourceName)
         {
            using (Stream stream = Open(type, stResourceName))
               return stream == null ? null : new Icon(stream);
         }

         public Bitmap GetBitmap(Type type, string stResourceName)
         {
            Stream stream = Open(type, stResourceName);
            return stream == null ? null : new Bitmap(stream);
         }

         public Cursor GetCursor(Type type, string stResourceName)
         {
            Stream stream = Open(type, stResourceName);
            return stream == null ? null : new Cursor(stream);
         }

         public object GetObject(Type type, string stName) => GetObject(type, stName, null);

         public object GetObject(Type type, string stName, CultureInfo culture) => Table(type)?.GetObject(stName, culture);

         public string GetString(Type type, string stName) => GetString(type, stName, null);

         public string GetString(Type type, string stName, CultureInfo culture) => Table(type)?.GetString(stName, culture);

         private static System.Resources.ResourceManager Table(Type type) =>
            type.Assembly.GetManifestResourceInfo(type.FullName + ".resources") == null ? null : new System.Resources.ResourceManager(type);
      }
   }
}
