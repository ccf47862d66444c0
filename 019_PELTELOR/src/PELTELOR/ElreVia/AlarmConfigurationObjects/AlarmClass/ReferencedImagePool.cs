/*
 * Collects, for one image pool, the descriptions of the pool items that display options reference,
 * each paired with the alarm class that refers to it. Add wraps a pool item as a new description
 * without checking for duplicates, while AddItemsIfNotExisting merges another pool's list and uses
 * ContainsImage to skip image IDs already present. The list starts empty, and ImagePoolItems
 * returns the live list rather than a copy, so changes made through it reach this object.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass
{
    /// <summary>
    /// Internal class to describe an image pool referenced by a display option.
    /// </summary>
    internal sealed class ReferencedImagePool : IReferencedImagePool
    {
        private IImagePoolObject _imagePool = null;
        private List<IImagePoolItemDescription> _lstItems = null;

        /// <summary>
        /// Creates the image pool description with an empty item list.
        /// </summary>
        /// <param name="imagePool">The image pool referenced by a display option.</param>
        internal ReferencedImagePool(IImagePoolObject imagePool)
        {
            _imagePool = imagePool;
            _lstItems = new List<IImagePoolItemDescription>();
        }

        public bool ContainsImage(string stImageId)
        {
            bool bContainsImage = false;

            int nIndexOfCurrentImage = 0;
            // Linear search by ImageID that stops at the first match; the index advances only on a
            // miss, so the loop ends either on a hit or after the last item.
            while (!bContainsImage && nIndexOfCurrentImage < _lstItems.Count)
            {
                bContainsImage = stImageId.Equals(_lstItems[nIndexOfCurrentImage].ImageID);
                if (!bContainsImage)
                {
                    ++nIndexOfCurrentImage;
                }
            }

            return bContainsImage;
        }

        public void Add(IImagePoolItem item, IAlarmClassObject referencingAlarmClass)
        {
            _lstItems.Add(new ImagePoolItemDescription(item, item.ID, item.FileID, referencingAlarmClass));
        }

        public void AddItemsIfNotExisting(IReferencedImagePool other)
        {
            // The foreach casts each item to ImagePoolItemDescription, so any other implementation
            // in the other pool raises InvalidCastException.
            foreach (ImagePoolItemDescription item in other.ImagePoolItems)
            {
                if (!ContainsImage(item.ImageID))
                {
                    // Copies are made instead of sharing instances. The file name passed in is
                    // already shortened, for example "silent.ico" with no '|', so the
                    // constructor's split gives one part and its fallback keeps the name
                    // unchanged.
                    _lstItems.Add(new ImagePoolItemDescription(item.Item, item.ImageID, item.FileName, item.ReferencingAlarmClass));
                }
            }
        }

        public string ImagePoolName
        {
            get { return _imagePool.MetaObject.Name; }
        }

        public IImagePoolObject ImagePool
        {
            get { return _imagePool; }
        }

        public System.Collections.Generic.ICollection<IImagePoolItemDescription> ImagePoolItems
        {
            get { return _lstItems; }
        }
    }
}
