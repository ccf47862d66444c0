/*
 * Persists a zoom factor per editor view in the document option storage, using one subkey per view
 * GUID under a fixed key, and can list or delete those subkeys.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal static class OptionsEditorView
    {
        public static readonly string SUB_KEY = "{6C1303D4-057D-44B9-A260-B46562675D4E}";
        
        private static readonly string ZOOM_FACTOR = "ZoomFactor";

        /// <summary>
        /// Looked up again on every access, so each call goes through the current option storage.
        /// </summary>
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
        
        public static float GetZoomFactor(Guid guid)
        {
            string stGuid = guid.ToString();
            float fDefault = 1.0f; 
            var option = GetOptionKeyObjectGuid(stGuid);
            // Falls back to 1.0 when no value is stored or the stored value is not a float.
            float fZoomFactor = option.HasValue(ZOOM_FACTOR, typeof(float)) ? (float)option[ZOOM_FACTOR] : fDefault;

            return fZoomFactor;
        }

        public static void SetZoomFactor(Guid guid, float fZoomFactor)
        {
            string stGuid = guid.ToString();
            string stFactor = fZoomFactor.ToString();
            var option = GetOptionKeyObjectGuid(stGuid);
            option[ZOOM_FACTOR] = fZoomFactor;
        }

        public static void RemoveObject(Guid stGuid)
        {
            OptionKey.DeleteSubKey(stGuid.ToString());
        }

        public static Guid[] CollectAllEditorViews()
        {
            string[] stGuids = OptionKey.SubKeyNames;
            // Every subkey name must parse as a GUID, otherwise Guid.Parse throws FormatException;
            // with no subkeys an empty array is returned.
            Guid[] result = stGuids.Any() ? stGuids.Select(stGuid => Guid.Parse(stGuid)).ToArray() : new Guid[0];
            return result;
        }
    }
}
