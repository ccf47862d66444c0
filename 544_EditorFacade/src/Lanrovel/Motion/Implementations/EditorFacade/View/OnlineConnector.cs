/*
 * Holds the online state and latest axis position for a curve and reports both through events.
 * SetOnlineValue raises OnlineValueChanged only between Start and Stop. SetOnlineState always
 * updates IsOnline and notifies any OnlineStateChanged subscriber.
 */
using System;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.View;

namespace Lanrovel.Motion.Implementations.EditorFacade.View
{
    internal class OnlineConnector : IOnlineConnector
    {
        public string CurveName { get; private set; }

        public event EventHandler<OnlineValueChangedEventArgs>? OnlineValueChanged;

        public event EventHandler<OnlineStateChangedEventArgs>? OnlineStateChanged;

        public bool IsOnline { get; private set; }

            public bool ExecutingDifferentVersion { get; set; }

            public bool IsExecuting { get; set; }

            public bool CurrentTrackHash { get; private set; }


        /// <summary>
        /// Holds the default symbol value until SetOnlineValue stores a position.
        /// </summary>
        private INumber m_onlineAxisValue;
        private readonly INumberSet _numberSet;
        /// <summary>
        /// Gates OnlineValueChanged and is false from construction until Start is called.
        /// </summary>
        private bool _isRecording;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineConnector"/> class.
        /// </summary>
        public OnlineConnector(INumberSet numberSet, bool executing, bool executingDifferentVersion)
        {
            _isRecording = false;
            _numberSet = numberSet;
            IsExecuting = executing;
            ExecutingDifferentVersion = executingDifferentVersion;

            m_onlineAxisValue = numberSet.CreateNumber(default(NumberSymbol));
            _isRecording = false;
        }


        public void SetOnlineValue(double position)
        {
            // The stored position is replaced even while not recording, though no event follows
            // then.
            m_onlineAxisValue = _numberSet.CreateNumber(position);
            // Every position goes out with status 0, the cursor flag false and a Y built from the
            // default symbol, so only X carries data.
            OnOnlineValueChanged(0, false, new ExtremumPoint { X = m_onlineAxisValue, Y = _numberSet.CreateNumber(default(NumberSymbol)) });
        }

        public void Start()
        {
            // Start and Stop only toggle the flag and keep the last stored position.
            _isRecording = true;
        }

        public void Stop()
        {
            _isRecording = false;
        }

        /// <summary>
        /// Called when [online value changed].
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="showOnlineCursor">if set to <c>true</c> [show online cursor].</param>
        /// <param name="position">The position.</param>
        void OnOnlineValueChanged(int status, bool showOnlineCursor, IPoint position)
        {
            // With no subscriber, or while not recording, the call does nothing.
            if (_isRecording && OnlineValueChanged != null)
            {
                OnlineValueChanged(this, new OnlineValueChangedEventArgs(status, showOnlineCursor, position));
            }
        }

        public void SetOnlineState(bool isOnline)
        {
             // IsOnline is updated here before the event carries the new state.
             IsOnline = isOnline;
             // Unlike value changes, state changes are not gated by recording.
             if (OnlineStateChanged != null)
            {
                OnlineStateChanged(this, new OnlineStateChangedEventArgs(isOnline));
            }
        }
    }
}
