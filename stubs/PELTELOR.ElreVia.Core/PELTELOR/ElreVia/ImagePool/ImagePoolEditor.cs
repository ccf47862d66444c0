// Stand-in for host pieces the visual object (666) names and the host stand-in lacks (the platform host is not
// rebuilt). Called members only.
namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>The image pool's editor: the visual object's event watcher saves and reloads it, as it does the visual
   /// editors, when the target's constraints change.</summary>
   public interface IImagePoolEditor : PELTELOR.ElreVia.Core.Objects.IEditor { }

   /// <summary>The image pool's object property whether the visualization downloads the pool (the visual manager leaves
   /// a pool that it does not download out of its image lists).</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IImagePoolObjectProperty4 : IImagePoolObjectProperty3
   {
      bool DownloadByVisu { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.External
{
   /// <summary>The checksum of a referenced file's content, as the visual object's converted images cache asks it.</summary>
   public static class FileReferenceChecksum
   {
      /// <summary>The CRC-32 of the file's bytes (0 where the file cannot be read).</summary>
      public static long GetChecksum(this IFileReference fileReference)
      {
         string stPath = fileReference.GetAbsolutePath(true);
         if (string.IsNullOrEmpty(stPath) || !System.IO.File.Exists(stPath))
            return 0;
         var crc = new PELTELOR.ElreVia.Compression.Checksums.Crc32();
         crc.Update(System.IO.File.ReadAllBytes(stPath));
         return crc.Value;
      }
   }
}

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>The image information of an image pool item (the stand-in's items are raster images).</summary>
   public static class ImagePoolItemImageInfoExtensions
   {
      public static IImageInfo CreateImageInfo(this IImagePoolItem3 item)
      {
         ImagePoolItemImageInfo info = item.ImageInfo;
         return info == null ? null : new RasterImageInfo(info);
      }

      private class RasterImageInfo : IImageInfo
      {
         private readonly ImagePoolItemImageInfo _info;

         internal RasterImageInfo(ImagePoolItemImageInfo info)
         {
            _info = info;
         }

         public System.Drawing.Image Image => _info.Image;

         public System.Exception ImageAccessException => _info.ImageAccessException;
      }
   }
}
