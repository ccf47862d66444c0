// Written from its callers in this part: the motion GUI's contract, declared by no part.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;

namespace Lanrovel.Motion.Gui.TableControl.Contracts
{
    /// <summary>
    /// The table of the tracks and their tappets.
    /// </summary>
    public interface ITappetTableControl : ITableControlBase
    {
        /// <summary>
        /// These track events sit beside DataChanged and SelectionChanged of ITableControlBase;
        /// TrackClear carries plain EventArgs, so its handlers are not told a track.
        /// </summary>
        event EventHandler<TrackSelectionEventArgs> TrackSelect;

        event EventHandler<EventArgs> TrackClear;

        /// <summary>
        /// This overloads ITableControlBase.Initialize with a second argument, the tappet data as a
        /// serialized string.
        /// </summary>
        void Initialize(ReadOnlyCollection<Column> columns, string serializedTappetData);

        void AddRow(TappetInfo tappetInfo);

        void RemoveRow(int identifier);

        void SelectRows(int[] identifier, bool select);

        void ShowHideTrackRow(int trackId, bool show);

        /// <summary>
        /// Unlike RemoveRow this returns an int, and unlike IDataTableControl.DeleteData it takes
        /// an int identifier instead of an object.
        /// </summary>
        int DeleteData(int identifier);

        void SetTappetData(int tappetId, string propertyName, object value);

        void SetTrackName(int trackId, string propertyName, object value);

        void SetTrackData(int trackId, string propertyName, object value);

        object GetTappetData(int tappetId, string propertyName);

        object GetTrackData(int trackId, string propertyName);

        void SelectTrack(int trackId, bool @checked);

        /// <summary>
        /// This takes an Image for the cell, where the other track setters take an object value
        /// named by its property.
        /// </summary>
        void SetWorkingDirection(int trackId, string propertyName, Image value);

        int[] GetSelectedTappetIds();

        void ShowHideTrack(int trackId, bool show);

        void MakeEditableTappetRow(TrackTappetId trackTappetId);

        int TabOnCell();

        void SetTrackColumnReadOnly(int trackId, string propertyName, bool readOnly);

        void HideTrackRow(int identifier);

        void SetCellReadOnly(int trackId, string propertyName, bool readOnly);

        /// <summary>
        /// One call sets three read-only flags: tappet name, length and connection.
        /// </summary>
        void SetTableReadOnly(bool readOnlyTappetNameReadOnly, bool readOnlyLength, bool readOnlyConnection);

        void EndEditing();
    }
}
