/*
 * Turns a dotted access path into Intellisense icons, texts and descriptions.
 * SmartInputIntelliSenseItemsCallback splits the path at dots and picks a source. An empty path
 * gives the devices, the __POOL entry and the active application's identifiers. When
 * Common.GetAllApplications returns names for the first segment, the result is those names, or,
 * with more segments, sub-elements from that application's precompile context. Otherwise it gives
 * sub-elements of the path in the active application. Each branch yields
 * IntellisenseItemDescription objects that are unpacked into three parallel arrays. The class
 * keeps no state and is used through its single Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Provides Intellisense data for access path input
    /// </summary>
    internal class IntellisenseHelper
    {
        /// <summary>
        /// Holds the icon, text and description of one suggestion; the icon is null for device,
        /// pool and application names.
        /// </summary>
        private class IntellisenseItemDescription
        {
            internal IntellisenseItemDescription(Icon icon, string stText, string stDescription)
            {
                this.Icon = icon;
                this.Text = stText;
                this.Description = stDescription;
            }

            internal Icon Icon { get; private set; }
            internal string Text { get; private set; }
            internal string Description { get; private set; }
        }

        /// <summary>
        /// Keeps insertion order and drops any item whose Text was already added, compared
        /// case-sensitively, so the first item with a given name wins. For example, adding device X
        /// and later identifier X keeps only the device entry.
        /// </summary>
        private class DuplicateAvoidingIntellisenseItemDescriptionList
        {
            private readonly List<IntellisenseItemDescription> _list;
            private readonly HashSet<string> _duplicateAvoidingHashSet;

            internal DuplicateAvoidingIntellisenseItemDescriptionList()
            {
                _list = new List<IntellisenseItemDescription>();
                _duplicateAvoidingHashSet = new HashSet<string>();
            }

            internal void Add(IntellisenseItemDescription item)
            {
                if (!_duplicateAvoidingHashSet.Contains(item.Text))
                {
                    _list.Add(item);
                    _duplicateAvoidingHashSet.Add(item.Text);
                }
            }

            internal IEnumerable<IntellisenseItemDescription> Enumerable
            {
                get { return this._list as IEnumerable<IntellisenseItemDescription>; }
            }
        }

        private IntellisenseHelper()
        {
        }

        /// <summary>
        /// The private constructor means this is the only instance, and it holds no per-instance
        /// data.
        /// </summary>
        internal static IntellisenseHelper Instance { get; } = new IntellisenseHelper();

        /// <summary>
        /// Provides the Intellisense data aligned with the current input path
        /// </summary>
        internal void SmartInputIntelliSenseItemsCallback
            (
            string stAccessPath,
            out Icon[] icons,
            out string[] texts,
            out string[] descriptions,
            out bool bIncludeKeywordsIfAppropriate
            )
        {
            // A null or empty path yields no segments. 'Dev.App.Var' gives three segments, and a
            // trailing dot as in 'Dev.App.' gives an empty last segment.
            string[] paths = stAccessPath != null && stAccessPath.Length > 0 ? stAccessPath.Split('.') : new string[0];
            IEnumerable<IntellisenseItemDescription> iids = null;
            // The outputs start as empty arrays, so a caught exception still hands callers empty,
            // non-null arrays; keywords are never requested.
            texts = new string[0];
            icons = new Icon[0];
            descriptions = new string[0];
            bIncludeKeywordsIfAppropriate = false;
            try
            {
                // Only a null or empty path reaches this branch, because Split on a non-empty
                // string returns at least one element.
                if (paths.Length == 0)
                    iids = GetIntelliSenseItemsNoPath(stAccessPath);
                else
                {
                    string[] applications = Common.GetAllApplications(paths[0]);                    
                    if (applications.Length != 0)
                    {
                        if(paths.Length == 1)
                            iids = GetIntelliSenseItemsOneApplication(applications);
                        else
                        {
                            // With two or more segments, the first two name the application, and
                            // the rest, joined again, is the path searched inside its precompile
                            // context.
                            GetIntelliSenseItemsMultipleApplications(paths, out string stAccessSubPath, out IPreCompileContext pcc);
                            iids = GetIntelliSenseItemsForPrecompileContext(pcc, stAccessSubPath);
                        }
                    }
                    else
                        iids = GetIntelliSenseItemsNotFullyQualifiedPath(stAccessPath);
                }
            }
            catch // never ever throw
            { }
            // iids stays null only when an exception was caught, since every branch otherwise
            // returns a possibly empty sequence.
            if (iids != null)
            {
                icons = (from ii in iids
                         select ii.Icon).ToArray<Icon>();
                texts = (from ii in iids
                         select ii.Text).ToArray<string>();
                descriptions = (from ii in iids
                                select ii.Description).ToArray<string>();
            }
        }

        private static IEnumerable<IntellisenseItemDescription> GetIntelliSenseItemsForPrecompileContext(IPreCompileContext pcc, string stAccessSubPath)
        {
            if (pcc == null)
                return new IntellisenseItemDescription[0];
            bool bReferenceIsValid;
            IIdentifierInfo[] iiis = pcc.FindSubelements(Guid.Empty, stAccessSubPath, FindSubelementsFlags.IgnoreImplicitArrayDereference, out bReferenceIsValid);
            return GetIntelliSenseItemsForIdentifierInfos(iiis);
        }

        private static IEnumerable<IntellisenseItemDescription> GetIntelliSenseItemsForIdentifierInfos(IIdentifierInfo[] iiis)
        {
            if (iiis == null || iiis.Length == 0)
                return new IntellisenseItemDescription[0];
            IntellisenseItemDescription[] list = new IntellisenseItemDescription[iiis.Length];
            // One icon service serves the whole batch; each identifier's name and comment fill the
            // text and description.
            IIntellisenseIconProvidingService iiips = APEnvironment.CreateIntellisenseIconProvidingService();
            for (int i = 0; i < iiis.Length; i++)
                list[i] = new IntellisenseItemDescription(iiips.GetIcon(iiis[i]), iiis[i].Name, iiis[i].Comment);
            return list;
        }

        private static void GetIntelliSenseItemsMultipleApplications(string[] paths, out string stAccessSubPath, out IPreCompileContext pcc)
        {
            // For 'Dev.App.Var.Field' the application name is 'Dev.App' and the sub-path
            // 'Var.Field'. For 'Dev.App' alone the sub-path is '.', and for 'Dev.App.' it is
            // empty.
            string stAppName = paths[0] + "." + paths[1];
            if (paths.Length > 2)
            {
                stAccessSubPath = string.Empty;
                for (int i = 2; i < paths.Length; i++)
                {
                    if (i > 2)
                        stAccessSubPath += ".";
                    stAccessSubPath += paths[i];
                }
            }
            else
                stAccessSubPath = ".";
            Guid gApp = APEnvironment.LanguageModelMgr.GetApplicationGuidByName(stAppName);
            // An unknown application name gives Guid.Empty and so a null context, which
            // GetIntelliSenseItemsForPrecompileContext turns into an empty list.
            pcc = gApp != Guid.Empty ? APEnvironment.LanguageModelMgr.GetPrecompileContext(gApp) : null;
        }

        private static IEnumerable<IntellisenseItemDescription> GetIntelliSenseItemsOneApplication(string[] allApplications)
        {
            // Application names are offered with no icon and an empty description, in the order
            // Common.GetAllApplications returned them.
            IntellisenseItemDescription[] list = new IntellisenseItemDescription[allApplications.Length];
            for (int i = 0; i < allApplications.Length; i++)
                list[i] = new IntellisenseItemDescription(null, allApplications[i], string.Empty);
            return list;
        }

        private static IEnumerable<IntellisenseItemDescription> GetIntelliSenseItemsNotFullyQualifiedPath(string stAccessPath)
        {
            // Without a primary project or an active application there is nothing to resolve
            // against, so no suggestions are returned.
            if (null != APEnvironment.Engine.Projects.PrimaryProject &&
                Guid.Empty != APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication)
            {
                IPreCompileContext pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
                if (pc != null)
                {
                    bool bReferenceIsValid;
                    var iii = pc.FindSubelements(Guid.Empty, stAccessPath, FindSubelementsFlags.IgnoreImplicitArrayDereference, out bReferenceIsValid);
                    return GetIntelliSenseItemsForIdentifierInfos(iii);
                }
            }
            return new IntellisenseItemDescription[0];
        }

        private static IEnumerable<IntellisenseItemDescription> GetIntelliSenseItemsNoPath(string stAccessPath)
        {
            // The duplicate-avoiding list keeps an identifier that shares a device name, or is
            // named __POOL, from being offered twice.
            DuplicateAvoidingIntellisenseItemDescriptionList itemList = new DuplicateAvoidingIntellisenseItemDescriptionList();
            string[] allDevices = Common.GetAllDevices();
            Debug.Assert(allDevices != null);
            foreach (string stDevice in allDevices)
                itemList.Add(new IntellisenseItemDescription(null, stDevice, string.Empty));
            // __POOL is offered alongside the devices even when no project or active application
            // exists.
            itemList.Add(new IntellisenseItemDescription(null, "__POOL", string.Empty));
            if (null == APEnvironment.Engine.Projects.PrimaryProject ||
                Guid.Empty == APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication)
                return itemList.Enumerable;
            IPreCompileContext pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
            if (pc != null)
            {
                bool bTmp;
                IIdentifierInfo[] iii = pc.FindSubelements(Guid.Empty, stAccessPath, FindSubelementsFlags.IgnoreImplicitArrayDereference, out bTmp);
                if (iii != null)
                {
                    IIntellisenseIconProvidingService iiips = APEnvironment.CreateIntellisenseIconProvidingService();
                    foreach (IIdentifierInfo ii in iii)
                    {
                        // Identifiers without a signature are kept; those with one are kept unless
                        // its POU type is an action or a method.
                        if (ii.Signature == null)
                            itemList.Add(new IntellisenseItemDescription(iiips.GetIcon(ii), ii.Name, ii.Comment));
                        else if (ii.Signature.POUType != Operator.Action && ii.Signature.POUType != Operator.Method)
                            itemList.Add(new IntellisenseItemDescription(iiips.GetIcon(ii), ii.Name, ii.Comment));
                    }
                }
            }
            return itemList.Enumerable;
        }
    }
}
