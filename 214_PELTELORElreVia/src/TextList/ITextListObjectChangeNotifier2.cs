/*
 * Extends the row-change notifier with events for converting between enumerations and textlist
 * enumerations, and for creating the global textlist manually, importing into it, replacing its
 * text and collecting its used entries.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    #region ITextListObjectChangeNotifier2

    [ReleasedInterface]
    public interface ITextListObjectChangeNotifier2 : ITextListObjectChangeNotifier
    {
        event ObjectEventHandler EnumerationConvertedToTextListEnumeration;
        event ObjectEventHandler TextListEnumerationConvertedToEnumeration;
        event ObjectEventHandler GlobalTextListCreatedManually;
        /// <summary>
        /// These three events use the argument types from TextListEventArgs, and each of those
        /// types exposes the affected textlist.
        /// </summary>
        event EventHandler<TextListEventArgs> GlobalTextListImported;
        event EventHandler<TextListReplacementEventArgs> GlobalTextListReplacementDone;
        event EventHandler<GlobalTextListCollectingUsedEntriesEventArgs> GlobalTextListCollectingUsedEntries;
    }

    #endregion
}
