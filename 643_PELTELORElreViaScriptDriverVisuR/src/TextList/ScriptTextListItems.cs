/*
 * Shows scripts the rows of one text list as a collection indexed by id or position, enumerable,
 * and able to add and remove rows. Reads go to the owning ScriptTextListObject's readable list
 * each time, and edits open its Modifyable and commit after the change. Rows whose id and default
 * text are both null or empty are hidden, and __len__, the position indexer and enumeration count
 * only the others. Rows are wrapped by the owning object.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.TextList;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList.ScriptTextListObject;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    internal class ScriptTextListItems : IScriptTextListItemsCollection
    {
        private readonly ScriptTextListObject @base;
        internal ScriptTextListItems(ScriptTextListObject baseObject)
        {
            this.@base = baseObject;
        }

        internal IScriptTextListRow Wrap(ITextListRow item)
        {
            return this.@base.Wrap(item);
        }

        #region IScriptTextListItemsCollection Members

        public IScriptTextListRow this[string id]
        {
            get
            {
                // A null id throws ArgumentNullException and an empty one ArgumentException; an id
                // the list does not contain throws KeyNotFoundException.
                if (id == null) { throw new ArgumentNullException(nameof(id)); }
                if (id == string.Empty) { throw new ArgumentException(nameof(id)); }
                int posStorage;
                ITextListRow row = null;
                if (this.@base.GetReadable().ContainsText(id, 0, out posStorage))
                {
                    row = this.@base.GetReadable().GetTextListRowAt(posStorage);
                }
                if (row == null) { throw new KeyNotFoundException(); }
                return this.Wrap(row);
            }
        }

        /// <summary>
        /// The bounds come from __len__, which skips empty rows. The read skips empty rows as
        /// well, so the index counts only the rows that scripts can see.
        /// </summary>
        public IScriptTextListRow this[int index]
        {
            get
            {
                if (index < 0) { throw new ArgumentOutOfRangeException(nameof(index)); }
                if (index >= this.__len__()) { throw new ArgumentOutOfRangeException(nameof(index)); }
                return this.ElementAt(index);
            }
        }

        public virtual IScriptTextListRow add(string id, string defaulttext)
        {
            using (Modifyable modifyable = this.@base.GetModifyable())
            {
                ITextListRow row = APEnvironment.CreateTextListRow();
                row.ID = id;
                row.Default = defaulttext;
                // Inserts ahead of the current last stored row, or at 0 for an empty list because
                // Math.Max lifts -1 to 0; with 5 stored rows the new row goes to position 4.
                modifyable.TextList.InsertRow(row, Math.Max(0, modifyable.TextList.Count - 1));
                modifyable.Commit();
                // The wrapper holds the same row instance that was inserted.
                return this.Wrap(row);
            }
        }


        public IEnumerator<IScriptTextListRow> GetEnumerator()
        {
            for (int i = 0; i < this.@base.GetReadable().Count; i++)
            {
                var item = this.@base.GetReadable().GetTextListRowAt(i);
                if (!Utilities.IsEmptyItem(item))
                {
                    yield return this.Wrap(item);
                }
            }
        }

        public virtual void remove(string id)
        {
            if (id == null) { throw new ArgumentNullException(nameof(id)); }
            if (id == string.Empty) { throw new ArgumentException(nameof(id)); }
            using (Modifyable modifyable = this.@base.GetModifyable())
            {
                int pos;
                // An id that is not found leaves the list unchanged and returns without error, and
                // the using block releases the object without a commit.
                if (modifyable.TextList.ContainsText(id, 0, out pos))
                {
                    modifyable.TextList.GetTextListRowAt(pos);
                    modifyable.TextList.RemoveRow(pos);
                    modifyable.Commit();
                }
            }
        }

        public int __len__()
        {
            // LINQ Count over the filtered enumerator, so each call walks all stored rows.
            return this.Count();
        }

        #endregion IScriptTextListItemsCollection Members

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion IEnumerable Members
    }
}
