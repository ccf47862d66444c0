using System;
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// The EventArgs used for notifying changes in the online value
    /// </summary>
    public class OnlineValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the OnlineValueChangedEventArgs class.
        /// </summary>
        /// <param name="trackHash">Hash of the track at which the position change is caught.</param>
        /// <param name="inExecution">Track in execution.</param>
        /// <param name="position">Position at which the bit has to be reset.</param>
        public OnlineValueChangedEventArgs(int trackHash, bool inExecution, IPoint position)
    	{
    		// The three values are fixed at construction because every setter is private.
    		TrackHash = trackHash;
            InExecution = inExecution;
            Position = position;
    	}

        /// <summary>
        /// Gets the hash of track at which the position change is cautght.
        /// </summary>
    	public int TrackHash
        {
            // Consumers compare this hash to find the track whose position changed.
            get;
            private set;
        }

        /// <summary>
        /// Gets the track execution of the cam track.
        /// </summary>
        public bool InExecution
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the trigger position at which the bit has to be reset.
        /// </summary>
        public IPoint Position
        {
            // The position type is used as given; this class only carries the value.
            get;
            private set;
        }
    }

    /// <summary>
    /// The EventArgs used for notifying changes in the online state.
    /// </summary>
    public class OnlineStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of OnlineStateChangedEventArgs class.
        /// </summary>
        /// <param name="isOnline">Flag indicating whether online value sampling is enabled or disabled</param>
        public OnlineStateChangedEventArgs(bool isOnline)
        {
            // Fixed at construction, so one instance reports exactly one state change.
            IsOnline = isOnline;
        }

        /// <summary>
        /// Gets Flag indicating whether online value sampling is enabled or disabled
        /// </summary>
        public bool IsOnline
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Interface used comminucate with the host to get Online values/state.
    /// </summary>
    public interface IOnlineConnector
    {
        /// <summary>
        /// Gets Name of the current curve as on PLC side table.
        /// </summary>
        string CurveName { get; }

        /// <summary>
        /// Event which is raised when PLC side sets a new online value
        /// </summary>
        event EventHandler<OnlineValueChangedEventArgs> OnlineValueChanged;

        /// <summary>
        /// Event which is raised when PLC side sets new online state
        /// </summary>
        event EventHandler<OnlineStateChangedEventArgs> OnlineStateChanged;

        /// <summary>
        /// Starts the online connector
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the online connector
        /// </summary>
        void Stop();

        /// <summary>
        /// Sets online state flag
        /// </summary>
        /// <param name="isOnline">IsOnline value</param>
        void SetOnlineState(bool isOnline);

        /// <summary>
        /// Sets the online values
        /// </summary>
        /// <param name="onlineValue">The online value to set</param>
        void SetOnlineValue(double onlineValue);

        /// <summary>
        /// Gets online state flag
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        /// Gets or sets the execution state flag. Still needed for online value calculation in Track/Tappet control, but can be read via OnlineValueChanged.
        /// </summary>
        bool IsExecuting { get; set; }

        /// <summary>
		/// Gets or sets the for curve track execution, when the version running on PLC side is different from the one on the edtior.
		/// </summary>
		bool ExecutingDifferentVersion { get; set;  }
		
        /// <summary>
        /// Gets flag which indicates if curve has changed since last data load 
        /// is same on both sides.
        /// </summary>
        bool CurrentTrackHash { get; }
    }
}
