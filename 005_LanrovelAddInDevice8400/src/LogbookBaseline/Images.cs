// Written for the build: the entry icons of the BaseLine logbook page (their resources are in no part). Each is a blank
// placeholder of the size of a grid icon.
using System.Drawing;

namespace Lanrovel.AddIn.Device8400.LogbookBaseline
{
    internal static class Images
    {
        internal static Bitmap Critical => new Bitmap(16, 16);
        internal static Bitmap WarningHS => new Bitmap(16, 16);
        internal static Bitmap Info => new Bitmap(16, 16);
        internal static Bitmap Unknown => new Bitmap(16, 16);
    }
}
