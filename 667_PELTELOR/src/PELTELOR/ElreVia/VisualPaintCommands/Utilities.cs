/*
 * Serves images to the paint code through per-context caches that are emptied by invalidation
 * policies. ImageCaches is the one instance that owns an online cache, which also stores
 * transparent variants, an offline cache and a pass-through with no caching. Each cache subscribes
 * to its policy's events in its constructor. The policies begin listening to the environment only
 * after OnAllSystemInstancesAvailable, so no cache is invalidated before that call. On a cache
 * miss, Utilities.SearchForImage finds the image pool and wraps the stored image according to its
 * kind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Channels;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Crypt;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Resource;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Core.EditorMarker;
using PELTELOR.ElreVia.Core.EditorShow;
using PELTELOR.ElreVia.Core.EditorInformation;
using PELTELOR.ElreVia.Core.Implementation;
using PELTELOR.ElreVia.Core.Forcing;
using PELTELOR.ElreVia.Core.Watch;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

using PELTELOR.ElreVia.ImagePool;
using System.Diagnostics.CodeAnalysis;


namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// Two-level cache: the context object guid maps to a dictionary from image id to wrapper. The
    /// key holds only the guid and the id, so nProjectHandle and isApplication affect only the
    /// lookup made on a miss.
    /// </summary>
    internal class ImagesCache : IImageCache
    {
        private IImageCacheInvalidationPolicy _policy;

        internal ImagesCache(IImageCacheInvalidationPolicy policy)
        {
            System.Diagnostics.Debug.Assert(policy != null, "policy != null");

            _policy = policy;
            // Subscribing here ties the cache's lifetime to the policy's events; there is no
            // unsubscribe.
            policy.InvalidateCache += new EventHandler(OnInvalidateCache);
            policy.InvalidateCacheByApplication += new EventHandler<OnlineEventArgs>(OnInvalidateCacheByApplication);
        }

        public ImageWrapper GetImage(int nProjectHandle, Guid contextObject, bool isApplication, string stImageId)
        {
            if (stImageId == null) { throw new ArgumentNullException("stImageId"); }

            Dictionary<string, ImageWrapper> dictImageById;
            // The inner dictionary for a context is created lazily on its first request.
            if (!_dictCacheAppGuid2ImagesById.TryGetValue(contextObject, out dictImageById))
            {
                dictImageById = new Dictionary<string, ImageWrapper>();
                _dictCacheAppGuid2ImagesById.Add(contextObject, dictImageById);
            }

            System.Diagnostics.Debug.Assert(dictImageById != null, "dictImageById != null");

            ImageWrapper imageFromCache;
            if (dictImageById.TryGetValue(stImageId, out imageFromCache))
            {
                return imageFromCache;
            }

            // A null result is stored as well, so later calls with the same id return null from
            // the cache until an invalidation removes the entry.
            ImageWrapper img = Utilities.SearchForImage(nProjectHandle, contextObject, isApplication, stImageId); //es wurde auch null gecacht
            dictImageById.Add(stImageId, img);

            return img;
        }


        #region cache handling

        /// <summary>
        /// Drops only the cache of the application named in the event, for example after a login or
        /// logout.
        /// </summary>
        protected virtual void OnInvalidateCacheByApplication(object sender, OnlineEventArgs e)
        {
            _dictCacheAppGuid2ImagesById.Remove(e.GuidObject);
        }

        /// <summary>
        /// Drops every context's cache. The wrappers are released without being disposed here.
        /// </summary>
        protected virtual void OnInvalidateCache(object sender, EventArgs e)
        {
            _dictCacheAppGuid2ImagesById.Clear();
        }

        /// <summary>
        /// Declared after the methods, but field initializers run before the constructor body, so
        /// the dictionary exists before any event can arrive.
        /// </summary>
        private Dictionary<System.Guid, Dictionary<string, ImageWrapper>> _dictCacheAppGuid2ImagesById =
            new Dictionary<Guid, Dictionary<string, ImageWrapper>>();

        #endregion
    }

    /// <summary>
    /// Adds a second cache for transparent variants. It never loads images itself; callers fetch a
    /// variant with GetTransparentImage and store one they have built with AddTransparentImage.
    /// </summary>
    internal class ImagesCacheWithTransparency : ImagesCache, IImageCacheForTransparency
    {
        private Dictionary<Guid, Dictionary<string, RasterImageWrapper>> _dictCacheAppGuid2ImagesByIdTransparent =
            new Dictionary<Guid, Dictionary<string, RasterImageWrapper>>();

        internal ImagesCacheWithTransparency(IImageCacheInvalidationPolicy policy)
            : base(policy)
        {
        }

        /// <summary>
        /// Returns null on a miss so that the caller can build the variant and add it.
        /// </summary>
        public RasterImageWrapper GetTransparentImage(int nProjectHandle, Guid gdApplication, string stImageId, uint uiTransparentColor)
        {
            if (stImageId == null) { throw new ArgumentNullException("stImageId"); }

            Dictionary<string, RasterImageWrapper> dictTransparentImageById;
            if (!_dictCacheAppGuid2ImagesByIdTransparent.TryGetValue(gdApplication, out dictTransparentImageById))
            {
                dictTransparentImageById = new Dictionary<string, RasterImageWrapper>();
                _dictCacheAppGuid2ImagesByIdTransparent.Add(gdApplication, dictTransparentImageById);
            }

            System.Diagnostics.Debug.Assert(dictTransparentImageById != null, "dictTransparentImageById != null");

            RasterImageWrapper imageFromCache;
            // The key combines the id with the transparent color as a decimal. Id "Img" and color
            // 255 give "Img|255", so each color gets its own entry.
            string stId = stImageId + "|" + uiTransparentColor.ToString();
            if (dictTransparentImageById.TryGetValue(stId, out imageFromCache))
            {
                // The caller gets a new wrapper around the cached entry's intrinsic image, with
                // the same false flag that GetRasterImageWrapper passes as its dispose argument.
                // The caller therefore never holds the cached wrapper that invalidation later
                // disposes.
                return new RasterImageWrapper(imageFromCache.GetImageIntrinsicSize(), false);
            }

            return null;
        }

        /// <summary>
        /// Returns true when the image was stored. It returns false when the key already exists;
        /// the passed image is then not kept, so the cache will not dispose it.
        /// </summary>
        public bool AddTransparentImage(int nProjectHandle, Guid gdApplication, RasterImageWrapper image, string stImageId, uint uiTransparentColor)
        {
            if (stImageId == null) { throw new ArgumentNullException("stImageId"); }
            if (image == null) { throw new ArgumentNullException("image"); }

            Dictionary<string, RasterImageWrapper> dictTransparentImageById;
            if (!_dictCacheAppGuid2ImagesByIdTransparent.TryGetValue(gdApplication, out dictTransparentImageById))
            {
                dictTransparentImageById = new Dictionary<string, RasterImageWrapper>();
                _dictCacheAppGuid2ImagesByIdTransparent.Add(gdApplication, dictTransparentImageById);
            }

            System.Diagnostics.Debug.Assert(dictTransparentImageById != null, "dictTransparentImageById != null");

            RasterImageWrapper imageFromCache;
            string stId = stImageId + "|" + uiTransparentColor.ToString();
            if (!dictTransparentImageById.TryGetValue(stId, out imageFromCache))
            {
                dictTransparentImageById.Add(stId, image);
                return true;
            }

            return false;
        }

        #region cache handling
        protected override void OnInvalidateCache(object sender, EventArgs e)
        {
            base.OnInvalidateCache(sender, e);

            // The keys are copied into a list because ClearTransparentApplicationCache removes
            // entries, and removing while enumerating the live Keys collection would throw.
            foreach (Guid gdApp in new List<Guid>(_dictCacheAppGuid2ImagesByIdTransparent.Keys))
            {
                ClearTransparentApplicationCache(gdApp);
            }

            _dictCacheAppGuid2ImagesByIdTransparent.Clear();
        }

        /// <summary>
        /// Clears the plain cache through the base method, then disposes and removes this
        /// application's transparent variants.
        /// </summary>
        protected override void OnInvalidateCacheByApplication(object sender, OnlineEventArgs e)
        {
            base.OnInvalidateCacheByApplication(sender, e);
            ClearTransparentApplicationCache(e.GuidObject);
        }

        /// <summary>
        /// Disposes every cached variant of the application before removing its entry. An unknown
        /// guid is ignored.
        /// </summary>
        private void ClearTransparentApplicationCache(System.Guid gdApp)
        {
            Dictionary<string, RasterImageWrapper> dictTransCache;
            if (_dictCacheAppGuid2ImagesByIdTransparent.TryGetValue(gdApp, out dictTransCache))
            {
                foreach (RasterImageWrapper img in dictTransCache.Values)
                {
                    img.Dispose();
                }
            }

            _dictCacheAppGuid2ImagesByIdTransparent.Remove(gdApp);
        }
        #endregion
    }

    /// <summary>
    /// Holds the image caches for online and offline requests.
    /// </summary>
    [TypeGuid("{533B2721-D14E-4d96-A63C-98E347B0495C}")]
    [SystemInterface("PELTELOR.ElreVia.VisualPaintCommands.ImageCaches")]
    public class ImageCaches : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Common base for the invalidation policies. Subclasses decide which environment events
        /// lead to a full or a per-application invalidation.
        /// </summary>
        abstract class PolicyBase : IImageCacheInvalidationPolicy
        {
            public abstract void AttachToAPEnvironment();

            public event EventHandler<OnlineEventArgs> InvalidateCacheByApplication;

            public event EventHandler InvalidateCache;

            protected void RaiseInvalidateCache()
            {
                // The null check avoids raising the event when no cache has subscribed.
                if (InvalidateCache != null) { InvalidateCache.Invoke(this, EventArgs.Empty); }
            }

            protected void RaiseInvalidateCacheByApplication(OnlineEventArgs e)
            {
                if (InvalidateCacheByApplication != null) { InvalidateCacheByApplication.Invoke(this, e); }
            }

        }

        /// <summary>
        /// Online rules: switching the primary project clears everything, and each application
        /// login or logout clears only that application's images.
        /// </summary>
        class OnlineCachePolicy : PolicyBase
        {
            public override void AttachToAPEnvironment()
            {
                APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched +=
                    new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
                APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnAfterApplicationLogin);
                APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnAfterApplicationLogout);
            }

            private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
            {
                RaiseInvalidateCacheByApplication(e);
            }

            private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
            {
                RaiseInvalidateCacheByApplication(e);
            }

            private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
            {
                RaiseInvalidateCache();
            }
        }

        /// <summary>
        /// Offline rules: the cache is cleared whenever the active view changes, or every 20
        /// seconds if view changes cannot be observed.
        /// </summary>
        class OfflineCachePolicy : PolicyBase
        {
            public override void AttachToAPEnvironment()
            {
                APEnvironment.Engine.UIReady += new EngineStateHandler(OnUIReady);
            }

            private void OnUIReady()
            {
                // Unsubscribes on the first call so the setup runs once. A new delegate instance
                // can remove it because delegates compare equal by target and method.
                APEnvironment.Engine.UIReady -= new EngineStateHandler(OnUIReady);
                IFrame8 frame = APEnvironment.Engine.Frame as IFrame8;
                if (frame != null)
                {
                    frame.ActiveViewChanged += new EventHandler(Invalidate);
                }
                else
                {
                    //poll for active view changes
                    Timer timer = new Timer();
                    // 1000 × 20 = 20000 milliseconds. This is the Windows Forms timer, so Tick is
                    // raised on the UI thread.
                    timer.Interval = 1000 * 20;
                    timer.Tick += new EventHandler(Invalidate);
                    timer.Start();
                }
            }


            private void Invalidate(object sender, EventArgs e)
            {
                RaiseInvalidateCache();
            }
        }

        /// <summary>
        /// Searches the image pools on every call and stores nothing.
        /// </summary>
        class NoCacheImpl : IImageCache
        {
            #region IImageCache Members

            public ImageWrapper GetImage(int nProjectHandle, Guid contextObject, bool isApplication, string stImageId)
            {
                return Utilities.SearchForImage(nProjectHandle, contextObject, isApplication, stImageId);
            }

            #endregion
        }

        /// <summary>
        /// The policies are created with the instance, but they listen to the environment only
        /// after AttachToAPEnvironment.
        /// </summary>
        private OnlineCachePolicy _onlineCachePolicy = new OnlineCachePolicy();
        private OfflineCachePolicy _offlineCachePolicy = new OfflineCachePolicy();

        private ImagesCacheWithTransparency _onlineCache;
        private ImagesCache _offlineCache;
        private NoCacheImpl _noCache;

        static ImageCaches s_Singleton;

        public static ImageCaches Singleton
        {
            get
            {
                return s_Singleton;
            }
        }

        public ImageCaches()
        {
            // Guards the static Singleton reference: a second construction throws instead of
            // replacing the first instance.
            if (s_Singleton != null) { throw new InvalidOperationException("There must be only one instance of the ImagesCache"); }

            _onlineCache = new ImagesCacheWithTransparency(_onlineCachePolicy);
            _offlineCache = new ImagesCache(_offlineCachePolicy);
            _noCache = new NoCacheImpl();
            s_Singleton = this;
        }

        /// <summary>
        /// Attaching is delayed until this call, presumably because the environment's managers must
        /// already exist when their events are subscribed.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            _onlineCachePolicy.AttachToAPEnvironment();
            _offlineCachePolicy.AttachToAPEnvironment();
        }

        internal IImageCache OfflineCache
        {
            get { return _offlineCache; }
        }

        internal IImageCacheForTransparency OnlineCache
        {
            get { return _onlineCache; }
        }

        internal IImageCache NoCache
        {
            get { return _noCache; }
        }
    }

    internal static class Utilities
    {
        /// <summary>
        /// True only when a primary project exists, the owning application of gdApplication is
        /// found, an active application is set, and the two guids are equal.
        /// </summary>
        internal static bool IsParentActiveApplicationGuid(int iProjectHandle, Guid gdApplication)
        {
            if (APEnvironment.Engine.Projects == null || APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return false;
            }

            IMetaObjectStub owningApplication = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).FindOwningObject(iProjectHandle, gdApplication, typeof(IApplicationObject));
            Guid gdActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            return owningApplication != null && gdActiveApplication != Guid.Empty && owningApplication.ObjectGuid == gdActiveApplication;
        }

        internal static ImageWrapper SearchForImage(int nProjectHandle, Guid gdSearchingObject, bool bSearchingObjIsApplication, string stImageId)
        {
            if (stImageId == null) { throw new ArgumentNullException("stImageId"); }

            // The searcher is scoped to the requesting project and object before it looks up the
            // pool that holds the id.
            IImagePoolSearcher searcher = APEnvironment.CreateImagePoolSearcher();
            searcher.Initialize(nProjectHandle, gdSearchingObject, bSearchingObjIsApplication);
            IImagePoolObject imagePool = searcher.SearchForImagePool(stImageId);
            if (imagePool == null)
            {
                return null;
            }

            // Only the last dot-separated part is passed to the pool. For example "Lib.Pool.Logo"
            // becomes "Logo", and "Logo" stays unchanged.
            string[] idParts = stImageId.Split('.');
            return GetImageWrapperFromId(imagePool, idParts[idParts.Length - 1]);
        }

        /// <summary>
        /// Translates DrawTextFlags bits into Windows Forms text flags one bit at a time. Example:
        /// DTF_LINEBREAK | DTF_HCENTER with automatic font size reduction gives WordBreak |
        /// HorizontalCenter; without that reduction, EndEllipsis is added too.
        /// </summary>
        internal static TextFormatFlags MapDrawTextFlagsToTextFormatFlags(IVisualEditorRenderer rend, DrawTextFlags drawTextFlags)
        {
            TextFormatFlags flags = TextFormatFlags.Default;

            if ((drawTextFlags & DrawTextFlags.DTF_ELLIPSIS) != 0)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }

            if ((drawTextFlags & DrawTextFlags.DTF_LINEBREAK) != 0)
            {
                flags |= TextFormatFlags.WordBreak;

                bool bEndEllipsis = true;
                // The ellipsis is left out when the renderer reduces the font size automatically,
                // so that the text can shrink to fit the area.
                IVisuStateData2 stateData = rend.Data as IVisuStateData2;
                if (stateData != null && stateData.AutoFontSizeReduction)
                {
                    bEndEllipsis = false;
                }

                if (bEndEllipsis)
                {
                    flags |= TextFormatFlags.EndEllipsis;
                }
            }

            if ((drawTextFlags & DrawTextFlags.DTF_VCENTER) != 0)
            {
                flags |= TextFormatFlags.VerticalCenter;
            }

            if ((drawTextFlags & DrawTextFlags.DTF_BOTTOM) != 0)
            {
                flags |= TextFormatFlags.Bottom;
            }

            // TextFormatFlags.Default has the value 0, so left alignment adds no bit and is the
            // result whenever no horizontal alignment bit is set.
            if ((drawTextFlags & DrawTextFlags.DTF_LEFT) != 0)
            {
                flags |= TextFormatFlags.Default;
            }

            if ((drawTextFlags & DrawTextFlags.DTF_LEFT) != 0)
            {
                flags |= TextFormatFlags.Default;
            }

            if ((drawTextFlags & DrawTextFlags.DTF_HCENTER) != 0)
            {
                flags |= TextFormatFlags.HorizontalCenter;
            }

            if ((drawTextFlags & DrawTextFlags.DTF_RIGHT) != 0)
            {
                flags |= TextFormatFlags.Right;
            }

            return flags;
        }

        private static ImageWrapper GetImageWrapperFromId(IImagePoolObject imagePool, string id)
        {
            System.Diagnostics.Debug.Assert(imagePool != null, "imagePool != null");
            System.Diagnostics.Debug.Assert(id != null, "id != null");

            // Older pools offer only GetImageFromID and are always treated as raster images.
            IImagePoolObject4 imagePool4 = imagePool as IImagePoolObject4;
            if (imagePool4 == null)
            {
                return GetRasterImageWrapper(imagePool.GetImageFromID(id), false);
            }

            IImageInfo imageInfo = imagePool4.GetImageInfoFromID(id);
            // A missing entry or an image that failed to load gives null, and that null is cached
            // by ImagesCache.
            if (imageInfo == null || imageInfo.ImageAccessException != null)
            {
                return null;
            }

            // Vector images are wrapped without rasterizing.
            IImageInfoVectorBased vectorInfo = imageInfo as IImageInfoVectorBased;
            if (vectorInfo != null)
            {
                return new VectorBasedImageWrapper(vectorInfo, false);
            }

            return GetRasterImageWrapper(imageInfo.Image, false);
        }

        private static ImageWrapper GetRasterImageWrapper(System.Drawing.Image image, bool dispose)
        {
            if (image == null)
            {
                return null;
            }

            // Bitmaps get their own wrapper. Any other System.Drawing.Image, such as a Metafile,
            // gets the general raster wrapper.
            System.Drawing.Bitmap bitmap = image as System.Drawing.Bitmap;
            if (bitmap != null)
            {
                return new BitmapRasterImageWrapper(bitmap, dispose);
            }

            return new RasterImageWrapper(image, dispose);
        }
    }


}
