using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// This class is used to transport the curve/track object information from Cam editor to Cam commander
    /// </summary>
    [Serializable()]
    public sealed class ClipboardData
    {
        /// <summary>
        /// Holds whatever array the last constructor or SetCurveDataObject wrapped; the track
        /// constructor never sets it, so it stays null for track and tappet clipboard data.
        /// </summary>
        private ReadOnlyCollection<CurveClipboardObject> _curveClipboardObjects;
        /// <summary>
        /// Array of Curve Clipboard Object to cut/copy.
        /// </summary>
        public ReadOnlyCollection<CurveClipboardObject> CurveObjects
        {
            get
            {
                // Returns a read-only view over the caller's array, so later writes to that array
                // still show through here.
                return _curveClipboardObjects;
            }
        }

        /// <summary>
        /// CurveAction to be taken on clipboard.
        /// </summary>
        public ClipboardAction CurveAction
        {
            // Set only by the curve constructor; for track data it keeps the default value Cut.
            get;
            set;
        }

        /// <summary>
        /// Contactor action to be taken on Clipboard.
        /// </summary>
        public ClipboardAction ContactorAction
        {
            // Neither constructor sets this, so it stays Cut unless a caller assigns it.
            get;
            set;
        }

        /// <summary>
        /// Track action to be taken on Clipboard.
        /// </summary>
        public ClipboardAction TrackAction
        {
            // Set only by the track constructor; for curve data it keeps the default value Cut.
            get;
            set;
        }

        /// <summary>
        /// Information about the X-Axis of data in the clipboard
        /// </summary>
        public MeasurementSystemClipboardObject XMeasurementSystem
        {
            get;
            set;
        }

        /// <summary>
        /// Information about the Y-Axis of data in the clipboard.
        /// </summary>
        public MeasurementSystemClipboardObject YMeasurementSystem
        {
            get;
            set;
        }

        /// <summary>
        /// Tappet object collection to cut/copy.
        /// </summary>
        public IList<TappetClipboardObject> TappetObjectCollection { get; private set; }

        /// <summary>
        /// Track object to cut/copy.
        /// </summary>
        public TrackClipboardObject TrackClipboardObject { get; set; }

        /// <summary>
        /// Initialize an instance of clipboard data for curve
        /// </summary>
        /// <param name="action"></param>
        /// <param name="curveObjects"></param>
        /// <param name="xMeasurementSystem"></param>
        /// <param name="yMeasurementSystem"></param>
        public ClipboardData(ClipboardAction action, CurveClipboardObject[] curveObjects,
            MeasurementSystemClipboardObject xMeasurementSystem, MeasurementSystemClipboardObject yMeasurementSystem)
        {
            // The curve constructor leaves TrackAction and TrackClipboardObject at their defaults.
            CurveAction = action;
            // A null array makes the ReadOnlyCollection constructor throw, so callers must pass an
            // array, even an empty one.
            _curveClipboardObjects = new ReadOnlyCollection<CurveClipboardObject>(curveObjects);
            // Curve data gets an empty tappet list instead of null, so consumers can enumerate it
            // without a check.
            TappetObjectCollection = new List<TappetClipboardObject>();
            XMeasurementSystem = xMeasurementSystem;
            YMeasurementSystem = yMeasurementSystem;
        }

        /// <summary>
        /// Set the curve object to the clipboard
        /// </summary>
        /// <param name="objects"></param>
        public void SetCurveDataObject(CurveClipboardObject[] objects)
        {
            // Replaces the whole curve set; a null array throws here as in the constructor.
            _curveClipboardObjects = new ReadOnlyCollection<CurveClipboardObject>(objects);
        }

        /// <summary>
        /// Initialize an instance of clipboard data for track and tappet
        /// </summary>
        /// <param name="action"></param>
        /// <param name="trackClipboardObject"></param>
        /// <param name="tappetObjects"></param>
        /// <param name="xMeasurementSystem"></param>
        /// <param name="yMeasurementSystem"></param>
        public ClipboardData(ClipboardAction action, TrackClipboardObject trackClipboardObject, IList<TappetClipboardObject> tappetObjects,
            MeasurementSystemClipboardObject xMeasurementSystem, MeasurementSystemClipboardObject yMeasurementSystem)
        {
            // The curve list stays null on this path, so consumers must pick the populated part by
            // the action they read.
            TrackAction = action;
            TrackClipboardObject = trackClipboardObject;
            // Stores the caller's list itself, so later changes to that list show through, and a
            // null list stays null.
            TappetObjectCollection = tappetObjects;
            XMeasurementSystem = xMeasurementSystem;
            YMeasurementSystem = yMeasurementSystem;
        }
    }
}
