/*
 * Resolves image identifiers to image-pool entries and images, and renders a pool item into a
 * square image of a requested size. The two finders share one flow. An image-pool searcher, set up
 * for the project and object, locates the pool from the full identifier. The segment after the
 * last dot then selects the entry within that pool. An empty or null identifier, or a pool that
 * cannot be found, yields null rather than an exception.
 */
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal static class ImagePoolUtilities
    {
        /// <summary>
        /// Liefert <code>IImagePoolObject</code>
        /// bezogen auf <code>imageId</code>
        /// 
        /// </summary>
        /// <param name="imageId">Bspw. "AnOwnImagePool.Image1.17"</param>
        /// <param name="projHandle">Projekt-Handle des Projekts das nach <code>imageId</code> durchsucht werden soll.</param>
        /// <param name="objectGuid">GUID des Objekts aus dem Verwendet das zu suchende Objekt ist.</param>
        private static IImagePoolObject FindImagePoolObjectFromImageId(string imageId, int projHandle, Guid objectGuid)
        {
            if (!string.IsNullOrEmpty(imageId))
            {
                // A new searcher is created and initialized on every call, so nothing is cached
                // between lookups.
                IImagePoolSearcher2 searcher = APEnvironment.CreateImagePoolSearcher();
                searcher.Initialize(projHandle, objectGuid, false);
                return searcher.SearchForImagePool(imageId);
            }
            return null;
        }

        /// <summary>
        /// Liefert "<code>IImagePoolItem</code>" bezogen auf <code>imageId</code>
        /// </summary>
        /// <param name="imageId">Bspw. "AnOwnImagePool.Image1.17"</param>        
        /// <param name="projHandle">Projekt-Handle des Projekts das nach <code>imageId</code> durchsucht werden soll.</param>
        /// <param name="objectGuid">GUID des Objekts aus dem verwendet das zu suchende Objekt ist.</param>
        internal static IImagePoolItem FindImagePoolItemFromImageId(string imageId, int projHandle, Guid objectGuid)
        {
            if (!string.IsNullOrEmpty(imageId))
            {
                IImagePoolObject iImagePool = FindImagePoolObjectFromImageId(imageId, projHandle, objectGuid);
                // The entry key is the last dot-separated segment: "AnOwnImagePool.Image1.17"
                // gives "17", and an identifier without a dot is used whole.
                var poolId = imageId.Split('.');
                if (iImagePool == null)
                {
                    return null;
                }
                return iImagePool.GetImagePoolItemFromID(poolId[poolId.Length - 1]);
            }
            return null;
        }

        internal static System.Drawing.Image FindImageFromImageId(string imageId, int projHandle, Guid objectGuid)
        {
            if (!string.IsNullOrEmpty(imageId))
            {
                // Same two-step lookup as FindImagePoolItemFromImageId, but asks the pool for the
                // image itself instead of the item.
                IImagePoolObject iImagePool = FindImagePoolObjectFromImageId(imageId, projHandle, objectGuid);
                var poolId = imageId.Split('.');
                if (iImagePool == null)
                {
                    return null;
                }
                return iImagePool.GetImageFromID(poolId[poolId.Length - 1]);
            }
            return null;
        }

        /// <summary>
        /// Returns null when the item lacks extended image info. Vector images are rendered
        /// directly at iPreferredSize square with isotropic scaling. Raster images are drawn into a
        /// new square bitmap that is not disposed here, so the caller owns it.
        /// </summary>
        internal static System.Drawing.Image GetImageFromImagePoolItem(IImagePoolItem item, int iPreferredSize)
        {
            IImagePoolItem3 item3 = item as IImagePoolItem3;
            if (item3 != null && item3.ImageInfo != null)
            {
                var vectorImageInfo = item3.ImageInfo as IImageInfoVectorBased;

                if (vectorImageInfo != null)
                {
                    return vectorImageInfo.RenderImage(new System.Drawing.Size(iPreferredSize, iPreferredSize), ImageScalingMode.Isotropic);
                }

                System.Drawing.Image image = item3.ImageInfo.Image;
                if (image != null)
                {
                    // The target is always iPreferredSize by iPreferredSize, e.g. 32 gives a 32x32
                    // bitmap whatever the source's dimensions.
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(iPreferredSize, iPreferredSize);
                    using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        System.Drawing.Rectangle destRect = System.Drawing.Rectangle.FromLTRB(0, 0, iPreferredSize, iPreferredSize);
                        System.Drawing.Rectangle srcRect = System.Drawing.Rectangle.FromLTRB(0, 0, image.Width, image.Width); //Quadrat!
                        graphics.DrawImage(image, destRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
                    }
                    return bitmap;
                }
            }
            return null;
        }
    }
}
