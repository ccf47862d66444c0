using System.Collections.Generic;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;

namespace Lanrovel.Gui.ToolPageView
{
    /// <summary>
    /// Cache of the add-in controls of the tool pages, per control description and context, kept in
    /// insertion order. Once the size limit is exceeded, the oldest entry is evicted. The cache owns
    /// its controls: evicting, removing or clearing an entry releases its control at its add-in.
    /// </summary>
    class AddInControlCache
    {
        public AddInControlCache(int size)
        {
            cacheMaximumSize = size;
        }

        private readonly int cacheMaximumSize;

        private readonly List<CacheItem> items = new List<CacheItem>();

        class CacheItem
        {
            public IAddInControlDescription Description { get; private set; }

            public object Context { get; private set; }

            public IAddInControl Control { get; private set; }

            public CacheItem(IAddInControlDescription description, object context, IAddInControl control)
            {
                Description = description;
                Context = context;
                Control = control;
            }
        }

        public IAddInControl GetControl(IAddInControlDescription description, object context)
        {
            foreach (var cacheItem in items)
                if (cacheItem.Description == description && Equals(cacheItem.Context, context))
                    return cacheItem.Control;
            return null;
        }

        public void Add(IAddInControlDescription description, object context, IAddInControl control)
        {
            if (GetControl(description, context) != null)
                return;

            items.Add(new CacheItem(description, context, control));
            while (items.Count > cacheMaximumSize)
            {
                RemoveEntry(items[0]);
            }
        }

        public void Clear()
        {
            while (items.Count > 0)
            {
                RemoveEntry(items[0]);
            }
        }

        public void Remove(object context)
        {
            foreach (var cacheItem in items.FindAll(i => Equals(i.Context, context)))
            {
                RemoveEntry(cacheItem);
            }
        }

        private void RemoveEntry(CacheItem item)
        {
            items.Remove(item);
            item.Description.AddIn.ReleaseAddInControl(item.Control);
        }
    }
}
