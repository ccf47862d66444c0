/*
 * Records package creation and update times and an append-only list of dated history notes;
 * callers get the notes through a read-only wrapper over the live list, so it also shows later
 * additions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DrameTro.Manifest
{
    public class PackageHistory
    {
        private readonly List<HistoryItem> historyItems = new List<HistoryItem>();

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        public void AddHistoryItem(DateTime dateTime, string text)
        {
            historyItems.Add(new HistoryItem(dateTime, text));
        }

        public ReadOnlyCollection<HistoryItem> HistoryItems { get { return new ReadOnlyCollection<HistoryItem>(historyItems); } }
    }
}
