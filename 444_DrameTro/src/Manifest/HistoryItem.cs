/*
 * Immutable record pairing a timestamp with a text entry; both values are fixed at construction
 * because the setters are private.
 */
using System;

namespace DrameTro.Manifest
{
    public class HistoryItem
    {
        public HistoryItem(DateTime dateTime, string text)
        {
            DateTime = dateTime;
            Text = text;
        }

        public DateTime DateTime { get; private set; }

        public string Text { get; private set; }
    }
}
