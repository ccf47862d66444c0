// Stand-in for the host pieces the visual paint commands (667) name: the platform's image pool searcher and the
// vector image information (the image pool is a host part, not rebuilt), and placeholders for host namespaces that
// 667 names only in using lines. Called members only.
using System.Drawing;

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>Finds the image pool that holds an image id (the project's, a library's or the global one).</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IImagePoolSearcher
   {
      /// <summary>Sets where the search starts: the project and the object (an application or not) that asks.</summary>
      void Initialize(int nProjectHandle, System.Guid gdSearchingObject, bool bSearchingObjIsApplication);

      IImagePoolObject SearchForImagePool(string stImageId);
   }

   public partial interface IImagePoolObject
   {
      /// <summary>The image of the item with the id, or null.</summary>
      Image GetImageFromID(string stId);
   }

   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IImagePoolObject4 : IImagePoolObject
   {
      /// <summary>The information of the item with the id (raster or vector image), or null.</summary>
      IImageInfo GetImageInfoFromID(string stId);
   }

   /// <summary>The information of an image of an image pool: the image, or the exception that reading it gave.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IImageInfo
   {
      Image Image { get; }

      System.Exception ImageAccessException { get; }
   }

   /// <summary>The information of a vector image (SVG) of an image pool, which renders it at a size.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IImageInfoVectorBased : IImageInfo, System.IDisposable
   {
      Size IntrinsicSize { get; }

      Image RenderImage(Size requiredSize, ImageScalingMode scalingMode);

      Image RenderIntriniscSize();
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A scanner that reads double-byte (WSTRING) literals; the host's scanner is one.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IDoubleByteStringScanner : IScanner
   {
      string GetDoubleByteString(IToken token);
   }

   public static class VisualPaintCommandsScannerExtensions
   {
      /// <summary>The text of a double-byte string literal token, read by the scanner that made it.</summary>
      public static string GetDoubleByteString(this IScanner scanner, IToken token)
      {
         var reader = scanner as IDoubleByteStringScanner;
         if (reader == null)
            throw new System.NotSupportedException("The scanner reads no double-byte string literals.");
         return reader.GetDoubleByteString(token);
      }
   }
}

namespace PELTELOR.ElreVia.Core.StorageObjects { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Watch { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Implementation { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Forcing { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.EditorShow { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.EditorMarker { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.EditorInformation { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Dialogs { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Crypt { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Channels { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.PouPackage { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Network { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ImportExport { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Visu { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.VisualModel { public static class NamespaceDoc { } }
