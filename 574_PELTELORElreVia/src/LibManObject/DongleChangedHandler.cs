/*
 * Responds to a dongle change by finding the library items whose required CodeMeter license
 * matches the event's firm code (or one of its alternatives) and its product code. It collects
 * these items and the open projects named like their libraries across all open projects, then
 * raises a content change on each item. It rebuilds the language model of each matching project
 * that is a compiled library. A non-abortable progress display covers both passes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    public static class DongleChangedHandler
    {
        internal static void HandleDongleChangedStatic(DongleWatcherEventArgs e, LanguageModelProvider languageModelProvider)
        {
            IProgressCallback pc = null;
            try
            {
                ICollection<ILibManItem> libManItems;
                ICollection<IProject> projects;
                // A fresh resolution context is used only to look up each item's managed library.
                CollectLicensedLibraries(new LibraryResolutionContext(), e, out libManItems, out projects);

                pc = APEnvironment.Engine.StartLengthyOperation();
                pc.Abortable = false;
                // Total steps are items plus projects, although only compiled library projects
                // report progress.
                pc.NextTask(Strings.LoadingLibraries, libManItems.Count + projects.Count, string.Empty);

                foreach (var lmi in libManItems)
                {
                    pc.TaskProgress(lmi.ToString());

                    var ali = lmi as AbstractLibManItem;
                    // Items that are not AbstractLibManItem are counted but not notified.
                    if (ali != null)
                    {
                        ali.RaiseContentChanged();
                    }
                }

                foreach (var project in projects)
                {
                    if (ProjectStructureHelper.IsCompiledLibrary(project.Path))
                    {
                        pc.TaskProgress(project.Id);

                        // The old language model is removed before a new one is provided. The
                        // license exception returned here is not used.
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfProject(project.Id);

                        ManagedLibraryNotLicensedException licException;
                        languageModelProvider.ProvideLanguageModelForCompiledLibrary(project, project.Id, false, out licException);
                    }
                }
            }
            finally
            {
                if (pc != null)
                {
                    pc.Finish();
                }
            }
        }

        private static void CollectLicensedLibraries(ILibraryResolutionContext ctx, DongleWatcherEventArgs e, out ICollection<ILibManItem> libManItems, out ICollection<IProject> projects)
        {
            var libManItemList = new LList<ILibManItem>();
            // Project Ids are matched case-insensitively. Projects are keyed by handle, so a
            // project that matches several items is kept once.
            var projectsById = new LDictionary<string, IProject>(StringComparer.InvariantCultureIgnoreCase);
            var projectHandleList = new LDictionary<int, IProject>();

            foreach (var proj in APEnvironment.Engine.Projects.Projects)
            {
                // With duplicate Ids the last project wins.
                projectsById[proj.Id] = proj;
            }

            // Collect libmanitems of all opened projects
            foreach (var proj in APEnvironment.Engine.Projects.Projects)
            {
                IList<Guid> libManObjectGuids = MetaObjectSearchingService.GetAllLibManObjects(proj.Handle);
                Debug.Assert(libManObjectGuids != null);
                foreach (var guid in libManObjectGuids)
                {
                    var mo = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, guid);
                    Debug.Assert(mo != null);
                    var lmo = mo.Object as ILibManObject;
                    if (lmo != null)
                    {
                        // Unlike the loader, this collects with GetAllLibraries(true).
                        var lmis = lmo.GetAllLibraries(true);
                        Debug.Assert(lmis != null);
                        AddToListIfLicensed(ctx, e, lmis, libManItemList, projectsById, projectHandleList);
                    }
                }
            }

            libManItems = libManItemList;
            projects = projectHandleList.Values;
        }

        private static void AddToListIfLicensed(ILibraryResolutionContext ctx, DongleWatcherEventArgs e, ILibManItem[] lmis, LList<ILibManItem> libManItemList, 
            LDictionary<string, IProject> projectsById, LDictionary<int, IProject> projectHandleList)
        {
            foreach (var lmi in lmis)
            {
                var ml = GetManagedLibrary(ctx, lmi);
                // Only IManagedLibrary5 libraries with CodeMeter license info are considered. A
                // null library yields no license and is skipped.
                var lic = ml is IManagedLibrary5 li ? li.RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo : null;
                if (lic != null)
                {
                    // The firm code may match directly or through the alternative list, and the
                    // product code must then be equal. For example, firm 10 with alternatives {20}
                    // matches a license with firm 20 if the product codes agree.
                    if (e.FirmCode == lic.FirmCode || System.Linq.Enumerable.Any(e.AlternativeFirmCodes, x => x == lic.FirmCode))
                    {
                        if (e.ProductCode == lic.ProductCode)
                        {
                            libManItemList.Add(lmi);

                            IProject proj;
                            // The library's display name is looked up as a project Id. If no open
                            // project has that Id, only the item is recorded.
                            projectsById.TryGetValue(ml.DisplayName, out proj);
                            if (proj != null)
                            {
                                projectHandleList[proj.Handle] = proj;
                            }
                        }
                    }
                }
            }
        }

        private static IManagedLibrary GetManagedLibrary(ILibraryResolutionContext ctx, ILibManItem lmi)
        {
            // IManagedLibManItem2 is tried first, with the context, then IManagedLibManItem, then
            // a placeholder's effective resolution. Any other item gives null.
            return lmi is IManagedLibManItem2 mlmi2 ? mlmi2.GetManagedLibrary(ctx) :
                    lmi is IManagedLibManItem m ? m.ManagedLibrary :
                    lmi is IPlaceholderLibManItem p ? p.EffectiveResolution :
                    null;
        }
    }
}
