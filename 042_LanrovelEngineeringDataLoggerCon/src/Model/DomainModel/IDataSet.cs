/*
 * Contract for a data set: its channels, timing and trigger specifications, display state, cursors
 * and rulers, and curve drawing. Changes are announced through DataSetPropertyChanged. Curves are
 * drawn through DrawCurve for a given channel or DrawCurves without one, each picking the data
 * direction with CurveDraw.
 */
using System;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface IDataSet
    {
        bool IsAutoScalingEnabled { get; set; }
        event EventHandler<PropertyChangedEventArgs> DataSetPropertyChanged;
        IChannels Channels { get; }
        string DisplayName { get; }
        ITimingSpecifications TimingSpecifications { get; set; }
        ITriggerSpecifications TriggerSpecifications { get; set; }
        bool IsCurveVisible(int channelNumber);
        bool CurvePointsVisible(IChannel channel);
        DataSetProperty DataSetProperties { get; }
        void SetCurvePointsVisible(bool curvePointsVisibility);
        bool IsZoomingActive { get; set; }
        double PoxXUserMicroseconds { get; }
        IChannel CursorChannel { get; set; }
        /// <summary>
        /// Holds CursorFrameDetails items, the same type GetCursorDateTime and GetCursorValues
        /// return for a single channel.
        /// </summary>
        ReadOnlyCollection<CursorFrameDetails> AllCursors { get; }
        bool CursorTabVisible { get; set; }
        int CurveClicked { get; set; }
        bool IsScaleTypeTime { get; set; }
        double XScalePosition { get; set; }
        String Comment { get; set; }
        /// <summary>
        /// Sequences of channel numbers typed as IEnumerable, so a lazy source passed in is run
        /// again on each enumeration.
        /// </summary>
        System.Collections.Generic.IEnumerable<int> RulerLatchChannelEnumerable { get; set; }
        System.Collections.Generic.IEnumerable<int> RulerLineLatchChannelEnumerable { get; set; }
        void Refresh();
        ReadOnlyCollection<int> GetAddedChannels(bool curveUnloaded, bool curveLoaded);
        double GetScaledCurveXValue(IChannel channel, int rulerPoint);
        /// <summary>
        /// The default of true is bound at the call site from the declared type, so a call through
        /// IDataSet passes true even if an implementation declares another default.
        /// </summary>
        CursorFrameDetails GetCursorDateTime(IChannel activeChannel, bool isAutoScale = true);
        CursorFrameDetails GetCursorValues(IChannel activeChannel);
        void ShowRulers();
        bool RulerMouseMove(short button, float mousePosX);
        /// <summary>
        /// The overload below also takes a channel collection and a channel limit.
        /// </summary>
        void SetRulerGridScaleXPosition(double horizontalRulerGridScalePosition);
        void SetCurveSymbolVisible(IChannel currentChannel);
        void SetCurveSymbolsInvisible();
        /// <summary>
        /// Called through this interface, isAutoScale is true when left out, whatever default the
        /// implementing class declares.
        /// </summary>
        void DrawCurve(IChannel channel, CurveDraw curveDirection, bool isAutoScale = true);
        void DrawCurves(CurveDraw curveDraw, bool isAutoScale = true);
        void MovePositionX(LeftRight setPosition, bool fast);
        void SetRulerGridScaleXPosition(IChannels channels, double horizontalRulerGridScalePosition, int maxChannels);
    }
}
