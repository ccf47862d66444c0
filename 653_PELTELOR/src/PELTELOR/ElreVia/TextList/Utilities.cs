using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Helpers of the text-list plug-in: names and paths of text lists, the languages and rows of
    /// imported text lists, and the position marker of text-list cells.
    /// </summary>
    internal static class Utilities
    {
        /// <summary>
        /// The guid of this plug-in, the namespace of the name-based guids it makes.
        /// </summary>
        internal static readonly Guid PLUGIN_GUID = PlugInGuidAttribute.FromAssembly(typeof(Utilities).Assembly).Guid;

        /// <summary>
        /// The marker of a position id that belongs to a cell of a text list (set on the id, above
        /// its row and column bits). Once the id is combined with a character offset
        /// (PositionHelper.CombinePosition) it stands 16 bits higher.
        /// </summary>
        private const long TEXTLIST_MARKER = 1L << 47;

        private static readonly Regex s_identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>
        /// Whether pool objects (the global text list among them) are left out: the OEM setting
        /// "NoPoolObjects_&lt;project handle&gt;" of the visualization, else "NoPoolObjects"; false
        /// without either. bUseProjectHandle false reads only the general setting.
        /// </summary>
        internal static bool GetNoPoolObjectsProjectSpecific(int iProjectHandle, bool bUseProjectHandle)
        {
            IOEMCustomization oemCustomization = APEnvironment.Engine.OEMCustomization;
            string stProjectKey = string.Format("NoPoolObjects_{0}", iProjectHandle);
            if (bUseProjectHandle && oemCustomization.HasValue("Visualization", stProjectKey))
            {
                return oemCustomization.GetBoolValue("Visualization", stProjectKey);
            }
            if (oemCustomization.HasValue("Visualization", "NoPoolObjects"))
            {
                return oemCustomization.GetBoolValue("Visualization", "NoPoolObjects");
            }
            return false;
        }

        /// <summary>
        /// The general NoPoolObjects setting.
        /// </summary>
        internal static bool GetNoPoolObjectsProjectSpecific()
        {
            return GetNoPoolObjectsProjectSpecific(0, false);
        }

        /// <summary>
        /// The names of the object and its parents from the top of the project, joined by dots;
        /// for example "App.GVL.Texts".
        /// </summary>
        internal static string GetDottedQualifiedPath(int nProjectHandle, Guid objectGuid)
        {
            List<string> names = new List<string>();
            for (Guid guid = objectGuid; guid != Guid.Empty;)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                names.Insert(0, mos.Name);
                guid = mos.ParentObjectGuid;
            }
            return string.Join(".", names);
        }

        /// <summary>
        /// Marks a position id as one of a text-list cell.
        /// </summary>
        internal static void SetTextListMarker(ref long nPosition)
        {
            nPosition |= TEXTLIST_MARKER;
        }

        /// <summary>
        /// Whether a position (an id or an id combined with an offset) was marked by SetTextListMarker.
        /// </summary>
        internal static bool PositionBelongsToTextList(long nPosition)
        {
            return (nPosition & (TEXTLIST_MARKER | (TEXTLIST_MARKER << 16))) != 0;
        }

        /// <summary>
        /// Whether the name can be the name of a text-list object: an identifier, with no dots.
        /// </summary>
        internal static bool CheckTextListObjectName(string stName)
        {
            return stName != null && s_identifier.IsMatch(stName);
        }

        /// <summary>
        /// Gives the text list the languages it does not have yet, each at its place in
        /// newLanguages: with languages ["DE"] and new ["DE", "GB"] only "GB" is appended.
        /// </summary>
        internal static void AddNewLanguages(TextListObject textList, List<string> newLanguages)
        {
            for (int i = 0; i < newLanguages.Count; i++)
            {
                string stNewLanguage = newLanguages[i];
                if (i < textList.Languages.Count)
                {
                    if (!textList.Languages[i].Equals(stNewLanguage))
                        textList.InsertLanguage(stNewLanguage, i);
                }
                else
                {
                    textList.AddLanguage(stNewLanguage);
                }
            }
        }

        /// <summary>
        /// Appends to the row one text per language of the text list, in the text list's order:
        /// the field of that language in the file line (found by name, ignoring case, from
        /// nStartIndex on), or an empty text where the file has none.
        /// </summary>
        internal static void AddLanguageTexts(TextListRow row, string[] stTextComponents, List<string> loadedLanguages, ArrayList textListLanguages, int nStartIndex)
        {
            foreach (string stLanguage in textListLanguages)
            {
                int nIndex = loadedLanguages.FindIndex(st => string.Equals(st, stLanguage, StringComparison.OrdinalIgnoreCase));
                row.LanguageTexts.Add(nIndex >= 0 && stTextComponents.Length > nIndex + nStartIndex
                    ? stTextComponents[nIndex + nStartIndex]
                    : string.Empty);
            }
        }

        /// <summary>
        /// Merges the texts of rowFrom into rowTo: with bMergeDefault the default of rowFrom is
        /// taken; each non-empty language text of rowFrom overwrites rowTo's, each empty one is
        /// filled from rowTo. Rows with different language counts are left as they are.
        /// </summary>
        internal static void MergeTextListRows(TextListRow rowFrom, TextListRow rowTo, bool bMergeDefault)
        {
            if (rowFrom.LanguageTexts.Count != rowTo.LanguageTexts.Count)
                return;

            if (bMergeDefault)
                rowTo.Default = rowFrom.Default;

            for (int i = 0; i < rowFrom.LanguageTexts.Count; i++)
            {
                if (((string)rowFrom.LanguageTexts[i]).Length == 0)
                    rowFrom.LanguageTexts[i] = rowTo.LanguageTexts[i];
                else
                    rowTo.LanguageTexts[i] = rowFrom.LanguageTexts[i];
            }
        }

        /// <summary>
        /// The path of a text list file in the folder of the global text list files (option
        /// GlobalTextListFilePath): ".\", "\" or nothing mean the folder of the primary project.
        /// Environment variables in the folder are expanded, with bCheckCompilerVersion only from
        /// compiler version 3.5.3 on.
        /// </summary>
        internal static string GetGlobalTextListFilePath(string stFile, bool bCheckCompilerVersion)
        {
            string stFolder = OptionHelper.GlobalTextListFilePath;
            if (!bCheckCompilerVersion || CompilerVersions.GE_V35_3)
            {
                stFolder = Environment.ExpandEnvironmentVariables(stFolder);
            }
            if (stFolder == ".\\" || stFolder == "\\" || stFolder == string.Empty)
            {
                return Path.Combine(Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path), stFile);
            }
            return Path.Combine(Path.GetFullPath(stFolder), stFile);
        }

        /// <summary>
        /// The global text list of the project; null if it has none.
        /// </summary>
        internal static IMetaObjectStub GetGlobalTextList(int nProjectHandle)
        {
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType))
                    return mos;
            }
            return null;
        }

        /// <summary>
        /// Whether a text list may be placed below the object: false only where the object's device
        /// does not support text lists (target setting textlist\supportedbydevice).
        /// </summary>
        internal static bool SupportsTextListByDevice(IMetaObject metaObject)
        {
            if (metaObject == null)
                return true;
            IMetaObjectStub mosDevice = typeof(IDeviceObject).IsAssignableFrom(metaObject.Object.GetType())
                ? APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid)
                : APEnvironment.CreateObjectMgrUtilities().FindOwningObject(metaObject.ProjectHandle, metaObject.ObjectGuid, typeof(IDeviceObject));
            return mosDevice == null || new Targetsettings(mosDevice).SupportedByPlc;
        }

        /// <summary>
        /// Whether the object is an alarm configuration (a place for text lists, as an application is).
        /// </summary>
        internal static bool IsAlarmConfigObject(IObject obj)
        {
            return obj is IAlarmConfigurationObject;
        }

        /// <summary>
        /// Removes the rows of the global text list whose text no other object of the project
        /// shows any more (a text is in use while some object's searchable texts hold it).
        /// </summary>
        internal static void RemoveUnusedTextListRecords(Guid textListGuid)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, textListGuid);
            GlobalTextListObject textList = mo?.Object as GlobalTextListObject;
            if (textList == null)
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, false, null);
                return;
            }
            try
            {
                HashSet<string> usedTexts = new HashSet<string>();
                foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
                {
                    if (objectGuid == textListGuid)
                        continue;
                    IFindReplace findReplace = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IFindReplace;
                    if (findReplace == null)
                        continue;
                    foreach (SearchableTextBlock block in findReplace.GetSearchableTextBlocks())
                        usedTexts.Add(block.Text);
                }

                textList.SetAllUsedFlags(false);
                for (int i = 0; i < textList.Count; i++)
                {
                    ITextListRow row = textList.GetTextListRowAt(i);
                    if (usedTexts.Contains(row.Default))
                        textList.SetUsedFlag(row.ID, true);
                }
                textList.RemoveAllUnusedItems();
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(mo, true, null);
            }
        }
    }
}
