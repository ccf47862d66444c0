using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

// FENVAVEL-81316
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.POUEditor;

// FENVAVEL-82170
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
// FENVAVEL-82170
using PELTELOR.ElreVia.ProjectCompare.Properties;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Globally available functions for all components of the project compare plugin.
    /// </summary>
    /// 
    public static class Common
    {
        /// <summary>
        /// The guid of the tool window's XML DIFF factory.
        /// </summary>
        internal static readonly Guid GUID_DIFFVIEWFACTORY = new Guid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}");

        public const String CONFLICT_MARKER_CONSOLIDATED = "??????????????????????";
        /// <summary>
        /// A bare LF, not Environment.NewLine, so text split or joined with these never contains
        /// CR.
        /// </summary>
        public const string LINEBREAK = "\n";
        public const char LINEBREAK_CHAR = '\n';

        internal static readonly Icon ICON_TOGGLE_DIFF_VIEW = Resources.IconThreeWayMerge_ToggleView;
        internal static readonly Icon ICON_USE_LEFT = Resources.IconThreeWayMerge_UseLeft;
        internal static readonly Icon ICON_USE_LEFT_BLOCK = Resources.IconThreeWayMerge_UseLeftBlock;
        internal static readonly Icon ICON_USE_LEFT_BEFORE_RIGHT = Resources.IconThreeWayMerge_UseLeftBeforeRight;
        internal static readonly Icon ICON_USE_RIGHT = Resources.IconThreeWayMerge_UseRight;
        internal static readonly Icon ICON_USE_RIGHT_BLOCK = Resources.IconThreeWayMerge_UseRightBlock;
        internal static readonly Icon ICON_USE_RIGHT_BEFORE_LEFT = Resources.IconThreeWayMerge_UseRightBeforeLeft;
        internal static readonly Icon ICON_ACCEPT_SINGLE = Resources.UseSingle;
        internal static readonly Icon ICON_ACCEPT_BLOCK = Resources.UseBlock;
        internal static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");
        internal static readonly Icon EmptyIcon = Resources.Empty;
        /// <summary>
        /// These bitmaps are built once when the class is first used. A missing resource makes that
        /// initialization fail, and every later use of Common fails with it.
        /// </summary>
        internal static readonly Bitmap Empty = Bitmap.FromHicon(EmptyIcon.Handle);
        internal static readonly Bitmap AcceptedAccessRights = Bitmap.FromHicon(Resources.AcceptedAccessRights.Handle);
        internal static readonly Bitmap DifferentAccessRights = Bitmap.FromHicon(Resources.DifferentAccessRights.Handle);
        internal static readonly Bitmap AcceptedProperties = Bitmap.FromHicon(Resources.AcceptedProperties.Handle);
        internal static readonly Bitmap DifferentProperties = Bitmap.FromHicon(Resources.DifferentProperties.Handle);
        internal static readonly Bitmap AcceptedContents = Bitmap.FromHicon(Resources.AcceptedContents.Handle);
        internal static readonly Bitmap DifferentContent = Bitmap.FromHicon(Resources.DifferentContent.Handle);
        internal static readonly Bitmap AcceptedDeletion = Bitmap.FromHicon(Resources.AcceptedDeletion.Handle);
        internal static readonly Bitmap AcceptedAddition = Bitmap.FromHicon(Resources.AcceptedAddition.Handle);
        internal static readonly Bitmap MarkedAsFailure = Resources.MarkedAsFailure;
        internal static readonly Bitmap HasModifiedChildren = Bitmap.FromHicon(Resources.Ico_Status_Modified_Children.Handle);
        internal static readonly Bitmap SelectedForCompare = Bitmap.FromHicon(Resources.Ico_CompareObject.Handle);

        // FENVAVEL-81316
        internal const String MESSAGE_SERVICE_ON_MODIFICATION_REQUESTED = "DiffView_OnObjectModificationRequested";
        internal const String CALLSTACK_AUTO_SAVE_INDICATOR = "AutoSaveProject()";

        /// <summary>
        /// Provides and identification string for the combination of an object from one project with an
        /// object in another project. This information is meant to be stored in the diff viewer instance data
        /// and serves as an indication to reuse the diff viewer when the same object diff is displayed at a later
        /// point. This allows the user to close the project compare tool window and later return to the previous
        /// diff technical preview session.
        /// Sadly, this functionality is kind of imperfect since the diff viewer is not associated with the diff
        /// session but has to instead rely on using the handles and guids of projects and objects. If one of these
        /// is changed, for example if the mem or exe file has changed, then this anchor is useless and the user will
        /// have to create a new diff viewer.
        /// </summary>
        /// <param name="nLeftProjectHandle">The handle on the left project.</param>
        /// <param name="leftObjectGuid">The guid on the left object.</param>
        /// <param name="nRightProjectHandle">The handle on the right project.</param>
        /// <param name="rightObjectGuid">The guid on the right object.</param>
        /// <returns>An identification string which is unique for instance data by design.</returns>
        internal static String GetInstanceDataString(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            // Example: handles 3 and 7 give "3-<left guid>|7-<right guid>", with each Guid in the
            // default hyphenated format. The key matches a stored one only while both handles and
            // guids stay the same.
            return String.Format("{0}-{1}|{2}-{3}", nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
        }

        internal static String GetInstanceDataString(int nProjectHandle, Guid objectGuid)
        {
            // The "Preview-" prefix and the missing '|' keep single-object keys apart from pair
            // keys.
            return String.Format("Preview-{0}-{1}", nProjectHandle, objectGuid);
        }

        /// <summary>
        /// IsEqual, IsAdded, IsDeleted and IsReplaced compare the whole value. A state that carries
        /// Added together with another flag is not IsAdded, though
        /// IsAddedDeletedContentOrNameDifferent tests Added as a flag.
        /// </summary>
        internal static bool IsEqual(this DiffState diffState)
        {
            return diffState == DiffState.Equal;
        }

        internal static bool IsAdded(this DiffState diffState)
        {
            return diffState == DiffState.Added;
        }

        internal static bool IsDeleted(this DiffState diffState)
        {
            return diffState == DiffState.Deleted;
        }

        internal static bool IsReplaced(DiffState diffState)
        {
            return diffState == DiffState.Replaced;
        }

        internal static bool IsContentDifferent(DiffState diffState)
        {
            return (diffState & DiffState.ContentDifferent) != 0;
        }

        /// <summary>
        /// True when the content or the name differs. Position, access rights and properties are
        /// ignored.
        /// </summary>
        internal static bool IsContentOrNameDifferent(this DiffState diffState)
        {
            if ((diffState & DiffState.ContentDifferent) != 0)
            {
                return true;
            }
            if ((diffState & DiffState.NameDifferent) != 0)
            {
                return true;
            }
            return false;
        }

        internal static bool IsAddedDeletedContentOrNameDifferent(DiffState diffState)
        {
            if ((diffState & DiffState.ContentDifferent) != 0)
            {
                return true;
            }
            if ((diffState & DiffState.NameDifferent) != 0)
            {
                return true;
            }
            if ((diffState & DiffState.Added) != 0)
            {
                return true;
            }
            if ((diffState & DiffState.Deleted) != 0)
            {
                return true;
            }
            return false;
        }

        internal static bool IsAccessRightsDifferent(DiffState diffState)
        {
            return (diffState & DiffState.AccessRightsDifferent) != 0;
        }

        internal static bool IsPropertiesDifferent(DiffState diffState)
        {
            return (diffState & DiffState.PropertiesDifferent) != 0;
        }

        /// <summary>
        /// NameDifferent, Added and Deleted do not count here. Use IsAnythingChanged to include
        /// them.
        /// </summary>
        internal static bool IsAnythingDifferent(DiffState diffState)
        {
            return (diffState & (DiffState.ContentDifferent | DiffState.PositionDifferent |
                                 DiffState.AccessRightsDifferent | DiffState.PropertiesDifferent)) != 0;
        }

        internal static bool IsAnythingChanged(DiffState diffState)
        {
            // Show everything except Style indicators.
            return (diffState & (DiffState.PropertiesDifferent | DiffState.AccessRightsDifferent |
                                 DiffState.PositionDifferent | DiffState.ContentDifferent | DiffState.NameDifferent |
                                 DiffState.Added | DiffState.Deleted)) != 0;
        }

        /// <summary>
        /// Position counts as a property difference, although IsAnyPropertyAccepted has no position
        /// flag.
        /// </summary>
        internal static bool IsAnyPropertyDifferent(DiffState diffState)
        {
            return (diffState & (DiffState.PositionDifferent | DiffState.AccessRightsDifferent | DiffState.PropertiesDifferent)) != 0;
        }

        internal static bool IsContentAccepted(this AcceptState acceptState)
        {
            return (acceptState & AcceptState.Content) != AcceptState.None;
        }

        internal static bool IsAccessRightsAccepted(this AcceptState acceptState)
        {
            return (acceptState & AcceptState.AccessRights) != AcceptState.None;
        }

        internal static bool IsPropertiesAccepted(this AcceptState acceptState)
        {
            return (acceptState & AcceptState.Properties) != AcceptState.None;
        }

        /// <summary>
        /// Name counts as a property acceptance. Content does not.
        /// </summary>
        internal static bool IsAnyPropertyAccepted(AcceptState acceptState)
        {
            return (acceptState & (AcceptState.AccessRights | AcceptState.Name | AcceptState.Properties)) != AcceptState.None;
        }

        internal static bool IsAnythingAccepted(AcceptState acceptState)
        {
            return (acceptState & (AcceptState.Content | AcceptState.AccessRights | AcceptState.Name | AcceptState.Properties)) != AcceptState.None;
        }

        /// <summary>
        /// Only the Content flag changes. All other accept flags pass through untouched, as in the
        /// two setters below.
        /// </summary>
        internal static AcceptState SetContentAccepted(AcceptState acceptState, bool bAccept)
        {
            return bAccept ? acceptState | AcceptState.Content : acceptState & ~AcceptState.Content;
        }

        internal static AcceptState SetAccessRightsAccepted(AcceptState acceptState, bool bAccept)
        {
            return bAccept ? acceptState | AcceptState.AccessRights : acceptState & ~AcceptState.AccessRights;
        }

        internal static AcceptState SetPropertiesAccepted(AcceptState acceptState, bool bAccept)
        {
            return bAccept ? acceptState | AcceptState.Properties : acceptState & ~AcceptState.Properties;
        }

        /// <summary>
        /// Returns a lazy evaluated list where the first iSkipCount elements are skipped if the list is enumerated
        /// </summary>
        internal static IEnumerable<T> Skip<T>(this IList<T> list, int iSkipCount)
        {
            for (int i = iSkipCount; i < list.Count; ++i)
            {
                yield return list[i];
            }
        }

        /// <summary>
        /// Gets the conflict viewer from the currently active diff view. This can be an embedded diff viewer which
        /// implements IEmbeddedDiffViewerWithConflictResolution or a diff viewer with properties whose content viewer
        /// is a conflict viewer. Beware that this can be null.
        /// </summary>
        /// <param name="diffView">Returns the currently active diff view.</param>
        /// <returns>The conflict viewer from the currently active diff view (or null if it does not exist).</returns>
        internal static IEmbeddedDiffViewerWithConflictResolution FindConflictViewer(out DiffView diffView)
        {
            diffView = null;
            IEmbeddedDiffViewerWithConflictResolution conflictViewer = null;
            // The test is for IDiffView2 but the value is read as DiffView.
            if (APEnvironment.Engine.Frame.ActiveView is IDiffView2)
            {
                diffView = APEnvironment.Engine.Frame.ActiveView as DiffView;
                // firstTry is false here, so a POU viewer with neither part focused gives null.
                conflictViewer = Common.FindConflictViewer(diffView.CurrentEmbeddedDiffViewer, false);
            }
            return conflictViewer;
        }

        /// <summary>
        /// Finds a conflict viewer based on the given embedded diff viewer.
        /// </summary>
        /// <param name="embeddedDiffViewer">The embedded diff viewer from which to start the search.</param>
        /// <returns>The conflict viewer found or null.</returns>
        internal static IEmbeddedDiffViewerWithConflictResolution FindConflictViewer(IEmbeddedDiffViewer embeddedDiffViewer, bool firstTry)
        {
            IEmbeddedDiffViewerWithConflictResolution conflictViewer = embeddedDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
            if (conflictViewer != null)
            {
                return conflictViewer;
            }

            IPOUEmbeddedDiffViewer pouDiffViewer = embeddedDiffViewer as IPOUEmbeddedDiffViewer;
            if (pouDiffViewer != null)
            {
                IEmbeddedDiffViewerWithConflictResolution conflictViewer1 = pouDiffViewer.InterfaceDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
                IEmbeddedDiffViewerWithConflictResolution conflictViewer2 = pouDiffViewer.ImplementationDiffViewer as IEmbeddedDiffViewerWithConflictResolution;
                if (pouDiffViewer.InterfaceDiffViewer.EmbeddedControl.ContainsFocus && conflictViewer1 != null)
                {
                    conflictViewer = conflictViewer1;
                }
                else if (pouDiffViewer.ImplementationDiffViewer.EmbeddedControl.ContainsFocus && conflictViewer2 != null)
                {
                    conflictViewer = conflictViewer2;
                }
                else if (firstTry && conflictViewer1 != null)
                {
                    conflictViewer = conflictViewer1;
                }
            }
            else
            {
                IDiffViewerWithProperties diffViewerWithProperties = embeddedDiffViewer as IDiffViewerWithProperties;
                if (diffViewerWithProperties != null)
                {
                    conflictViewer = FindConflictViewer(diffViewerWithProperties.ContentDiffViewer, firstTry);
                }
            }
            return conflictViewer;
        }

        /// <summary>
        /// Either returns the interface optionsItf, when it can be "upcasted" to ProjectDiffOptions, or converts the content
        /// of optionsItf to a new ProjectDiffOptions object.
        /// </summary>
        /// <param name="optionsItf">The interface to upcast.</param>
        /// <returns>The concrete ProjectDiffOptions object.</returns>
        public static ProjectDiffOptions UpCast(this IProjectDiffOptions optionsItf)
        {
            ProjectDiffOptions opts = optionsItf as ProjectDiffOptions;
            if (opts != null)
            {
                return opts;
            }
            return new ProjectDiffOptions
            {
                AssumeEqualCallback = optionsItf.AssumeEqualCallback,
                CollapseRenames = optionsItf.CollapseRenames,
                IgnoreComments = optionsItf.IgnoreComments,
                IgnoreProperties = optionsItf.IgnoreProperties,
                IgnoreWhitespace = optionsItf.IgnoreWhitespace,
                MarkAsFailureCallback = optionsItf.MarkAsFailureCallback,
                ShowProjectsAreEqualMessage = optionsItf.ShowProjectsAreEqualMessage,
                OpposeChanges = false
            };
        }

        /// The GUIDs of the ESM and safety diff view factories and of their applications.
        private static readonly Guid ESM_NOTIMPL_DIFFVIEWFACT_GUID = new Guid("{45086ae0-45c8-4520-9f05-b3c39500500a}");
        private static readonly Guid ESM_APP_GUID = new Guid("{E41C3654-B7B5-4FD3-B4A4-11F11F7F97B1}");
        private static readonly Guid SAFETYEXT_NOTIMPL_DIFFVIEWFACT_GUID = new Guid("96c87804-3bef-4a61-8387-7dba7e974731");
        private static readonly Guid SAFETYEXT_APP_GUID = new Guid("{4E1BF013-712B-4565-8A68-46A3FFEFE3F0}");

        /// <summary>
        /// Tunes the factory list in place for the left object. Null selectors leave the list as it
        /// is. The two default factories are stripped only when at least one selector exists and
        /// both defaults are in the list. Otherwise the selectors edit the list unchanged and
        /// nothing is restored afterwards.
        /// </summary>
        internal static void SanitizeMatchList(IList<Guid> embeddedDiffViewerFactoryGuids,  IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> selectors, IMetaObjectStub mosLeft)
        {
            if (selectors == null)
            {
                return;
            }
            bool restore = false;
            IList<Guid> newList = new List<Guid>();
            IList<Guid> restoreESMSelectorList = new List<Guid>();
            IList<Guid> restoreSIL3Selectorlist = new List<Guid>();
            // #21072: remove the default implementation factories from the list of factories.
            // The factory selectors are supposed to decide for these cases, but it seems they didn't
            // Quick fix: if a selector exists, use it but restore the factory list originally if an object is not located within a selector specific app.
            if (selectors.Any() && embeddedDiffViewerFactoryGuids.Contains(Common.SAFETYEXT_NOTIMPL_DIFFVIEWFACT_GUID)
                                 && embeddedDiffViewerFactoryGuids.Contains(Common.ESM_NOTIMPL_DIFFVIEWFACT_GUID))
            {
                embeddedDiffViewerFactoryGuids.Remove(Common.SAFETYEXT_NOTIMPL_DIFFVIEWFACT_GUID);
                embeddedDiffViewerFactoryGuids.Remove(Common.ESM_NOTIMPL_DIFFVIEWFACT_GUID);
                restore = true;
                // newList is a snapshot of the list without the defaults. Each later selector
                // starts from it again if an earlier selector put a default back.
                newList.AddRange(embeddedDiffViewerFactoryGuids);
            }
            foreach (var selector in selectors)
            {
                if (restore)
                {
                    if (embeddedDiffViewerFactoryGuids.Contains(Common.SAFETYEXT_NOTIMPL_DIFFVIEWFACT_GUID)
                        || embeddedDiffViewerFactoryGuids.Contains(Common.ESM_NOTIMPL_DIFFVIEWFACT_GUID))
                        {
                            embeddedDiffViewerFactoryGuids.Remove(Common.SAFETYEXT_NOTIMPL_DIFFVIEWFACT_GUID);
                            embeddedDiffViewerFactoryGuids.Remove(Common.ESM_NOTIMPL_DIFFVIEWFACT_GUID);
                            embeddedDiffViewerFactoryGuids.AddRange(newList);
                        }
                }
                selector.EditEmbeddedDiffViewerFactoryList(embeddedDiffViewerFactoryGuids, mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes);
                // Safety is tested first, so a list that holds both defaults is snapshotted only
                // for the safety app. AddRange appends, so with several matching selectors the
                // snapshot holds all of their lists one after another.
                if (embeddedDiffViewerFactoryGuids.Contains(Common.SAFETYEXT_NOTIMPL_DIFFVIEWFACT_GUID))
                {
                    restoreSIL3Selectorlist.AddRange(embeddedDiffViewerFactoryGuids);
                }
                else if( embeddedDiffViewerFactoryGuids.Contains(Common.ESM_NOTIMPL_DIFFVIEWFACT_GUID))
                {
                    restoreESMSelectorList.AddRange(embeddedDiffViewerFactoryGuids);
                }
            }
            if (restore)
            {
                // Runs only when the defaults were stripped. If no ancestor is one of the two
                // apps, the list keeps whatever the last selector left in it.
                RestoreListForFittingSelector(embeddedDiffViewerFactoryGuids, mosLeft, restoreESMSelectorList, restoreSIL3Selectorlist);
            }
        }

        /// <summary>
        /// Walks up from the object's parent towards the root, so the object itself is never
        /// tested. The nearest ancestor that is the safety app or the ESM app decides, and the list
        /// is replaced by that app's snapshot. An empty snapshot leaves the list empty.
        /// </summary>
        private static void RestoreListForFittingSelector(IList<Guid> embeddedDiffViewerFactoryGuids, IMetaObjectStub mosLeft, IList<Guid> restoreESMSelectorList, IList<Guid> restoreSIL3Selectorlist)
        {
            // now check if object is located within an app which corresponds to one of the selectors used. If not, restore the diff factory list as of originally
            IMetaObjectStub curr = APEnvironment.ObjectMgr.GetMetaObjectStub(mosLeft.ProjectHandle, mosLeft.ObjectGuid);

            IMetaObjectStub parent;
            // Stops at the root, where ParentObjectGuid is Guid.Empty, or when a stub cannot be
            // found.
            while (curr != null && System.Guid.Empty != curr.ParentObjectGuid)
            {
                parent = APEnvironment.ObjectMgr.GetMetaObjectStub(curr.ProjectHandle, curr.ParentObjectGuid);
                Guid guid = TypeGuidAttribute.FromType(parent.ObjectType).Guid;
                if (guid == Common.SAFETYEXT_APP_GUID)
                {
                    embeddedDiffViewerFactoryGuids.Clear();
                    embeddedDiffViewerFactoryGuids.AddRange(restoreSIL3Selectorlist);
                    return;
                }
                if (guid == Common.ESM_APP_GUID)
                {
                    embeddedDiffViewerFactoryGuids.Clear();
                    embeddedDiffViewerFactoryGuids.AddRange(restoreESMSelectorList);
                    return;
                }
                curr = parent;
            }
        }
    }
}
