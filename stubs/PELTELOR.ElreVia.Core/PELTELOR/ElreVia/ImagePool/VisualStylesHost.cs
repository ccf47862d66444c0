// Stand-in for the host pieces the visual styles (668) name and no part declares (the host is not rebuilt):
// the vector image conversion service contract (an SVG renderer; no implementation here, as no renderer is
// rebuilt), the component manager's event for a change of the effective UI culture (the stand-in never
// switches the culture of a running process, so it is never raised), and placeholders for host namespaces that 668 names only in using lines (named for 668, so that
// another part's placeholder in the same namespace does not clash).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>Renders a vector image file (SVG) into a bitmap of its own size.</summary>
   [ReleasedInterface]
   public interface IVectorbasedImageConversionService
   {
      Image RenderVectorImageIntrinsicSize(string path);

      Image RenderVectorImage(string path, Size size, ImageScalingMode scalingMode);
   }

   /// <summary>How an image is fitted into a size.</summary>
   public enum ImageScalingMode
   {
      // The largest size with the image's aspect ratio that fits into the size.
      SearchLargestContainedAxis,
      // Named by the paint commands (667): the exact size, and the size with the image's aspect ratio.
      Discrete = 4802,
      Isotropic = 4803,
      // Named by the visual element repository (665).
      Antialias = 10950,
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      public event EventHandler EffectiveCultureChanged;
   }
}

namespace PELTELOR.ElreVia.Controls.PropertyBrowser { internal static class VisualStylesPlaceholder { } }
namespace PELTELOR.ElreVia.Core.Diagnostics { internal static class VisualStylesPlaceholder { } }
namespace PELTELOR.ElreVia.UtilitiesNET { internal static class VisualStylesPlaceholder { } }
namespace PELTELOR.ElreVia.Lib.LibraryManagerInterfaces { internal static class VisualStylesPlaceholder { } }
