/*
 * Stores each box pin group's expanded flag in the document option storage under three key levels:
 * a fixed root key, a subkey per object GUID, then a subkey per box id written in decimal, which
 * holds one bool value per group name. Reads, writes and deletions all rebuild this key path from
 * the GUID and box id, and the enumeration methods parse the subkey names back into GUIDs and
 * longs.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// This option stores all expand/collapse states for box pin groups.
    /// </summary>
    internal static class PinGroupStateOption
    {
        public static readonly string SUB_KEY = "{6449F234-DF9F-4DA5-90AD-5994A6029F73}";

        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage
                    .GetRootKey(OptionRoot.Document)
                    .CreateSubKey(SUB_KEY);
            }
        }

        private static IOptionKey GetOptionKeyObjectGuid(string stGuid)
        {
            IOptionKey ret = OptionKey.CreateSubKey(stGuid);
            return ret;
        }

        private static IOptionKey GetOptionKeyBoxId(string stGuid, string stBoxId)
        {
            IOptionKey ret = GetOptionKeyObjectGuid(stGuid).CreateSubKey(stBoxId);
            return ret;
        }

        /// <summary>
        /// A group with no stored bool reports expanded, so a never-touched group returns true.
        /// </summary>
        public static bool GetExpanded(Guid guid, long lIdBox, string stGroupName)
        {
            string stGuid = guid.ToString();
            string stBoxId = lIdBox.ToString();            
            var option = GetOptionKeyBoxId(stGuid, stBoxId);
            bool bResult = 
                option.HasValue(stGroupName, typeof(bool)) ? (bool)option[stGroupName] : true;

            return bResult;
        }

        public static void SetExpanded(Guid guid, long lIdBox, string stGroupName, bool bExpanded)
        {
            string stGuid = guid.ToString();
            string stBoxId = lIdBox.ToString();            
            var option = GetOptionKeyBoxId(stGuid, stBoxId);
            option[stGroupName] = bExpanded;
        }
       
        /// <summary>
        /// Returns the stored value names, which are the group names written by SetExpanded.
        /// </summary>
        public static string[] GetAllPinGroupsOfBox(Guid guid, long lIdBox)
        {
            string stGuid = guid.ToString();
            string stBoxId = lIdBox.ToString();           
            var box = GetOptionKeyBoxId(stGuid, stBoxId);
            string[] result = box.ValueNames;
            return result;
        }

        public static void RemovePinGroupOfBox(Guid guid, long lIdBox, string stGroupName)
        {           
            string stGuid = guid.ToString();
            string stBoxId = lIdBox.ToString();
            IOptionKey option = GetOptionKeyBoxId(stGuid, stBoxId);
            option.DeleteValue(stGroupName);
        }

        /// <summary>
        /// Box subkeys are parsed with long.Parse, so a name that is not a decimal integer throws;
        /// no subkeys give an empty array.
        /// </summary>
        public static long[] GetAllBoxesWithPinGroups(Guid guid)
        {
            string[] boxIds = GetOptionKeyObjectGuid(guid.ToString()).SubKeyNames;
            long[] ret = boxIds.Any() ? boxIds.Select(st => long.Parse(st)).ToArray() : new long[0];
            return ret;
        }

        /// <summary>
        /// Deletes the whole box subkey, dropping every group state of that box at once.
        /// </summary>
        public static void RemoveAllPinGroupsOfBox(Guid stGuid, long lBoxId)
        {
            GetOptionKeyObjectGuid(stGuid.ToString()).DeleteSubKey(lBoxId.ToString());
        }

        public static Guid[] CollectAllObjectsWithPinGroups()
        {
            string[] stGuids = OptionKey.SubKeyNames;
            // Subkey names must be GUID strings, else Guid.Parse throws FormatException.
            Guid[] result = stGuids.Any()? stGuids.Select(stGuid => Guid.Parse(stGuid)).ToArray() : new Guid[0];
            return result;
        }

        /// <summary>
        /// Deletes the object's subkey together with all its box subkeys and group values.
        /// </summary>
        public static void RemoveObject(Guid stGuid)
        {
            OptionKey.DeleteSubKey(stGuid.ToString());
        }
    }
}
