/*
 * Helpers for text list import: splitting a dotted name into parent path and child, finding
 * project objects by their dotted path, splitting a line on a separator while keeping quoted
 * fields together, counting quote runs, and unmasking row components.
 */
namespace PELTELOR.ElreVia.TextList
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VarDeclObject;

    internal static class TextListUtils
    {
        /// <summary>
        /// With a qualified path the name is split at its last dot. No dot gives an empty parent
        /// guid. A parent that is found gives its guid, and a parent that is not found falls back
        /// to the current object's parent with a warning. An unqualified name keeps the current
        /// object's parent and stays unchanged.
        /// </summary>
        internal static void FindParentGuid(string stTextList, int nProjectHandle, IMetaObjectStub currentMetaObjectStub, bool bQualifiedPath, out Guid parentGuid, out string name)
        {
            if (bQualifiedPath)
            {
                string parentName = GetParentByDottedFullName(stTextList);
                name = GetChildByDottedFullName(stTextList);
                if (parentName == string.Empty)
                {
                    parentGuid = Guid.Empty;
                    return;
                }

                IMetaObjectStub mosParent = FindObjectByName(nProjectHandle, parentName, typeof(IObject));
                if (mosParent != null)
                {
                    parentGuid = mosParent.ObjectGuid;
                    return;
                }

                int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                parentGuid = currentMetaObjectStub.ParentObjectGuid; // fallback for qualified name doesn't exist: global variable list
                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(string.Format(Strings.TextListQualifiedPathNotFound, stTextList), primaryProjectHandle, parentGuid, -1, Severity.Warning));
                return;
            }

            parentGuid = currentMetaObjectStub.ParentObjectGuid;
            name = stTextList;
        }

        /// <summary>
        /// Scans all project objects and compares dotted paths ignoring case. A path match of the
        /// wrong type does not stop the scan. It returns the first match of a fitting type, or
        /// null.
        /// </summary>
        internal static IMetaObjectStub FindObjectByName(int nProjectHandle, string stName, Type type)
        {
            IMetaObjectStub mosRet = null;
            Guid[] allObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid guid in allObjectGuids)
            {
                if (string.Compare(Utilities.GetDottedQualifiedPath(nProjectHandle, guid), stName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                    if (type.IsAssignableFrom(mos.ObjectType))
                    {
                        mosRet = mos;
                        break;
                    }
                }
            }

            return mosRet;
        }

        /// <summary>
        /// For example, "Folder.GVL.Texts" gives "Folder.GVL", and "Texts" gives an empty string.
        /// </summary>
        internal static string GetParentByDottedFullName(string stDottedFullName)
        {
            int pos = stDottedFullName.LastIndexOf('.');
            if (pos < 0)
            {
                return string.Empty; // textlist isn't nested somewhere
            }

            return stDottedFullName.Substring(0, pos);  // get substring until separator
        }

        /// <summary>
        /// For example, "Folder.GVL.Texts" gives "Texts"; a name with no dot is returned unchanged.
        /// </summary>
        internal static string GetChildByDottedFullName(string stDottedFullName)
        {
            int pos = stDottedFullName.LastIndexOf('.');
            if (pos < 0)
            {
                return stDottedFullName; // no substring removal
            }

            return stDottedFullName.Substring(pos + 1); // cut off path
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Hard to refactor, no unit tests.")]
        internal static string[] SplitIntelligent(string stText, char sep)
        {
            List<string> lstRet = new List<string>();
            int nSep;
            int nSepLast = 0;
            bool bInsideQuotes = false;
            // The loop condition is >= 0, so a separator at index 0 yields an empty first
            // component.
            while ((nSep = stText.IndexOf(sep, nSepLast)) >= 0)
            {
                string stComponent = stText.Substring(nSepLast, nSep - nSepLast);
                nSepLast = nSep + 1;
                if (bInsideQuotes)
                {
                    if (stComponent.Length == 0)
                    {
                        // An empty piece inside quotes adds only "$T".
                        lstRet[lstRet.Count - 1] = lstRet[lstRet.Count - 1] + "$T";
                    }
                    else
                    {
                        lstRet[lstRet.Count - 1] = lstRet[lstRet.Count - 1] + stComponent + (EndsWithIntelligent(stComponent, "\"") ? "" : "$T");
                    }

                    if (EndsWithIntelligent(stComponent, "\""))
                    {
                        bInsideQuotes = false;
                    }
                }
                else
                {
                    if (!StartsWithIntelligent(stComponent, "\""))
                    {
                        lstRet.Add(stComponent);
                    }
                    else
                    {
                        bInsideQuotes = true;
                        if (EndsWithIntelligent(stComponent, "\""))
                        {
                            bInsideQuotes = false;
                            lstRet.Add(stComponent);
                        }
                        else
                        {
                            lstRet.Add(stComponent + "$T");
                        }
                    }
                }
            }

            // Text after the last separator is appended to an open quoted field without "$T", or
            // added as its own field. A trailing separator adds no empty last field.
            if (stText.Length > nSepLast)
            {
                if (bInsideQuotes)
                {
                    lstRet[lstRet.Count - 1] = lstRet[lstRet.Count - 1] + (stText.Substring(nSepLast, stText.Length - nSepLast));
                }
                else
                {
                    lstRet.Add(stText.Substring(nSepLast, stText.Length - nSepLast));
                }
            }

            return lstRet.ToArray();
        }

        /// <summary>
        /// Counts how many copies of st start the text, moving one character at a time, and returns
        /// true for an odd count. So "x gives true, ""x gives false, """x gives true, and an empty
        /// text gives false.
        /// </summary>
        internal static bool StartsWithIntelligent(string stText, string st)
        {
            int iCount = 0;
            int iNeedle = 0;
            while (stText.Substring(iNeedle).StartsWith(st) && iNeedle < stText.Length)
            {
                iNeedle++;
                iCount++;
            }

            if (iCount % 2 != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The mirror of StartsWithIntelligent at the end of the text: x" gives true and x"" gives
        /// false.
        /// </summary>
        internal static bool EndsWithIntelligent(string stText, string st)
        {
            int iCount = 0;
            int iNeedle = 0;
            while (stText.Substring(0, stText.Length - iNeedle).EndsWith(st) && iNeedle < stText.Length)
            {
                iNeedle++;
                iCount++;
            }

            if (iCount % 2 != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks only the last element, so the array must not be empty. The result is true when
        /// that element opens a quote but does not close it.
        /// </summary>
        internal static bool HasUnbalancedQuotationMarks(string[] strings)
        {
            if (StartsWithIntelligent(strings[strings.Length - 1], "\"") && !EndsWithIntelligent(strings[strings.Length - 1], "\""))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unmasks every component from nStartIndex onward. It then rebuilds them with GetNextToken
        /// from a copy taken after unmasking, which advances iIndex by reference. Only sep[0] is
        /// used.
        /// </summary>
        internal static void UnmaskTextStrings(List<string> TextComponents, TextListObject textList, char[] sep, int nStartIndex)
        {
            System.Diagnostics.Debug.Assert(TextComponents != null);
            System.Diagnostics.Debug.Assert(textList != null);
            System.Diagnostics.Debug.Assert(sep != null);

            for (int i = nStartIndex; i < TextComponents.Count; i++)
            {
                // unmask. Pitty that this doen't happen during parsing...
                TextComponents[i] = ExcelUtilities.UnMaskIfNecessary(TextComponents[i]);
            }

            int iIndex = nStartIndex;
            string[] stComponents = TextComponents.ToArray();
            while (iIndex < TextComponents.Count)
            {
                // header doesn't exclude a '/' separator
                TextComponents[iIndex] = textList.GetNextToken(stComponents, ref iIndex, true, sep[0]);
            }
        }
    }
}
