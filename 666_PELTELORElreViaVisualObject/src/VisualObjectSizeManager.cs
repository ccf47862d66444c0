/*
 * Works out and remembers the pixel size of a visualization from its element list. Sizes can be
 * computed by several numbered algorithm versions, and the version in use is capped by what the
 * active visualization profile supports. UpdateSize fills a cache with one size per usable version
 * and decides whether the stored version must move up. GetSize reads that cache or computes on
 * demand. When the version value is written out, it is lowered to what the target profile version
 * can handle.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisuGenerated;
using System.Linq;
using System.Diagnostics;
using VisualizationProfileVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.VisualizationProfileVersions;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Keeps the chosen algorithm version together with the sizes last computed by each usable
    /// version, so that a change in size can be detected on the next update.
    /// </summary>
    [TypeGuid("{5F612B0E-B404-455F-8177-27864E9F5332}")]
    [StorageVersion("3.5.13.0")]
    public class VisualObjectSizeManager : GenericObject2
    {
        /// <summary>
        /// Maps algorithm version to the size that version produced. It stays null until UpdateSize
        /// runs or a stored value is loaded, and while null GetSize computes without caching.
        /// </summary>
        [DefaultSerializationAttribute("Size")]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Dictionary<int, VisualObjectSize> _dictSize;

        /// <summary>
        /// Defaults to 0 when absent from storage, so objects without this value keep the plain
        /// GetRect-based size until something raises the version.
        /// </summary>
        [DefaultSerializationAttribute("Version")]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private int _algorithmVersion;

        /// <summary>
        /// <see cref="_algorithmVersion"/> value meaning that <see cref="IVisuStructSimpleRectangle2"/> should be used when available
        /// </summary>
        public const int FIRST_COMPLETE_SURROUNDING_RECT_VERSION = 1;

        /// <summary>
        /// <see cref="_algorithmVersion"/> value meaning that the improved <see cref="IVisuStructSimpleRectangle2"/>-implementation should be used if it is available, otherwise the first one.
        /// </summary>
        public const int SECOND_COMPLETE_SURROUNDING_RECT_VERSION = 2;

        /// <summary>
        /// <see cref="_algorithmVersion"/> value definition, that always is set to maximum supported version (<see cref="SECOND_COMPLETE_SURROUNDING_RECT_VERSION"/>)
        /// </summary>
        public const int NEWEST_VERSION = SECOND_COMPLETE_SURROUNDING_RECT_VERSION;

        /// <summary>
        /// The object initializer sets the private field directly, so the starting version depends
        /// on the profile active at creation, for example 1 when only the 3.5.13 profile flag
        /// holds.
        /// </summary>
        public static VisualObjectSizeManager CreateNewestVersion()
        {
            return new VisualObjectSizeManager { _algorithmVersion = MaxUsableVersion };
        }

        public override object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            if (stValueName == "Version")
            {
                Version targetVersion = info?.GetTargetVersion(this);
                if (targetVersion == null)
                {
                    targetVersion = new Version(0, 0, 0, 0);
                }
                var serializationVersion = Math.Min(_algorithmVersion, UsableAlgorithmForVersion(targetVersion));
                if (_algorithmVersion != serializationVersion)
                {
                    reporter?.Warn(string.Format(Strings.VisuSizeAlgorithmNotAvailable, targetVersion));
                    return serializationVersion;
                }
            }
            return base.GetSerializableValue(stValueName, info, reporter);
        }

        /// <summary>
        /// Recomputes the size once for every version from 0 up to MaxUsableVersion (three full
        /// passes when that is 2), then replaces the cache entirely.
        /// </summary>
        public void UpdateSize(IVisualElemList elemList, int hProject, Guid gdVisuObject, VisualProperty properties)
        {
            var dictCalculated = new Dictionary<int, VisualObjectSize>();
            for (int version = 0; version <= MaxUsableVersion; version++)
            {
                dictCalculated[version] = CalculateSize(elemList, hProject, gdVisuObject, properties, version, false);
            }
            // The stored version can exceed what the current profile allows, for example 2 under a
            // 3.5.13-only profile, which yields keys 0 and 1 only. It is then set to the highest
            // usable version.
            if (!dictCalculated.ContainsKey(_algorithmVersion))
            {
                _algorithmVersion = MaxUsableVersion;
            }
            else if (_dictSize != null)
            {
                //if the size has been calculated before and it changes now, we should use a newer version to achieve the size the user has seen
                if (!_dictSize.ContainsKey(_algorithmVersion))
                {
                    _algorithmVersion = MaxUsableVersion;
                    Debug.WriteLine("Inconsistent visu size. Adjusting the algorithm version to the newest available version.");
                }
                else if ((System.Drawing.Size)dictCalculated[_algorithmVersion] != (System.Drawing.Size)_dictSize[_algorithmVersion])
                {
                    _algorithmVersion = MaxUsableVersion;
                }
            }
            _dictSize = dictCalculated;
        }

        /// <summary>
        /// Static-only requests never touch the cache, because they measure only the elements the
        /// optimizer treats as static. A missing entry for the effective version is computed once
        /// and stored.
        /// </summary>
        public System.Drawing.Size GetSize(IVisualElemList elemList, int hProject, Guid gdVisuObject, VisualProperty properties, bool bOnlyStatic)
        {
            if (_dictSize == null || bOnlyStatic)
            {
                return CalculateSize(elemList, hProject, gdVisuObject, properties, EffectiveAlgorithmVersion, bOnlyStatic);
            }

            //if we do not have a value yet, deliver the latest possible and remember this value
            if (!_dictSize.ContainsKey(EffectiveAlgorithmVersion))
            {
                _dictSize[EffectiveAlgorithmVersion] = CalculateSize(elemList, hProject, gdVisuObject, properties, EffectiveAlgorithmVersion, false);
            }
            return _dictSize[EffectiveAlgorithmVersion];
        }

        private static int MaxUsableVersion
        {
            get
            {
                return UsableAlgorithmWithCurrentVisuProfile(NEWEST_VERSION);
            }
        }

        private static int UsableAlgorithmForVersion(Version visuProfileVersion)
        {
            if (visuProfileVersion >= new Version(3, 5, 14, 0))
            {
                return 2;
            }

            if (visuProfileVersion >= new Version(3, 5, 13, 0))
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Clamps a requested algorithm to what the current profile flags allow, for example a
        /// request of 2 with only GE_V35_13 set gives 1.
        /// </summary>
        private static int UsableAlgorithmWithCurrentVisuProfile(int targetVersion)
        {
            Version usableProfileVersion;
            if (VisualizationProfileVersions.GE_V35_14)
            {
                usableProfileVersion = new Version(3, 5, 14, 0);
            }
            else if (VisualizationProfileVersions.GE_V35_13)
            {
                usableProfileVersion = new Version(3, 5, 13, 0);
            }
            else
            {
                usableProfileVersion = new Version(0, 0, 0, 0);
            }
            return Math.Min(targetVersion, UsableAlgorithmForVersion(usableProfileVersion));
        }

        /// <summary>
        /// Differs from AlgorithmVersion when the stored value is above what the current profile
        /// supports. Size lookups use this value.
        /// </summary>
        public int EffectiveAlgorithmVersion
        {
            get
            {
                return UsableAlgorithmWithCurrentVisuProfile(_algorithmVersion);
            }
        }

        public int AlgorithmVersion
        {
            get
            {
                return _algorithmVersion;
            }
            set
            {
                // Clamps into 0..NEWEST_VERSION, so 5 becomes 2 and -1 becomes 0. It is not
                // limited by the active profile.
                _algorithmVersion = Math.Max(0, Math.Min(value, NEWEST_VERSION));
            }
        }

        /// <summary>
        /// Returns Size.Empty unless a background bitmap is enabled, has a non-empty id and its
        /// image is found.
        /// </summary>
        public System.Drawing.Size CalculateBackgroundImageSize(IBackgroundSettings bgSettings, int hProject, Guid gdVisuObject)
        {
            if (bgSettings.UseBackgroundBitmap && !string.IsNullOrEmpty(bgSettings.BackgroundBitmapId))
            {
                var ips = APEnvironment.CreateImagePoolSearcher();
                if (CodeGeneration.CompilerVersions.GE_V35_8)
                {
                    ips.Initialize(hProject, gdVisuObject, false);
                }
                else
                {
                    ips.Initialize(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdVisuObject, false);
                }

                // The image is looked up by the part after the last dot, for example "Pool.Img"
                // gives "Img". An id without dots is used whole.
                string bgId = bgSettings.BackgroundBitmapId.Split('.').Last();
                var img = ips.SearchForImagePool(bgSettings.BackgroundBitmapId)?.GetImageFromID(bgId);

                if (img != null)
                {
                    return img.Size;
                }
            }
            return System.Drawing.Size.Empty;
        }

        /// <summary>
        /// In Specified mode the configured size is returned as is, so elements and version play no
        /// part. Otherwise the accumulated rectangle starts at the origin, and with
        /// AutoDetectWithBgImage it starts at the background image size.
        /// </summary>
        private System.Drawing.Size CalculateSize(IVisualElemList elemList, int hProject, Guid gdVisuObject, VisualProperty properties, int version, bool bOnlyStatic)
        {
            var r = new System.Drawing.Rectangle(0, 0, 0, 0);

            if (properties != null)
            {
                if (properties.VisuSizeMode == VisualVisuSizeMode.Specified)
                {
                    return properties.Size;
                }
                if (properties.VisuSizeMode == VisualVisuSizeMode.AutoDetectWithBgImage)
                {
                    var bgSettings = (elemList as IVisualElemList3)?.Background;
                    if (bgSettings != null)
                    {
                        r.Size = CalculateBackgroundImageSize(bgSettings, hProject, gdVisuObject);
                    }
                }
            }

            // Without an active profile the painter stays null, and every element falls back to
            // GetRect whatever the version.
            IVisualElementPainterIecElemCaller2 visualElementPainter = null;
            if (APEnvironment.VisualizationProfileMgr.ActiveProfile != null)
            {
                visualElementPainter = APEnvironment.CreateGeneratedAssemblyBasedOfflinePainter() as IVisualElementPainterIecElemCaller2;
                visualElementPainter?.Initialize(hProject, gdVisuObject);
            }
            foreach (IVisualElem elem in elemList)
            {
                if (!bOnlyStatic || StaticElementOptimizer.IsStaticElement(elem))
                {
                    // Union with a rectangle anchored at the origin makes the result reach from
                    // (0,0) to the farthest corner. An element at (10,20) sized 30x40 gives 40x60.
                    r = System.Drawing.Rectangle.Union(GetSurroundingRect(elem, version, visualElementPainter), r);
                }
            }

            return r.Size;
        }

        /// <summary>
        /// The rectangle from TryGetCompleteSurroundingRect is used when available. Otherwise the
        /// element's own GetRect result is used.
        /// </summary>
        private System.Drawing.Rectangle GetSurroundingRect(IVisualElem elem, int version, IVisualElementPainterIecElemCaller2 visualElementPainter)
        {
            System.Drawing.Rectangle r;
            if (!TryGetCompleteSurroundingRect(elem, version, visualElementPainter, out r))
            {
                elem.GetRect(ref r, true, true);
            }

            return r;
        }

        /// <summary>
        /// Version 0 never asks the painter. Null painters, results of an unexpected type or
        /// missing corner points all lead to false with an empty rectangle.
        /// </summary>
        private bool TryGetCompleteSurroundingRect(IVisualElem elem, int version, IVisualElementPainterIecElemCaller2 visualElementPainter, out System.Drawing.Rectangle rect)
        {
            if (version >= FIRST_COMPLETE_SURROUNDING_RECT_VERSION)
            {
                var r = visualElementPainter?.CallGetCompleteSurroundingRect(elem, version) as IVisuStructSimpleRectangle2;
                if (r != null)
                {
                    var topLeft = r.Get_pttopleft() as IVisuStructPoint2;
                    var bottomRight = r.Get_ptbottomright() as IVisuStructPoint2;
                    if (topLeft != null && bottomRight != null)
                    {
                        // Corners are turned into position plus extent. Top-left (5,10) and
                        // bottom-right (25,40) give a rectangle at (5,10) sized 20x30.
                        rect = new System.Drawing.Rectangle((int)topLeft.Get_ix(), (int)topLeft.Get_iy(), bottomRight.Get_ix() - topLeft.Get_ix(), bottomRight.Get_iy() - topLeft.Get_iy());
                        return true;
                    }
                }
            }

            rect = System.Drawing.Rectangle.Empty;
            return false;
        }

        /// <summary>
        /// A serializable width and height pair, used as the value type of the size cache so that
        /// cached sizes can be stored with the object.
        /// </summary>
        [TypeGuid("{6AD3E88F-AEE2-4766-A7EA-A8790037EF51}")]
        [StorageVersion("3.5.13.0")]
        public class VisualObjectSize : GenericObject2
        {
            [DefaultSerializationAttribute("Width")]
            [StorageVersion("3.5.13.0")]
            [DefaultDuplication(DuplicationMethod.Reference)]
            public int Width { get; set; }

            [DefaultSerializationAttribute("Height")]
            [StorageVersion("3.5.13.0")]
            [DefaultDuplication(DuplicationMethod.Reference)]
            public int Height { get; set; }

            public VisualObjectSize()
            {
            }

            public VisualObjectSize(int width, int height) : this()
            {
                Width = width;
                Height = height;
            }

            /// <summary>
            /// A null entry converts to Size.Empty, so a missing size compares as 0x0.
            /// </summary>
            public static implicit operator System.Drawing.Size(VisualObjectSize size)
            {
                if (size == null)
                {
                    return System.Drawing.Size.Empty;
                }
                return new System.Drawing.Size(size.Width, size.Height);
            }

            public static implicit operator VisualObjectSize(System.Drawing.Size size)
            {
                return new VisualObjectSize(size.Width, size.Height);
            }
        }
    }
}
