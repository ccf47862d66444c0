using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Control view interface.
  /// </summary>
  public interface IStatusView : IView, IComponent, IDisposable
  {
    /// <summary>
    /// Get/Set the saved oscillogram
    /// </summary>
    IOscillogram Oscillogram { get; set; }

    /// <summary>
    /// Get/Set the OscilloscopeStatus
    /// </summary>
    string OscilloscopeStatus { get; set; }

    /// <summary>
    /// Gets/Sets the message.
    /// </summary>
    string Message { get; set; }

    /// <summary>
    /// Gets/Sets the current test name.
    /// </summary>
    string TestName { get; set; }

    /// <summary>
    /// Set message text
    /// </summary>
    /// <param name="messageText"></param>
    /// <param name="isOnline"></param>
    void SetMessage(string messageText, bool isOnline);

    /// <summary>
    /// Recording time prediction is visible if [total seconds] greater 0 and recording state active
    /// </summary>
    void ShowRecordingTimePrediction();

    /// <summary>
    /// True if a remaining recording time is shown by timer
    /// </summary>
    bool IsRecordingTimePredictionVisible { get; }

    /// <summary>
    /// Forces recording of time prediction if recording terminates in unexpected state
    /// </summary>
    void StartRecordingTimePrediction(int milliSeconds);

    /// <summary>
    /// Resets recording time prediction message
    /// </summary>
    void ResetRecordingTimePrediction();

    /// <summary>
    /// Hides the test name from the status view header
    /// </summary>
    void HideSafetyTestName();

    /// <summary>
    /// Shows the test name in the status view header
    /// </summary>
    void ShowSafetyTestName();
  }
}
