/*
 * Collects timestamped history entries in the order they are added, along with creation and update
 * times. HistoryItems is a read-only view over the live list, not a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    public class PackageHistory
    {
        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        public void AddHistoryItem(DateTime dateTime, string text)
        {
            historyItems.Add(new HistoryItem(dateTime, text));
        }

        public ReadOnlyCollection<HistoryItem> HistoryItems => new ReadOnlyCollection<HistoryItem>(historyItems);

        private readonly List<HistoryItem> historyItems = new List<HistoryItem>();
    }
}
