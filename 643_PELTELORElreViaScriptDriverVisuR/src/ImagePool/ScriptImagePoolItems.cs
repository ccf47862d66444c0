/*
 * Shows scripts the items of one image pool as a collection that can be enumerated, indexed by
 * position or id, added to, reordered and removed from. Reads go through the owning
 * ScriptImagePoolObject's readable view each time. Each change opens a Modifyable, makes one edit
 * and commits it. Script positions count only items that Utilities.IsEmptyItem does not flag, so
 * __len__ and the bounds checks use that count, and storage access first maps a position through
 * Utilities.NormalizeIndexFromScripting. Each returned item is wrapped by the owning pool object.
 */
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using static PELTELOR.ElreVia.ScriptDriverVisuRelated.ImagePool.ScriptImagePoolObject;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.ImagePool
{
    internal class ScriptImagePoolItems : IScriptImagePoolItems
    {
        /// <summary>
        /// Owning pool object; supplies the readable and modifiable views and the item wrappers.
        /// </summary>
        private readonly ScriptImagePoolObject @base;
        internal ScriptImagePoolItems(ScriptImagePoolObject baseObject)
        {
            this.@base = baseObject;
        }

        private IScriptImagePoolItem Wrap(IImagePoolItem item)
        {
            // The cast expects the pool to hand out IImagePoolItem2 instances; an item of another
            // type throws InvalidCastException here.
            return this.@base.Wrap((IImagePoolItem2)item);
        }

        public IScriptImagePoolItem add(string id, string path, ImageLinkType linktype, [Optional]AutoUpdateMode updateMode)
        {
            // Id and path must be non-null and non-empty: null gives ArgumentNullException and an
            // empty string gives ArgumentException.
            if (id == null) { throw new ArgumentNullException(nameof(id)); }
            if (id == string.Empty) { throw new ArgumentException(nameof(id)); }
            if (path == null) { throw new ArgumentNullException(nameof(path)); }
            if (path == string.Empty) { throw new ArgumentException(nameof(path)); }
            // Duplicate ids are rejected on the readable view before any modification is opened.
            if (this.@base.GetReadable().GetImagePoolItemFromID(id) != null)
            {
                throw new ArgumentException(string.Format(Strings.IdAlreadyExisting, id));
            }
            using (Modifyable modifyable = this.@base.GetModifyable())
            {
                // The link type is split into two flags, embedded and linked, by the shared
                // Utilities helpers, and the update mode is passed through; the wrapper is built
                // from the added item after the commit.
                var item = modifyable.ImagePool.AddNewItem(id, path, Utilities.IsEmbedded(linktype), Utilities.IsLinked(linktype), updateMode);
                modifyable.Commit();
                return this.Wrap(item);
            }
        }

        public void move(int indexSrc, int indexDst)
        {
            // Both indices are script positions checked against the visible count; with three
            // visible items only 0 to 2 pass.
            int len = __len__();

            if (indexSrc < 0) { throw new ArgumentOutOfRangeException(nameof(indexSrc)); }
            if (indexSrc >= len) { throw new ArgumentOutOfRangeException(nameof(indexSrc)); }
            if (indexDst < 0) { throw new ArgumentOutOfRangeException(nameof(indexDst)); }
            if (indexDst >= len) { throw new ArgumentOutOfRangeException(nameof(indexDst)); }
            // Equal positions return before a modification is opened, so nothing is written.
            if (indexSrc == indexDst) { return; }

            using (Modifyable modifyable = this.@base.GetModifyable())
            {
                // Each script position is mapped to its storage index on the modifiable pool
                // before MoveHelp reorders the items.
                Utilities.MoveHelp(modifyable.ImagePool, Utilities.NormalizeIndexFromScripting(modifyable.ImagePool, indexSrc), Utilities.NormalizeIndexFromScripting(modifyable.ImagePool, indexDst));
                modifyable.Commit();
            }
        }

        /// <summary>
        /// Remove an <see cref="IScriptImagePoolItem"/> from the <see cref="IScriptImagePoolObject"/>.
        /// </summary>
        /// <param name="id">The ID of the <see cref="IScriptImagePoolItem"/>.</param>
        public void remove(string id)
        {
            if (id == null) { throw new ArgumentNullException(nameof(id)); }
            if (id == string.Empty) { throw new ArgumentException(nameof(id)); }

            using (Modifyable modifyable = this.@base.GetModifyable())
            {
                // The lookup runs on the modifiable pool, so an unknown id throws
                // KeyNotFoundException before any commit.
                var item = modifyable.ImagePool.GetImagePoolItemFromID(id);
                if (item == null)
                {
                    throw new KeyNotFoundException();
                }
                modifyable.ImagePool.Remove(item);
                modifyable.Commit();
            }
        }

        /// <summary>
        /// Get an <see cref="IScriptImagePoolItem"/> object by index.
        /// 
        /// This parameter corresponds to <see cref="IImagePoolObject.this[int]"/>.
        /// 
        /// These indices are <i>different</i> from the list indices.
        /// </summary>
        /// <param name="index">Index of the <see cref="IScriptImagePoolItem"/>.</param>
        /// <returns></returns>
        public IScriptImagePoolItem this[int index]
        {
            get
            {
                // Bounds use the visible count, and the checked position is then mapped to a
                // storage index before the read.
                if (index < 0) { throw new ArgumentOutOfRangeException(nameof(index)); }
                if (index >= this.__len__()) { throw new ArgumentOutOfRangeException(nameof(index)); }
                index = Utilities.NormalizeIndexFromScripting(this.@base.GetReadable(), index);
                return this.Wrap(this.@base.GetReadable()[index]);
            }
        }

        /// <summary>
        /// Get an <see cref="IScriptImagePoolItem"/> object by ID.
        /// 
        /// This parameter corresponds to <see cref="IImagePoolObject.GetImagePoolItemFromID(string)"/>.
        /// </summary>
        /// <param name="id">The ID of the <see cref="IScriptImagePoolItem"/>.</param>
        /// <returns></returns>
        public IScriptImagePoolItem this[string id]
        {
            get
            {
                if (id == null) { throw new ArgumentNullException(nameof(id)); }
                if (id == string.Empty) { throw new ArgumentException(nameof(id)); }
                // Lookup by id on the readable view; a null result becomes KeyNotFoundException
                // instead of a null return.
                var item = this.@base.GetReadable().GetImagePoolItemFromID(id);
                if (item == null)
                {
                    throw new KeyNotFoundException();
                }
                return this.Wrap(item);
            }
        }

        public IEnumerator<IScriptImagePoolItem> GetEnumerator()
        {
            // Walks storage order, fetching the readable view and Count again on each pass; items
            // flagged by Utilities.IsEmptyItem are skipped, so the yielded sequence is what
            // scripts see.
            for (int i = 0; i < this.@base.GetReadable().Count; i++)
            {
                var item = this.@base.GetReadable()[i];
                if (!Utilities.IsEmptyItem(item))
                {
                    yield return this.Wrap(item);
                }
            }
        }

        public int __len__()
        {
            // LINQ Count over this enumerator, so each call walks the whole pool and the result
            // leaves out skipped items.
            return this.Count();
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
