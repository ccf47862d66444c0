/*
 * Holds the localized entries of a text and keeps Current as the text to show. Any change to the
 * Entries collection recomputes Current, which prefers the entry with no locale. Equality compares
 * Current and the entries position by position.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaLocalizedTextModel : UaItemModel
    {
        public UaLocalizedTextModel()
        {
            Entries = new ObservableCollection<UaLocalizedTextEntry>();
            // Current is recomputed only when the collection itself changes, not when an entry's
            // properties are edited. Until the first change, Current stays null rather than empty.
            Entries.CollectionChanged += (sender, args) => RefreshCurrent();
        }

        public string Current { get; private set; }

        public ObservableCollection<UaLocalizedTextEntry> Entries { get; }

        public override bool Equals(object obj)
        {
            var compare = obj as UaLocalizedTextModel;
            if (compare == null)
            {
                return false;
            }

            if (compare.Current != Current)
            {
                return false;
            }

            if (compare.Entries.Count != Entries.Count)
            {
                return false;
            }

            // Order matters here: the same entries in a different order are unequal, even though
            // the XOR hash below ignores order.
            for (var i = 0; i < Entries.Count; i++)
            {
                if (!Entries[i].Equals(compare.Entries[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            var result = 0;
            if (Current != null)
            {
                result ^= Current.GetHashCode();
            }

            foreach (var entry in Entries)
            {
                result ^= entry.GetHashCode();
            }

            return result;
        }

        private void RefreshCurrent()
        {
            if (Entries.Count == 0)
            {
                Current = string.Empty;
                return;
            }

            // For example, (en, "Pump") and (null, "Main pump") give "Main pump". With only (en,
            // "Pump") and (de, "Pumpe"), the first entry, "Pump", wins.
            var neutral = Entries.FirstOrDefault(e => string.IsNullOrEmpty(e.Locale));
            Current = neutral?.Text ?? Entries.First().Text;
        }
    }
}
