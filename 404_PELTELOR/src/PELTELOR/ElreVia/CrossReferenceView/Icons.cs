/*
 * Exposes the view's toolbar bitmaps, loading each one on every read from the embedded Icons
 * resources through one lazily created ResourceManager and the optional Culture override.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>The toolbar images of the views (Icons.resx; no part holds them: blank placeholders).</summary>
    internal class Icons
    {
        /// <summary>
        /// Created on the first ResourceManager read and reused afterwards.
        /// </summary>
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.CrossReferenceView.Icons", typeof(Icons).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null by default, in which case ResourceManager uses the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static Bitmap Cancel
        {
            // GetObject returns null for an unknown key and the cast passes that null through,
            // while an entry of another type makes the cast throw.
            get { return (Bitmap)ResourceManager.GetObject("Cancel", Culture); }
        }

        internal static Bitmap Go
        {
            get { return (Bitmap)ResourceManager.GetObject("Go", Culture); }
        }

        internal static Bitmap GotoSourcePosition
        {
            get { return (Bitmap)ResourceManager.GetObject("GotoSourcePosition", Culture); }
        }

        internal static Bitmap Next
        {
            get { return (Bitmap)ResourceManager.GetObject("Next", Culture); }
        }

        internal static Bitmap Previous
        {
            get { return (Bitmap)ResourceManager.GetObject("Previous", Culture); }
        }

        internal static Bitmap PrintSmall
        {
            get { return (Bitmap)ResourceManager.GetObject("PrintSmall", Culture); }
        }

        internal static Bitmap Search
        {
            get { return (Bitmap)ResourceManager.GetObject("Search", Culture); }
        }
    }
}
