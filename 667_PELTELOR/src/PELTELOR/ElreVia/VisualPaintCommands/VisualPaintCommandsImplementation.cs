using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.ImportExport;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Visu;
using PELTELOR.ElreVia.VisualEditor;
using System.ComponentModel.Design;
using PELTELOR.ElreVia.VisualObject;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.ObjectManager;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.PouPackage;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// Provides access to cached images
    /// </summary>
    public interface IImageCache
    {
        /// <summary>
        /// Retrieves image for specified image id
        /// <para/>Modified: 3.5.0.0
        /// </summary>
        /// <param name="nProjectHandle">The handle of the project - not really used</param>
        /// <param name="contextObject">The id of the 'Application' device object (under PLC_Configuration) or project if isApplication is false</param>
        /// <param name="isApplication">If true, the context object would represent an Application, else it should be considered as a project</param>
        /// <param name="stImageId">String holding the image ID</param>
        /// <returns>ImageWrapper represeting the image</returns>
        ImageWrapper GetImage(int nProjectHandle, Guid contextObject, bool isApplication, string stImageId);
    }

    /// <summary>
    /// Provides access to cached transparent images
    /// </summary>
    internal interface IImageCacheForTransparency : IImageCache
    {
        /// <summary>
        /// Retrieves a transparent image created from a base image specified by a string (typically the image id retrieved from the CAA)
        /// </summary>
        /// <param name="nProjectHandle">The project handle - not really used</param>
        /// <param name="gdApplication">The GUID of the application</param>
        /// <param name="stImageId">The original image id</param>
        /// <param name="uiTransparentColor">The mask color for the image material</param>
        /// <returns>The RasterImageWrapper object corresponding to the original image id</returns>
        RasterImageWrapper GetTransparentImage(int nProjectHandle, Guid gdApplication, string stImageId, uint uiTransparentColor);

        /// <summary>
        /// Adds a transparent image to the cache
        /// </summary>
        /// <param name="nProjectHandle">The project handle</param>
        /// <param name="gdApplication">The GUID of the 'PLC_Configuration' device object</param>
        /// <param name="image">The transparent image</param>
        /// <param name="stImageId">The original image id</param>
        /// <param name="uiTransparentColor">The mask color for the image material (used to create the transparency)</param>
        /// <returns>True if adding of transparent image went well, else false.</returns>
        bool AddTransparentImage(int nProjectHandle, Guid gdApplication, RasterImageWrapper image, string stImageId, uint uiTransparentColor);
    }

    /// <summary>
    /// Lets an image cache learn when its entries must be dropped, either for one application
    /// through the online event data or all at once.
    /// </summary>
    internal interface IImageCacheInvalidationPolicy
    {
        /// <summary>
        /// Raised with online event data to invalidate the entries of one application.
        /// </summary>
        event EventHandler<OnlineEventArgs> InvalidateCacheByApplication;
        /// <summary>
        /// Raised without data to invalidate the whole cache.
        /// </summary>
        event EventHandler InvalidateCache;
    }

}
