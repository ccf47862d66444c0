// Common is in no part: written from its callers (the HTML5 controls source, the element model, the signing and
// library views), which read the repository's icons and images from it. The images are blank placeholders (no part held
// them), embedded under the names read here.
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal abstract class Common
    {
        private static Icon GetIcon(string stName)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.VisualElemRepository.Resources." + stName + ".ico");
        }

        internal abstract class Icons
        {
            public static Icon VisualElemSmall => GetIcon("VisualElemSmall");
            public static Icon VisualElemLarge => GetIcon("VisualElemLarge");
        }

        internal abstract class Images
        {
            public static Image VisualElemSmall => GetIcon("VisualElemSmall").ToBitmap();
            public static Image GeneralError => GetIcon("GeneralError").ToBitmap();
            public static Image LibrarySmall => GetIcon("LibrarySmall").ToBitmap();
            public static Image SignedElement => GetIcon("SignedElement").ToBitmap();
            public static Image SignedUntrustedLibrary => GetIcon("SignedUntrustedLibrary").ToBitmap();
            public static Image UnsignedElement => GetIcon("UnsignedElement").ToBitmap();
            public static Image VerificationFailed => GetIcon("VerificationFailed").ToBitmap();
        }
    }
}
