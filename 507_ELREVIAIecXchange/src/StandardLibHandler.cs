/*
 * Makes sure a project references the Standard library, or Standard64, when imported code uses one
 * of the type names listed in IsStandardType. For each owner GUID it caches whether each library
 * is known to be present. Object manager events clear that cache when a library manager changes or
 * is removed, or when the primary project closes. _addingLib is set while a library loads so that
 * the handler's own change does not clear the cache. HandleStandardType is the entry point: it
 * filters the name, finds library managers, creates one if none exists, loads the library and
 * reports the addition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace ELREVIA.IecXchange
{
    public class StandardLibHandler
    {
        /// <summary>
        /// The key is the owner GUID: an application GUID, or Guid.Empty for the library manager
        /// found in the structured view. True means Standard is known to be present.
        /// </summary>
        private readonly Dictionary<Guid, bool> _standardLibAvailable = new Dictionary<Guid, bool>();
        /// <summary>
        /// The same cache for Standard64.
        /// </summary>
        private readonly Dictionary<Guid, bool> _standard64LibAvailable = new Dictionary<Guid, bool>();

        /// <summary>
        /// Identifies the structured view that GetLibraryManagerStubs searches for the
        /// project-level library manager.
        /// </summary>
        private static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        /// <summary>
        /// True only while LoadSystemLibrary runs; the event handlers return early during that
        /// time.
        /// </summary>
        private bool _addingLib;

        public StandardLibHandler()
        {
            // The subscriptions happen before the primary project check, so a handler created with
            // no project open still reacts later.
            APEnvironment.ObjectMgr.ProjectClosed += OnProjectClosed;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            // initial check for tc standard lib exists
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            { return; }

            // for target device specific pous, we need the project devices library manager for download deps
            // for projects standard libraries we need the normal standard libraries
            Tuple<IMetaObjectStub, Guid> libManStubInfo = GetLibraryManagerStubs(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty).Find(s => s.Item2 == Guid.Empty);

            // Find keeps only the entry with owner Guid.Empty, the structured-view manager; if
            // none exists the cache stays empty.
            if (libManStubInfo == null)
            { return; }

            // CanHandleStandardType reads only these Guid.Empty entries to stop early.
            _standardLibAvailable.Add(Guid.Empty, StandardLibExists(new List<IMetaObjectStub> { libManStubInfo.Item1 }));
            _standard64LibAvailable.Add(Guid.Empty, StandardLibExists(new List<IMetaObjectStub> { libManStubInfo.Item1 }, true));
        }

        /* project object tree eventhandler stuff */

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null || _addingLib)
            { return; }

            // Only removing a library manager of the primary project clears the cache.
            if (e.MetaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject?.Handle)
            {
                if (e.MetaObject.Object is ILibManObject)
                {
                    InvalidateCache();
                }
            }
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null || _addingLib)
            { return; }

            if (e.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject?.Handle)
            {
                // The event carries only the GUID, so the stub is fetched to check the object
                // type.
                IMetaObjectStub modifiedObj = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

                if (typeof(ILibManObject).IsAssignableFrom(modifiedObj.ObjectType))
                {
                    InvalidateCache();
                }
            }
        }

        private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null || _addingLib)
            { return; }

            if (e.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject?.Handle)
            {
                InvalidateCache();
            }
        }

        /// <summary>
        /// After clearing, the next HandleStandardType call checks the libraries again.
        /// </summary>
        private void InvalidateCache()
        {
            if (_standardLibAvailable.Count > 0)
            { _standardLibAvailable.Clear(); }

            if (_standard64LibAvailable.Count > 0)
            { _standard64LibAvailable.Clear(); }
        }

        /* handling of standard fbs */

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Not that complex")]
        public void HandleStandardType(string typeName, int projectHandle, Guid parentObjGuid, IIecXchangeReporter reporter)
        {
            // Stops for unknown types, an empty parent, a closed project, no repository, or a
            // library already known at project level.
            if (!CanHandleStandardType(typeName, projectHandle, parentObjGuid, out bool standard64))
            { return; }

            bool bAdded = false;
            IMetaObjectStub metaObj = null;
            string stdLibName = standard64 ? "Standard64" : "Standard";

            try
            {
                // Returns at most two entries, the application's manager first.
                List<Tuple<IMetaObjectStub, Guid>> manStubInfo = GetLibraryManagerStubs(projectHandle, parentObjGuid);

                bool stdLibPresent = false;
                bool std64LibPresent = false;

                Guid parentObjectGuid = Guid.Empty;

                if (manStubInfo.Count > 0)
                {
                    // Example: if application A is cached true for Standard, importing TON returns
                    // here without looking at the libraries.
                    if ((!standard64 && manStubInfo.Exists((ls) => { _standardLibAvailable.TryGetValue(ls.Item2, out bool lr); return lr; })) ||
                        (standard64 && manStubInfo.Exists((ls) => { _standard64LibAvailable.TryGetValue(ls.Item2, out bool lr); return lr; })))
                    {
                        return;
                    }
                    else
                    {
                        List<IMetaObjectStub> manStubs = manStubInfo.Select(x => x.Item1).ToList();

                        // These results are true if any one of the found managers lists the
                        // library.
                        stdLibPresent = StandardLibExists(manStubs);
                        std64LibPresent = StandardLibExists(manStubs, true);

                        // The first entry, usually the application's manager, is the target of the
                        // addition and of the report.
                        metaObj = manStubInfo[0].Item1;
                        parentObjectGuid = manStubInfo[0].Item2;
                    }

                }

                // Example: LTON with Standard64 missing gives requires64 = true, so Standard64 is
                // loaded; TON with Standard present loads nothing.
                bool requires64 = standard64 && !std64LibPresent;
                if ((!standard64 && !stdLibPresent) || requires64)
                {
                    // When no manager exists, one is created and its owner GUID is used.
                    if (manStubInfo.Count <= 0)
                    { metaObj = AddLibMan(projectHandle, parentObjectGuid, out parentObjectGuid); }

                    bAdded = AddStandardLib(projectHandle, parentObjectGuid, requires64);
                }
            }
            catch (Exception)
            { /* noop */ }

            // A report is written only after a successful load with a known manager stub.
            if (bAdded && metaObj != null)
            {
                reporter.ReportInformation(metaObj.ProjectHandle, metaObj.ObjectGuid, string.Format(Resources.ImportInfoAddedLib, stdLibName, metaObj.Name));
            }
        }

        private bool CanHandleStandardType(string typeName, int projectHandle, Guid parentObjGuid, out bool standard64)
        {
            if (!IsStandardType(typeName, out standard64))
            { return false; }

            // Guid.Empty gives no application to attach the library to.
            if (parentObjGuid == Guid.Empty)
            { return false; }

            // project needs to be open
            if (!APEnvironment.ObjectMgr.ExistsProject(projectHandle))
            { return false; }

            // repository needs to be defined
            if (APEnvironment.ManagedLibraryMgr.RepositoryCount <= 0)
            { return false; }

            // checks if a standard library or a standard64 library is available
            if (!standard64 && _standardLibAvailable.TryGetValue(Guid.Empty, out bool ra) && ra)
            { return false; }

            if (standard64 && _standard64LibAvailable.TryGetValue(Guid.Empty, out bool r64a) && r64a)
            { return false; }

            return true;
        }

        /// <summary>
        /// Loads the library under appGuid and, on success, records appGuid as true in the matching
        /// cache.
        /// </summary>
        private bool AddStandardLib(int projectHandle, Guid appGuid, bool standard64 = false)
        {
            bool bResult = false;
            bool bError = false;
            string libName = standard64 ? "Standard64" : "Standard";
            try
            {
                _addingLib = true;
                // The library is requested by its name followed by ", * (System)".
                APEnvironment.LibraryLoader.LoadSystemLibrary(libName + ", * (System)", projectHandle, appGuid);
                bResult = true;
            }
            catch (Exception)
            {
                bResult = false;
                bError = true;
            }
            finally
            {
                // The flag is reset even when loading fails, so the event handlers resume.
                _addingLib = false;
            }

            // The cache is updated only on success, so a failed load is tried again next time.
            if (!bError)
            {
                if (standard64)
                {
                    _standard64LibAvailable[appGuid] = true;
                }
                else
                {
                    _standardLibAvailable[appGuid] = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// The first group needs Standard and the L-prefixed group needs Standard64. Matching is
        /// exact and case-sensitive.
        /// </summary>
        private static bool IsStandardType(string typeName, out bool standard64)
        {
            standard64 = false;
            switch (typeName)
            {
                case "RS":
                case "SR":
                case "CTD":
                case "CTU":
                case "CTUD":
                case "RTC":
                case "TOF":
                case "TON":
                case "TP":
                case "F_TRIG":
                case "R_TRIG":
                    return true;
                case "LCTD":
                case "LCTU":
                case "LCTUD":
                case "LTOF":
                case "LTON":
                case "LTP":
                    standard64 = true;
                    return true;

                default:
                    return false;
            }
        }

        private static IMetaObjectStub AddLibMan(int projectHandle, Guid appGuid, out Guid parentObjGuid)
        {
            parentObjGuid = Guid.Empty;
            // The manager goes under appGuid when that object exists; otherwise its parent stays
            // Guid.Empty.
            if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, appGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);
                parentObjGuid = mos.ObjectGuid;
            }

            ILibManObject plcobj = APEnvironment.CreateLibManObject();
            // The object is added with a new GUID, the name "Library Manager" and index -1.
            Guid guid = APEnvironment.ObjectMgr.AddObject(projectHandle, parentObjGuid, Guid.NewGuid(), plcobj, "Library Manager", -1);

            return APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
        }

        /// <summary>
        /// Climbs recursively through parent GUIDs until it finds an application object, and
        /// returns null when an object on the way does not exist.
        /// </summary>
        private static IMetaObjectStub GetApp(int projectHandle, Guid objGuid)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objGuid))
            { return null; }

            IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);

            if (typeof(IApplicationObject).IsAssignableFrom(metaObj.ObjectType))
            {
                return metaObj;
            }

            return GetApp(projectHandle, metaObj.ParentObjectGuid);
        }

        private static bool StandardLibExists(List<IMetaObjectStub> libManStubs, bool standard64 = false)
        {
            foreach (IMetaObjectStub item in libManStubs)
            {
                // A stub whose object is not a library manager ends the search with false, without
                // checking later stubs.
                if (!(APEnvironment.ObjectMgr.GetObjectToRead(item.ProjectHandle, item.ObjectGuid).Object is ILibManObject libmanObj))
                { return false; }

                ILibManItem[] libs = libmanObj.GetAllLibraries(false);

                bool libfound = false;

                if (standard64)
                {
                    // Matches the exact name "#Standard64" or any name starting with
                    // "Standard64,"; the comma keeps the Standard check from matching Standard64.
                    libfound = Array.Exists(libs, l => l.Name == "#Standard64" || l.Name.StartsWith("Standard64,"));
                }
                else
                {
                    libfound = Array.Exists(libs, l => l.Name == "#Standard" || l.Name.StartsWith("Standard,"));
                }

                if (libfound)
                {
                    return true;
                }
            }

            return false;
        }

        // Returns a list of up to two "interesting" library managers - first will be the project one, second will be the project devices one
        private static List<Tuple<IMetaObjectStub, Guid>> GetLibraryManagerStubs(int projectHandle, Guid parentObjGuid)
        {
            List<Tuple<IMetaObjectStub, Guid>> libManStubs = new List<Tuple<IMetaObjectStub, Guid>>();

            IMetaObjectStub metaObj = GetApp(projectHandle, parentObjGuid);
            if (metaObj != null)
            {
                foreach (Guid guid in metaObj.SubObjectGuids)
                {
                    IMetaObjectStub libObj = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObj.ProjectHandle, guid);
                    // Only the application's first library manager sub-object is used; its owner
                    // is the application GUID.
                    if (typeof(ILibManObject).IsAssignableFrom(libObj.ObjectType))
                    {
                        libManStubs.Add(new Tuple<IMetaObjectStub, Guid>(libObj, metaObj.ObjectGuid));
                        break;
                    }
                }
            }

            // The first library manager child of the structured view is taken, with owner
            // Guid.Empty.
            ISVNode pousNode = Array.Find(APEnvironment.ObjectMgr.GetStructuredView(projectHandle, GUID_SVPOUS).Children, c => typeof(ILibManObject).IsAssignableFrom(c.ObjectType));
            if (pousNode != null)
            {
                libManStubs.Add(new Tuple<IMetaObjectStub, Guid>(pousNode.GetMetaObjectStub(), Guid.Empty));
            }

            return libManStubs;
        }
    }
}
