/*
 * Wraps one text list row for scripts, reading id, default text and language texts from the row
 * instance it holds. Both setters open the owner's Modifyable, find where this row's id is stored,
 * change the held row, then remove and reinsert it at that position before committing. When the
 * language or the row cannot be found they throw ArgumentOutOfRangeException instead of returning
 * false.
 */
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.TextList;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    internal class ScriptTextListRow : IScriptTextListRow
    {
        private readonly ScriptTextListObject _owner;
        private ITextListRow _row;

        internal ScriptTextListRow(ScriptTextListObject owner, ITextListRow row)
        {
            _owner = owner;
            _row = row;
        }

        public string defaulttext => _row.Default;

        public string id => _row.ID;

        public bool setlanguagetext(string language, string text)
        {
            bool result = false;
            var modifyable = _owner.GetModifyable();
            try
            {
                if (modifyable.TextList != null)
                {
                    if (modifyable.TextList.Languages.Contains(language))
                    {
                        // The language's position in Languages is the slot written in
                        // LanguageTexts; the owner's BalanceTextListRow runs on this row before
                        // the write.
                        int index = modifyable.TextList.Languages.IndexOf(language);
                        int posStorage;
                        if (modifyable.TextList.ContainsText(this.id, 0, out posStorage))
                        {
                            _owner.BalanceTextListRow(_row);
                            _row.LanguageTexts[index] = text;
                            // Removing and reinserting at the same position stores the edited row
                            // in place.
                            modifyable.TextList.RemoveRow(posStorage);
                            modifyable.TextList.InsertRow(_row, posStorage);
                            modifyable.Commit();
                            result = true;
                        }
                    }
                }
                if (!result)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return result;
            }
            finally
            {
                // Runs on every path; after a commit the local Modifyable has nothing left to hand
                // back.
                modifyable.Dispose();
            }
        }
        public virtual bool setdefaulttext(string defaulttext)
        {
            bool result = false;
            var modifyable = _owner.GetModifyable();
            int posStorage;
            if (modifyable.TextList != null && modifyable.TextList.ContainsText(this.id, 0, out posStorage))
            {
                _row.Default = defaulttext;
                modifyable.TextList.RemoveRow(posStorage);
                modifyable.TextList.InsertRow(_row, posStorage);
                modifyable.Commit();
                result = true;
            }
            if (!result)
            {
                // Only the failure path releases explicitly; on success Commit has already handed
                // the object back.
                modifyable.Dispose();
                throw new ArgumentOutOfRangeException();
            }
            return result;
        }

        public int languagetextcount()
        {
            return _row.Count;
        }

        public string languagetext(int index)
        {
            // The index goes straight to LanguageTexts, and the entry is cast to string.
            return (string)_row.LanguageTexts[index];
        }
    }
}
