/*
 * Describes the alarm API observation type, with a fixed type tag, a localised name and empty
 * details. It has nothing to search or replace, since content, search blocks and Replace all
 * return null. CSV import and export are refused by throwing NotSupportedException, so callers
 * must not offer CSV for this type.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{A369CD09-E7B7-47AA-A28A-54DD4F82E04A}")]
    [StorageVersion("4.8.0.0")]
    internal sealed class AlarmAPIObservation : GenericObject2, IAlarmAPIObservation
    {
        /// <summary>
        /// Type.
        /// </summary>
        public ObservationType Type
        {
            get { return ObservationType.AlarmAPI; }
        }

        /// <summary>
        /// A new instance of the type.
        /// </summary>
        public IObservationType NewInstance
        {
            // Returns a new object on every read, not this instance, so each caller gets its own.
            get { return new AlarmAPIObservation(); }
        }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return Strings.AlarmAPIObservation_Name; }
        }

        /// <summary>
        /// Additional information.
        /// </summary>
        public string Details
        {
            get { return string.Empty; }
        }

        public string GetContentString(EditorPosition position)
        {
            // Returns null rather than an empty string for every position, so callers reading
            // content must handle null.
            return null;
        }

        public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            return null;
        }

        public IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
        {
            return null;
        }

        public System.Collections.Generic.ICollection<IMessage> FillFromCsv(string[] stCsvData, int iRow, int iColumn)
        {
            throw new NotSupportedException();
        }

        public string GetCsvSnippet(string stDelimiter, int iCountColumns)
        {
            throw new NotSupportedException();
        }
    }
}
