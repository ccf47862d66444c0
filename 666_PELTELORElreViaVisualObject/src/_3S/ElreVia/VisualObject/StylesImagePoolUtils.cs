/*
 * Keeps a style image pool in step with a visualization style: an object named by
 * StyleImagePoolName that holds the images of the chosen style and, when CompilerVersions.GE_V35_1
 * holds, the extracted default images. StylesImagePoolUtils is the public entry point. For a
 * visualization manager it builds a StylesHelper, which finds the pool among the application's
 * children and then removes, creates or refills it. For a project handle it works on a top-level
 * pool whose style is derived from the project. Every refill goes through FillImagePoolFromStyle,
 * which promotes the user session, raises a shared counter read by PreventImagePoolModifications,
 * and stores the object before undoing both.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Wrapper for the functions in the C# class StylesHelper
    /// </summary>
    [TypeGuid("{F118AD66-45AB-45AA-AC32-22360E52D54F}")]
    public class StylesImagePoolUtils : IStyleImagePoolUtils
    {
        /// <summary>
        /// Rejects a null meta object, or one whose object is not a visualization manager, before
        /// any pool lookup, so StylesHelper is never built without a manager.
        /// </summary>
        public void UpdateStylesImagePool(IMetaObject metaObjectToVisuManager)
        {
            if (metaObjectToVisuManager == null)
            {
                throw new ArgumentNullException("metaObjectToVisuManager");
            }
            IVisualManagerObject vmo = metaObjectToVisuManager.Object as IVisualManagerObject;
            if (vmo == null)
            {
                throw new ArgumentException("Metaobject does not point to a visualization manager", "metaObjectToVisuManager");
            }
            StylesHelper helper = new StylesHelper(vmo);
            helper.AssureImagePoolUpToDate();
        }

        /// <summary>
        /// Works on the project-level pool, so no visualization manager is needed; the style comes
        /// from GetPoolStyle.
        /// </summary>
        public void UpdatePoolStylesImagePool(int projectHandle)
        {
            StylesHelper.AssurePoolImagePoolUpToDate(projectHandle);
        }
    }

    /// <exclude/>
    /// <summary>
    /// Implementation that should put stuff to object manager
    /// </summary>
    internal class StylesHelper
    {
        private IVisualManagerObject _vmo;
        /// <summary>
        /// Counts the FillImagePoolFromStyle calls in progress. A count rather than a flag keeps a
        /// nested call from clearing it while an outer call still runs.
        /// PreventImagePoolModifications reports true only while it is zero.
        /// </summary>
        private static int s_iOurModifications;     // can't be bool because of possible reentrancy when calling certain GUIS (comparitive info), see b10008736

        /// <summary>
        /// Marks a pool as the style image pool: IsStylesImagePool matches this name exactly, and
        /// CreateImagePool gives it to every pool it creates.
        /// </summary>
        internal const string StyleImagePoolName = "__VisualizationStyle";

        internal StylesHelper(IVisualManagerObject vmo)
        {
            Debug.Assert(vmo != null, "vmo != null");
            _vmo = vmo;
        }

        /// <summary>
        /// There are three cases. With no style and CompilerVersions.LT_V35_1 set, an existing pool
        /// is deleted and the manager's language model is passed on again. With no pool, one is
        /// created if a style exists or GE_V35_1 holds. Otherwise the existing pool is refilled;
        /// with a null style this clears it and adds only the defaults under GE_V35_1.
        /// </summary>
        internal void AssureImagePoolUpToDate()
        {
            string style = GetStyle();
            IMetaObjectStub stub = SearchImagePool();
            if (style == null && CompilerVersions.LT_V35_1 && stub != null)
            {
                APEnvironment.ObjectMgr.RemoveObject(stub.ProjectHandle, stub.ObjectGuid);
                InvalidateVisuManagerLanguageModel();
            }
            else if (stub == null)
            {
                CreateImagePoolIfNecessary();
            }
            else
            {
                FillImagePoolFromStyle(stub.ProjectHandle, stub.ObjectGuid, style, false);
            }
        }

        /// <summary>
        /// Makes the same three-way decision as AssureImagePoolUpToDate, but for the top-level
        /// project pool and with no language model to pass on.
        /// </summary>
        internal static void AssurePoolImagePoolUpToDate(int nProjectHandle)
        {
            string style = GetPoolStyle(nProjectHandle);
            IMetaObjectStub stub = SearchPoolImagePool(nProjectHandle);
            if (style == null && CompilerVersions.LT_V35_1 && stub != null)
            {
                APEnvironment.ObjectMgr.RemoveObject(stub.ProjectHandle, stub.ObjectGuid);
            }
            else if (stub == null)
            {
                CreatePoolImagePoolIfNecessary(nProjectHandle);
            }
            else
            {                 
                FillImagePoolFromStyle(stub.ProjectHandle, stub.ObjectGuid, style, false);                
            }
        }

        /// <summary>
        /// Passes the manager as its own provider to LanguageModelMgr.PutLanguageModel with false;
        /// it is called after a pool below its application was added or removed.
        /// </summary>
        private void InvalidateVisuManagerLanguageModel()
        {
            APEnvironment.LanguageModelMgr.PutLanguageModel((Core.LanguageModel.ILanguageModelProvider)_vmo, false);
        }

        /// <summary>
        /// Creates nothing when no style is set and GE_V35_1 is false. The pool goes under AppGuid
        /// with Guids derived from it, so the same application gets the same four Guids every time.
        /// </summary>
        internal void CreateImagePoolIfNecessary()
        {
            string style = GetStyle();
            if (style != null || CompilerVersions.GE_V35_1)
            {
                CreateImagePool(style, ProjectHandle, AppGuid, DeriveLMGuids(), false);
                InvalidateVisuManagerLanguageModel();
            }
        }

        /// <summary>
        /// The session is promoted before the object is added and filled, and demoted in finally
        /// even if adding or filling throws. Exactly four language-model Guids are expected, and
        /// the fourth is also passed to AddObjectUnchecked. ObjectCreated is told the new Guid
        /// before the pool is filled.
        /// </summary>
        private static void CreateImagePool(string stStyle, int nProjectHandle,
            Guid gdParent, Guid[] lmGuids, bool excludeFromBuild)
        {
            IObjectFactory factory = APEnvironment.CreateImagePoolFactory();
            IImagePoolObject3 imagePool = (IImagePoolObject3)factory.Create(new string[] { "6" });
            Debug.Assert(imagePool != null, "imagePool != null");

            Debug.Assert(lmGuids.Length == 4, "lmGuids.Length == 4");
            imagePool.SetLanguageModelGuids(lmGuids);

            Guid gdNew;

            ISession4 session = APEnvironment.UserManagement.GetSession(nProjectHandle) as ISession4;
            try
            {
                if (session != null)
                {
                    session.Promote(null);
                }
                gdNew = APEnvironment.ObjectMgr.AddObjectUnchecked(nProjectHandle, gdParent, lmGuids[3], imagePool, StyleImagePoolName, -1);
                factory.ObjectCreated(nProjectHandle, gdNew);
                FillImagePoolFromStyle(nProjectHandle, gdNew, stStyle, excludeFromBuild);
            }
            finally
            {
                if (session != null)
                {
                    session.Demote();
                }
            }
        }

        internal static void CreatePoolImagePoolIfNecessary(int nProjectHandle)
        {
            string style = GetPoolStyle(nProjectHandle);
            if (style != null || CompilerVersions.GE_V35_1)
            {
                // Unlike DeriveLMGuids, this gives the project-level pool four fresh random Guids.
                // Guid.Empty as parent makes the pool top level, which is what SearchPoolImagePool
                // looks for, and true marks it excluded from build.
                Guid[] lmGuids = new Guid[] {Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid()};
                CreateImagePool(style, nProjectHandle, Guid.Empty, lmGuids, true);
            }            
        }

        /// <summary>
        /// Chains MD5 hashes starting from AppGuid, so each Guid is the hash of the previous one's
        /// bytes. The result depends only on AppGuid and is the same on every call for the same
        /// application.
        /// </summary>
        private Guid[] DeriveLMGuids()
        {
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            Guid current = AppGuid;
            Guid[] result = new Guid[4];
            for (int i = 0; i < result.Length; i++)
            {
                byte[] bts = md5.ComputeHash(current.ToByteArray());
                Debug.Assert(bts.Length == 16, "bts.Length == 16");
                // Clears the high nibble of byte 7, which in the Guid byte layout is the version
                // field. Derived Guids therefore carry version 0 and cannot equal a version 4 Guid
                // made by Guid.NewGuid.
                bts[7] &= 0x0F;
                current = new Guid(bts);
                result[i] = current;
            }
            return result;
        }

        /// <summary>
        /// Derives the project's style with Guid.Empty as the object. It returns the style's
        /// display name, or null when no style is found, and callers treat null as having no style.
        /// </summary>
        private static string GetPoolStyle(int nProjectHandle)
        {
            string scriptStyle;
            IVisualizationStyle style = APEnvironment.StyleUtilities.DeriveStyle(nProjectHandle, Guid.Empty, out scriptStyle);
            if (style != null)
            {
                return style.Identification.DisplayName;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the view settings do not implement IVisualManagerViewSettings5, which
        /// callers treat the same as having no style set.
        /// </summary>
        private string GetStyle()
        {
            IVisualManagerViewSettings5 vs5 = _vmo.ViewSettings as IVisualManagerViewSettings5;
            if (vs5 == null)
            {
                return null;
            }
            return vs5.VisualizationStyle;
        }

        /// <summary>
        /// Rebuilds the pool from scratch on each call: all items are removed, then the style
        /// images are added, then the defaults. In finally the fetched object is stored with
        /// SetObject, and the counter and session are restored.
        /// </summary>
        private static void FillImagePoolFromStyle(int nProjectHandle, Guid gdImagePool, string stStyle, bool addExcludeFromBuildProperty)
        {
            IMetaObject mo = null;
            ISession4 session = APEnvironment.UserManagement.GetSession(nProjectHandle) as ISession4;
            try
            {
                if (session != null)
                {
                    session.Promote(null);
                }
                s_iOurModifications++;
                mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, gdImagePool);
                IImagePoolObject3 imagePool = (IImagePoolObject3)mo.Object;
                // Always removes the first item until none remain, so the loop ends whatever order
                // the pool keeps.
                while (imagePool.Count > 0)
                {
                    imagePool.Remove(imagePool[0]);
                }

                bool downloadAll = false;
                IVisualizationStyle style = stStyle != null ? APEnvironment.VisualizationStylesRepository.FindStyle(stStyle)
                    : null;
                if (style != null)
                {
                    foreach (IVisualizationStyleEntry entry in style.StyleEntries)
                    {
                        if (entry.Type == VisualizationStyleEntryType.Image)
                        {
                            IVisualizationStyleImage val = (IVisualizationStyleImage)entry.Value;
                            AddImageToImagePool(imagePool, entry.Key, val.ImageFilePath);
                        }
                        // A DownloadAllStyleImages entry equal to 1 turns off
                        // download-only-used-images for this pool below; the cast expects the
                        // value to be a boxed int.
                        if (entry.Key == "DownloadAllStyleImages" && (int)entry.Value == 1)
                        {
                            downloadAll = true;
                        }
                    }
                    // Defaults are keyed without regard to case, and a later default with the same
                    // key replaces an earlier one. Defaults matched by the omit regex are skipped,
                    // and any key the style already supplies as an image is dropped. For example,
                    // with style image "Button" and defaults "button" and "Lamp", only "Lamp" is
                    // added here.
                    if (CompilerVersions.GE_V35_1)
                    {
                        OmitDefaultImageChecker omitChecker = new OmitDefaultImageChecker(style);
                        var defaultImagesById = new SortedDictionary<string, StylesDefaultImage>(StringComparer.OrdinalIgnoreCase);
                        foreach (StylesDefaultImage img in StylesInitialization.Singleton.GetDefaultImages())
                        {
                            if (!omitChecker.Omit(img))
                            {
                                defaultImagesById[img.Key] = img;
                            }
                        }
                        foreach (IVisualizationStyleEntry entry in style.StyleEntries)
                        {
                            if (entry.Type == VisualizationStyleEntryType.Image)
                            {
                                defaultImagesById.Remove(entry.Key);
                            }
                        }
                        foreach (var img in defaultImagesById.Values)
                        {
                            AddImageToImagePool(imagePool, img.Key, img.Path);
                        }
                    }
                }
                else if (CompilerVersions.GE_V35_1)
                {
                    foreach (StylesDefaultImage img in StylesInitialization.Singleton.GetDefaultImages())
                    {
                        AddImageToImagePool(imagePool, img.Key, img.Path);
                    }
                }

                // This property is added on every fill, with DownloadOnlyUsedImages true unless
                // the style asked for all images to be downloaded.
                IImagePoolObjectProperty prop = APEnvironment.CreateImagePoolObjectProperty();
                prop.DownloadOnlyUsedImages = !downloadAll;
                mo.AddProperty(prop);
                if (addExcludeFromBuildProperty)
                {
                    IBuildProperty3 buildProperty = APEnvironment.CreateBuildProperty();
                    buildProperty.ExcludeFromBuildLocal = true;
                    mo.AddProperty(buildProperty);
                }
            }
            finally
            {
                if (mo != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, true, null);
                }
                s_iOurModifications--;
                if (session != null)
                {
                    session.Demote();
                }
            }
        }

        /// <summary>
        /// Decides whether a default image is left out. Only a style with a non-empty string entry
        /// named ExplicitlyDisabledDefaultImagesRegex can omit anything.
        /// </summary>
        private class OmitDefaultImageChecker
        {
            private IVisualizationStyle _optStyle;
            private Regex _omitRegex;

            internal OmitDefaultImageChecker(IVisualizationStyle optActiveStyle)
            {
                _optStyle = optActiveStyle;
                IVisualizationStyleEntry entry;
                if (optActiveStyle != null
                    && optActiveStyle.TryGetEntry("ExplicitlyDisabledDefaultImagesRegex", out entry)
                    && entry.Type == VisualizationStyleEntryType.String)
                {
                    string regex = (string)entry.Value;
                    if (!string.IsNullOrEmpty(regex))
                    {
                        _omitRegex = new Regex(regex);
                    }
                }
            }

            internal bool Omit(StylesDefaultImage img)
            {
                if (_optStyle == null)
                {
                    return false;
                }
                if (_omitRegex == null)
                {
                    return false;
                }
                // IsMatch searches anywhere in the key unless the pattern is anchored, so "Btn"
                // omits both "BtnOk" and "OkBtn", while "^Btn" omits only "BtnOk".
                return _omitRegex.IsMatch(img.Key);
            }
        }

        private static void AddImageToImagePool(IImagePoolObject3 imagePool, string id, string path)
        {
            Debug.Assert(imagePool != null, "imagePool != null");
            imagePool.AddNewItem(id, path, false, true, AutoUpdateMode.AlwaysWriteToDisk);
        }

        /// <summary>
        /// Looks only at the direct children of the application, the manager's parent, and returns
        /// the first style image pool found, or null if there is none.
        /// </summary>
        private IMetaObjectStub SearchImagePool()
        {
            IMetaObjectStub mosThis = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, AppGuid);
            foreach (Guid child in mosThis.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosThis.ProjectHandle, child);
                if (IsStylesImagePool(mos))
                {
                    return mos;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every object of the project and returns the first top-level style image pool, the
        /// kind CreatePoolImagePoolIfNecessary creates with an empty parent.
        /// </summary>
        private static IMetaObjectStub SearchPoolImagePool(int nProjectHandle)
        {
            Guid[] gdps = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid gdp in gdps)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdp);
                if (mos.ParentObjectGuid == Guid.Empty && IsStylesImagePool(mos))
                {
                    return mos;
                }
            }
            return null;
        }

        private static bool IsStylesImagePool(IMetaObjectStub mos)
        {
            Debug.Assert(mos != null, "mos != null");
            // Needs both an image pool type and the exact name. An image pool with any other name
            // is not found, so a new one gets created.
            if (typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType) && mos.Name == StyleImagePoolName)
            {
                return true;
            }
            return false;
        }

        private int ProjectHandle
        {
            get { return ((IObject)_vmo).MetaObject.ProjectHandle; }
        }

        /// <summary>
        /// The application Guid is the visualization manager's parent; new pools are placed under
        /// it, and DeriveLMGuids hashes it.
        /// </summary>
        private Guid AppGuid
        {
            get { return ((IObject)_vmo).MetaObject.ParentObjectGuid; }
        }

        /// <summary>
        /// Returns false while a fill by this class is in progress and true otherwise.
        /// </summary>
        internal static Boolean PreventImagePoolModifications()
        {
            return s_iOurModifications == 0;
        }
    }
}
