// Written for the build: the images of the safety diagnosis page (their resources are in no part). Each is a blank
// placeholder of the size its name gives.
using System.Drawing;

namespace Lanrovel.AddIn.Devicei500.SafetyDiagnosis
{
    internal static class Images
    {
        internal static Bitmap IO_background_625x220 => new Bitmap(625, 220);
        internal static Bitmap IO__ES__background_625x220 => new Bitmap(625, 220);
        internal static Bitmap IO___150x150 => new Bitmap(150, 150);
        internal static Bitmap IO_AIE_AIS_150x150_png => new Bitmap(150, 150);
        internal static Bitmap IO_AIE_SD_Out_150x150_png => new Bitmap(150, 150);
    }
}
