using System;
using Lanrovel.Motion.Contracts.EditorFacade;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// This Interface is used to pass clipboard object with curve information
    /// </summary>
    public interface IViewService: IService
    {
        /// <summary>
        /// Puts the curve data at the suitable place in the clipboard and thus handles copy and cut commands.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="clipboardObject"></param>
        /// <param name="xMeasurementSystem"></param>
        /// <param name="yMeasurementSystem"></param>
        void AddCurveClipboardObject(ClipboardAction action, CurveClipboardObject[] clipboardObject, MeasurementSystemClipboardObject xMeasurementSystem, MeasurementSystemClipboardObject yMeasurementSystem);

        /// <summary>
        /// Puts Clipboard data In the Application. This may be accessed by different applications.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="trackClipboardObject"></param>
        /// <param name="clipboardObjectCollection"></param>
        /// <param name="xMeasurementSystem"></param>
        /// <param name="yMeasurementSystem"></param>
        void AddTrackClipboardObject(ClipboardAction action, TrackClipboardObject trackClipboardObject, IList<TappetClipboardObject> clipboardObjectCollection,
            MeasurementSystemClipboardObject xMeasurementSystem, MeasurementSystemClipboardObject yMeasurementSystem);
        
        /// <summary>
        /// Gets the paste data in the editor clipboard.
        /// </summary>
        /// <returns>Arrives the clipboard data in the editor clipboard.</returns>
        object ClipboardObject { get; }

        /// <summary>
        /// Method used to check whether the clipboard contains data of the specified type
        /// </summary>
        /// <param name="typeOfData">Type of the data</param>
        /// <returns>Returns true if Track/Tappet/Tappet Track/Curve type object is present in clipboard.</returns>
        bool IsClipboardContainsData(Type typeOfData);

        /// <summary>
        /// Clears the Clipboard data.
        /// </summary>
        void ClearClipboardData();

        /// <summary>
        /// Validates the PLC data before setting to Cam editor.
        /// </summary>
        /// <param name="viewSession">Provides share message and forwarded references to cam editor view</param>
        /// <param name="trackType">Track type selected from PLC table</param>
        /// <param name="dataStorageHandler">DataStorage Handler collection to load the entire file</param>
        /// <param name="isSegmentBased">Is Segment based or not</param>
        /// <param name="referenceVelocity">Reference velocity to compute  Velocity, acceleration and jerk values</param>
        /// <param name="xMinRange">X-Axis minimum settings value sent to the cam editor</param>
        /// <param name="xMaxRange">X-Axis maximum settings value sent to the cam editor</param>
        /// <param name="xUnit">X-unit communicated to the cam editor</param>
        /// <param name="yMinRange">Y-Axis minimum settings value sent to the cam editor</param>
        /// <param name="yMaxRange">Y-Axis maximum settings value sent to the cam editor</param>
        /// <param name="yUnit">Y-unit communicated to the cam editor</param>
        /// <param name="dataModel">Data model to be set as Segment based or Commaseperated</param>
        /// <param name="pointDistribution">Represents to distribute the curve by equidistant</param>
        /// <param name="amountOfPoints">Amount points to be considered in Commaseperated preview</param>
        /// <param name="maxSegments">Maximum segment count</param>
        /// <param name="maxAllowedTracks">Maximum track count</param>
        /// <param name="trackNames">Name of tracks</param>
        /// <param name="maxTappets">List of maximum tappet count</param>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        bool ValidatePLCData(IViewSession viewSession, TrackType trackType, IDataStorageHandler[] dataStorageHandler, bool isSegmentBased, double referenceVelocity, double xMinRange, double xMaxRange,
            string xUnit, double yMinRange, double yMaxRange, string yUnit, DataModel dataModel, PointDistribution pointDistribution, int amountOfPoints, int maxSegments, int maxAllowedTracks, List<string> trackNames,
            List<int> maxTappets);

        /// <summary>
        /// Load Bin-string out Data.
        /// </summary>
        /// <param name="viewSession">Provides share message and forwarded references to cam editor view</param>
        /// <param name="trackType">Track type selected from PLC table</param>
        /// <param name="dataStorageHandler">DataStorage Handler collection to save the entire files</param>
        void SavePLCData(IViewSession viewSession, TrackType trackType, IDataStorageHandler[] dataStorageHandler);
    }
}
