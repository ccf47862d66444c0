/*
 * Keeps a bounded list of editor pages in the order they were added, evicting from the front once
 * the count passes the constructor's size. Adding a page already held (compared by reference) does
 * nothing and keeps its position. Eviction tells the page to drop its add-in control, while Remove
 * and Clear only take pages out of the list without that call.
 */
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    class AddInControlCache
    {
        /// <summary>
        /// The passed size replaces the field's initial 10, so this is the limit actually in
        /// effect.
        /// </summary>
        public AddInControlCache(int size)
        {
            cacheMaximumSize = size;
        }

        private readonly int cacheMaximumSize = 10;

        private readonly List<CacheItem> items = new List<CacheItem>();

        class CacheItem
        {
            public ILesEditorPage LesEditorPage { get; private set; }

            public CacheItem(ILesEditorPage lesEditorPage)
            {
                LesEditorPage = lesEditorPage;
            }
        }

        public void Add(ILesEditorPage lesEditorPage)
        {
            AddEntry(new CacheItem(lesEditorPage));
        }

        public void Clear()
        {
            items.Clear();
        }

        public void Remove(ILesEditorPage lesEditorPage)
        {
            foreach (var cacheItem in items)
                if (cacheItem.LesEditorPage == lesEditorPage)
                {
                    items.Remove(cacheItem);
                    return;
                }
        }

        private void AddEntry(CacheItem newItem)
        {
            foreach (var cacheItem in items)
                if (cacheItem.LesEditorPage == newItem.LesEditorPage)
                    return;

            items.Add(newItem);

            // With a limit of 2 and pages A, B, C added in turn, adding C makes the count 3, so A
            // is removed and its add-in control dropped; a limit of 0 evicts each page right after
            // it is added.
            while (items.Count > cacheMaximumSize)
            {
                RemoveEntry(items[0]);
            }
        }

        private void RemoveEntry(CacheItem item)
        {
            items.Remove(item);
            item.LesEditorPage.RemoveAddInControl();
        }

        private void BringToTop(CacheItem item)
        {
            if (item == null)
                return;
            items.Remove(item);
            items.Add(item);
        }
    }
}
