/*
 * Holds a collection of ImageListImage entries. The list is created once in the constructor and
 * exposed by reference, so callers add and remove items directly on it.
 */
using System.Collections.Generic;

namespace Lanrovel.Motion.Implementations.View.Entities
{
    public class ImageList
    {
        #region Fields
        private readonly ICollection<ImageListImage> _items;
        #endregion Fields

        #region Constructors
       public ImageList()
        {
            this._items = new List<ImageListImage>();
        }
        #endregion
        #region Properties

        public ICollection<ImageListImage> Items
        {
            get { return this._items; }
        }
        #endregion
    }
}
