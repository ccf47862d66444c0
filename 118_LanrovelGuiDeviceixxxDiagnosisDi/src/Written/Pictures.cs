// Written for the build: the images of the diagnosis pages (their resources are in no part). Each is a blank
// placeholder of the size its name gives.
using System.Drawing;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs
{
    internal static class Pictures
    {
        internal static Bitmap message_warning_40x40 => new Bitmap(40, 40);
    }
}
