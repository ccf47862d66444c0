/*
 * Collects IntelliSense items for an access path from a set of input-assistant categories.
 * Categories must be set before GetItems is called. GetItems turns array indexes in the path into
 * empty brackets and asks each category for its structured items with case-insensitive matching
 * switched on. Every item then adds its matches for the path into one dictionary shared across all
 * categories, and the dictionary's values are returned.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant
{
    public class PeIntelliSenseBuilder : IIntelliSenseBuilder
    {
        private IInputAssistantCategory[] _categories = null;

        public IInputAssistantCategory[] Categories
        {
            set { _categories = value; }
        }

        /// <summary>
        /// Matches a bracketed index that may hold one level of nested brackets, so "a[i+1].x"
        /// becomes "a[].x" and "a[b[2]]" becomes "a[]". Empty brackets "[]" do not match and stay
        /// unchanged.
        /// </summary>
        private static readonly Regex s_regexIndexAccess = new Regex(@"[\[](?:[^\[\]]|[\[][^\[\]]*[\]])+[\]]");

        /// <summary>
        /// Get assistant items for specified access path.
        /// Output to be passed to IIntelliSenseCallback.Callback()
        /// </summary>
        /// <param name="stAccessPath">Access path from which to output assistant items.</param>
        /// <param name="nProjectHandle">Handle of the project</param>
        /// <param name="objectGuid">Guid of the device or program</param>
        /// <returns>An array of IInputAssistantItem objects.</returns>
        public IInputAssistantItem[] GetItems(string stAccessPath, Int32 nProjectHandle, Guid objectGuid)
        {
            // Returns null, not an empty array, when no categories are set or the path is null.
            if (null == _categories || stAccessPath == null)
                return null;

            // Convert indexed access paths
            string sStructuralAccessPath = s_regexIndexAccess.Replace(stAccessPath, @"[]");

            Dictionary<string, IInputAssistantItem> items = new Dictionary<string, IInputAssistantItem>();
            foreach (IInputAssistantCategory iat in _categories)
            {
                IInputAssistantCategory2 category2 = iat as IInputAssistantCategory2;
                if (null != category2)
                {
                    // The flag is set only for the duration of this category's GetItems call and
                    // is cleared again afterwards.
                    category2.SetFlag(CategoryFlags.cfNotCaseSensitive, true);
                }
                IInputAssistantItem[] loItems = iat.GetItems(true, nProjectHandle, objectGuid);
                if (null != category2)
                {
                    category2.SetFlag(CategoryFlags.cfNotCaseSensitive, false);
                }
                if (null != loItems)
                {
                    foreach (IInputAssistantItem item in loItems)
                    {
                        IInputAssistantItem2 item2 = item as IInputAssistantItem2;
                        if (null != item2)
                        {
                            // Items that are not IInputAssistantItem2 contribute nothing to the
                            // result.
                            item2.AddIntelliSenseItems(sStructuralAccessPath, items);
                        }
                    }
                }
            }
            IInputAssistantItem[] retVal = new IInputAssistantItem[items.Count];
            items.Values.CopyTo(retVal, 0);
            return retVal;
        }
    }
}
