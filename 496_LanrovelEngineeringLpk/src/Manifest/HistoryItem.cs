/*
 * Holds one immutable history entry, a timestamp paired with its text, both set once in the
 * constructor.
 */
using System;

namespace Lanrovel.Engineering.Lpk.Manifest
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
