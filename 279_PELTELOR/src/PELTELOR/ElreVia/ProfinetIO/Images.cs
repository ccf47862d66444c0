using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// The device icons that the converter writes beside the device descriptions and the topology view shows. No
    /// part holds their pictures: each is a blank placeholder icon.
    /// </summary>
    internal static class Images
    {
        internal static Icon Slave { get { return CreateBlank(); } }

        internal static Icon Module { get { return CreateBlank(); } }

        internal static Icon ProfinetFSubmodule { get { return CreateBlank(); } }

        private static Icon CreateBlank()
        {
            using (Bitmap bitmap = new Bitmap(16, 16))
                return Icon.FromHandle(bitmap.GetHicon());
        }
    }
}
